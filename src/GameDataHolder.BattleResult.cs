/*
 * Collects battle drops, turns them into a battle result and applies that result to the player's
 * local data. Drops come from a server-supplied list when online mode is enabled, or are otherwise
 * generated from the stage's quest parameter tables and cached per battle number and spawn type.
 * GetBattleResult reuses one cached ShareBattleResult and fills it from the accumulated drop item
 * list through CheckDropResult. SetBattleResult stores a result and, inside a session, merges
 * rank, fame, troop experience, items, crystals, troops, gold and tickets into the holder's data.
 * ClearBattleResult resets the result, the drop list, the exclusion list and the generated drop
 * cache between battles.
 */
using Share;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


public partial class GameDataHolder
{
	/// <summary>
	/// Creates the list on first use and appends on every call, so drops accumulate until
	/// ClearServerDropList; a null array makes AddRange throw.
	/// </summary>
	public void SetServerDropList(DropItemData[] lstDropItemData)
	{
		if (this.serverDropList == null)
			this.serverDropList = new List<DropItemData>();

		this.serverDropList.AddRange (lstDropItemData);
	}

	/// <summary>
	/// Setting the list back to null matters: with online mode enabled and no server list,
	/// GetDropList returns an empty list instead of filtering stale drops.
	/// </summary>
	public void ClearServerDropList()
	{
		if (this.serverDropList != null) {
			this.serverDropList.Clear ();
			this.serverDropList = null;
		}
	}

	/// <summary>
	/// Created on first read, so callers never see null; assigning null through the setter only
	/// lasts until the next read.
	/// </summary>
	private List<DropItemData> DummyDropItemDataList {
		get {
			if(dummyDropItemDataList==null) {
				dummyDropItemDataList = new List<DropItemData>();
			}

			return dummyDropItemDataList;
		}

		set {
			dummyDropItemDataList = value;
		}
	}

	private void ClearDummyDropList()
	{
		this.DummyDropItemDataList.Clear ();
	}

	/// <summary>
	/// With online mode enabled, the server list is filtered if one exists, otherwise an empty list
	/// comes back. Offline, drops for a (comNo, spawnType) pair are generated once into the dummy
	/// cache and then filtered from it. If generation yields nothing, nothing is cached, so each
	/// later call for that pair reads the quest tables again.
	/// </summary>
	public List<DropItemData> GetDropList(int comNo, SwipeSpawnPoint.SPAWN_UNIT_TYPE spawnType)
	{
		int liNo = comNo;
		SwipeSpawnPoint.SPAWN_UNIT_TYPE sType = spawnType;
		if (TelretiaOnlineProc.IsEnabled () && this.serverDropList!=null) {
			return GameDataHolder.CheckDropList(
				this.serverDropList,
				liNo, sType);
		} else if (TelretiaOnlineProc.IsEnabled()==false) {
			int cnt = this.DummyDropItemDataList.Where(y =>
			{
				return(y.DropPrioriry==liNo && y.DropIndexOrig==sType);
			})
				.Count();
			if(cnt<=0) {
				List<DropItemData> dropItemList = new List<DropItemData>();

				// The stage's quest table is keyed by comNo + 1, not by comNo. Generated entries
				// use comNo as the host id.
				int battleNo = liNo+1;
				// A missing stage or clear reward gives parameter table number 0.
				Share.StageInformation stg = CommonData_Quest.GetStageInfoByNo(StageNo);
				Share.StageClearReward reward = (stg!=null)?stg.ClearReward:null;
				int qpNo = (reward!=null)?reward.RaidPartyQuestParameterNo:0;

				QuestParameterData.DropParam[] drops = QuestParameterData.GetDropParamsByTabaleNo(qpNo, battleNo, sType);
				if(drops!=null && drops.Length>0) {
					foreach(QuestParameterData.DropParam dp in drops) {
						// Only the first rate entry of each drop parameter decides the drop.
						QuestParameterData.DropRateParam rt = dp.RateParams[0];

						bool releaseDrop = false;
						// A troops drop whose number is not found in CommonData_Troops is marked
						// with the release flag instead of being skipped.
						if(rt.DropType == DropItemData.DROP_TYPE.TROOPS
							&& CommonData_Troops.FirstTroopsData(x => x.TroopsNo == rt.DropValue1) == null) {
							releaseDrop = true;
						}

						dropItemList.Add(
							new DropItemData(
								liNo,
								(int)sType,
								(int)rt.DropType,
								rt.DropValue1,
								rt.DropValue2,
								releaseDrop
							)
						);
					}
				}

				// The NOTHING entry is appended only when at least one real drop was generated.
				if(dropItemList.Count>0) {
					dropItemList.Add(
						new DropItemData(liNo, (int)sType, (int)DropItemData.DROP_TYPE.NOTHING, 0,0, false)
						);
				}

				this.DummyDropItemDataList.AddRange (dropItemList.ToArray ());
			}

			return GameDataHolder.CheckDropList (
				this.DummyDropItemDataList,
				liNo, sType);
		}

		return new List<DropItemData>();
	}

