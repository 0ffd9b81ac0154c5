/*
 * Builds the game's shared state for new games, tutorial steps, local save data and server data,
 * and sets the tutorial and PvP flags. SetupNewGameDataByStep turns a new-game step into stage
 * results, sums the clear rewards into fame, gold, bond points and free jewels, and then sets
 * rank, facilities, troops and guardians through SetupTroopsAndDefenseByStep. That method builds
 * the party through SetDefaultTroopsParty and SetupDefaultParty. CheckTutorialDebugSetting runs
 * the same path once from a loaded TutorialData asset. Prefabs load through LoadDataPrefab, which
 * reuses existing instances. UpdataShareData and SetupStandaloneShareData keep flags so their
 * one-time work is not repeated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;
using UnityEngine;

public partial class GameDataHolder
{
	/// <summary>
	/// Built lazily from CommonData.TROOPS_PARTY and cached; a missing param caches an empty array, so the
	/// value is never null after the first read.
	/// </summary>
	public int[] DefaultPartyTroopsNos {
		get {
			if (defaultPartyTroopsNos == null) {
				CommonData.TroopsPartyParam	partyParam = CommonData.TROOPS_PARTY;
	
				this.defaultPartyTroopsNos = (partyParam != null) ? partyParam.TroopsNos : new int[0];
			}
			return defaultPartyTroopsNos;
		}
	}

	public int[] TutorialTroopsNos {
		get {
			// Unlike DefaultPartyTroopsNos, this is not cached: the asset is loaded on every read,
			// and a missing asset gives a new empty array each time.
			TutorialData	tutorialData = TutorialData.LoadAsset();
			return (tutorialData != null)
				? tutorialData.gxp
				: new int[0];
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 新規ゲーム開始時のデータをセットする
	/// </summary>
	/// <param name="step">ニューゲームのステップ</param>
	//--------------------------------------------------------------------------------
	private void SetupNewGameDataByStep(int step, bool isSkipped = false) {
		long	totalFame = 0;		//	総獲得名声値の初期値
		int		gold = 0;		//	ゴールドの初期値
		int		bondPoint = 0;
		int		freeJewel = 0;

		// Only positive steps start from CommonData.GOLD and CommonData.JEWEL, and a negative
		// setting is clamped to zero so the rewards added below start from a non-negative base.
		// Step 0 keeps both at zero.
		if (step > 0) {
			gold = CommonData.GOLD;
			if (gold < 0) {
				gold = 0;
			}
			freeJewel = CommonData.JEWEL;
			if (freeJewel < 0) {
				freeJewel = 0;
			}
		}

		// The returned map links stage numbers to 1 (reached) or 2 (cleared). It is written into
		// the quest data before ChangeWorldMap is called.
		Dictionary<int, int> stageResults = this.GetStageListResultByStep(step);

		CommonData_Quest.UpdateStageDataSetByQuestListResult(stageResults);
		
		ChangeWorldMap();

		int	lastStageNo = 0;
		// Each cleared stage adds its medal reward to fame and its gold reward to gold. It also
		// adds CommonData.GET_FRIENDPOINT_FROM_FRIEND to free jewels, so at step 7 (stages 1 to 3
		// cleared) that value is added three times. A stage missing from ShareQuestDB is skipped
		// by the continue, so it is also left out of the lastStageNo search below.
		foreach (KeyValuePair<int, int> stageResult in stageResults) {
			if(stageResult.Value == 2) {	//	クリア済み
				Share.StageInformation	stageInfo = ShareQuestDB.Instance.GetStageInfoByNo(stageResult.Key);

				if(stageInfo == null) {
					continue;
				}

				//	報酬の取得
				Share.StageClearReward	reward = stageInfo.ClearReward;
				//	名声値
				totalFame += reward.Medal;
				//	ゴールド
				gold += reward.Gold;
				//	絆値
				if(stageResult.Key != 1)
				{
					// Stage 1's piece reward is left out of bond points, which later become every
					// party troop's starting experience.
					bondPoint += reward.Piece;
				}
				//	獲得無料ジュエル
				freeJewel += CommonData.GET_FRIENDPOINT_FROM_FRIEND;
			}

			// Because && binds tighter than ||, this reads (isSkipped && value >= 1) || value >=
			// 2. A skipped step also counts merely reached stages when looking for the highest
			// stage number, while a normal step counts only cleared ones.
			if(isSkipped && stageResult.Value >= 1 || stageResult.Value >= 2) {
				if(lastStageNo < stageResult.Key) {
					lastStageNo = stageResult.Key;
				}
			}
		}

		int		rank = 1;
		// Negative steps stand for the PvP stage. Rank comes from the rank where PvP appears, fame
		// is the matching CalcTotalNextExp total, and the current Gold and storedFreeJewel are
		// kept, so the reward sums gathered above are dropped. No stage is selected in this
		// branch.
		if(step < 0)
		{	//	PVPステップ
			rank = SharePvp.GetAvailablePvpRank();	//	PVPの出現するランク

			totalFame = CalcTotalNextExp(rank);
			gold = Gold;
			freeJewel = storedFreeJewel;
		}
		else
		{	//	フリーモードステップ
			int		restFame = 0;
			// Rank is first derived from the summed fame. From step 9 on it is replaced by the PvP
			// rank and its matching fame total, just as in the negative branch, but the gathered
			// gold and jewels are kept.
			rank = CheckRankFromTotalFame(totalFame, out restFame);
			if(step >= 9) {
				//	PVP有り
				rank = SharePvp.GetAvailablePvpRank();	//	PVPの出現するランク
				totalFame = CalcTotalNextExp(rank);
			}

			if(lastStageNo > 0) {
				// Passes one less than the highest counted stage number: with stage 3 as the
				// highest, 2 is passed. When no stage was counted, lastStageNo stays 0 and nothing
				// is selected.
				SetSelectStage(Share.QUEST_TYPE.NORMAL, 0, lastStageNo - 1, true);
			}
		}

		// Rank, fame, gold and free jewels are written to holder state only here, after both
		// branches have settled them.
		ChangeRank(rank);
		Exp = totalFame;
		Gold = gold;
		storedFreeJewel = freeJewel;

		bool	isPlantUpgraded = false;
		bool	isCrystalObtained = false;
		// A negative step upgrades the plant but grants no crystal. Step 7 when skipped, or any
		// step above 7, does both (again && before ||). Step 7 without skipping gives neither, so
		// the plant stays at level 1.
		if(step < 0) {
			isPlantUpgraded = true;
		}
		else if(step == 7 && isSkipped || step > 7) {
			isPlantUpgraded = true;
			isCrystalObtained = true;
		}
		//	1進化までの工場
		BarrackLevel = 1;
		DefenseLevel = 1;
		PlantLevel = (isPlantUpgraded == true) ? 2 : 1;

		// The bond points summed above are passed as the base total experience for every troop in
		// the first party.
		SetupTroopsAndDefenseByStep(step, isSkipped, bondPoint);

		// The item store list is cleared before the crystal rewards below are added, so those
		// materials are the only store entries this setup adds.
		ClearShareItemStoreDataList();

		// This condition matches the one SetupTroopsAndDefenseByStep uses to equip the tutorial
		// weapon on the leader, except for negative steps: there the weapon is equipped (step
		// becomes 11) but no crystal or materials are granted.
		if (isCrystalObtained) {
			//	クリスタル取得クエストでの報酬を取得しておく、及び報酬獲得
			int			crystalNo = TutorialData.GetTutorialGetCrystalNo();
			int			crystalGrade = 2;
			Share.CrystalParameterInformation	crystalInfo = CommonData_Item.CreateNewCrystalStoreInfo((int)Share.QUEST_TYPE.NORMAL, crystalNo, crystalGrade);
			// The count parameter is looked up by the crystal's NoPlant. When it is missing, no
			// materials are granted, but the tutorial recipe number is still passed to
			// useWeaponMaterialOfRecipe below.
			CrystalData.WeaponMaterialSelectCountParam	countParam = CrystalData.SafeGetWeaponMaterialCountParam(crystalInfo.NoPlant);

			if(countParam != null) {
				// Each material number returned for the crystal's guardian and plant adds one unit
				// of that material to the store.
				int[]		materialNos = CommonData_Item.GetWeaponMaterialNosInRateParamList(crystalInfo.DefenseGuardianNo, crystalInfo.NoPlant, countParam.Count, false);
				foreach (int materialNo in materialNos) {
					Share.ItemMaterialParameterInformation	materialInfo = ShareItemDB.Instance.GetWeaponMaterialInfoByNo(materialNo);
					CommonData_Item.IncrementItemMaterialStore(materialInfo, 1);
				}
			}

			int		recipeNo;
			TutorialData.GetTutorialWeaponNo(out recipeNo);
			CommonData_Item.useWeaponMaterialOfRecipe(recipeNo);
		}
	}

	//--------------------------------------------------------------------------------
	//	ステップに応じたステージのクリア状況（1=到達済み、2=クリア済み）を取得する
	//--------------------------------------------------------------------------------
	private Dictionary<int, int> GetStageListResultByStep(int step = 1) {
		// Steps below 3 clear nothing and return an empty map. Step 3 clears stage 1, step 5 adds
		// stage 2, step 7 adds stage 3, and negative steps are treated as step 9.
		var	result = new Dictionary<int, int>();
		var	reachedStageNos = new List<int>();
		var	clearedStageNos = new List<int>();

		if(step < 0) {
			step = 9;
		}
		if(step >= 3) {
			clearedStageNos.Add(1);
		}
		if(step >= 5) {
			clearedStageNos.Add(2);
		}
		if(step >= 7) {
			clearedStageNos.Add(3);
		}
		// The highest cleared number picks the reached stages through
		// GetNormalStageNosByClearStageNo. For step 5 this is stage 2, so the stages returned for
		// 2 are marked 1.
		if(clearedStageNos.Count > 0) {
			int	maxClearNo = 0;
			foreach(int clearNo in clearedStageNos) {
				if(maxClearNo < clearNo) {
					maxClearNo = clearNo;
				}
			}
			if(maxClearNo > 0) {
				int[]	stageNos = GetNormalStageNosByClearStageNo(maxClearNo);
				reachedStageNos.AddRange(stageNos);
			}
		}

		foreach(int stageNo in reachedStageNos) {
			result[stageNo] = 1;
		}
		// Cleared stages are written last, so a stage returned both as reached and as cleared ends
		// as 2.
		foreach(int stageNo in clearedStageNos) {
			result[stageNo] = 2;
		}

		return result;
	}

	//--------------------------------------------------------------------------------
	//	初期部隊をセットする
	//--------------------------------------------------------------------------------
	private void SetDefaultTroopsParty(bool useGachaTroops) {
		Share.TroopsData[]	troopsDataSet;
		int		gachaTroopsNo = 0;
		// The gacha troop number is read from the shared tutorial data only when asked for;
		// otherwise it stays 0 and the default set is used.
		if(useGachaTroops) {
			Share.NewGameTutorialData	tutorialData = ShareTutorial.Instance.GetNewGameTutorialData();
			gachaTroopsNo = tutorialData.GachaTroopsNo;
		}

		// A gacha troop number of 0 means no gacha pick, so the default set is used. Otherwise the
		// gacha troop replaces the first entry of DefaultPartyTroopsNos and the rest follow in order, all at level 1.
		if(gachaTroopsNo == 0) {
			troopsDataSet = GetDefaultTroopsDataSet();
		}
		else {
			var	troopsNos = new List<int>();
			troopsNos.Add(gachaTroopsNo);
			// Skip(1) drops the first default troop number. If DefaultPartyTroopsNos is empty, the
			// party is the gacha troop alone.
			troopsNos.AddRange(DefaultPartyTroopsNos.Skip(1).ToArray());
			troopsDataSet = GenTroopsDataSetByNos(troopsNos.ToArray(), 1);
		}
		// The troop set must be stored before SetupDefaultParty, which reads the troops back
		// through CommonData_Troops.GetDataSet() to fill the parties.
		CommonData_Troops.TroopsDataSet = troopsDataSet;
		SetupDefaultParty(false);
	}

	//--------------------------------------------------------------------------------
	//	レンタル部隊をセットする
	//--------------------------------------------------------------------------------
	private void SetRentalTroopsParty(bool setupAllParties) {
		// troopsNos stays null, and is passed as is, when the tutorial asset or its party
		// parameter is missing. The level passed is -1, not the 1 used for default troops.
		int[]	troopsNos = null;
		int		level = -1;
		TutorialData	tutorialData = TutorialData.LoadAsset();
		CommonData.TroopsPartyParam	partyParam = (tutorialData != null)
			? tutorialData.ࢫ
			: null;
		if(partyParam != null) {
			troopsNos = partyParam.TroopsNos;
		}
		CommonData_Troops.TroopsDataSet = GenTroopsDataSetByNos(troopsNos, level);
		SetupDefaultParty(setupAllParties);
	}

	//--------------------------------------------------------------------------------
	//	所持キャラの並び順でパーティを組む
	//--------------------------------------------------------------------------------
	private void SetupDefaultParty(bool setupAllParties) {
		Share.TroopsData[]	troopsDataSet = CommonData_Troops.GetDataSet();
		// All party infos are reset first. Each of the ShareTroopsDB.PARTY_NUM parties is then
		// rebuilt from the owned troop order.
		ResetTroopsPartyInfos();

		for(int partyIndex = 0; partyIndex < ShareTroopsDB.PARTY_NUM; partyIndex++) {
			var	partyInfo = new Share.TroopsPartyInformation(partyIndex);

			int	leaderUid = 0;
			// Every party gets the first owned troop as leader when its UID is nonzero. An empty
			// troop set leaves all parties without a leader.
			if(troopsDataSet.Length > 0) {
				leaderUid = troopsDataSet[0].UID;
				if(leaderUid != 0) {
					partyInfo.SetLeaderTroopsUid(leaderUid);
				}
			}

			// Sub troops are filled only for party 0 unless setupAllParties is set. Troops two to
			// five fill sub slots 0 to 3, and a slot whose UID is 0, or which has no troop, is
			// left unset.
			if(partyIndex == 0 || setupAllParties) {
				int[]	subUids = troopsDataSet.Skip(1).Select(_ => _.UID).ToArray();
				for(int subIndex = 0; subIndex < 4; subIndex++) {
					if(subIndex < subUids.Length) {
						int	subUid = subUids[subIndex];
						if(subUid != 0) {
							partyInfo.SetSubTroopsUid(subIndex, subUid);
						}
					}
				}
			}

			ExchangeTroopsPartyInfo(partyInfo, -1);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 初期キャラの初期レベルを段階的に決定する
	/// </summary>
	/// <param name="step">ニューゲームのステップ</param>
	//--------------------------------------------------------------------------------
	private void SetupTroopsAndDefenseByStep(int step, bool isSkipped, long baseTotalExp = 0) {
		Share.NewGameTutorialData	tutorialData = ShareTutorial.Instance.GetNewGameTutorialData();

		// A negative step counts as 11. That turns on sub troops, the leader's material experience
		// and weapon, and the tutorial guardian below.
		if(step < 0) {
			step = 11;
		}

		bool	isSubTroopsEnabled = true;
		// Sub troops are turned off for steps below 3 and for step 3 when it was not skipped.
		if(step < 3 || step == 3 && isSkipped == false) {	//	ステップ３かつスキップしてない
			isSubTroopsEnabled = false;
		}
		// The party is always rebuilt with the gacha troop allowed. The helper is taken from
		// CommonData's party parameter, because useTutorialData is false.
		SetDefaultTroopsParty(true);
		_ChangedHelperTroopsData = GetToturialHelper();

		var troopsList = new List<Share.TroopsData>();

		int	partyIndex = 0;
		Share.TroopsData	leader;
		Share.TroopsData[]	subTroops;
		// Party 0 must have a leader here, since its UID is read right away.
		CommonData_Troops.GetTroopsDataInParty(partyIndex, out leader, out subTroops);

		tutorialData.Uid = leader.UID;
		// Every quest-reward UID slot is reset to 0. CheckTutorialQuestGetTroopUids later refills
		// the list only when slot 0 is 0.
		tutorialData.QuestGetTroopsUids = Enumerable.Range(0, Share.NewGameTutorialData.QUEST_GET_TROOPS_NUM).Select(_ => 0).ToArray();

		// Clearing sub slot 3 in party 0 does not change the subTroops array fetched above, so
		// that troop is still in troopsList and still gets its level set below.
		if(isSubTroopsEnabled == false && subTroops != null && 3 < subTroops.Length) {
			CommonData_Troops.GetPartyByIndex(partyIndex).SetSubTroopsUid(3, 0);
		}

		int		leaderUid = tutorialData.Uid;	//	初期キャラのUidを取得
		troopsList.Add(leader);
		troopsList.AddRange(subTroops);
		//	部隊全員の経験値を累計獲得経験値から計算して取得する
		foreach (Share.TroopsData troops in troopsList.Where(_ => _ != null)) {
			// Each troop starts from the base total (bond points). Only the leader gets more on
			// top.
			long	totalExp = baseTotalExp;

			if(leaderUid != 0 && leaderUid == troops.UID) {	//	リーダー
				// From step 5 (when skipped) or later, the leader gains the combine experience of
				// feeding each tutorial troop generated at level 1. The generated array is only
				// read here to get those amounts.
				if(step == 5 && isSkipped || step > 5) {
					//	ステップ5をスキップ済み、もしくはそれ以降
					int[]	materialNos = TutorialTroopsNos;
					var		usedUids = new List<int>();
					Share.TroopsInformation[]	materialInfos = materialNos.Select(no => CommonData_Troops.GetTroopsInfoByNo(no)).ToArray();
					Share.TroopsData[]			materials = GenTroopsDataSetByLevel(materialInfos, new int[]{1}, usedUids, true);

					foreach (Share.TroopsData material in materials) {
						if(material != null) {
							//	進化素材で経験値％は無いのでここではSUCCESS_GRADEは常にNORMALを渡す
							int	exp;
							int	cost;
							ShareCombine.Instance.GetCombineInfo(troops, material, out exp, out cost, Share.SUCCESS_GRADE.NORMAL);
							totalExp += exp;
						}
					}
				}

				if(step == 7 && isSkipped || step > 7) {
					//	ステップ7をスキップ済み、もしくはそれ以降
					int		recipeNo;
					int		weaponNo = TutorialData.GetTutorialWeaponNo(out recipeNo);

					troops.EquipWeapon(weaponNo);
				}
			}
			// The level is set from the summed total. For example, with 30 bond points and two
			// materials worth 100 each, the leader gets 230 and the other troops get 30.
			ChangeTroopsLevelByTotalExp(troops, totalExp);
		}

		//--------------------------------------------------
		//	ガーディアンのセットアップ
		List<Share.GuardianData> guardians = new List<Share.GuardianData>();

		// The guardian set is replaced with an empty array and the defense info is reset. That is
		// why, from step 11, AddTutorialGetGaurdian finds no guardians and installs the defaults.
		CommonData_Defense.GuardianDataSet = guardians.ToArray();

		//	防衛設定のセットアップ
		CommonData_Defense.DefenseInfo = GetDefaultDefenseInformation();

		//	11以上の場合、チュートリアルガーディアン取得クエストをクリアしたことにする
		if (step >= 11) {
			AddTutorialGetGaurdian();
		}
	}

	//--------------------------------------------------------------------------------
	//	ガーディアンが居なければ初期ガーディアンをセットする
	//--------------------------------------------------------------------------------
	public bool AddTutorialGetGaurdian() {
		// Defaults are installed, and the defense info reset, only when no guardian is owned.
		// Otherwise nothing changes and false is returned, so repeated calls add nothing more.
		var	guardians = new List<Share.GuardianData>(CommonData_Defense.GetGuardianDataSet());
		if(guardians.Count == 0) {
			CommonData_Defense.GuardianDataSet = GetDefaultGuardianDataSet(true);
			CommonData_Defense.DefenseInfo = GetDefaultDefenseInformation();
			return true;
		}
		return false;
	}

	//--------------------------------------------------------------------------------
	private Share.GuardianData MakeTutorialGetGaurdian(int troopsUid = 0) {
		// A UID of 0 gets a generated dummy UID, made with a fresh used-UID list.
		if(troopsUid == 0) {
			var	usedUids = new List<int>();
			troopsUid = GEN_DUMMY_TROOPS_UID(ref usedUids);
		}

		TutorialData	tutorialData = TutorialData.LoadAsset();
		int		guardianNo = (tutorialData != null)
			? tutorialData.gxq
			: 0;
		// The guardian number comes from the tutorial asset, or 0 without it. If no guardian
		// matches, the first entry of GetGuardianInfos() and its number are used instead.
		Share.GuardianInformation	guardianInfo = CommonData_Defense.GetGuardianInfoByNo(guardianNo);

		if(guardianInfo == null) {
			guardianInfo = CommonData_Defense.GetGuardianInfos()[0];
			guardianNo = guardianInfo.No;
		}

		return MakeGuardianData(troopsUid, guardianNo, 0, 0, 0.0f, new int[0]);
	}

	//--------------------------------------------------------------------------------
	//	チュートリアル用の助っ人リストを取得する
	//--------------------------------------------------------------------------------
	private Share.HelperTroopsData[] GetToturialHelpers(bool isHead = false) {
		// Always a one-element array. isHead is passed on as useTutorialData.
		var	helpers = new List<Share.HelperTroopsData>() {
			GetToturialHelper(isHead)
		};
		return helpers.ToArray();
	}
	//--------------------------------------------------------------------------------
	//	チュートリアル用の助っ人を取得する
	//--------------------------------------------------------------------------------
	private Share.HelperTroopsData GetToturialHelper(bool useTutorialData = false) {
		// These values are used unless a party parameter is found: the troop number, level 1, the
		// anonymous name and rank 1.
		int		troopsNo = 2005;
		int		plusValue = 0;
		int		troopsLevel = 1;
		int		skillType = 0;
		bool	isFriend = true;
		string	lfName = CommonData.ANONYMOUS_NAME;
		int		lRank = 1;

		int		bonusValue = 0;
		CommonData.TroopsPartyParam	lPP = CommonData.TROOPS_PARTY;
		// The tutorial asset's party parameter replaces CommonData's only when the asset loads. If
		// that parameter is null, the defaults above stay in use.
		if(useTutorialData) {
			TutorialData	lDT = TutorialData.LoadAsset();
			if(lDT) {
				lPP = lDT.ࢫ;
			}
		}
		if(lPP != null) {
			troopsNo = lPP.FriendTroopsNo;
			if(!string.IsNullOrEmpty(lPP.FriendName)) {
				lfName = lPP.FriendName;
			}
			lRank = lPP.FriendRank;
			// A friend rank below 1 falls back to the player's own CastleRank.
			if(lRank < 1) {
				lRank = CastleRank;
			}
		}
		//	部隊から取得する
		var		troopsInfo = CommonData_Troops.GetTroopsInfoByNo(troopsNo);
		// Only the tutorial helper is raised to its troop's maximum level; otherwise the level
		// stays 1.
		if(useTutorialData && troopsInfo != null) {
			troopsLevel = troopsInfo.PLVMaster.MaxLevel;
		}
		Share.SpecialAttackParameterInfomation	specialAttack = (troopsInfo != null && 0 < troopsInfo.SpecialAttackNo) ? troopsInfo.SpecialAttackParam : null;
		// The second skill is picked only when the troop has a special attack with a positive
		// maximum skill level. A missing troop info gives the first skill.
		if(specialAttack != null && 0 < specialAttack.SkillMaxLevel) {
			skillType = 1;	//	スキル2
		}
		else {
			skillType = 0;	//	スキル1
		}
		// isFriend is always true here, so the bonus is always CommonData.GET_FRIENDPOINT_FROM_FRIEND.
		bonusValue = (isFriend == true) ? CommonData.GET_FRIENDPOINT_FROM_FRIEND : CommonData.GET_FRIENDPOINT_FROM_HELPER;

		DateTime	lLogoutTime = Share.ShareTime.Now.AddMinutes(-5);	//	５分前
		DateTime	lLastDay = Share.ShareTime.Now.AddMinutes(-5);	//	５分前
		return new Share.HelperTroopsData(0, 0, troopsNo, troopsLevel, plusValue, skillType, 0, isFriend, lfName, lRank, bonusValue, lLogoutTime) {
			lastDay = lLastDay
		};
	}

	//--------------------------------------------------
	//	タイトル画面で読み込んだTutorialDataのパラメータに依存する方式を作った（強制進化を併用）
	//--------------------------------------------------
	public bool CheckTutorialDebugSetting(ref int step) {
		// Runs at most once, because isTutorialDebugSettingChecked is set on success.
		if(isTutorialDebugSettingChecked) {
			return false;
		}

		// Nothing happens unless the asset loads and its step value is positive. The step is then
		// written back through the ref parameter for the caller.
		TutorialData	tutorialData = TutorialData.LoadAsset();
		if(tutorialData != null && tutorialData.ࡲ > 0) {
			ShareTutorial	shareTutorial = ShareTutorial.Instance;
			Share.NewGameTutorialData	newGameData = shareTutorial.GetNewGameTutorialData();
			Share.PvpTutorialData		pvpData = shareTutorial.GetPvpTutorialData();

			step = tutorialData.ࡲ;
			// Only steps 3 to 7 are stored as StepFirstNo. Any other step stores 0.
			if(3 <= step && step <= 7) {
				newGameData.StepFirstNo = step;	//	強制進化
			}
			else {
				newGameData.StepFirstNo = 0;	//	進化しない
			}
			newGameData.isCompleted = tutorialData.qel.isCompleted;
			newGameData.SetGachaTroopsNo(tutorialData.qel.GachaTroopsNo);
			pvpData.isClear = tutorialData.ࡅ.isClear;
			pvpData.isLocked = tutorialData.ࡅ.isLocked;
			pvpData.isOpen = tutorialData.ࡅ.isOpen;

			// The data for the chosen step is built as if the step was not skipped. Steps 3 and 5
			// then add the rental troops and the quest reward troops.
			SetupNewGameDataByStep(step, false);

			if(step == 3) {
				//	レンタルキャラを紹介する
				SetRentalTroopsData(false);
			}
			if(step == 5) {
				//	クエスト報酬のキャラを追加する
				AddTutorialQuestGetTroops();
			}
			// This applies only at step 9, after the new-game tutorial is complete and PvP is not
			// cleared. The player is set to rank 9, with fame one short of the CalcTotalNextExp
			// total for rank 10; a zero total stays zero.
			if(step == 9 && tutorialData.qel.isCompleted && tutorialData.ࡅ.isClear == false) {
				//	ランクを9にしてステージのクリア状況を更新する
				int		rank = 9;
				long	totalFame = CalcTotalNextExp(rank + 1);
				if(totalFame > 0) {
					totalFame--;
				}
				ChangeRank(rank);
				Exp = totalFame;

				var	stageResults = new Dictionary<int, int>();
				var	clearedStageNos = new List<int>();
				var	reachedStageNos = new List<int>();
				var	nextStageNos = new List<int>();
				int	clearStageNo = 5;
				// Stages whose clear condition is stage 5 are marked cleared (2), and their next
				// stages are marked 0. The reached list stays empty, and since cleared entries are
				// written last, a stage that is both a next stage and cleared ends as 2.
				Share.StageInformation[]	stageInfos = CommonData_Quest.GetStageInfos().Where(_ => _.ConditionClearStageNo == clearStageNo).ToArray();

				clearedStageNos.AddRange(stageInfos.Select(_ => _.StageNo).ToArray());
				nextStageNos.AddRange(stageInfos.Select(m => m.NextStageNo).ToArray());

				foreach (int stageNo in nextStageNos) {
					stageResults[stageNo] = 0;
				}
				foreach (int stageNo in reachedStageNos) {
					stageResults[stageNo] = 1;
				}
				foreach (int stageNo in clearedStageNos) {
					stageResults[stageNo] = 2;
				}
				CommonData_Quest.UpdateStageDataSetByQuestListResult(stageResults);

				ChangeWorldMap();
			}

			// The flag is set only on this success path, so a call where the asset check fails
			// lets a later call try again.
			isTutorialDebugSettingChecked = true;
			return true;
		}
		return false;
	}

	//--------------------------------------------------------------------------------
	//	体験パーティのキャラをクリア報酬として１体ずつ入手する
	//--------------------------------------------------------------------------------
	public void AddTutorialQuestGetTroops() {
		var	troopsDataSet = CommonData_Troops.GetDataSet();
		var	troopsList = new List<Share.TroopsData>(troopsDataSet);
		int[]	troopsNos = TutorialTroopsNos;
		// usedUids is seeded with every owned UID before the tutorial troops are generated at
		// level 1.
		var			usedUids = troopsDataSet.Select(_ => _.UID).ToList();
		//	演習キャラクターを上記テーブルから取得する
		Share.TroopsInformation[]	troopsInfos = troopsNos.Select(no => CommonData_Troops.GetTroopsInfoByNo(no)).ToArray();
		Share.TroopsData[]			newTroops = GenTroopsDataSetByLevel(troopsInfos, new int[]{1}, usedUids, true);
		// The new troops are appended to the owned set, not swapped in, so each call adds another
		// copy of the tutorial troops.
		troopsList.AddRange(newTroops);
		CommonData_Troops.TroopsDataSet = troopsList.ToArray();
	}

	//--------------------------------------------------------------------------------
	//	クエストクリア報酬で貰ったキャラの識別番号を教えます。
	//--------------------------------------------------------------------------------
	public void CheckTutorialQuestGetTroopUids() {
		int[]	troopsNos = TutorialTroopsNos;
		Share.NewGameTutorialData	tutorialData = ShareTutorial.Instance.GetNewGameTutorialData();

		// This runs only while slot 0 is still 0, the state SetupTroopsAndDefenseByStep leaves
		// behind.
		if(tutorialData.QuestGetTroopsUid(0) == 0) {
			{
				var	partyUids = CommonData_Troops.GetPartyByIndex(0).GetTroopsUids();
				// Quest troops are the owned troops outside party 0.
				var	questTroops = CommonData_Troops.GetDataSet().Where(_ => partyUids.Contains(_.UID) == false).ToArray();

				// When there are none, or their count differs from the tutorial list, the tutorial
				// troops are appended again and the list is read again.
				if(questTroops.Length == 0 || questTroops.Length != troopsNos.Length) {
					//	該当するキャラがいない場合はクエスト報酬で貰ったキャラがない可能性が有るので再度リストアップする
					AddTutorialQuestGetTroops();
					questTroops = CommonData_Troops.GetDataSet().Where(_ => partyUids.Contains(_.UID) == false).ToArray();
				}

				// The UIDs stored come from each tutorial troop info's FirstOwnedTroops.
				// questTroops only decides whether troops are added again.
				IEnumerable<Share.TroopsData>	getTroops = troopsNos.Select(no => CommonData_Troops.GetTroopsInfoByNo(no).FirstOwnedTroops);
				tutorialData.QuestGetTroopsUids = getTroops.Select(_ => _.UID).ToArray();
			}
		}
	}

	//--------------------------------------------------
	//	プレイヤーデータ等のロード関連
	//--------------------------------------------------
	//--------------------------------------------------------------------------------
	/// <summary>
	/// プレイヤーデータやゲームデータのロード
	/// </summary>
	private void LoadDataAll()
	{
		// Player data is loaded before game data, and game data before boss data.
		LoadPlayerData();
		LoadGameData();
		LoadBossData();
	}

	//--------------------------------------------------------------------------------
	//	項目	：	データのプレハブをロードする
	//	引数	：	型				：	型
	//			>	prefabData		:	ロードした値を代入する変数
	//			>	resourseName	:	ロードするプレハブのパス
	//			>	parameter		:	パラメータ
	//	戻り値	：	ロードしたデータ
	//--------------------------------------------------------------------------------
	private T LoadDataPrefab<T>(T prefabData, string resourseName, string parameter = "") where T : MonoBehaviour {
		// Reuses a given or existing instance before loading the bundle, so repeated calls do not
		// create duplicates. The loaded object is parented under DataRoot and kept across scene loads.
		if(prefabData == null) {
			prefabData = Component.FindObjectOfType(typeof(T)) as T;
			if(prefabData == null) {
				GameObject	lPrefab;
				// An empty parameter uses the one-argument bundle load; otherwise the parameter is
				// passed along.
				if(parameter == string.Empty) {
					lPrefab = UnityEngine.Object.Instantiate(TelretiaAssetBundle.Load(resourseName)) as GameObject;
				}
				else {
					lPrefab = UnityEngine.Object.Instantiate(TelretiaAssetBundle.Load(resourseName, parameter)) as GameObject;
				}

				if(lPrefab != null) {
					prefabData = lPrefab.GetComponent<T>();
					lPrefab.transform.parent = DataRoot.transform;
					UnityEngine.Object.DontDestroyOnLoad(lPrefab);
				}
				else {
					// When loading fails, only a log line is written and the null it was given is
					// returned.
					Debug.Log(typeof(T) + " Load Error:" + resourseName);
				}
			}
		}

		return prefabData;
	}

	//--------------------------------------------------------------------------------
	//	項目	：	プレイヤーデータのプレハブをロードする
	//	引数	：	なし
	//	戻り値	：	なし
	//--------------------------------------------------------------------------------
	private void LoadPlayerData()
	{
		PlayerData = LoadDataPrefab(PlayerData, GameDataHolder.PlayerPrefabPath);
	}

	//--------------------------------------------------------------------------------
	//	項目	：	ゲームデータのプレハブをロードする
	//	引数	：	なし
	//	戻り値	：	なし
	//--------------------------------------------------------------------------------
	private void LoadGameData()
	{
		GameData = LoadDataPrefab(GameData, GamePrefabPath, PrefabName);
	}

	//--------------------------------------------------------------------------------
	//	項目	：	ボスデータのプレハブをロードする
	//	引数	：	なし
	//	戻り値	：	なし
	//--------------------------------------------------------------------------------
	private void LoadBossData()
	{
		BossData = LoadDataPrefab(BossData, "GameData/BossDataPrefab", PrefabName);
	}
	//--------------------------------------------------

	//--------------------------------------------------
	//	ShareData変更関連
	//--------------------------------------------------
	//--------------------------------------------------------------------------------
	/// <summary>
	/// 各ShareDataのアップデート
	/// </summary>
	private void InitShareData() {
		// Once isShareDataUpdated is set, this does nothing. Otherwise it forces a full update
		// with isLoad false.
		if(isShareDataUpdated)
		{
			return ;		
		}
		UpdataShareData(false);
	}

	//--------------------------------------------------------------------------------
	//	マスターデータから各ShareDataを更新する
	//--------------------------------------------------------------------------------
	public void UpdataShareData(bool isLoad = true) {
		// When TryLoadGameData is false, nothing is updated and the flag is left unset.
		if(!TryLoadGameData)
		{
			return ;		
		}
		// Master data is applied either on a non-load call or on the first call; once isShareDataUpdated is set, a
		// load call skips it.
		if(isLoad==false||isShareDataUpdated==false)
		{
			UpdateShareShopData();
			UpdateShareSkillDB();
			UpdateShareDefenceDBFromMasterData();
			UpdateShareItemDBFromMasterData();
			UpdateShareTroopsDBFromMasterData();
			UpdateShareQuestDBFromMasterData();		//アップデート後に既存のStageDataを参照したい為、一番最後に移動

		}

		// The flag is set after the first pass that gets past TryLoadGameData. After that,
		// InitShareData and load calls skip the update, while non-load calls still run it.
		if(isShareDataUpdated==false)
		{
			isShareDataUpdated=true;		
		}
	}

	//--------------------------------------------------
	//	ShareData新規作成関連
	//--------------------------------------------------

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 単独起動のShareDataをセットアップする
	/// </summary>
	public void SetupStandaloneShareData()
	{
		// Runs only once, guarded by isStandaloneSetUp; a new game is set up at step 1 only when TryPlayerData is false.
		if(isStandaloneSetUp==false)
		{
			SetupSharePlayerData();

			if(TryPlayerData==false)
			{
				SetupNewGameData(true, 1);
			}

			isStandaloneSetUp = true;
		}
	}

	//-----------------------------------------------------------------
	//	プレイヤーデータの初期化
	//-----------------------------------------------------------------
	private void SetupSharePlayerData()
	{
		//--------------------------------------------------
		// 基本ステータス
		//--------------------------------------------------

		bool isResaveBasicParameters = true;

		PlayerData.PlayerBasicProperties playerProperties;
		if(isResaveBasicParameters)
		{
			playerProperties = PlayerData.PlayerProperties;
		}
		else playerProperties = null;
		
		
		// Missing saved properties fall back to the default player settings object.
		if(playerProperties == null)
		{
			playerProperties = PlayerData.DefaultSetting.PlayerBasic;
		}
		
		// When TryPlayerData is false, the capacity and friend-point fields are taken from the default
		// settings, which overwrite the saved values.
		if(TryPlayerData == false)
		{
			//Resave.
			PlayerData.PlayerBasicProperties setting =  PlayerData.DefaultSetting.PlayerBasic;
			playerProperties.FriendPoint   = setting.FriendPoint;
			playerProperties.MaxTroopsNum  = setting.MaxTroopsNum;
			playerProperties.MaxItemyStoreNum  = setting.MaxItemyStoreNum;
			playerProperties.MaxGuardianNum       = setting.MaxGuardianNum;
		}
		//--------------------------------------------------
		// 施設（兵舎・防衛施設）情報
		//--------------------------------------------------
		PlayerData.PlayerBarracksProperties barracks = PlayerData.BarracksProperties;
		// Facility levels come from the three facility properties in the save.
		BarrackLevel = barracks.FactoryBasic.Level;

		PlayerData.PlayerDefenseProperties defense= PlayerData.DefenseProperties;
		DefenseLevel = defense.FactoryBasic.Level;

		PlayerData.PlayerPlantProperties plant = PlayerData.PlantProperties;
		PlantLevel = plant.FactoryBasic.Level;

		//--------------------------------------------------
		// 城情報
		//--------------------------------------------------

		string comment = playerProperties.Comment;

		// The saved main party index is clamped with ShareUtils.ClampIndex against
		// CommonData.USER_MAX_PARTY_NUM before it goes into the castle data.
		int settingIndex = ShareUtils.ClampIndex(PlayerData.MainPartyIndex, CommonData.USER_MAX_PARTY_NUM);
		Share.CastleData castleData = new Share.CastleData((int)Share.CASTLE.NORMAL,0,CommonData.USER_MAX_PARTY_NUM,settingIndex,DefaultGameName,comment,playerProperties.HomeTownArea,playerProperties.LivingArea);
		CommonData_Factory.castleData = castleData;

		// The fame added is the CalcTotalNextExp total for the rank, lowered only by a negative
		// saved FameExp. For example, a total of 1000 with FameExp -200 adds 800, while a positive
		// FameExp is ignored.
		ChangeRank(playerProperties.KingdomRank);
		long totaonew = CalcTotalNextExp(CastleRank);
		if(playerProperties.FameExp < 0L)
		{
			totaonew += playerProperties.FameExp;
		}
		AddFameExp(totaonew);

		//--------------------------------------------------
		// プレイヤー情報
		//--------------------------------------------------
		userName = playerProperties.PlayerName;

		// Paid jewels are counted together with free jewels only when the free count is positive.
		int jewel = playerProperties.NonFreeJewel;
		if(playerProperties.FreeJewel > 0)
		{
			jewel += playerProperties.FreeJewel;
		}
		int friendpoint = playerProperties.FriendPoint;
		bool registedBirth = playerProperties.IsRegistedBirth;
		int year = -1;
		int month = -1;
		int purchasedAmount = 0;
		// Birth year, month and purchased amount are read only for a registered birth date;
		// otherwise they are -1, -1 and 0.
		if(registedBirth)
		{
			year = playerProperties.Year;
			month = playerProperties.Month;
			purchasedAmount = playerProperties.PurchasedAmount;
		}

		// The shared player data is built with gold 0. Gold is assigned right after through the
		// Gold property.
		Share.SharePlayerData shareplayerdata = new Share.SharePlayerData(playerProperties.Uid, 0, jewel, 0, playerProperties.MaxTroopsNum, playerProperties.MaxItemyStoreNum, playerProperties.MaxGuardianNum, friendpoint, registedBirth, year, month, purchasedAmount,castleData.MaxStamina);
		CommonData_Player.PlayerData = shareplayerdata;

		Gold = playerProperties.Gold;
		
		storedVsMedal=playerProperties.VsMedalNum;

		CommonData_Player.GetPlayerData().VsMedalRecoverInterval = playerMedalNumRecoverInterval;

		// The medal recovery date is updated unless recovery is stopped.
		if(isStopVsMedalRecover == false)
		{
			CommonData_Player.GetPlayerData().UpdateRecoverDate();
		}

		// Item, troop, defense and quest data are set up only after the shared player data is in
		// place.
		SetupShareItemStoreDataList();
		SetupShareTroopsDBFromSaveData();
		SetupShareDefenceDBFromSaveData();
		SetupShareQuestDBFromSaveData();
	}

	//--------------------------------------------------------------------------------
	//	サーバ情報をShareDataに反映する
	//--------------------------------------------------------------------------------
	public void SetupSharePlayerDataFromServer()
	{
		// Server data is applied in this order, with UpdateLevelup last so it runs after every
		// other setup step here.
		SetupBasicPropertiesFromServer();
		SetupShareItemStoreDataListFromServer();
		SetupShareTroopsDBFromFromServer();
		SetupSharePartyDBFromSaveDataFromServer();
		SetupShareDefenceDBFromSaveDataFromServer();
		SetupShareExplorePartyFromServer();
		SetupShareHomeBannerFromServer();
		UpdateLevelup();
	}

	//--------------------------------------------------------------------------------
	//	名前	：	基本情報をサーバからセットする
	//	引数	：	無し
	//	戻り値	：	無し
	//--------------------------------------------------------------------------------
	public void SetupBasicPropertiesFromServer()
	{
		//--------------------------------------------------
		// 施設（兵舎・防衛施設）情報
		//--------------------------------------------------
		BarrackLevel = SELDANOR.Generic.basic.barracksLvl;

		DefenseLevel = SELDANOR.Generic.basic.defenseLvl;

		PlantLevel = SELDANOR.Generic.basic.plantLvl;

		//--------------------------------------------------
		// 城情報
		//--------------------------------------------------

		string comment = string.Empty;	//	まだ使用する機会がない
		// The server's main party number counts from 1 and is turned into an index from 0, clamped
		// at 0. For example, 3 gives 2, and 0 gives 0.
		int index = SELDANOR.Generic.offenseParty.mainPartyNo - 1;
		if(index < 0) {
			index = 0;
		}
		Share.CastleData castleData = new Share.CastleData(SELDANOR.Generic.basic.rank, 0, SELDANOR.Generic.slot.offensePartyMax, index, SELDANOR.Generic.profile.userName, comment, (Share.AREA)SELDANOR.Generic.profile.homeTownArea, (Share.AREA)SELDANOR.Generic.profile.livingArea);
		CommonData_Factory.castleData = castleData;

		// Exp is zeroed first so the server fame becomes the total, not an amount added to local
		// fame.
		Exp = 0L;
		AddFameExp(SELDANOR.Generic.basic.fameExp);

		//--------------------------------------------------
		// プレイヤー情報
		//--------------------------------------------------
		userName = SELDANOR.Generic.profile.userName;


		int				jewel = SELDANOR.Generic.jewel.leftOverJewel;
		int				friendPoint = SELDANOR.Generic.basic.friendPt;
		int				year = -1;
		int				month = -1;
		int				purchasedAmount = 0;
		// Birth data is read only when TelretiaOnlineProc.eeb is set, and the same flag is passed
		// as the registered flag below.
		if(TelretiaOnlineProc.eeb)
		{
			year	= TelretiaOnlineProc.ࡼ;
			month	= TelretiaOnlineProc.eec;
			purchasedAmount	= TelretiaOnlineProc.ࠆ;
		}

		// Gold, medals and stamina are stored before the shared player data is built, because its
		// constructor takes these values.
		Gold=SELDANOR.Generic.basic.gold;
		storedVsMedal=SELDANOR.Generic.basic.vsMedal;
		storedStamina = SELDANOR.Generic.basic.stamina;
		Share.SharePlayerData	sharePlayerData = new Share.SharePlayerData(SELDANOR.Generic.profile.publicUserId, Gold, jewel, storedVsMedal, SELDANOR.Generic.slot.troopsMax, SELDANOR.Generic.slot.itemMax, SELDANOR.Generic.slot.guardianMax, friendPoint, TelretiaOnlineProc.eeb, year, month, purchasedAmount, storedStamina);
		CommonData_Player.PlayerData=sharePlayerData;

		CommonData_Player.GetPlayerData().VsMedalRecoverInterval = playerMedalNumRecoverInterval;

		// Both recover dates are converted from Unix time with
		// TelretiaOnlineProc.UnixTimeToSystemDate.
		CommonData_Player.GetPlayerData().LastVsMedalRecoverDate = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.vsMedalRecoverDate);

		CommonData_Player.GetPlayerData().ࢬ = lastLoginTime;

		CommonData_Player.GetPlayerData().LastStaminaRecoverDate = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.staminaRecoverDate);
	}

	//--------------------------------------------------------------------------------
	//	名前	：	基本施設情報をサーバからセットする
	//	引数	：	無し
	//	戻り値	：	無し
	//--------------------------------------------------------------------------------
	public void SetupBasicPlantPropertiesFromServer()
	{
		// Sets the same three facility levels as SetupBasicPropertiesFromServer, without touching
		// any other data.
		BarrackLevel = SELDANOR.Generic.basic.barracksLvl;

		DefenseLevel = SELDANOR.Generic.basic.defenseLvl;

		PlantLevel = SELDANOR.Generic.basic.plantLvl;
	}

	//--------------------------------------------------
	//	チュートリアル関連
	//--------------------------------------------------
	/// <summary>
	/// チュートリアルのステータスセットアップ
	/// </summary>
	//--------------------------------------------------------------------------------
	//	名前	：	SetupTutorialStatus
	//	引数	：	無し
	//	戻り値	：	無し
	//--------------------------------------------------------------------------------
	public void SetupTutorialStatus()
	{
		// When bMakeUserInit is set, the new-game tutorial is marked done and the PvP flags come
		// from the server. Otherwise the tutorial stays active, and the name and gacha pick are
		// copied only when their flags are set.
		if(TelretiaOnlineProc.bMakeUserInit)
		{
			//	ニューゲームチュートリアル自体は終了した
			ShareTutorial.Instance.GetNewGameTutorialData().isCompleted = true;
			SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial = false;
			//	PvPのチュートリアルのスキップ系を設定
			SetupPvPTutorialStatus();
		}
		else
		{
			//	ニューゲームチュートリアル自体を更に表示する必要がある
			ShareTutorial.Instance.GetNewGameTutorialData().isCompleted = false;
			SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial = true;

			if(TelretiaOnlineProc.bSetUserName) {
				userName = TelretiaOnlineProc.myName;
			}
			if(TelretiaOnlineProc.bTurnGacha) {
				ShareTutorial.Instance.GetNewGameTutorialData().SetGachaTroopsNo(TelretiaOnlineProc.Gacha_SelectNo);
			}
		}
	}

	public void SetupPvPTutorialStatus ()
	{
		// A nonzero server value marks PvP as finished: the flags are set, and the tutorial step is raised to at
		// least 11.
		if(SELDANOR.Generic.pvp.isTutorialDone != 0)
		{
			ShareTutorial.Instance.GetPvpTutorialData().isOpen = true;
			ShareTutorial.Instance.GetPvpTutorialData().isClear = true;
			ShareTutorial.Instance.GetPvpTutorialData().isLocked = false;
			if(SingletonMonoBehaviour<TelretiaStayProc>.Instance.TutorialStep < 11) {
				SingletonMonoBehaviour<TelretiaStayProc>.Instance.TutorialStep = 11;
			}
		}
		else if(CastleRank >= SharePvp.GetAvailablePvpRank())
		{
			ShareTutorial.Instance.GetPvpTutorialData().isOpen = true;
			ShareTutorial.Instance.GetPvpTutorialData().isClear = false;
			ShareTutorial.Instance.GetPvpTutorialData().isLocked = PlayerPrefs.HasKey("PvPTutorialCanceled");
		}
		else
		{
			// Below the PvP rank, PvP is closed and any saved cancellation is deleted, so a later
			// cancellation is recorded again.
			ShareTutorial.Instance.GetPvpTutorialData().isOpen = false;
			ShareTutorial.Instance.GetPvpTutorialData().isClear = false;
			ShareTutorial.Instance.GetPvpTutorialData().isLocked = false;
			//	キャンセル済みの記録を消す
			if(PlayerPrefs.HasKey("PvPTutorialCanceled")){
				PlayerPrefs.DeleteKey("PvPTutorialCanceled");
				PlayerPrefs.Save();
			}

		}
	}

	//--------------------------------------------------------------------------------
	//	名前	：	PvPチュートリアルがキャンセルされた時に保存される
	//	引数	：	無し
	//	戻り値	：	無し
	//--------------------------------------------------------------------------------
	public void PvpTutorialCanceled()
	{
		// The lock is also saved in PlayerPrefs, where SetupPvPTutorialStatus reads it back on the
		// next setup.
		ShareTutorial.Instance.GetPvpTutorialData().isLocked = true;
		PlayerPrefs.SetInt("PvPTutorialCanceled", 1);
		PlayerPrefs.Save();
	}
}
