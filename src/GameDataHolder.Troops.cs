/*
 * Copies troop, party, explore, banner and facility timer state from master data, saved player
 * data or the server's SELDANOR.Generic tables into the shared Share databases. Master data
 * becomes TroopsInformation and level tables first, because every later conversion looks troops up
 * by number in CommonData_Troops. Owned troops are built as TroopsDataMini records and passed
 * through ConvertTroopsDataSet and ConvertTroopsData, which clamp limit breaks, levels and
 * experience against that master data. Parties are rebuilt after the troops exist:
 * ExchangeTroopsPartyInfo enforces the barracks cost cap and fills an empty leader slot from
 * GetDefaultLeaderUid. Troops made on the client get dummy uids and receive times spaced one
 * minute apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using GeneralParameter = GameData.GeneralParameter; using GeneralLevelParameter = GameData.GeneralLevelParameter;
using Share;


public partial class GameDataHolder
{
	/// <summary>
	/// 1つ以上LevelUpが開始時刻を迎えてたら、遅延処理
	/// </summary>
	public void UpdateLevelup()
	// 建物のレベルアップ処理
	// (backendに返信がスルーしている状態をみつけたら、実状態を元に強制設定する)
	{
		// Each facility flag equal to 1 starts a level-up, passing the server's completion time (a
		// Unix time converted to DateTime) and then raising that facility's notification.
		if (SELDANOR.Generic.basic.isBarracksLvlUp == 1) {
				//開始
			Share.BarracksData bdat = ShareFactoryDB.Instance.GetBarracksData();
			DateTime levelup_starttime = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.barracksCompTime);
			bdat.StartLevelUp(levelup_starttime);
			ShareFactoryDB.Instance.NotifyStartBarracksLevelUp();
		}
		if (SELDANOR.Generic.basic.isPlantLvlUp == 1) {
				//開始
			Share.PlantData bdat = ShareFactoryDB.Instance.GetPlantData();
			DateTime levelup_starttime = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.plantCompTime);
			bdat.StartLevelUp(levelup_starttime);
			ShareFactoryDB.Instance.NotifyStartPlantLevelUp();
		}
		if (SELDANOR.Generic.basic.isDefenseLvlUp == 1) {
				//開始
			Share.DefenseData bdat = ShareFactoryDB.Instance.GetDefenseData();
			DateTime levelup_starttime = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.defenseCompTime);
			bdat.StartLevelUp(levelup_starttime);
			ShareFactoryDB.Instance.NotifyStartDefenseLevelUp();
		}
		// The true product line (Gdn fields) and the false line (Mtrl fields) go through identical
		// steps; status 1 means in progress and 2 means finished on the server, and no other value
		// touches the product info.
		if (SELDANOR.Generic.basic.productGdnStatus == 1) {
			// 開始
			Share.PlantData bdat = ShareFactoryDB.Instance.GetPlantData();
			DateTime bd_start_time;
			// The start time is kept locally as a DateTime.ToBinary value; without it, now is
			// used, so the duration covers only the remaining time. Example: start 10:00 and
			// completion 12:30 give a 2h30m duration.
			if (SELDANOR.Save.chkKV("PlanProductGdnStartTime"))
				bd_start_time = DateTime.FromBinary(Convert.ToInt64(SELDANOR.Save.getKV("PlanProductGdnStartTime")));
			else
				bd_start_time = ShareTime.Now;
			bdat.GetProductInfo(true).Set(	SELDANOR.Generic.basic.productGdnCrystalNo,
											SELDANOR.Generic.basic.productGdnCrystalLvl,
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productGdnCrystalCompTime) - bd_start_time,		//	開始から終了までの経過時間
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productGdnCrystalCompTime),						//	バックエンドから受け取った終了時刻
											(Share.PlantData.ProductionState)SELDANOR.Generic.basic.productGdnStatus);							//	プラントの研究状態(進行中の完了状態とか)
			ShareFactoryDB.Instance.NotifyStartPlantResearch(true);
		}
		else if (SELDANOR.Generic.basic.productGdnStatus == 2) {
			// バックエンドでは完了してるものを、フロントエンドでも完了扱い(終了にしておく)
			Share.PlantData bdat = ShareFactoryDB.Instance.GetPlantData();
			// For a finished product the duration is completion minus now, which is zero or
			// negative once the completion time has passed; Complete() then marks it done, and no
			// start notification is raised.
			bdat.GetProductInfo(true).Set(	SELDANOR.Generic.basic.productGdnCrystalNo,
											SELDANOR.Generic.basic.productGdnCrystalLvl,
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productGdnCrystalCompTime) - ShareTime.Now,		//	開始から終了までの経過時間
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productGdnCrystalCompTime),						//	バックエンドから受け取った終了時刻
											(Share.PlantData.ProductionState)SELDANOR.Generic.basic.productGdnStatus);							//	プラントの研究状態(進行中の完了状態とか)
			bdat.GetProductInfo(true).Complete();
		}
		if (SELDANOR.Generic.basic.productMtrlStatus == 1) {
			// 開始
			Share.PlantData bdat = ShareFactoryDB.Instance.GetPlantData();
			DateTime bd_start_time;
			// Same saved-start lookup as the Gdn line above, under its own save key.
			if (SELDANOR.Save.chkKV("PlanProductMtrlStartTime"))
				bd_start_time = DateTime.FromBinary(Convert.ToInt64(SELDANOR.Save.getKV("PlanProductMtrlStartTime")));
			else
				bd_start_time = ShareTime.Now;
			bdat.GetProductInfo(false).Set(	SELDANOR.Generic.basic.productMtrlCrystalNo,
											SELDANOR.Generic.basic.productMtrlCrystalLvl,
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productMtrlCrystalCompTime) - bd_start_time,		//	開始から終了までの経過時間
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productMtrlCrystalCompTime),						//	バックエンドから受け取った終了時刻
											(Share.PlantData.ProductionState)SELDANOR.Generic.basic.productMtrlStatus);							//	プラントの研究状態(進行中の完了状態とか)
			ShareFactoryDB.Instance.NotifyStartPlantResearch(false);
		}
		else if (SELDANOR.Generic.basic.productMtrlStatus == 2) {
			// バックエンドでは完了してるものを、フロントエンドでも完了扱い(終了にしておく)
			Share.PlantData bdat = ShareFactoryDB.Instance.GetPlantData();
			bdat.GetProductInfo(false).Set(	SELDANOR.Generic.basic.productMtrlCrystalNo,
											SELDANOR.Generic.basic.productMtrlCrystalLvl,
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productMtrlCrystalCompTime) - ShareTime.Now,		//	開始から終了までの経過時間
											TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.basic.productMtrlCrystalCompTime),						//	バックエンドから受け取った終了時刻
											(Share.PlantData.ProductionState)SELDANOR.Generic.basic.productMtrlStatus);							//	プラントの研究状態(進行中の完了状態とか)
			bdat.GetProductInfo(false).Complete();
		}
	}

	/// <summary>
	/// Raises CastleRank by one and stops at MaxCastleRank.
	/// </summary>
	[Obsolete("Don't Use")]
	public void NextRank()
	{
		if (CastleRank < MaxCastleRank)
		{
			CastleRank ++;
		}
	}
	
	private void ChangeRank(int rank)
	{
		// When the develop-values rank override is on, the rank change goes wholly through
		// ChangeRankByDevelopValues and the plain change below is skipped.
		if (_DevelopValuesStatus.isDevelopRank)
		{
			ChangeRankByDevelopValues(rank);
			return;
		}
		
		Share.CastleData castle_data = CommonData_Factory.GetCastleData();
		castle_data.ChangeRank(rank);
	}
	/// <summary>
	/// ランクを上げて、ステータスを任意の場所へ
	/// </summary>
	private void ChangeRankByDevelopValues(int rank)
	{
		Share.CastleData castle_data = CommonData_Factory.GetCastleData();
		
		// A positive override rank makes the castle take a fresh CastleRankInformation copied
		// field by field from the master entry for the rank, not the master instance itself.
		if( _DevelopValuesStatus.castleRank > 0)
		{
			Share.CastleRankInformation info = CommonData_Factory.GetCastleRankInfoByRank(rank);
			Share.CastleRankInformation new_info = new Share.CastleRankInformation(info.rank, info.MstLevel, info.staminaMax, info.Wspirit, info.needFame, info.NumberOfDojo, info.MaxPlantCount, info.IntervalMinutes, info.MaxGuardianCount);
			castle_data.ChangeRank(rank, new_info);
		}
		else
		{
			castle_data.ChangeRank(rank);
		}
		
		// Each space override applies only when above zero, so zero keeps whatever value
		// ChangeRank set.
		if( _DevelopValuesStatus.BarracksMaxSpace > 0 )
		{
			castle_data.BarracksMaxSpace = _DevelopValuesStatus.BarracksMaxSpace;
		}
		if( _DevelopValuesStatus.DefenseMaxSpace > 0 )
		{
			castle_data.DefenseMaxSpace = _DevelopValuesStatus.DefenseMaxSpace;
		}
	}
	/// <summary>
	/// ランクを上げて、ステータスを任意の場所へ
	/// </summary>
	private void ChangeRank(int rank, Share.CastleRankInformation rank_info)
	{
		Share.CastleData castle_data = CommonData_Factory.GetCastleData();
		castle_data.ChangeRank(rank, rank_info);
	}
	/// <summary>
	/// ランクアップ時の名声UPカウントの最大値変換
	/// </summary>
	/// <returns>ランクアップ時の名声UPカウント</returns>
	public static int ClampMaxFameNextRankUp(int value)
	{
		// Keeps the value in 0 to 999999999: negatives become 0, larger values become the cap.
		return Mathf.Clamp(value, 0, 999999999);
	}
	/// <summary>
	/// 最大COST数の最大値変換
	/// </summary>
	public static int ClampMaxCost(int value)
	{
		// Keeps the value in 0 to 999.
		return Mathf.Clamp(value, 0, 999);
	}

	/// <summary>
	/// Order matters: TroopsInfos must be set before the default set is built, because
	/// GenTroopsDataSetByLevel and ConvertTroopsData look troops up through it. The default set is
	/// one level-1 troop per info, with uid 0 and no preset receive time.
	/// </summary>
	private void UpdateShareTroopsDBFromMasterData()
	{
		CommonData_Troops.TroopsInfos = GetTroopsInfosFromMasterData();
		CommonData_Troops.LevelInfos = GetTroopsLevelInfosMasterData();
		CommonData_Troops.DefaultLevelTroopsDataSet = GenTroopsDataSetByLevel(CommonData_Troops.GetInfos(), null, null, false);
	}
	private void SetupShareTroopsDBFromSaveData()
	{
		// Owned troops are installed before parties are reset, because GetDefaultLeaderUid picks
		// the default leader from the owned troops.
		CommonData_Troops.TroopsDataSet = GetTroopsDataSet();
		ResetTroopsPartyInfos();
		
		if( TryPlayerData ) 
		{
			ResetTroopsPartyInfos();
			ExchangeTroopsPartyInfos( PlayerData.TroopsPartyInfos );
		}
		UpdateShareHelpers();
	}
	public void SetupShareTroopsDBFromFromServer()
	{
		// 所持兵士
		List<Share.TroopsData> res = new List<Share.TroopsData>();

		// Server entries carry no stat-up values, so those fields are zeroed; the server uIdx is
		// mapped to a local uid before conversion.
		for (int i = 0; i < SELDANOR.Generic.troops.listCnt; i++)
		{
			PlayerData.TroopsDataMini mini = new PlayerData.TroopsDataMini();

			mini.TroopsNo = SELDANOR.Generic.troops.list(i).no;
			mini.Level = SELDANOR.Generic.troops.list(i).lvl;
			mini.SpecialAttackLevel = SELDANOR.Generic.troops.list(i).spAttackLvl;
			mini.WeaponNo = SELDANOR.Generic.troops.list(i).weaponNo;
			mini.LimitExceedCount = SELDANOR.Generic.troops.list(i).limitBreakCnt;
			mini.BasePopulation = 0;
			mini.AttackUp = 0;
			mini.UsePopulationUp = 0;
			mini.SortieGaugeUp = 0;
			mini.BasePopulationUp = 0;
			mini.ComboUp = 0;
			int uid = TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.troops.list(i).uIdx, TelretiaOnlineProc.uIdxType.TROOPS);
			Share.TroopsData TroopsDataFromServer = ConvertTroopsData(mini, uid, false);
			TroopsDataFromServer.ReceiveDate = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.troops.list(i).date);
			TroopsDataFromServer.IsLock = SELDANOR.Generic.troops.list(i).isProtect != 0 ? true : false;
			// Exp overwrites the value ConvertTroopsData set. It is the total needed to reach the
			// next level minus the server's exp, floored at 0. Example: 500 required and 420 held
			// give 80.
			TroopsDataFromServer.Exp = (int)CommonData_Troops.SumTotalExpRequireLevelUp(TroopsDataFromServer, TroopsDataFromServer.LimitExceedCount, TroopsDataFromServer.Level + 1, 1) - SELDANOR.Generic.troops.list(i).exp;
			if (TroopsDataFromServer.Exp < 0)
				TroopsDataFromServer.Exp = 0;
			res.Add(TroopsDataFromServer);
		}

		// Replaces the whole owned set; no earlier troop is kept.
		CommonData_Troops.TroopsDataSet = res.ToArray();
	}

	/// <summary>
	/// バックエンドからで戦闘チーム構築時のデータ
	/// </summary>
	public void SetupSharePartyDBFromSaveDataFromServer()
	{
		// Parties are reset first. Server party i fills party number i, with the leader and four
		// sub slots mapped from server indices to local uids; the cost cap and the leader fallback
		// apply in ExchangeTroopsPartyInfo.
		ResetTroopsPartyInfos();

		List<Share.TroopsPartyInformation> temp = new List<TroopsPartyInformation>();

		for (int i=0; i<SELDANOR.Generic.offenseParty.listCnt; i++)
		{
			Share.TroopsPartyInformation party = new Share.TroopsPartyInformation(i);
			party.SetLeaderTroopsUid  (TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.offenseParty.list(i).leaderUTroopsIdx, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(0, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.offenseParty.list(i).subUTroopsIdx1, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(1, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.offenseParty.list(i).subUTroopsIdx2, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(2, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.offenseParty.list(i).subUTroopsIdx3, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(3, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.offenseParty.list(i).subUTroopsIdx4, TelretiaOnlineProc.uIdxType.TROOPS));

			temp.Add(party);
		}

		ExchangeTroopsPartyInfos(temp.ToArray());
	}
	
	/// <summary>
	/// バックエンドから冒険チーム情報を受けとる
	/// </summary>
	public void SetupShareExplorePartyFromServer()
	{
		ResetTroopsExplorePartyInfos();

		List<Share.ExploreTroopsPartyInformation> temp = new List<ExploreTroopsPartyInformation>();

		int ExploreID = 0;
		// Each explore party copies its members, status, cost-over and main flags, and completion
		// time; the flags count as true only when equal to 1.
		for (int i=0; i<SELDANOR.Generic.explore.listCnt; i++)
		{
			Share.ExploreTroopsPartyInformation party = new Share.ExploreTroopsPartyInformation(i);
			party.SetLeaderTroopsUid(TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.explore.list(i).leaderUTroopsIdx, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(0, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.explore.list(i).subUTroopsIdx1, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(1, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.explore.list(i).subUTroopsIdx2, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(2, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.explore.list(i).subUTroopsIdx3, TelretiaOnlineProc.uIdxType.TROOPS));
			party.SetSubTroopsUid(3, TelretiaOnlineProc.GetRefIndex(SELDANOR.Generic.explore.list(i).subUTroopsIdx4, TelretiaOnlineProc.uIdxType.TROOPS));
			party.status = (Share.EXPLORE_STATUS)SELDANOR.Generic.explore.list(i).exploreStatus;
			party.isPartyCostOver = (SELDANOR.Generic.explore.list(i).isCostOver == 1) ? true : false;
			party.isMain = (SELDANOR.Generic.explore.list(i).isMain == 1) ? true : false;
			party.compTime = TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.explore.list(i).exploreCompTime);
		
			if (party.isMain)
			{
				// 常に1つしかないはずだか、とりあえず通過した数字を利用しておく
				ExploreID = i;
			}
			
			temp.Add(party);
		}

		ExchangeTroopsExplorePartyInfos(temp.ToArray());
		// The viewed explore id is the index of the last main party seen, or 0 when no party is
		// main.
		ShareExploreDB.Instance.viewExploreId = ExploreID;
	}

	/// <summary>
	/// バックファンドからの最新のバナー情報を保存する
	/// </summary>
	public void SetupShareHomeBannerFromServer()
	{
		List<Share.HomeBannerInformation> lret = new List<HomeBannerInformation>();
		
		// Every banner shares the one image name from TelretiaOnlineProc.homeBannerImageName; the
		// finished array replaces the previous banner list.
		for(int i=0; i<SELDANOR.Generic.banner.listCnt; i++) {
			
			SELDANOR.GenericBannerItem itm = SELDANOR.Generic.banner.list(i);
			
			Share.HomeBannerInformation shItm = new Share.HomeBannerInformation (
			    itm.bannerId,
			    (Share.HomeBannerType)itm.bannerType,
			    TelretiaOnlineProc.UnixTimeToSystemDate (itm.startTime),
			    TelretiaOnlineProc.UnixTimeToSystemDate (itm.endTime),
			    itm.sortNo,
			    TelretiaOnlineProc.homeBannerImageName,
			    itm.bannerPos );
			lret.Add(shItm);
		}
		ShareHome.instance.homeBannerInfoArray = lret.ToArray();
	}
	
	
	
	public Share.TroopsInformation[] GetTroopsInfosFromMasterData()
	{
		return CreateTroopsInfos( GameData.GeneralParameters );
	}

	/// <summary>
	/// 配列内容から静的兵士パラメータインスタンスを生成する
	/// </summary>
	public Share.TroopsInformation[] CreateTroopsInfos(GeneralParameter[] general_params)
	{
		// With no master rows, dummy infos are returned in place of an empty array.
		if (general_params == null || general_params.Length == 0)
		{
			return ShareDummyData.GenDummyTroopsInfos(null);
		}
				
		return general_params.Select(
			param => {
				// ShareTroopsDB
				Share.TroopsInformation troops_info = new Share.TroopsInformation();
				// TroopsParameterInformation 静的パラメータ
				Share.TroopsParameterInformation static_info = troops_info.PLVMaster;
				static_info.TroopsID       = param.GeneralNo;
				static_info.TroopsID  = param.GeneralNo;
				static_info.Rarity     = param.Rarity;
				static_info.SortieGauge    = param.SortieGauge;
				static_info.UsePopulation = (int)param.UsePopulation;
				static_info.Attack        = (int)param.Attack;
				static_info.RangeAttack   = (int)param.RangeAttack;
				static_info.AttackType = ToAttackIconType(param.UnitType);
				static_info.UnitType     = param.UnitType;
				static_info.ElementType   = param.ElementType;
				static_info.Cost      = param.Cost;

				// 静的パラメータ上にMAXレベルを計算して設定
				Share.LEVEL_TYPE _LV_TYPE = param.LevelType;
				static_info.LevelType = _LV_TYPE;
				// The maximum level is found by reading level parameters 1, 2, 3 and so on for
				// this level type and sub index until a lookup fails, keeping the largest Level
				// seen. It stays 0 if there is no first row.
				int nLvTypeSubIndex = static_info.LvTypeSubIndex = param.LvTypeSubIndex;
				int max_level = 0;
				int level_parameter_num = 1;
				GeneralLevelParameter ps = new GeneralLevelParameter();
				GameData.GetGeneralLevelParameter(_LV_TYPE, level_parameter_num, out ps, false, nLvTypeSubIndex);
				while (ps != null)
				{
					if (max_level < ps.Level)
						max_level = ps.Level;
					level_parameter_num++;

					// 終端
					if (!GameData.GetGeneralLevelParameter(_LV_TYPE, level_parameter_num, out ps, false, nLvTypeSubIndex))
						break;
				}

				int nDownMaxLevelValue = 0;
				// UR troops lose 2 × 10 levels from the base maximum, and maxCornerCount records
				// 10 as their limit-break count. Example: a maximum of 80 becomes 60. If the cut
				// would leave less than 1 (for example, 15 − 20), the maximum stays 15 and
				// maxCornerCount is 0.
				if (static_info.Rarity == Share.RARITY.UR) {
					nDownMaxLevelValue = 10;
				}

				if (nDownMaxLevelValue > 0) {
					int nDestMaxLevelValue = max_level;
					nDestMaxLevelValue -= (nDownMaxLevelValue * 2);

					if (nDestMaxLevelValue < 1) {
						nDownMaxLevelValue = 0;
					} else {
						max_level = nDestMaxLevelValue;
					}
				}

				static_info.MaxLevel = max_level;
				static_info.maxCornerCount = nDownMaxLevelValue;





				static_info.Training = param.isTrainingGeneral ? 1 : 0;

				static_info.BasePopulation =
					 param.BasePopulation;

				// TroopsDetailParameterInformation 静的パラメータ(詳細)
				Share.TroopsDetailParameterInformation static_info_detail = troops_info.Detail;
				static_info_detail.Name = param.GeneralName;
				static_info_detail.NickName  = param.NickName;
				static_info_detail.TroopsType      = param.Type;
				// 進化素材を6個まで静的に決定する場合
				static_info_detail.EvolutionTroopsNo = param.EvolutionGeneralNo;
				List<int> temp = new List<int> {
					param.EvolutionMaterial1,
					param.EvolutionMaterial2,
					param.EvolutionMaterial3,
					param.EvolutionMaterial4,
					param.EvolutionMaterial5,
					param.EvolutionMaterial6};
				// Of the six material slots, only positive numbers are kept, so the array holds
				// zero to six entries.
				static_info_detail.EvolutionMaterials =
					 temp.Where( material_no => material_no > 0 ).
					ToArray();
				static_info_detail.EvolutionCost = param.EvolutionCost;
				static_info_detail.SellPrice       = param.Sell;
				static_info_detail.NoRecording = param.NoRecording;
				// Each skill number is kept only if the skill table has that entry; otherwise it
				// is stored as 0.
				Share.SpecialAttackParameterInfomation specialParam = CommonData_Skill.GetSpecialParamInfoByNo(param.SpecialAttackNo);
				static_info_detail.SpecialAttackNo = specialParam != null ? specialParam.no : 0;
				Share.OffenseSkillParameterInfomation offenseSkillParam = CommonData_Skill.GetOffenseParamInfoByNo(param.OffenseSkillNo);
				static_info_detail.OffenseSkillNo = offenseSkillParam != null ? offenseSkillParam.SkillNo : 0;
				Share.DefenseSkillParameterInfomation defenseSkillParam = CommonData_Skill.GetDefenseParamInfoByNo(param.DefenseSkillNo);
				static_info_detail.DefenseSkillNo = defenseSkillParam != null ? defenseSkillParam.SkillNo : 0;
				
				int text_no = param.GeneralTextNo;
				// A text number of 0 or below skips the lookup, and the description is then empty.
				GeneralTextData.GeneralTextParam text_param = (text_no > 0) ? GeneralTextData.GetGeneralTextParamByNo(text_no) : null;
				static_info_detail.Description = text_param != null ? text_param.Message : string.Empty;

				// PVP用のメッセージ内容を格納する
				if (text_param != null && text_param.PvPMessage != null)
				{
					List<string> pvpMessages = new List<string>();
					foreach (string m in text_param.PvPMessage)
					{
						// Null or empty PvP lines are dropped; the messages are set only when the
						// text entry has a PvP list.
						if (!string.IsNullOrEmpty(m))
						{
							pvpMessages.Add(m);
						}
					}

					static_info_detail.SetVSMessages(pvpMessages.ToArray());
				}

				return troops_info;
			})
			.ToArray ();
	}
	
	Share.ATTACK_ICON_TYPE ToAttackIconType(Share.UNIT_TYPE unit_type)
	{
		// Unit Type -> Attack Icon Type
		Share.ATTACK_ICON_TYPE attack_icon_type = Share.ATTACK_ICON_TYPE.SWORD;
		// Unit types not listed here map to ARMS.
		switch(unit_type)
		{
		case Share.UNIT_TYPE.KNIGHT:             attack_icon_type = Share.ATTACK_ICON_TYPE.SWORD;                  break;
		case Share.UNIT_TYPE.CAVALRY:           attack_icon_type = Share.ATTACK_ICON_TYPE.CAVALRY;                break;
		case Share.UNIT_TYPE.ARCHER:            attack_icon_type = Share.ATTACK_ICON_TYPE.BOW;                    break;
		case Share.UNIT_TYPE.GUNNER:            attack_icon_type = Share.ATTACK_ICON_TYPE.GUN;                    break;
		case Share.UNIT_TYPE.WIZARD:            attack_icon_type = Share.ATTACK_ICON_TYPE.MAGIC;                  break;
		case Share.UNIT_TYPE.BOMBER:            attack_icon_type = Share.ATTACK_ICON_TYPE.BOMB;                   break;
		case Share.UNIT_TYPE.FLYING:            attack_icon_type = Share.ATTACK_ICON_TYPE.FLYING;                 break;
		default:                                attack_icon_type = Share.ATTACK_ICON_TYPE.ARMS;                   break;
		}
		return attack_icon_type;
	}
	
	/// <summary>
	/// 兵士レベルで加算する動的パラメータ情報取得（配列で扱うもの）   (backendで基準値を用意できない場合はクライアントで行う)
	/// </summary>
	/// <returns>兵士レベルで加算する動的パラメータ情報（配列）</returns>
	Share.TroopsLevelParameterInformation[] GetTroopsLevelInfosMasterData()
	{
		// Without loaded game data, 100 dummy level rows are used.
		if (!TryLoadGameData)
		{
			return ShareDummyData.GenDummyTroopsLevelParameterInfos(100);
		}

		// ゲームデータから取得
		GeneralLevelParameter[] lvinfos = GameData.GeneralLevelParameters;

		return lvinfos.Select(
			level_info =>
			{
				Share.TroopsLevelParameterInformation ret = new Share.TroopsLevelParameterInformation();
				ret.LevelType = level_info.LevelType;
				ret.LvTypeSubIndex = level_info.LvTypeSubIndex;
				ret.Level = level_info.Level;
				ret.Exp = level_info.Exp;
				GeneralLevelParameter lparam;				
				// Each row's add values come from a second lookup with the true flag; if that
				// lookup fails, the add fields keep their defaults while level and exp are still
				// set.
				if(GameData.GetGeneralLevelParameter(ret.LevelType, ret.Level, out lparam, true, ret.LvTypeSubIndex))
				{
					ret.UsePopulationAdd = lparam.UsePopulationAdd;			// 使用人口+値
					ret.SortieGaugeAdd = lparam.SortieGaugeAdd;			// 出撃+値
					ret.AttackAdd = (int)lparam.AttackAdd;			// 攻撃力+値
					ret.RangeAttackAdd = (int)lparam.RangeAttackAdd;		// 遠距離攻撃力+値
					ret.MaxVitalityAdd = (int)lparam.MaxVitalityAdd;		// 最大HP+値
					ret.BasePopulationAdd =
						 lparam.BasePopulationAdd;				// 人口+値
				}	
				
				Share.TroopsLevelParameterInformation ps = ret;
				return ps;
			})
			.ToArray ();
	}

	/// <summary>
	/// 現在の兵士DB情報を取得
	/// </summary>/// <returns>兵士DB情報（配列）</returns>
	private Share.TroopsData[] GetTroopsDataSet()
	{
		PlayerData.TroopsDataMini[] m_tro_datas;
		if( TryPlayerData ) {
			m_tro_datas = PlayerData.TroopsDataSet;
		}else{
			m_tro_datas = null;
		}
		
		// Saved troops are converted with local checks on, so saved duplicate uids and zero uids
		// get fresh dummy uids. With no player data or an empty list, the default party troops are
		// built instead.
		if (m_tro_datas != null && m_tro_datas.Length > 0)
		{
			return ConvertTroopsDataSet(m_tro_datas,true);
		}
		
		return GetDefaultTroopsDataSet();
	}

	/// <summary>
	/// デフォルト兵士DB情報を取得
	/// </summary>
	/// <returns>デフォルト兵士DB情報（配列）</returns>
	private Share.TroopsData[] GetDefaultTroopsDataSet()
	{
		return GenTroopsDataSetByNos(DefaultPartyTroopsNos);
	}

	/// <summary>
	/// 兵士IDからのDB情報の生成
	/// </summary>
	/// <param name="troops_nos">ID>No群</param>
	/// <param name="default_level">兵士のレベル指定</param>
	/// <returns>兵士DB情報（配列）</returns>
	private Share.TroopsData[] GenTroopsDataSetByNos(int[] troops_nos, int default_level = 1)
	{
		// The empty ignores list is passed as dummy_uids, so every generated troop gets a dummy
		// uid, and each uid is recorded so that later ones avoid it.
		List<int> invokes = new List<int>(troops_nos);
		List<int> ignores = new List<int>();
		Share.TroopsInformation[] temp_troops_info_set = invokes.Select(
			no =>
			{
				return CommonData_Troops.GetTroopsInfoByNo(no);
			})
			.ToArray ();
		
		// Any level below 1 becomes −1, which GenTroopsDataSetByLevel treats as "use the maximum
		// level".
		if (default_level < 1)
		{
			default_level = -1;
		}
		
		return GenTroopsDataSetByLevel(temp_troops_info_set, new int[]{default_level}, ignores, true );
	}
	
	/// <summary>
	/// 引数の兵士パラメータ群とレベル群より、兵士DB情報の生成
	/// </summary>
	/// <param name="infos">兵士パラメータ群</param>
	/// <param name="levels">兵士のレベル群</param>
	/// <returns>兵士DB情報（配列）</returns>
	private Share.TroopsData[] GenTroopsDataSetByLevel(Share.TroopsInformation[] infos, int[] levels, List<int> dummy_uids, bool set_availability_time)
	{
		// A null infos argument means all master infos; a null levels argument means a single
		// level 1.
		if (infos == null)
		{
			infos = CommonData_Troops.GetInfos();
		}
		
		DateTime current_availability_time = GET_DUMMY_AVAILABLITIY_TIME_FIRST();
		
		if (levels == null)
		{
			levels = new int[]{1};
		}
		
		List<PlayerData.TroopsDataMini> list = new List<PlayerData.TroopsDataMini>();
		foreach (Share.TroopsInformation ps in infos)
		{
			// One troop is made per info per level. Example: levels {1, −1} with a maximum of 60
			// give two troops of that kind, at level 1 and level 60.
			for (int i = 0; i < levels.Length; i++)
			{
				PlayerData.TroopsDataMini mini = new PlayerData.TroopsDataMini();
				int troops_no = ps.PLVMaster.TroopsID;
				
				int uid = 0;
				// Without a uid list every troop keeps uid 0. With a list, each new uid is
				// appended so the next generation avoids it.
				if (dummy_uids != null)
				{
					uid = GEN_DUMMY_TROOPS_UID(ref dummy_uids);
					
					if (uid != 0)
					{
						dummy_uids.Add(uid);
					}
				}
				mini.Uid = uid;

				mini.IsLock = false;
				
				//  兵士データの入手日
				string AvailabilityTime = string.Empty;
				// The time is stored as text and read back with DateTime.Parse in
				// ConvertTroopsData. Each troop is one step later than the one before it.
				if (set_availability_time)
				{
					AvailabilityTime = current_availability_time.ToString();
					current_availability_time = current_availability_time.Add(DummyAvailabilityTimeAddTimeSpan);
				}
				mini.AvailabilityTime = AvailabilityTime;
				
				mini.TroopsNo = troops_no;

				int level = levels[i % levels.Length];
				// The maximum used here is for zero limit breaks: negative levels take it, and
				// other levels are clamped to 1 to that maximum.
				int mlevel = ps.PLVMaster.GetMaxLevelByLimitExceedCount(0);
				if (level < 0)
				{
					level = mlevel;
				}
				else
				{
					level = Mathf.Clamp(level, 1, mlevel);
				}
				mini.Level = level;
				
				int exp = 0;
				mini.Exp = exp;

				// A troop whose special attack has a positive SkillMaxLevel starts at skill level
				// 1; otherwise it starts at 0.
				Share.SpecialAttackParameterInfomation special_info = ps.SpecialAttackNo > 0 ? ps.SpecialAttackParam : null;
				if (special_info != null && special_info.SkillMaxLevel > 0)
				{
					mini.SpecialAttackLevel = 1;
				}
				else
				{
					mini.SpecialAttackLevel = 0;
				}
				
				mini.WeaponNo = 0;
				list.Add(mini);
			}
		}
		PlayerData.TroopsDataMini[] temp_tro_info_set = list.ToArray();
		return ConvertTroopsDataSet(temp_tro_info_set,false);
	}
	
	/// <summary>
	/// ダミーの可用時間の初期値
	/// </summary>
	public static DateTime GET_DUMMY_AVAILABLITIY_TIME_FIRST()
	{
		// Fixed base time for dummy receive times; each later dummy time adds
		// DummyAvailabilityTimeAddTimeSpan to it.
		return DateTime.Parse("2014/01/01 12:00:00");
	}
	
	/// <summary>
	/// ダミーの可用時間の進行値
	/// </summary>
	public static TimeSpan GET_DUMMY_AVAILABLITIY_TIME_ADD_TIME_SPAN()
	{
		return TimeSpan.FromMinutes(1);
	}
	public TimeSpan DummyAvailabilityTimeAddTimeSpan { get
	{
		return GET_DUMMY_AVAILABLITIY_TIME_ADD_TIME_SPAN();
	} }
	
	/// <summary>
	/// 兵士DB情報の取得
	/// </summary>
	/// <param name="minis">UID,兵士No,LV>の情報群</param>
	/// <returns>兵士DB情報（配列）</returns>
	private Share.TroopsData[] ConvertTroopsDataSet(PlayerData.TroopsDataMini[] minis, bool is_local_setting)
	{
	    bool IsLocalSettingTroopsDataSet = is_local_setting;
	    // A null or empty input gives null, not an empty array.
	    if (minis == null || minis.Length == 0)
	    {
	        return null;
	    }

        List<int> used_uids = new List<int>();
		
		// 設定時の排他チェック(重複リスト出す)
		if (IsLocalSettingTroopsDataSet)
		{
            IEnumerable<PlayerData.TroopsDataMini> vs;
            vs = (
			  from mini in minis
			  where mini != null
			  select mini
			  );
            foreach (PlayerData.TroopsDataMini d in vs)
			{
				int uid = d.Uid;
				
				// UID == 0 または 既に同じUIDが登録済みならスルー
				if (uid == 0 || used_uids.Where( _ => _ == uid ).Any())
				{
					continue;
				}
				used_uids.Add( uid );
			}
		}
		
		DateTime current_availability_time = GET_DUMMY_AVAILABLITIY_TIME_FIRST();

	    // The Select is lazy: its closure changes used_uids and the time counter only while
	    // ToArray below runs, one element at a time in input order.
	    IEnumerable<TroopsData> cs;
            cs = minis.Select(
            source =>
            {
                int source_uid = source.Uid;
                // Only local data replaces uid 0 with a generated uid; otherwise ConvertTroopsData
                // falls back to the mini's own uid, which is then also 0.
                if (IsLocalSettingTroopsDataSet && source_uid == 0)
                {
                    source_uid = GEN_DUMMY_TROOPS_UID(ref used_uids);
                    if (source_uid != 0)
                    {
                        used_uids.Add(source_uid);
                    }
                }
                TroopsData e = ConvertTroopsData(source, source_uid, false);
                // Troops with no stored time get dummy receive times one minute apart, in input
                // order. The counter advances only for troops that converted and had no time.
                if (e != null && string.IsNullOrEmpty(source.AvailabilityTime))
                {
                    e.ReceiveDate = current_availability_time;
                    current_availability_time = current_availability_time.Add(DummyAvailabilityTimeAddTimeSpan);
                }
                return e;
            });
            // Entries whose troop number has no master info convert to null and are dropped, so
            // the result can be shorter than the input.
            return (
	          from data in cs
	          where data != null
	          select data
	          ).ToArray();
	}

	/// <summary>
	/// 兵士DB情報の取得
	/// </summary>
	/// <param name="mini">UID,兵士No,LV>の情報</param>
	/// <returns>兵士DB情報</returns>
	public Share.TroopsData ConvertTroopsData(PlayerData.TroopsDataMini mini, int uid, bool use_dummy_time = false)
	{
		int troops_no = mini.TroopsNo;
		// An unknown troop number gives null; ConvertTroopsDataSet filters such results out.
		Share.TroopsInformation ps = CommonData_Troops.GetTroopsInfoByNo(troops_no);
		if (ps == null)
		{
			return null;
		}

		Share.TroopsData e = new Share.TroopsData(ps);
		
		if (uid == 0)
		{
			uid = mini.Uid;
		}
		e.UID = uid;

		// ロック情報セット
		e.IsLock = mini.IsLock;

		// 入手時間セット
		if (!string.IsNullOrEmpty(mini.AvailabilityTime))
		{
			e.ReceiveDate = DateTime.Parse(mini.AvailabilityTime);
		}
		else if (use_dummy_time)
		{
			e.ReceiveDate = GET_DUMMY_AVAILABLITIY_TIME_FIRST();
		}

		int limit_exceed = mini.LimitExceedCount;
		// The limit-break count is clamped to 0 to maxCornerCount. The level is then clamped to 1
		// to the maximum allowed for that count.
		limit_exceed = Mathf.Clamp(limit_exceed, 0, ps.PLVMaster.maxCornerCount);
		e.LimitExceedCount = limit_exceed;

		int level = mini.Level;
		level = Mathf.Clamp(level, 1, ps.PLVMaster.GetMaxLevelByLimitExceedCount(limit_exceed));
		
		//	存在しないレベルが指定された場合は 1に設定
		GameData.GeneralParameter master_gen_param = GameData.GetGeneralParameter(troops_no);
		GeneralLevelParameter level_param = new GeneralLevelParameter();
		// If the master has no row for the clamped level, the level-1 row is used, so e.Level
		// comes from whichever row was found.
		if (!GameData.GetGeneralLevelParameter(master_gen_param.LevelType, level,out level_param, true, master_gen_param.LvTypeSubIndex))
		{
			GameData.GetGeneralLevelParameter(master_gen_param.LevelType,1,out level_param, true, master_gen_param.LvTypeSubIndex);
		}

		e.Level = level_param.Level;
		int exp = 0;
		// Exp is bounded by the next-level requirement for the clamped level. Example: requirement
		// 100 and stored 40 keep 40, stored 150 becomes 100, and stored 0 or less becomes 100. A
		// requirement of 0 or less gives 0.
		int exp_next =  GetTroopsNextExpByTroopsNo(troops_no, level, limit_exceed);
		if ( exp_next > 0 ) {
			exp = mini.Exp;
			if (exp<=0)
				exp = exp_next;
			exp = Mathf.Clamp(exp,0, exp_next);

		}
		e.Exp = exp;
		
		Share.SpecialAttackParameterInfomation ps2 = CommonData_Skill.GetSpecialParamInfoByNo(master_gen_param.SpecialAttackNo);
		// The stored skill level is kept only when the master special attack exists with a
		// positive number; otherwise it is 0.
		if (ps2 != null && ps2.no > 0)
		{
			e.SkillLevel = mini.SpecialAttackLevel;
		}
		else
		{
			e.SkillLevel = 0;
		}
		
		int weapon_no = mini.WeaponNo;
		e.EquipWeapon(weapon_no);
		return e;
	}

	/// <summary>
	/// ダミーのUIDを取得
	/// </summary>
	/// <param name="current_dummy_uids">現在使用しているダミーのUID群</param>
	/// <returns>ダミーのUID</returns>
	private int GEN_DUMMY_TROOPS_UID (ref List<int> current_dummy_uids)
	{
		// デフォルト実装
		// A uid the local id table gives another player's troop (a helper's) is in use too, so a troop the client alone
		// holds names none of them.
		int uid;
		// A uid that maps to a server troop the player does not hold is rejected and added to the
		// list, so it counts as used when the generator is called again; the loop ends at the
		// first uid that passes.
		while (IsOthersTroopsUid(uid = GEN_DUMMY_GURDIAN_UID (ref current_dummy_uids)))
		{
			current_dummy_uids.Add(uid);
		}
		return uid;
	}

	/// <summary>Whether the local id names a server troop the player's troops (chkGeneric's) do not hold.</summary>
	private static bool IsOthersTroopsUid(int uid)
	{
		// An index of 0 means the uid is free and gives false. A match among the held troops also
		// gives false. Any other nonzero index, including one seen while the held list is null,
		// gives true.
		long idx = TelretiaOnlineProc.GetuIdx(uid, TelretiaOnlineProc.uIdxType.TROOPS);
		SELDANOR.GenericTroops held = SELDANOR.Generic.troops;
		for (int i = 0; idx != 0 && held != null && i < held.listCnt; i++)
		{
			if (held.list(i).uIdx == idx)
			{
				return false;
			}
		}
		return idx != 0;
	}
	
	/// <summary>
	/// ガーディアングループ情報を初期化してコードによる指定情報で再設定
	/// </summary>
	public void ResetTroopsPartyInfos()
	{
		// Every party's leader slot gets the default leader (0 if none qualifies), and its four
		// sub slots are cleared.
		int uid = GetDefaultLeaderUid();
		Share.TroopsPartyInformation[] parties = CommonData_Troops.GetParties();
		foreach (Share.TroopsPartyInformation party in parties)
		{
			party.SetTroopsUid(0, uid);
			for (int i=0; i<4; ++i)
			{
				party.SetSubTroopsUid(i, 0);
			}
		}
	}
	
	/// <summary>
	/// 主陣営のデフォルトの兵士UID
	/// </summary>
	/// <returns>兵士UID</returns>
	public int GetDefaultLeaderUid()
	{
		// The cost limit is the barracks maximum space: the first held troop with a positive id
		// and a cost within that limit is chosen. The result is 0 if no troop qualifies.
		int troops_rank_max = BarracksMaxSpace;

		// コスト上限以内で、所持している最初の兵士をとる
		Share.TroopsData select = CommonData_Troops.FirstTroopsData(
			( Share.TroopsData troops ) => {
				return troops.PLVMaster.TroopsID > 0 && troops.PLVMaster.Cost <= troops_rank_max;
			});
		
		return select != null ? select.UID : 0;
	}
	
	/// <summary>
	/// ガーディアングループ情報の変更(コード・バックエンド指定)
	/// </summary>
	public void ExchangeTroopsPartyInfos(Share.TroopsPartyInformation[] parties)
	{
		// A null or empty array resets all parties instead of leaving them unchanged.
		if (parties != null && parties.Length > 0)
		{
			foreach (Share.TroopsPartyInformation party in parties)
			{
				ExchangeTroopsPartyInfo(party);
			}
		}
		else
		{
			ResetTroopsPartyInfos();
		}
	}

	/// <summary>
	/// ガーディアングループ情報の変更(バックエンド指定)
	/// </summary>
	public void ExchangeTroopsPartyInfo(Share.TroopsPartyInformation party, int party_index = -1)
	{
		int sum_limit = 0;
		if (party == null)
		{
			return;
		}
		
		// A negative index means the party's own PartyNo; indexes at or beyond PARTY_NUM are
		// ignored.
		if (party_index < 0)
		{
			party_index = party.PartyNo;
		}
		
		if (party_index >= ShareTroopsDB.PARTY_NUM)
		{
			return;
		}
		
		int[] uids = party.GetTroopsUids();
		List<int> used_uids = new List<int>();
		// Slot 0 is the leader and slots 1 to 4 are subs; uids must hold at least five entries.
		for (int j = 0; j < 5; j++)
		{
			int troops_uid = uids[j];
			Share.TroopsData troop_data = null;
			if (troops_uid > 0)
			{
				// A uid already placed in this party is skipped. A troop that would push the
				// running cost past BarracksMaxSpace is dropped, but later cheaper troops can
				// still fit. Example: with a cap of 20, costs 8, 8 and 8 keep two troops (16), and
				// a later troop costing 4 fits (20).
				if (used_uids.Count <= 0 || !used_uids.Where( _ => _ == troops_uid ).Any())
				{
					troop_data = CommonData_Troops.GetTroopsDataByUid(troops_uid);
					if (troop_data != null &&
					    (sum_limit + troop_data.PLVMaster.Cost) > BarracksMaxSpace)
					{
						troop_data = null;
					}
				}
			}
			
			// An empty or rejected leader slot falls back to the default leader. Sub slots left
			// empty are written as 0.
			if (troop_data == null && j == 0)
			{
				troop_data = CommonData_Troops.GetTroopsDataByUid(GetDefaultLeaderUid());
			}

			if (troop_data != null)
			{
				troops_uid = troop_data.UID;
				CommonData_Troops.ExchangeTroopsInParty(party_index, j, troops_uid);
				sum_limit += troop_data.PLVMaster.Cost;
				used_uids.Add(troops_uid);
			}
			else
			{
				CommonData_Troops.ExchangeTroopsInParty(party_index, j, 0);
			}
		}
	}
}