	/// <summary>
	/// Keeps entries whose DropType casts to a non-zero value and whose priority and spawn type
	/// both match, in list order. A null list gives an empty list, and the returned list holds the
	/// same item objects.
	/// </summary>
	public static List<DropItemData> CheckDropList(List<DropItemData> list, int liNo, SwipeSpawnPoint.SPAWN_UNIT_TYPE sType)
	{
		List<DropItemData> dropUnitList = new List<DropItemData>();
		if (list != null) {
			for (int i = 0; i < list.Count; i++) {
				if ((int)list [i].DropType != 0 && list [i].DropPrioriry == liNo && list [i].DropIndexOrig == sType) {
					dropUnitList.Add (list [i]);
				}
			}
		}
		return dropUnitList;
	}

	private List<int> ExcludeTroopsUniqueIDList {
		get {
			if( this.excludeTroopsUniqueIDList == null ) {
				this.excludeTroopsUniqueIDList = new List<int>();
			}

			return this.excludeTroopsUniqueIDList;
		}

		set {
			this.excludeTroopsUniqueIDList = value;
		}
	}

	[Obsolete("Use GetBattleResult(int) instead.")]
	public ShareBattleResult GetBattleResult(int fameAddition, int levelAddition)
	{
		// levelAddition is ignored.
		return GetBattleResult(fameAddition);
	}
	/// <summary>
	/// The cached result is created on first use and then overwritten field by field on each call.
	/// Troop results and level-up data are reset before the drop-derived fields are rebuilt. Gold
	/// progress is Gold / MaxGold, for example 500 / 2000 gives 0.25, and is 0 when MaxGold is not
	/// positive.
	/// </summary>
	public ShareBattleResult GetBattleResult(int fameAddition)
	{
		if (this._ShareBattleResult == null)
			this._ShareBattleResult = this.GetNewBattleResult ();

		this._ShareBattleResult.fameGet = fameAddition;
		this._ShareBattleResult.rankNow = this.CastleRank;
		this._ShareBattleResult.levelUpKingdomRank = null;
		this._ShareBattleResult.troopsResult = new ShareBattleResult.TroopsResult[0];

		// If dropItemList is still null, CheckDropResult falls back to GetDropItemList, which
		// creates it empty.
		this.CheckDropResult (ref this._ShareBattleResult, this.dropItemList);
		this._ShareBattleResult.goldNow = this.Gold;
		this._ShareBattleResult.goldProgress = 
			(this.MaxGold > 0)?
				((float)this.Gold / (float)this.MaxGold):
				0f;

		return this._ShareBattleResult;
	}

	public void SetBattleResult(bool isInSeesion, ShareBattleResult result, int rankBefore)
	{
		// A null result leaves the previously stored result in place.
		if (result == null)
			return;

		this._ShareBattleResult = result;

		if (isInSeesion)
			this.UpdateShareDataByBattleResult (this._ShareBattleResult, rankBefore);
	}

