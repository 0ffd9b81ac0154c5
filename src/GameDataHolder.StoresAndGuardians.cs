/*
 * Builds the client's shared item-store and defense state, and derives passive-skill bonuses for
 * walls and sortie gauges. Server-side setups read the SELDANOR.Generic response lists and
 * overwrite CommonData_Item and CommonData_Defense wholesale. Local paths read PlayerData and
 * master data instead: GetGuardianDataSet and GetDefenseInfo feed CommonData_Defense, and
 * CheckDefenseInfo rebuilds a defense layout into a form it accepts. Guardian construction from
 * either source goes through MakeGuardianData, which expects the guardian number to resolve
 * through CommonData_Defense.GetGuardianInfoByNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PassiveSkillEffect = SwipeBattle.PassiveSkillEffect;
using UnityEngine;

public partial class GameDataHolder
{
	
	/// <summary>
	/// Collapses the server weapon list into one ItemStoreData per item number, passing each
	/// repeat's count to Increment on the existing entry. For example, entries (no 5, cnt 2) and
	/// (no 5, cnt 3) yield a single item 5 that was created with 2 and then given Increment(3). The
	/// search is linear for each entry, and the finished list replaces weaponStoreList outright.
	/// </summary>
	public void SetupShareWeaponStoreDataListFromServer() {
		List<Share.ItemStoreData> retItemDataList = new List<Share.ItemStoreData>();
		for(int i=0; i<SELDANOR.Generic.weapon.listCnt; i++) {
			int itemType = SELDANOR.Generic.weapon.list(i).no;
			int itemNum = SELDANOR.Generic.weapon.list(i).cnt;
			// FirstOrDefault yields null until this item number has been added once, which selects
			// the create branch.
			Share.ItemStoreData item = retItemDataList.FirstOrDefault(a => { return a.ItemNo == itemType; });
			if (item != null) {
				item.Increment(itemNum);
			} else {
				retItemDataList.Add(new Share.ItemStoreData(itemType, itemNum, Share.ITEM_TYPE.WEAPON));
			}
		}
		CommonData_Item.weaponStoreList = retItemDataList;
	}
	
	/// <summary>
	/// Crystals are not merged like the other stores. Each server entry produces its own info, with
	/// its uIdx mapped through GetRefIndex as an ITEM reference.
	/// </summary>
	public void SetupShareCrystalStoreDataListFromServer() {
		List<Share.CrystalParameterInformation> retStoreInfoList = new List<Share.CrystalParameterInformation>();
		for(int i=0; i<SELDANOR.Generic.crystal.listCnt; i++) {
			retStoreInfoList.Add(CreateCrystalStoreInfo(
				TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.crystal.list(i).uIdx, TelretiaOnlineProc.uIdxType.ITEM),
				SELDANOR.Generic.crystal.list(i).no,
				SELDANOR.Generic.crystal.list(i).lvl)
			);
		}	
		CommonData_Item.crystalList = retStoreInfoList;
	}
	
	/// <summary>
	/// Uses the same merge-by-number scheme as the weapon store, but reads weaponMaterial and tags
	/// entries WEAPON_MATERIAL.
	/// </summary>
	public void SetupShareWeaponMaterialStoreDataListFromServer() {
		List<Share.ItemStoreData> retItemDataList = new List<Share.ItemStoreData>();
		for(int i=0; i<SELDANOR.Generic.weaponMaterial.listCnt; i++) {
			int itemType = SELDANOR.Generic.weaponMaterial.list(i).no;
			int itemNum = SELDANOR.Generic.weaponMaterial.list(i).cnt;
			Share.ItemStoreData item = retItemDataList.FirstOrDefault(newItem => { return newItem.ItemNo == itemType; });
			if (item != null) {
				item.Increment(itemNum);
			} else {
				retItemDataList.Add(new Share.ItemStoreData(itemType, itemNum, Share.ITEM_TYPE.WEAPON_MATERIAL));
			}
		}
		CommonData_Item.weaponMaterialStoreList = retItemDataList;
	}
	
	/// <summary>
	/// Uses the same merge as the weapon store, but entries with a negative count are skipped too.
	/// An item number whose entries all have non-positive counts never appears in the list.
	/// </summary>
	public void SetupShareTicketStoreDataListFromServer() {
		List<Share.ItemStoreData> retItemDataList = new List<Share.ItemStoreData>();
		for(int i=0; i<SELDANOR.Generic.ticket.listCnt; i++) {
			int itemType = SELDANOR.Generic.ticket.list(i).no;
			int itemNum = SELDANOR.Generic.ticket.list(i).cnt;
			if (itemNum <= 0) {continue;} // チケットユーザ所持数が0の場合はリストを表示しない
			Share.ItemStoreData item = retItemDataList.FirstOrDefault(newItem => { return newItem.ItemNo == itemType; });
			if (item != null) {
				item.Increment(itemNum);
			} else {
				retItemDataList.Add(new Share.ItemStoreData(itemType, itemNum, Share.ITEM_TYPE.TICKET));
			}
		}
		CommonData_Item.ticketStoreList = retItemDataList;
	}
	
	/// <summary>
	/// CRYSTAL always yields an empty list because crystals are kept as CrystalParameterInformation
	/// (see GetCrystalStoreList). Any type also yields an empty list when TryPlayerData is false.
	/// </summary>
	private List<Share.ItemStoreData> GetItemStoreDataListByItemType(Share.ITEM_TYPE targetType) {
		if (TryPlayerData && targetType != Share.ITEM_TYPE.CRYSTAL) {
			List<PlayerData.ItemSroreDataMini> supportedStoreItemDataMiniList = PlayerData.ItemStoreProperties.GetItemStoreByItemType(targetType);
			return SafeConvertItemStoreDataList(supportedStoreItemDataMiniList, targetType);
		}
		return new List<Share.ItemStoreData>();
	}

	/// <summary>
	/// Keeps only entries with Num &gt; 0, No &gt; 0 and an item number that IsExistItemNo accepts
	/// for the type, then converts them one-to-one. With isOrder, the survivors are ordered by No
	/// through ShareUtils.OrdersBy first. Unlike ConvertItemStoreDataList, the input list must not
	/// be null, because Where is called on it directly.
	/// </summary>
	public List<Share.ItemStoreData> SafeConvertItemStoreDataList(List<PlayerData.ItemSroreDataMini> itemSroreDataMiniList, Share.ITEM_TYPE converType, bool isOrder = false) {
		Share.ITEM_TYPE localConverType = converType;
		List<PlayerData.ItemSroreDataMini> checkedItemSroreDataMiniList = itemSroreDataMiniList.Where(a => {
			//現在所持数が0の場合は表示しないようにする
			int no = a.No;
			if (a.Num <= 0) {
				return false;
			}
			// Because && short-circuits, IsExistItemNo is only consulted for positive numbers.
			return no > 0 && IsExistItemNo(no, localConverType);
		}).ToList();

		if (isOrder)
		{
			var orders = new ShareUtils.OrderInfo<PlayerData.ItemSroreDataMini>[] { new ShareUtils.OrderInfo<PlayerData.ItemSroreDataMini>(r => r.No, false) };
			var orderdItemSroreDataMiniList = ShareUtils.OrdersBy(checkedItemSroreDataMiniList, orders).ToList();
			return ConvertItemStoreDataList(orderdItemSroreDataMiniList, localConverType);
		}

		return ConvertItemStoreDataList(checkedItemSroreDataMiniList, localConverType);
	}
	
	/// <summary>
	/// Maps a null list to an empty list. Otherwise it converts each entry in order with the same
	/// type tag.
	/// </summary>
	public static List<Share.ItemStoreData> ConvertItemStoreDataList(List<PlayerData.ItemSroreDataMini> itemSroreDataMiniList, Share.ITEM_TYPE converType) {
		Share.ITEM_TYPE localConverType = converType;
		if (itemSroreDataMiniList == null) { return new List<Share.ItemStoreData>(); }
		return itemSroreDataMiniList.Select(a => { return ConvertItemStoreData(a, localConverType); }).ToList();
	}
	
	public static Share.ItemStoreData ConvertItemStoreData(PlayerData.ItemSroreDataMini itemSroreDataMini, Share.ITEM_TYPE converType) {
		return new Share.ItemStoreData(itemSroreDataMini.No, itemSroreDataMini.Num, converType);
	}
	
	/// <summary>
	/// Prefers a list generated from the develop settings, capped through CastleRank / 2 with
	/// integer division (rank 7 gives genMax 3). It falls back to the stored CrystalStoreList when
	/// generation is skipped or produces nothing. Levels must be non-null whenever Nos is
	/// non-empty, since ToArray is called on it.
	/// </summary>
	public List<Share.CrystalParameterInformation> GetCrystalStoreList() {
		List<PlayerData.CrystalSroreDataMini> crystalSroreDataMiniList = new List<PlayerData.CrystalSroreDataMini>();
		if (TryPlayerData) {
			var devCrystalSetting = PlayerData.ItemStoreProperties.DevelopCrystalSettings;
			if (devCrystalSetting.Nos != null && devCrystalSetting.Nos.Count > 0) {
				crystalSroreDataMiniList = GenCrystalSroreDataMiniList(devCrystalSetting.Nos.ToArray(), devCrystalSetting.Levels.ToArray(), CastleRank / 2);
			}
			if (crystalSroreDataMiniList.Count == 0) {
				crystalSroreDataMiniList = PlayerData.ItemStoreProperties.CrystalStoreList;
			}
		}
		return ConvertCrystalStoreList(crystalSroreDataMiniList);
	}
	
	/// <summary>
	/// gainedCheck is shared across the whole Select, and ToList runs it at once, so results depend
	/// on list order. A grade of 0 turns into 1 for the first entry of a crystal number, which is
	/// then recorded, and into -1 for any later one. Example for crystal 7 with rarity 3: a first
	/// entry graded 2 drops to 0 and becomes 1; a second entry graded 4 finds 7 already recorded,
	/// drops to 0 and becomes -1.
	/// </summary>
	public List<Share.CrystalParameterInformation> ConvertCrystalStoreList(List<PlayerData.CrystalSroreDataMini> crystalStoreList) {
		List<int> gainedCheck = new List<int>();
		return crystalStoreList.Select(a => {

			CrystalData.GuadianParam guardianParam = CrystalData.GetGuadianParamByCrystalNo(a.No, a.Level);
			// Only the first character of DropRarity is passed to PrefixToCrystalGrade; a null or
			// empty DropRarity passes String.Empty instead. guardianParam itself must be non-null.
			int availableGrade = CrystalData.PrefixToCrystalGrade(string.IsNullOrEmpty(guardianParam.DropRarity) ? String.Empty : guardianParam.DropRarity.Substring(0, 1));

			if(availableGrade != -1)
			{ 
				int rarity = (int)CrystalData.SafeGetCrystalParam(a.No).Rarity;
				if (availableGrade < rarity)
				{
					Debug.LogError("ドロップ可能レアリティが、クリスタルレアリティ以下の為、剥がれないます No=" + a.No);
					availableGrade = 0;
				}
				else if (availableGrade >= rarity && gainedCheck.Contains(a.No)) {
					// ドロップ可能レアリティが、クリスタルレアリティをこえているので取得後の表示に差し替える
					Debug.LogError("ドロップ可能レアリティを、クリスタルレアリティに書き換えます No=" + a.No);
					availableGrade = 0;
				}
			}

			if (availableGrade == 0) {
				availableGrade = 1;
				if (gainedCheck.Contains(a.No)) {
					availableGrade = -1;
				} else {
					gainedCheck.Add(a.No);
				}
			}

			return CreateCrystalStoreInfo(a.No, a.Level, availableGrade);
		}).ToList();
	}
	
	public Share.CrystalParameterInformation CreateCrystalStoreInfo(int crystalNo, int level, int availableGrade) {
		Share.CrystalParameterInformation info = CommonData_Item.CreateNewCrystalStoreInfo(crystalNo, level, availableGrade); // 毎回生成する
		return info;
	}

	/// <summary>
	/// Builds a one-of-each list (Num 1) from the master weapon, weapon-material or
	/// evolution-material infos. It then runs that list through SafeConvertItemStoreDataList with
	/// ordering on, so the result is filtered by IsExistItemNo and ordered by No. CRYSTAL and any
	/// unlisted type end up with an empty list.
	/// </summary>
	private List<Share.ItemStoreData> GEN_DUMMY_ITEM_STORE_DATA_LIST(Share.ITEM_TYPE tmpType) {
		List<PlayerData.ItemSroreDataMini> itemSroreDataMiniList = new List<PlayerData.ItemSroreDataMini>();
		switch (tmpType) {
		case Share.ITEM_TYPE.WEAPON:
			Share.WeaponParameterInformation[] weaponInfos = GetWeaponInfos();
			foreach (var weaponInfo in weaponInfos) {
				int no = weaponInfo.WeaponNo;
				int num = 1;
				if (num == 0) { continue; }
				PlayerData.ItemSroreDataMini item = new PlayerData.ItemSroreDataMini() { No = no, Num = num };
				itemSroreDataMiniList.Add(item);
			}
			break;
		case Share.ITEM_TYPE.CRYSTAL:
			break;
		case Share.ITEM_TYPE.WEAPON_MATERIAL:
			Share.ItemMaterialParameterInformation[] itemMaterialInfos = GetWeaponMaterialInfos();
			foreach (var itemMaterialInfo in itemMaterialInfos) {
				int no = itemMaterialInfo.MaterialNo;
				int num = 1;
				if (num == 0) { continue; }
				PlayerData.ItemSroreDataMini item = new PlayerData.ItemSroreDataMini() { No = no, Num = num };
				itemSroreDataMiniList.Add(item);
			}
			break;
		case Share.ITEM_TYPE.EVOLUTION_MATERIAL:
			Share.ItemMaterialParameterInformation[] evoMaterialInfos = GetEvolutionMaterialInfos();
			foreach (var evoMaterialInfo in evoMaterialInfos) {
				int no = evoMaterialInfo.MaterialNo;
				int num = 1;
				if (num == 0) { continue; }
				PlayerData.ItemSroreDataMini item = new PlayerData.ItemSroreDataMini() { No = no, Num = num };
				itemSroreDataMiniList.Add(item);
			}
			break;
		}
		if (itemSroreDataMiniList.Count > 0) {
			return SafeConvertItemStoreDataList(itemSroreDataMiniList, tmpType, true);
		} else {
			return new List<Share.ItemStoreData>();
		}
	}
	
	/// <summary>
	/// Narrows the master guardians to those whose numbers appear in nos, falling back to all
	/// guardians when nos is null or nothing matches. It then emits one entry for each guardian and
	/// level pair, in master order. The cap is checked only after a guardian's full set of levels,
	/// so the result can exceed genMax. For example, genMax 3 with two levels gives 2 and then 4
	/// entries, and the loop stops at 4.
	/// </summary>
	private List<PlayerData.CrystalSroreDataMini> GenCrystalSroreDataMiniList(int[] nos, int[] levels, int genMax) {
		
		int[] develoNos = nos;
		List<PlayerData.CrystalSroreDataMini> crystalSroreDataMiniList = new List<PlayerData.CrystalSroreDataMini>();
		Share.GuardianInformation[] guardianInfos = GetGuardianInfosFromMasterData();
		Share.GuardianInformation[] targetInfos = ((develoNos != null) ? guardianInfos.Where(a => { return develoNos.Any(no => { return a.No == no; }); }).ToArray() : null);
		if (targetInfos == null || targetInfos.Length == 0) {
			targetInfos = guardianInfos;
		}
		if (levels == null || levels.Length == 0) {
			// An absent or empty level list means each guardian gets one entry, at level 1.
			levels = new int[] { 1 };
		}		
		foreach (var targetInfo in targetInfos) {
			foreach (var level in levels) {
				PlayerData.CrystalSroreDataMini mini = new PlayerData.CrystalSroreDataMini();
				mini.No = targetInfo.No;
				mini.Level = level;
				crystalSroreDataMiniList.Add(mini);
			}
			if (crystalSroreDataMiniList.Count > genMax) { break; }
		}
		return crystalSroreDataMiniList.ToList();
	}
	
	private void UpdateShareDefenceDBFromMasterData() {
		CommonData_Defense.GuardianInfos = GetGuardianInfosFromMasterData();
	}

	/// <summary>
	/// Replaces the guardian set and defense layout from local data, then loads the preset defense
	/// settings.
	/// </summary>
	private void SetupShareDefenceDBFromSaveData() {
		CommonData_Defense.GuardianDataSet = GetGuardianDataSet();
		CommonData_Defense.DefenseInfo = GetDefenseInfo();
		LoadPresetDefenseSettings();
	}
	
	/// <summary>
	/// Non-positive ratios and a null skill list fall back to the master defaults. For example,
	/// hpApRatio 0 becomes gardianInfo.HpApRatio. gardianInfo is dereferenced without a check, so
	/// gardianNo must resolve; ConvertGuardianData tests this before calling.
	/// </summary>
	public Share.GuardianData MakeGuardianData(int uid, int gardianNo, int hpApRatio, int gpAdjustmentRatio, float totalSpeedRatio, int[] skillNos) {
		Share.GuardianInformation gardianInfo = CommonData_Defense.GetGuardianInfoByNo(gardianNo);
		if (hpApRatio <= 0) { hpApRatio = gardianInfo.HpApRatio; }
		if (gpAdjustmentRatio <= 0) { gpAdjustmentRatio = gardianInfo.GpAdjustmentRatio; }
		if (totalSpeedRatio <= 0f) { totalSpeedRatio = gardianInfo.TotalSpeedRatio; }
		if (skillNos == null) { skillNos = new int[0]; }
		// Skill-based adjustments are derived here from the final skill list, so an empty list is
		// passed rather than null.
		Share.GuardianAdjustmentInformation gardianAdjustmentInfo = BossData.GetGuardianAdjustmentInfoFromSkills(skillNos);
		Share.GuardianParameterInformation gardianParam = new Share.GuardianParameterInformation(gardianInfo, hpApRatio, gpAdjustmentRatio, totalSpeedRatio, gardianInfo.ElementType, false, skillNos, gardianAdjustmentInfo, gardianInfo.Rarity);
		return new Share.GuardianData(uid, gardianNo, gardianParam);
	}
	
	/// <summary>
	/// Rebuilds the whole guardian set from the server. Each entry's uIdx is mapped to a GUARDIAN
	/// reference as the uid. Its hp, attack and speedRatio are passed as the ratio arguments, so
	/// non-positive values take master defaults.
	/// </summary>
	public void SetupShareGuardianDBFromServer() {
		List<Share.GuardianData> guardianDataList = new List<Share.GuardianData>();
		for(int i=0; i<SELDANOR.Generic.guardian.listCnt; i++) {
			int[] skills = new int[SELDANOR.Generic.guardian.list(i).skillListCnt];
			for(int j=0; j<SELDANOR.Generic.guardian.list(i).skillListCnt; j++) {
				skills[j] = SELDANOR.Generic.guardian.list(i).skillList(j).skillNo;
			}
			Share.GuardianData guardian = MakeGuardianData(
				TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.guardian.list(i).uIdx, TelretiaOnlineProc.uIdxType.GUARDIAN),
				SELDANOR.Generic.guardian.list(i).no,
				SELDANOR.Generic.guardian.list(i).hp, 
				SELDANOR.Generic.guardian.list(i).attack,
				SELDANOR.Generic.guardian.list(i).speedRatio,
				skills
			);
			// The server date is Unix time and is converted to a system date before being stored.
			guardian.UpdateExpireTime = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.guardian.list(i).date);
			// Any non-zero speedUpStatus marks the guardian as sped up.
			guardian.Param.IsSpeedUp = (SELDANOR.Generic.guardian.list(i).speedUpStatus != 0) || false; // サーバから今日の速度アップフラグをとっている予定

			guardianDataList.Add(guardian); 
		}
		CommonData_Defense.GuardianDataSet = guardianDataList.ToArray();
	}

	/// <summary>
	/// Guardians are loaded first, then the server defense parties fill a fixed three-wall array by
	/// list position. More than three parties would index past the array, and missing ones leave
	/// null walls. Type 1 makes a guardian wall, with the GUARDIAN reference as both leader
	/// argument and first slot. Type 2 makes a troop wall with five TROOPS references, leader
	/// argument 0 and the server leaderGauge. Any other type gives an all-zero wall.
	/// </summary>
	public void SetupShareDefenceDBFromSaveDataFromServer() {
		SetupShareGuardianDBFromServer();

		Share.CastleWallInformation[] castleArray = new Share.CastleWallInformation[3];
		
		for(int i=0; i<SELDANOR.Generic.defenseParty.listCnt; i++) {
			int[] no = new int[5];
			if (SELDANOR.Generic.defenseParty.list(i).type == 1) {
				no[0] = (TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.defenseParty.list(i).uIdx1, TelretiaOnlineProc.uIdxType.GUARDIAN));
				castleArray[i] = new Share.CastleWallInformation(i, no[0], no, -1);
			} else if (SELDANOR.Generic.defenseParty.list(i).type == 2) {
				no[0] = (TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.defenseParty.list(i).uIdx1, TelretiaOnlineProc.uIdxType.TROOPS));
				no[1] = (TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.defenseParty.list(i).uIdx2, TelretiaOnlineProc.uIdxType.TROOPS));
				no[2] = (TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.defenseParty.list(i).uIdx3, TelretiaOnlineProc.uIdxType.TROOPS));
				no[3] = (TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.defenseParty.list(i).uIdx4, TelretiaOnlineProc.uIdxType.TROOPS));
				no[4] = (TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.defenseParty.list(i).uIdx5, TelretiaOnlineProc.uIdxType.TROOPS));
				castleArray[i] = new Share.CastleWallInformation(i, 0, no, -1);
				castleArray[i].LeaderGauge = SELDANOR.Generic.defenseParty.list(i).leaderGauge;
			} else {
				no[0] = 0;
				no[1] = 0;
				no[2] = 0;
				no[3] = 0;
				no[4] = 0;
				castleArray[i] = new Share.CastleWallInformation(i, 0, no, -1);
			}
		}
		
		Share.DefenseInformation defenseInfo = new Share.DefenseInformation(castleArray[0], castleArray[1], castleArray[2]);
		CommonData_Defense.DefenseInfo = defenseInfo;
	}
	
	/// <summary>
	/// Maps each boss entry to a guardian keyed by its BossID as the crystal number. Base stats
	/// come from the level-1 guardian parameters, personality is always AGGRESSIVE, and weakness
	/// data is cast from the boss fields. Returns an empty array when game data cannot be loaded.
	/// </summary>
	public Share.GuardianInformation[] GetGuardianInfosFromMasterData() {
		if (!TryLoadGameData) { return new Share.GuardianInformation[0]; }
		BossData.BossParam[] bossParams = BossData.BossParamData;
		return bossParams.Select((a) => {
			int crystalNo = a.BossID;
			CrystalData.CrystalParam crystalParam = CrystalData.SafeGetCrystalParam(crystalNo); // bossParamとCrystalParamは1対1だからあってるはず
			Share.GuardianInformation info = new Share.GuardianInformation(crystalNo, a.BossName, ToGardiaonTypeFromModel(a.Model), a.ElementType, a.Variation, crystalParam.Rarity);
			CrystalData.GuadianParam guardianParam = CrystalData.GetGuadianParamByCrystalNo(crystalNo, 1);
			info.SetBaseParameter(guardianParam.VitarityMinValue, guardianParam.AttackMinValue, (int)guardianParam.MoveSpeedMinValue, Share.PERSONALITY.AGGRESSIVE); // personalityは想定しない
			Share.GuardianWeakData weakInfo = new Share.GuardianWeakData((Share.GuardianWeakData.WEAK_DIR)a.WeakDir, a.WeakUnit1, a.WeakUnit2, a.WeakTime, (int)a.WeakDamage, 
				a.PowerUpTime, (Share.GuardianWeakData.POWERUP_TYPE)a.PowerUpType, a.PowerUpValue1, a.PowerUpValue2, a.BreakTime);
			info.WeakData = weakInfo;
			return info;
		}).ToArray();
	}

	/// <summary>
	/// Tests the model path for each marker substring in a fixed order, so the first match wins.
	/// For example, a path containing "0501_Wyvern_Mu" gives WYBURN. Null, empty or unmatched
	/// models give GREAT_DRAGON.
	/// </summary>
	public static Share.GUARDIAN_TYPE ToGardiaonTypeFromModel(string model) {
		Share.GUARDIAN_TYPE ret = Share.GUARDIAN_TYPE.GREAT_DRAGON;
		if (!string.IsNullOrEmpty(model)) {
			if (model.IndexOf("0500_Dragon_Mu") != -1) {
				ret = Share.GUARDIAN_TYPE.GREAT_DRAGON;
			} else if (model.IndexOf("0501_Wyvern_Mu") != -1) {
				ret = Share.GUARDIAN_TYPE.WYBURN;
			} else if (model.IndexOf("0503_Kraken_Mu") != -1) {
				ret = Share.GUARDIAN_TYPE.OCTOPUS;
			} else if (model.IndexOf("0502_Minotaur_Mu") != -1) {
				ret = Share.GUARDIAN_TYPE.MINOTAUR;
			} else if (model.IndexOf("0504_Dragon_Mu") != -1) {
				ret = Share.GUARDIAN_TYPE.GP;
			} else if (model.IndexOf("0514_Kraken_Mu") != -1) {
				ret = Share.GUARDIAN_TYPE.KRAKEN;
			}
		}
		return ret;
	}

	/// <summary>
	/// Saved guardians are used when present. Otherwise the default set with isClear false applies,
	/// which is an empty array.
	/// </summary>
	private Share.GuardianData[] GetGuardianDataSet() {
		PlayerData.GuardianDataMini[] guardianDataMinList = (TryPlayerData ? PlayerData.GuardianDataSet : null);
		if (guardianDataMinList != null && guardianDataMinList.Length > 0) {
			return ConvertGuardianDataSet(guardianDataMinList, true);
		}
		return GetDefaultGuardianDataSet(false);
	}

	private Share.GuardianData[] GetDefaultGuardianDataSet(bool isClear) {
		if (isClear) {
			List<Share.GuardianData> guardians = new List<Share.GuardianData>();
			guardians.Add(MakeTutorialGetGaurdian(0));
			return guardians.ToArray();
		} else {
			return new Share.GuardianData[0];
		}
	}
	
	/// <summary>
	/// Returns null for empty input. Each entry is converted with uid 0, so it keeps its saved Uid,
	/// and entries whose guardian number is unknown to master data come back null and are filtered
	/// out.
	/// </summary>
	private Share.GuardianData[] ConvertGuardianDataSet(PlayerData.GuardianDataMini[] guardianMinis, bool isSafetyPackingCheck) {
		if (guardianMinis == null || guardianMinis.Length == 0) { return null; }
		List<int> genCheckedList = new List<int>();
		if (isSafetyPackingCheck) {
			foreach (PlayerData.GuardianDataMini currGuardianMini in guardianMinis) {
				if (currGuardianMini != null) {
					int uid = currGuardianMini.Uid;
					if (uid == 0) {
						continue;
					}
					if (genCheckedList.Any(a => { return a == uid; })) {
						continue;
					}
					genCheckedList.Add(uid);
				}
			}
		}

		DateTime tmpTime = GET_DUMMY_AVAILABLITIY_TIME_FIRST();
		return guardianMinis.Select(a => { 
			return ConvertGuardianData(a, 0, false);
		 }).Where(b => { return b != null; }).ToArray();
	}
	
	/// <summary>
	/// A uid of 0 means the saved Uid is used, and a missing AdditionalParam is replaced with a
	/// fresh default instance. A non-empty AvailabilityTime goes through DateTime.Parse, which
	/// throws on text it cannot parse. When it is empty, the dummy time is only set if
	/// isGenDummyNewTime is true; otherwise UpdateExpireTime is left untouched.
	/// </summary>
	public Share.GuardianData ConvertGuardianData(PlayerData.GuardianDataMini guardianMini, int uid, bool isGenDummyNewTime) {
		int gardianNo = guardianMini.GuardianNo;
		Share.GuardianInformation gardianInfo = CommonData_Defense.GetGuardianInfoByNo(gardianNo);
		if (gardianInfo == null) { return null; }  // マスターデータに存在しなかったら除外する
		if (uid == 0) { uid = guardianMini.Uid; }
		PlayerData.GuardianDataMini.AdditionalParameter aparam = guardianMini.AdditionalParam;
		if (aparam == null) {aparam = new PlayerData.GuardianDataMini.AdditionalParameter(); }
		Share.GuardianData guardian = MakeGuardianData(uid, gardianNo, aparam.Hp, aparam.Attack, aparam.Speed, guardianMini.SkillNos);
		if (!string.IsNullOrEmpty(guardianMini.AvailabilityTime)) {
			guardian.UpdateExpireTime = System.DateTime.Parse(guardianMini.AvailabilityTime);
		} else if (isGenDummyNewTime) {
			guardian.UpdateExpireTime = GET_DUMMY_AVAILABLITIY_TIME_FIRST();
		}
		return guardian;
	}

	/// <summary>
	/// First gathers the distinct skill numbers in BossData order, then fills up to four slots with
	/// values from ShareUtils.GetAny. A 0 draw, a repeat or an unknown skill info ends the loop and
	/// leaves later slots 0. A missing BossData parameter only leaves that one slot 0. Example:
	/// draws 12, 30, 12 give {12, 30, 0, 0}.
	/// </summary>
	public int[] SelectGuardianSkills(int gainGrade) {
		List<int> skillNoList = new List<int>();
		foreach (var skillParam in BossData.GuardianSkillParams) {
			int skillNo = skillParam.No;
			if (skillNoList.Any(a => { return a == skillNo; })) { continue; }
			skillNoList.Add(skillNo);
		}

		List<int> availableSkillNos = new List<int>();
		List<Share.GUARDIAN_SKILL_TYPE> availableSkillTypes = new List<Share.GUARDIAN_SKILL_TYPE>();
		int[] lotSkillNos = new int[4] { 0, 0, 0, 0 };
		for (int i=0; i<4; i++) {
			int lotSkillNo = ShareUtils.GetAny(skillNoList.ToArray());
			if (lotSkillNo == 0 || (availableSkillNos.Count > 0 && availableSkillNos.Any(a => { return  a == lotSkillNo; }))) {
				break;
			}
			Share.GuardianSkillParameterInformation skillInfo = CommonData_Skill.GetGuardianParamInfoByNo(lotSkillNo);
			if (skillInfo == null) {break;}// endless loop
			var skillParam = BossData.GetGuardianSkillParametar(lotSkillNo);
			if (skillParam == null) {continue; }

			Share.GUARDIAN_SKILL_TYPE skillType = skillParam.Type ; 
			lotSkillNos[i] = lotSkillNo;
			availableSkillNos.Add(lotSkillNo);
			availableSkillTypes.Add(skillType);
		}
		return lotSkillNos;
	}
	
	/// <summary>
	/// Returns the smallest positive integer not in checkedList, for example 3 for {1, 2, 4}. The
	/// number is not added to the list. A null list is replaced with a new empty one, and the ref
	/// parameter passes that back to the caller.
	/// </summary>
	private int GEN_DUMMY_GURDIAN_UID(ref List<int> checkedList) {
		if (checkedList == null) { checkedList = new List<int>(); }
		int GDUID = 0;
		while (true) {
			GDUID ++;
			if (checkedList.Any(a => { return a == GDUID; })) { continue;}
			return GDUID;
		}
	}
	
	/// <summary>
	/// When player data is unavailable a null layout is passed, so CheckDefenseInfo substitutes the
	/// default layout.
	/// </summary>
	private Share.DefenseInformation GetDefenseInfo() {
		Share.DefenseInformation defenseInformation = (TryPlayerData ? PlayerData.DefenseInfo : null);
		return CheckDefenseInfo(defenseInformation, true);
	}

	/// <summary>
	/// Rebuilds the three walls in index order. The first guardian wall found supplies its
	/// GuardianUid, stored in designatedLeaderGauge, and its index. Only that wall keeps the uid as
	/// its leader argument; every other wall gets 0. The layout is kept only with exactly one
	/// guardian and a cost within targetGardianParty. Otherwise the default layout is built from
	/// the recorded uid and index, which stay 0 and -1 when no guardian exists. Example: guardian,
	/// guardian, troops gives a count of 2 and so the default.
	/// </summary>
	public Share.DefenseInformation CheckDefenseInfo(Share.DefenseInformation defenseInformation, bool isOverwriteEmpty, int targetGardianParty = 0) {
		Share.DefenseInformation InDefenseInformation = defenseInformation;
		if (InDefenseInformation == null) { 
			if (isOverwriteEmpty) {
				return GetDefaultDefenseInformation();
			} else {
				return null;
			}
		 }
		int designatedCnt = 0;
		int designatedLeaderGauge = 0;
		int designatedLeaderIdx = -1;
		if (targetGardianParty == 0) {
			// A target of 0 means DefenseMaxSpace.
			targetGardianParty = DefenseMaxSpace;
		}
		Share.CastleWallInformation[] castleWalls = Enumerable.Range(0, 3).Select(cwi => {
			Share.CastleWallInformation castleWall = InDefenseInformation.GetCastelWallInfo(cwi);
			if (castleWall.IsGuardian) {
				// designatedCnt is incremented before the troop mapping below runs for this wall,
				// so the count already includes the current wall.
				if(designatedCnt++ == 0) {
					designatedLeaderGauge = castleWall.GuardianUid;
					designatedLeaderIdx = cwi;
				}
			}
			int[] tr = Enumerable.Range(0, 5).Select(tri => {
				// Troop slots are zeroed on every guardian wall. They are also zeroed on any wall
				// processed once a second guardian has been counted.
				if (castleWall.IsGuardian || designatedCnt >= 2) { return 0; } // 守護神 もしくは すでに 守護神がいる場合 はゼロにしておく
				Share.TroopsData t = castleWall.GetTroops(tri);
				if (t == null){ return 0; }
				return t.UID;
			}).ToArray();
			int newId = cwi;
			int newLeaderGauge = ((newId == designatedLeaderIdx) ? designatedLeaderGauge : 0);
			return new Share.CastleWallInformation(newId, newLeaderGauge, tr, -1);
		}).ToArray();
		
		// Defenseの組み合わせとして成立しているか一応チェック
		if (designatedCnt == 1) {
			// A negative target is replaced by the rebuilt layout's own cost, so the cost check
			// below always passes.
			if (targetGardianParty < 0) {targetGardianParty = new Share.DefenseInformation(castleWalls[0], castleWalls[1], castleWalls[2]).GetCost(-1, -1);}
			Share.DefenseInformation newDefenseInfo = new Share.DefenseInformation(castleWalls[0], castleWalls[1], castleWalls[2]);
			if (newDefenseInfo.GetCost(-1, -1) <= targetGardianParty) {
				return newDefenseInfo;
			}
		}
		
		return GetDefaultDefenseInformation(designatedLeaderGauge, designatedLeaderIdx);
	}

	/// <summary>
	/// Returns only the extra HP beyond baseHp. It returns 0 when GameData is null, the wall is
	/// null or passive skills are disabled. Guardian walls apply their percentage boost, so base
	/// 1000 with a boost of 20 gives 1200, a difference of +200.
	/// </summary>
	public int CalcCastleWallAdditionHp(Share.CastleWallInformation castleWall, int baseHp) {
		if (GameData == null) { return 0; }
		if (castleWall == null) { return 0; }
		if (!isEnablePassiveSkill) { return 0; }
		float additionHp = baseHp;

		// 守護神は自身の守護神パッシブが発動
		if (castleWall.IsGuardian) {
			Share.GuardianData guardianData = castleWall.getGuardianData();
			if (guardianData != null) {
				if (guardianData.Param.AdjustInfo.HpPercentageBoost > 0) {
					additionHp += additionHp * (guardianData.Param.AdjustInfo.HpPercentageBoost / 100f);
				}
			}
		} else {
			// Empty troop slots come back null and are dropped before the skills are read.
			IEnumerable<Share.TroopsData> tmpTroopsStream = Enumerable.Range(0, 5).Select(newIdx => {
				Share.TroopsData troops = castleWall.GetTroops(newIdx);
				return troops;
			});
			Share.TroopsData[] skillMainTeams = tmpTroopsStream.Where(x => { return x != null; }).ToArray();

			float tmpRate = 0f;
			float tmpMulRate = 1f;

			foreach (Share.TroopsData skillMainMember in skillMainTeams) {
				Share.DefenseSkillParameterInfomation defenseParam = CommonData_Skill.GetDefenseParamInfoByNo(skillMainMember.Detail.DefenseSkillNo);
				// The leader flag selects which variant of the defense skill parameter applies to
				// this member.
				GameData.DefenseSkillParameter defenseSkillParam = (defenseParam != null ? GameData.GetDefenseSkillParameter(defenseParam.SkillNo, castleWall.IsLeader(skillMainMember)) : null);
				if (defenseSkillParam == null) { continue;}
				foreach (var skillAction in defenseSkillParam.EffectParameter) {
					if (skillAction.Target != GameData.DEFENSE_SKILL_TARGET.RAMPART) {continue;}
					GameData.DEFENSE_SKILL_EFFECT_TYPE act = skillAction.EffectType;
					if (act != GameData.DEFENSE_SKILL_EFFECT_TYPE.RAMPART_VITALITY) {continue;}
					// Additive values are summed, and each non-zero multiplier adds (MulValue - 1)
					// to a shared rate that starts at 1. Example: base 1000, adds totalling 50,
					// multipliers 1.1 and 1.2 give a rate of 1.3, so 1050 × 1.3 = 1365 and the
					// result is +365.
					tmpRate += skillAction.AddValue;
					if (skillAction.MulValue != 0f) {
						tmpMulRate += skillAction.MulValue - 1f;
					}
				}
			}
			additionHp += tmpRate;
			additionHp *= tmpMulRate;
		}
		return (Mathf.RoundToInt(additionHp) - baseHp);
	}

	/// <summary>
	/// A null party leaves the outputs at 0 and false. Otherwise skills are applied to the
	/// battle-deck gauge, GetSortieGauge(true). The flag is set when skills changed that value, or
	/// when the battle-deck and normal gauges already differ.
	/// </summary>
	public void GetSortieGaugeInParty(Share.TroopsPartyInformation partyInfo, out int sortieGauge, out bool isChangeBySkill)
	{
		sortieGauge = 0;
		isChangeBySkill = false;
		if (partyInfo == null) { return; }

		int battleDeckNumSortieGauge = partyInfo.GetSortieGauge(true);
		int normalSortieGauge = partyInfo.GetSortieGauge(false);
		sortieGauge = CalcSortieGaugeByOffenseSkills(partyInfo, partyInfo.GetSortieGauge(true));
		isChangeBySkill = ((battleDeckNumSortieGauge != sortieGauge) || (normalSortieGauge != battleDeckNumSortieGauge));
	}

	public int CalcSortieGaugeByOffenseSkills(Share.TroopsPartyInformation partyInfo, int baseSortieGauge) {
		// Without GameData no skills can be resolved, so the base gauge is returned unchanged.
		if (GameData == null) { return baseSortieGauge; }
		GameData.OffenseSkillParameter[] offenseSkillParams = GetOffenseSkillParams(partyInfo);
		return CalcSortieGaugeByOffenseSkillParams(offenseSkillParams, baseSortieGauge);
	}

	/// <summary>
	/// Effects are applied in list order, and each one adds first and then multiplies when its
	/// multiplier is non-zero, so order changes the result. Example: base 10 with (+2, ×1.5) gives
	/// 18, while (+2, ×1.5) followed by (+4, ×0) gives 22. CeilFloor is then applied and the result
	/// is truncated to int.
	/// </summary>
	public int CalcSortieGaugeByOffenseSkillParams(GameData.OffenseSkillParameter[] offenseSkillParams, int baseSortieGauge) {
		float additionSortieGauge = baseSortieGauge;

		List<PassiveSkillEffect> targetEffects = CreatePassiveSkillEffectList(offenseSkillParams);

		// 出撃ゲージは攻撃のみ系統に含まれる
		foreach (var effect in targetEffects) {
			if (effect.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.SORTIE_GAUGE_MAX) {
				additionSortieGauge += effect.SkillAddValue;
				if (effect.SkillMultipleValue != 0f) {
					additionSortieGauge *= (effect.SkillMultipleValue);
				}
			}
		}
		return (int)CeilFloor(additionSortieGauge);
	}
}