	private void UpdateShareDataByBattleResult(ShareBattleResult br, int rankBefore)
	{
		if (br == null)
			return;

		// Rank and fame are touched only when fame was gained or the rank changed. When the
		// current rank is below rankBefore, the rank is raised to rankBefore and isRankUp is set.
		// The first pre-rank-up value is kept because playerRankPrevBefore is written only while
		// it is 0.
		if (br.fameGet > 0 || this.CastleRank != rankBefore) {
			if (this.CastleRank < rankBefore) {
				this.isRankUp = true;
				if(this.playerRankPrevBefore==0) {
					this.playerRankPrevBefore = this.CastleRank;
				}

				this.CastleRank = rankBefore;

				// Stamina.
				if(this.dontSaveRankUpFlag==false) {
					// Stamina is refilled to its maximum unless dontSaveRankUpFlag is set.
					this.Stamina = this.MaxStamina;
					this.CommonData_Player.GetPlayerData().UpdateRecoverStaminaDate();
				}

				if(this.dummyPlayerRankAdditionalFlag==false) {
					this.dummyPlayerRankAdditionalValue = 3;
					this.CommonData_Player.GetPlayerData().UpdateRecoverDate ();
				}
			}

			if (br.fameGet > 0) {
				this.AddFameExp(br.fameGet);
			}
		}


		// Chara.
		if (br.troopsResult != null) {
			// Results are matched to party members by position: the leader first, then supporters
			// in order. The loop stops at the shorter of the two lists, so with 3 results and a
			// leader plus one supporter, only the first two results are applied. Null members or
			// null results are skipped.
			Share.TroopsData leader;
			Share.TroopsData[] supporter;
			ShareTroopsDB.Instance.GetTroopsDataInParty (this.PartyNo, out leader, out supporter);
			List<Share.TroopsData> battleAddTroops = new List<Share.TroopsData> ();
			battleAddTroops.Add (leader);
			battleAddTroops.AddRange (supporter);

			ShareBattleResult.TroopsResult[] trrss = br.troopsResult;
			for (int i = 0; i < trrss.Length && i < battleAddTroops.Count; i++) {
				var trsd = battleAddTroops [i];
				var matrs = trrss [i];
				if (trsd == null || matrs == null)
					continue;

				this.AddTroopsTotalExp(trsd, matrs.expGet);
			}
		}

		// Material.
		if (br.getEvolutionMaterials.Count () > 0) {
			foreach (var data in br.getEvolutionMaterials.Where (
				        a => {
					        var card = a.itemMaterialParameterInformation;
					        return card != null && card.itemType == ITEM_TYPE.EVOLUTION_MATERIAL;
				        }
			        )) {
				int no = data.itemMaterialParameterInformation.MaterialNo;
				int num = data.length;
				List<ItemStoreData> matLis = this.CommonData_Item.GetEvolutionMaterialStoreList ();

				ItemStoreData isd = matLis.Find (x => {
					return x.dataNo == no;
				});
				if (isd != null) {
					isd.Increment (num);
				} else {
					isd = new ItemStoreData (no, num, ITEM_TYPE.EVOLUTION_MATERIAL);
					matLis.Add (isd);
				}
			}
		
			foreach (var data in br.getEvolutionMaterials.Where (
				        a => {
					        var card = a.itemMaterialParameterInformation;
					        return card != null && card.itemType == ITEM_TYPE.WEAPON_MATERIAL;
				        }
			        )) {
				int no = data.itemMaterialParameterInformation.MaterialNo;
				int num = data.length;
				List<ItemStoreData> matLis = this.CommonData_Item.GetWeaponMaterialStoreList ();

				ItemStoreData isd = matLis.Find (delegate(ItemStoreData a) {
					return a.dataNo == no;
				});
				if (isd != null) {
					isd.Increment (num);
				} else {
					isd = new ItemStoreData (no, num, ITEM_TYPE.WEAPON_MATERIAL);
					matLis.Add (isd);
				}
			}
		}

		// Weapon.
		if (br.getWeapons.Count () > 0) {
			// Same merge rule as materials, keyed by weapon id into the weapon store.
			foreach (var data in br.getWeapons) {
				int no = data.weaponParameterInformation.WeaponId;
				int num = data.length;
				List<ItemStoreData> matLis = this.CommonData_Item.GetWeaponStoreList ();
    
				ItemStoreData isd = matLis.Find (delegate(ItemStoreData a) {
					return a.dataNo == no;
				});
				if (isd != null) {
					isd.Increment (num);
				} else {
					isd = new ItemStoreData (no, num, ITEM_TYPE.WEAPON);
					matLis.Add (isd);
				}
			}
		}


		// Guardian.
		if (br.getCrystal.Count () > 0) {
			// Each crystal gets a fresh unique id that avoids the ids in the current crystal list.
			// That exclusion list is rebuilt on every iteration. The crystal's level is passed as
			// the stored count.
			foreach (var data in br.getCrystal) {
				int no = data.guardianInformation.GuardianID;
				int num = data.level;

				var excludeUniqueId = new List<int>();
				if(this.CommonData_Item.GetCrystalList().Count>0) {
					excludeUniqueId = this.CommonData_Item.GetCrystalList().Select(
						a=>a.NoCrystal
					).ToList();
				}

				int uniqueId = this.GEN_DUMMY_GURDIAN_UID(ref excludeUniqueId);
				var crs = this.CreateCrystalStoreInfo (uniqueId, no, num);

				this.CommonData_Item.AddCrystal (crs);
			}
		}

		// Chara GET.
		if (br.getTroops.Count() > 0) {
			foreach (var data in br.getTroops) {
				var td = data.troopsData;
				// Receive dates not later than the first availability time are replaced with the
				// current time.
				if (td.ReceiveDate <= GameDataHolder.GET_DUMMY_AVAILABLITIY_TIME_FIRST()) {
					td.ReceiveDate = ShareTime.Now;
				}

				var curTrs = CommonData_Troops.GetDataSet();

				// A troop with UID 0 gets a generated id that avoids every UID in the current data
				// set.
				if (td.UID == 0) {
					var listUid = new List<int> ();
					if (curTrs.Length > 0) {
						listUid = curTrs.Select (a => a.UID).ToList ();
					}

					td.UID = this.GEN_DUMMY_TROOPS_UID (ref listUid);
				}

				List<Share.TroopsData> listTrs = curTrs.ToList ();
				listTrs.Add (td);

				// The whole data set array is replaced each iteration, so the next troop's UID
				// check already sees this one.
				CommonData_Troops.TroopsDataSet = listTrs.ToArray();
			}
		}

		// Gold.
		if (br.goldGet > 0) {
			// Gold gained is capped before the int cast; for example, 1,500,000,000 adds only
			// 999,999,999.
			long longGet = br.goldGet;
			if (longGet > 999999999L) {
				longGet = 999999999L;
			}
			this.Gold += (int)longGet;
		}

		// Ticket.
		if (br.getTickets.Count () > 0) {
			// Tickets use the same merge rule as materials, keyed by ticket number.
			foreach (var data in br.getTickets) {
				int no = data.ticketInformation.NoTicket;
				int num = data.length;
				List<ItemStoreData> matLis = this.CommonData_Item.GetTicketStoreList ();

				ItemStoreData isd = matLis.Find (delegate(ItemStoreData a) {
					return a.dataNo == no;
				});
				if (isd != null) {
					isd.Increment (num);
				} else {
					isd = new ItemStoreData (no, num, ITEM_TYPE.TICKET);
					matLis.Add (isd);
				}
			}
		}

		this.ExcludeTroopsUniqueIDList.Clear ();
	}

	/// <summary>
	/// Fame is added to Exp and playerFameNext becomes the progress past the current rank's total
	/// requirement, clamped to 0..999,999,999. For example, with Exp 1,200 and a requirement of
	/// 1,000, it becomes 200. At or above MaxCastleRank it is 0.
	/// </summary>
	public void AddFameExp(long fameExp)
	{
		this.Exp += fameExp;
		if (this.CastleRank < this.MaxCastleRank) {
			long expNow = this.CalcTotalNextExp (this.CastleRank, 1);
			long expProgress = this.Exp - expNow;

			if (expProgress < 0) {
				expProgress = 0;
			}
			if (expProgress > 999999999L) {
				expProgress = 999999999L;
			}
			this.playerFameNext = (int)expProgress;
		} else  {
			this.playerFameNext = 0;
		}
	}

	/// <summary>
	/// The server drop list is left untouched; ClearServerDropList handles that.
	/// </summary>
	public void ClearBattleResult()
	{
		this._ShareBattleResult = GetNewBattleResult ();
		this.InitDropItemList ();
		this.ExcludeTroopsUniqueIDList.Clear ();
		this.ClearDummyDropList ();
	}

	/// <summary>
	/// Collections start as empty arrays rather than null, so a fresh result can pass through
	/// UpdateShareDataByBattleResult, whose Count() calls need non-null arrays.
	/// </summary>
	public ShareBattleResult GetNewBattleResult()
	{
		ShareBattleResult battleResult = new ShareBattleResult ();
		battleResult.fameGet = 0;
		battleResult.fameNext = 0;
		battleResult.fameProgress = 0f;
		battleResult.rankNow = 1;
		battleResult.goldGet = 0;
		battleResult.goldNow = 0;
		battleResult.goldProgress = 0f;
		battleResult.troopsResult = new ShareBattleResult.TroopsResult[0];
		battleResult.levelUpKingdomRank = null;
		battleResult.getEvolutionMaterials = new ShareBattleResult.GetEvolutionMaterials[0];
		battleResult.getWeapons = new ShareBattleResult.GetWeapons[0];
		battleResult.getTroops = new ShareBattleResult.GetTroops[0];
		battleResult.getCrystal = new ShareBattleResult.GetCrystal[0];
		battleResult.getTickets = new ShareBattleResult.GetTicket[0];

		return battleResult;
	}

	/// <summary>
	/// Without a list argument, the holder's own drop item list is used. Each result field is
	/// rebuilt from the drops: materials, weapons, crystals, troops, gold and tickets.
	/// </summary>
	public void CheckDropResult(ref ShareBattleResult br, List<DropItemData> dropItemDataList = null)
	{
		if (dropItemDataList == null) {
			dropItemDataList = this.GetDropItemList ();
		}

		ShareUtils.OrderInfo<DropItemData>[] orders = new ShareUtils.OrderInfo<DropItemData>[]{};

		// Material.
		{
			var materialList = new List<ShareBattleResult.GetEvolutionMaterials> ();
			// Evolution materials are handled in the first pass and weapon materials in the
			// second. Distinct item ids are sorted ascending, and ids without material info are
			// skipped. The 6-entry limit spans both passes, so weapon materials only fill slots
			// left over. Quantities sum the positive DropNum values and are capped at 99; for
			// example, drops of 60 and 50 give 99.
			for (int j = 0; j < 2; j++) {
				var itemType = (j == 1) ? ITEM_TYPE.WEAPON_MATERIAL : ITEM_TYPE.EVOLUTION_MATERIAL;

				var i = dropItemDataList.Where (
					y => {
						return (itemType == ITEM_TYPE.WEAPON_MATERIAL)?y.ExistDropWeaponMaterial:y.ExistDropEvolutionMaterial;
					}
				).ToArray ();
				var dict = new List<int> ();
				foreach (var di in i) {
					var no = di.ItemId;

					if (dict.Contains (no))
						continue;
					
					dict.Add (no);
				}

				dict.Sort ();


				foreach (var no in dict) {
					var matInformation = (itemType == ITEM_TYPE.WEAPON_MATERIAL) ? CommonData_Item.GetWeaponMaterialInfoByNo (no) : CommonData_Item.GetEvolutionMaterialInfoByNo (no);
					if (matInformation == null) {
						continue;
					}

					if (materialList.Count >= 6) {
						break;
					}

					int num = 0;

					DropItemData[] items = i.Where (di => {
						return (di.ItemId == no);
					}).ToArray ();
					foreach (var item in items) {
						if (item.DropNum > 0) {
							num += item.DropNum;
						}
					}

					if (num > 99) {
						num = 99;
					}

					var gmem = new ShareBattleResult.GetEvolutionMaterials (matInformation, num);
					materialList.Add (gmem);
				}
			}
			br.getEvolutionMaterials = materialList.ToArray ();
		}


		// Weapon drops are ordered by weapon number. Each drop becomes its own entry with count 1
		// and the weapon info's SuccessGrade.
		orders = new ShareUtils.OrderInfo<DropItemData>[] {
			new ShareUtils.OrderInfo<DropItemData> (y => y.DropWeaponNo, false)
		};
		int i2_offset = 0;
		var eqs = dropItemDataList
			.Where (a => a.ExistDropWeapon).ToArray ()
				.OrdersBy (orders).ToArray ()
				.Select (dd => {
			var info = ShareItemDB.Instance.GetWeaponParamInfoByNo (dd.DropWeaponNo);
			return new ShareBattleResult.GetWeapons (info, info.SuccessGrade, 1);
		}).ToArray ();
		br.getWeapons = eqs;



		orders = new ShareUtils.OrderInfo<DropItemData>[] {
		};
		int i3_offset = 0;
		// Each crystal drop becomes its own entry carrying the drop's level and count 1.
		var crys = dropItemDataList
			.Where (a => a.ExistDropCrystal &&
				a != null)
				.Select (dd => {
			var info = ShareDefenseDB.Instance.GetGuardianInfoByNo (dd.DropCrystalNo);
			return new ShareBattleResult.GetCrystal (info, dd.Level, 1);
		}).ToArray ();
		br.getCrystal = crys;

		// Chara.
		List<int> excludeDicList = new List<int> ();
		foreach (var ltd in ShareTroopsDB.Instance.GetDataSet()) {
			var troopsUid = ltd.UID;
			if (troopsUid == 0 || excludeDicList.Any (a => {
				return a == troopsUid;
			}) == true) {
				continue;
			}

			excludeDicList.Add (troopsUid);
		}

		int this_dummy_troopsdeckno_offset = 0;

		orders = new ShareUtils.OrderInfo<DropItemData>[] {
		};
		var dropItemDataList_TroopsReserved = dropItemDataList
			.Where (a => a.ExistDropTroops).ToArray ()
				;
		List<int> excludeTroopsUniqueIDList = new List<int>();
		foreach (var i4 in dropItemDataList_TroopsReserved) {
			if (i4.ExistDropTroops == false
				|| excludeTroopsUniqueIDList.Any(a=>a==i4.ItemId) == true
				)
				continue;

			excludeTroopsUniqueIDList.Add (i4.ItemId);
		}

		// Each troops drop is built from its ItemId with a deck offset counting 0, 1, 2 in drop
		// order. Duplicate ItemIds still produce separate troops.
		var trss = dropItemDataList_TroopsReserved.Select (dd => {
			var tr = ConvertTroopsData(
				PlayerData.TroopsDataMini.Create(dd.ItemId)
				, this_dummy_troopsdeckno_offset++);
			return new ShareBattleResult.GetTroops (tr, true);
		}).ToArray ();
		br.getTroops = trss;


		// Gold.
		int gold = 0;
		// Gold sums only positive DropGold values, and the total is clamped to 0..999,999,999.
		foreach (var item in dropItemDataList.Where(a=>a.DropGold > 0)) {
			gold += item.DropGold;
		}
		br.goldGet = UnityEngine.Mathf.Clamp (gold, 0, 999999999);


		orders = new ShareUtils.OrderInfo<DropItemData>[] {
			new ShareUtils.OrderInfo<DropItemData>(y=>y.DropTicketNo, false)
		};
		// Ticket drops are ordered by ticket number, and each keeps its own DropNum as the count.
		var ticketDropList = dropItemDataList
			.Where (a => a.DropTicketNo > 0).ToArray ()
				.OrdersBy (orders).ToArray ();
		br.getTickets = ticketDropList.Select (a => {
			var ticketInfo = ShareItemDB.Instance.GetTicketInfoByNo (a.DropTicketNo);

			var tickets = new ShareBattleResult.GetTicket (ticketInfo, a.DropNum);
			return tickets;
		}).ToArray ();
	}


	/// <summary>
	/// Created on first use.
	/// </summary>
	public List<DropItemData> GetDropItemList()
	{
		if (this.dropItemList == null) {
			this.InitDropItemList ();
		}
		return this.dropItemList;
	}


	/// <summary>
	/// Replaces the list with a new one, so references handed out earlier keep the old contents.
	/// </summary>
	public void InitDropItemList()
	{
		this.dropItemList = new List<DropItemData>();
	}

	public void AddDropItemDataList(DropItemData info)
	{
		// Null entries are ignored.
		if (info != null) {
			this.GetDropItemList ().Add (info);
		}
	}

	public long CalcTotalNextExp(int unitLevel, int levelInterval = 1)
	{
		return CommonData_Factory.SumTotalFameRequireRankUp (unitLevel, levelInterval);
	}


	/// <summary>
	/// Rank climbs from 1 while the total required for the next rank is not above totalFame.
	/// keepFame is what is still missing for the next rank, and 0 once MaxCastleRank is reached.
	/// For example, if rank 2 needs 100 and rank 3 needs 300, a totalFame of 150 gives rank 2 with
	/// keepFame 150.
	/// </summary>
	public int CheckRankFromTotalFame(long totalFame, out int keepFame)
	{
		int rank = 1;
		int nextRank = rank + 1;
		long nextRankFameRequired = CalcTotalNextExp (nextRank);
		keepFame = (int)(nextRankFameRequired - totalFame);
		while (keepFame <= 0 && rank < this.MaxCastleRank) {
			rank++;
			nextRank++;
			nextRankFameRequired = CalcTotalNextExp (nextRank);
			if (rank >= this.MaxCastleRank) {
				keepFame = 0;
				break;
			}
			keepFame = (int)(nextRankFameRequired - totalFame);
		}
		return rank;
	}
	public long GetTroopsTotalExpByUid(int uid)
	{
		// A UID of 0 skips the lookup, so the total is 0.
		var trs = (uid!=0)? CommonData_Troops
			.GetTroopsDataByUid(uid): null;

		return GetTroopsTotalExp (trs);
	}
	public long GetTroopTotalExp(Share.TroopsData td)
	{
		return GetTroopsTotalExp (td);
	}
	/// <summary>
	/// Adds the experience still needed for the next level, floored at 0, to the summed requirement
	/// of the levels already reached (that part only when Level &gt; 0). A null troop gives 0.
	/// </summary>
	public long GetTroopsTotalExp(Share.TroopsData trs)
	{
		if (trs != null) {
			int qNo = trs.TroopsNo;
			int tEx = trs.Exp;
			int tLv = trs.Level;

			int toNext1 = GetTroopsNextExpByTroopsNo (qNo, tLv, tEx);
			int toNext2 = toNext1 - trs.Exp;
			if (toNext2 < 0) {
				toNext2 = 0;
			}
			long totalFame = (long)toNext2;

			if (tLv > 0) {
				totalFame += CalcTroopsTotalNextExp (qNo, tLv, tEx);
			}

			return totalFame;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Non-positive experience leaves the troop unchanged. The return value is the troop's level
	/// afterward.
	/// </summary>
	private int AddTroopsTotalExp(Share.TroopsData td, int addExp)
	{
		if (td == null) {
			return 0;
		}

		if (addExp > 0) {
			long total = GetTroopTotalExp (td);
			total += (long)addExp;

			this.ChangeTroopsLevelByTotalExp (td, total);
		}

		return td.Level;
	}

	/// <summary>
	/// The level and the leftover experience both come from CommonData_Troops for the given total.
	/// </summary>
	private void ChangeTroopsLevelByTotalExp(Share.TroopsData troopsData, long totalExp)
	{
		if (troopsData == null) {
			return;
		}

		int keepExp;
		int level = CommonData_Troops
			.GetTroopsLevelByTotalExp (troopsData, totalExp, out keepExp);
		troopsData.Level = level;
		troopsData.Exp = keepExp;
	}

	public int GetTroopsNextExpByTroopsNo(int troopNo, int level, int exp)
	{
		return ShareTroopsDB.Instance.GetTotalExpRequireNextLevelUp (level, troopNo, exp);
	}

	public long CalcTroopsTotalNextExp(int troopNo, int level, int exp)
	{
		return ShareTroopsDB.Instance.SumTotalExpRequireLevelUp (troopNo, exp, level, 1);
	}

	/// <summary>
	/// Builds a new troop through the mini form with the new level and zero experience. Returns
	/// null when conversion yields null.
	/// </summary>
	public Share.TroopsData GetLevelChangedTroopsData(Share.TroopsData t, int newLevel)
	{
		PlayerData.TroopsDataMini newTroopsData = PlayerData.TroopsDataMini.Convert (t);
		if (newTroopsData != null) {
			newTroopsData.Level = newLevel;
			newTroopsData.Exp = 0;
			return this.ConvertTroopsData (newTroopsData, 0, false);
		}
		return null;
	}

	private void UpdateShareShopData()
	{
		ShareShop mst = CommonData_Shop;
		mst.UpdateJewelInfos (null);
		mst.UpdateVsMedalInfos (null);
		mst.UpdateExpansionStoreFrameInfos (null);
		mst.UpdateFactoryLevelUpRequireJewelInfos (null);
		mst.UpdateProductCompleteRequireJewelInfos (null);
	}

	private void UpdateShareShopDataFromServer()
	{
	}

	public double CalcMaxStaminaRequireTime()
	{
		return this.GetMaxStaminaRemainingTime ().TotalSeconds;
	}
	/// <summary>
	/// Time until the next recovery, plus one full interval for each further point missing. For
	/// example, stamina 7 of 10 with the next point due in 2 minutes and a 5-minute interval gives
	/// 2 + 2 × 5 = 12 minutes. The result is negative if the recovery date has already passed, and
	/// zero at full stamina.
	/// </summary>
	public TimeSpan GetMaxStaminaRemainingTime()
	{
		var playerData = this.CommonData_Player.GetPlayerData();

		var time = TimeSpan.Zero;
		int now = playerData.Stamina;
		int max = this.MaxStamina;
		var staTime = this.playerStaminaRecoverInterval;

		int rest = max - now;
		if (rest > 0) {
			var nowTime = ShareTime.Now;
			var restartTime = playerData.LastStaminaRecoverDate;
			time = restartTime - nowTime;

			if (rest > 1) {
				time += TimeSpan.FromTicks (staTime.Ticks * (rest - 1));
			}
		}

		return time;
	}

	/// <summary>
	/// Same calculation as stamina, with a fixed maximum of 3 medals.
	/// </summary>
	public TimeSpan GetMaxMedalNumRemainingTime()
	{
		var playerData = this.CommonData_Player.GetPlayerData();

		var time = TimeSpan.Zero;
		int now = playerData.VsMedal;
		int max = 3;
		var staTime = this.playerMedalNumRecoverInterval;

		int rest = max - now;
		if (rest > 0) {
			var nowTime = ShareTime.Now;
			var restartTime = playerData.LastVsMedalRecoverDate;
			time = restartTime - nowTime;

			if (rest > 1) {
				time += TimeSpan.FromTicks (staTime.Ticks * (rest - 1));
			}
		}

		return time;
	}

	public TimeSpan playerMedalNumRecoverInterval
	{
		get
		{
			return CommonData.playerParameterRecoveryJewelIntervalTimeSpan;
		}
	}

	public TimeSpan playerStaminaRecoverInterval
	{
		get
		{
			// A positive configured stamina interval wins; otherwise the castle data's
			// IntervalMinutes is used.
			if (CommonData.playerParameterRecoveryStaminaInterval > 0) {
				return CommonData.playerParameterRecoveryStaminaIntervalTimeSpan;
			}
			return TimeSpan.FromMinutes ((double)CommonData_Factory.GetCastleData ().IntervalMinutes);
		}
	}

	public partial class HelperSelectData
	{
		public bool isFriend;
		public HelperTroopsData helperTroopsData;
		public int index;

		/// <summary>
		/// index is not set here and stays 0 until assigned.
		/// </summary>
		public HelperSelectData(HelperTroopsData helperData, bool friend)
		{
			this.helperTroopsData = helperData;
			this.isFriend = friend;
		}
	}
}
