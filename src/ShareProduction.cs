/*
 * Runs the weapon, guardian and weapon-material production steps and works out their estimated
 * production times. Each async entry point either starts a coroutine on TelretiaOnlineProc, when
 * online handling is enabled, or does the work at once against the local share databases. The
 * local path then calls the callback synchronously with OK codes. Weapon production updates player
 * gold and item material stores. Guardian and material production write to one of two PlantData
 * production slots: true selects the guardian slot and false the material slot. The time
 * estimators all reduce to lookups in tables in the CrystalData asset, which give minutes per
 * parameter, skill type or rarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using evrovel;
using Share;
using UnityEngine;

public class ShareProduction
{
	// The callers reach the one instance under these names too.
	public static ShareProduction Instance { get { return ShareHatchery; } }

    /// <summary>
    /// Created on first read of ShareHatchery and cleared by RemoveInstance, so the next read after
    /// a removal builds a fresh instance.
    /// </summary>
    private static ShareProduction s_instance;

    private ShareProduction()
    {
        this.Awake();
    }
    
    public static ShareProduction ShareHatchery
    {
	    get
	    {
		    if (s_instance == null)
		    {
			    s_instance = new ShareProduction();
		    }
		    
		    return s_instance;
	    }
    }
	
    public static void RemoveInstance()
    {
        ShareProduction.s_instance = null;
    }
	
    private void Awake()
    {
    }
    
    /// <summary>
    /// The offline branch performs no recipe, material or gold checks of its own.
    /// CheckWeaponProduction reports those conditions separately. The guardian and
    /// material-collection methods below test only IsEnabled, but this method also requires
    /// breadGoTelretia to be false before it goes online.
    /// </summary>
    public void ProduceWeaponAsync(int buildUid, Action<WeaponParameterInformation, SUCCESS_GRADE, SERVER_BARRACKS_CODE, SERVER_CODE> cb)
	{
		if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.breadGoTelretia && TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.GenerateWeapon(buildUid, cb));
		}
		else
		{
			SharePlayerDB           shareUserDBInst    = SharePlayerDB.Instance;
			ShareItemDB             shareItemDBInst    = ShareItemDB.ShareItemDb;
			SharePlayerData         playerData         = shareUserDBInst.GetPlayerData();
			WeaponRecipeParameterInformation recipeInfo = shareItemDBInst.GetWeaponRecipeInfoByNo(buildUid);
			// Materials and gold are taken before the tutorial test, so they are spent even when
			// the tutorial swaps in a different weapon.
			shareItemDBInst.useWeaponMaterialOfRecipe(buildUid);
			playerData.SetGold(playerData.Gold - recipeInfo.Gold);
			int weaponNo = 0;
			WeaponParameterInformation productWeaponInfo;
			SUCCESS_GRADE successGrade;

			NewGameTutorialData newGameTutorialData = ShareTutorial.Instance.GetNewGameTutorialData();
			if (!newGameTutorialData.IsTakeGetFirstWeapon)
			{
				// In the tutorial case, buildUid is overwritten through the out parameter. The
				// weapon and its own weaponGrade replace what the recipe would give.
				weaponNo = TutorialData.GetTutorialWeaponNo(out buildUid);
				productWeaponInfo = ShareItemDB.ShareItemDb.GetWeaponParamInfoByNo(weaponNo);
				successGrade = productWeaponInfo.weaponGrade;
				cb.Invoke(productWeaponInfo, successGrade, SERVER_BARRACKS_CODE.OK, SERVER_CODE.OK);
			}
			else
			{
				weaponNo = buildUid;
				productWeaponInfo = ShareItemDB.ShareItemDb.GetWeaponParamInfoByNo(weaponNo);
				// Outside the tutorial, the weapon number is the recipe number itself, and the
				// grade comes from ShareUtils.GetEnumAny rather than from the weapon's data.
				successGrade = ShareUtils.GetEnumAny<SUCCESS_GRADE>();
				cb.Invoke(productWeaponInfo, successGrade, SERVER_BARRACKS_CODE.OK, SERVER_CODE.OK);
			}
		}
	}

	/// <summary>
	/// Checks run in a fixed order and the first failure is returned: missing recipe or barracks
	/// level too low, then materials, then gold. lackGoldNum stays 0 unless the gold step is
	/// reached. From then on it is cost minus gold, so it is negative when gold exceeds the cost.
	/// For example, cost 300 with 120 gold gives 180 and GEN_WEAPON_LACK_GOLD, while 500 gold gives
	/// -200 and OK.
	/// </summary>
	public SERVER_BARRACKS_CODE CheckWeaponProduction(int buildUid, out int lackGoldNum)
	{
		lackGoldNum = 0;
		BarracksData     barracksData   = ShareFactoryDB.ShareFactoryDb.GetBarracksData();
		ShareItemDB      shareItemDBInst = ShareItemDB.ShareItemDb;
		WeaponRecipeParameterInformation recipeInfo     = shareItemDBInst.GetWeaponRecipeInfoByNo(buildUid);
		if (recipeInfo == null || barracksData.CurrentLevel < recipeInfo.barracksLevel)
		{
			return SERVER_BARRACKS_CODE.GEN_WEAPON_NO_RECIPE;
		}
		
		// A material number may appear several times in the recipe, and zero or negative entries
		// are empty slots. For example, {5,5,7,0} becomes {5:2, 7:1}, and the recipe lacks
		// material if store 5 holds fewer than 2 or store 7 holds none.
		int[] recipeWeaponMaterialNos = recipeInfo.NoItemMaterials;
		
		var nonZeroCountByWeaponMaterialNos = recipeWeaponMaterialNos
			.Where((x) => x > 0)
			.Distinct().ToDictionary
			(
				(x) => x,
				(x) =>
				{
					var weaponMaterialId = x;
					var count = recipeWeaponMaterialNos.Where((y) => y == weaponMaterialId)
						.Count(); //簡易的な数え上げ
					return count;
				}
			);
		bool lack = nonZeroCountByWeaponMaterialNos.Any
		(
			(kayValue) => shareItemDBInst.GetWeaponMaterialStoreByNo(kayValue.Key).Count < kayValue.Value
		);
		if (lack)
		{
			return SERVER_BARRACKS_CODE.GEN_WEAPON_LACK_MATERIAL;
		}

		lackGoldNum = recipeInfo.Gold - SharePlayerDB.Instance.GetPlayerData().Gold;
		if (lackGoldNum > 0)
		{
			return SERVER_BARRACKS_CODE.GEN_WEAPON_LACK_GOLD;
		}

		return SERVER_BARRACKS_CODE.OK;
	}
	/// <summary>
	/// Same result as the two-argument form, with the gold shortfall thrown away.
	/// </summary>
	public SERVER_BARRACKS_CODE CheckWeaponProduction(int buildUid)
	{
		int lackGoldNum;
		return CheckWeaponProduction(buildUid, out lackGoldNum);
	}
	public void StartGuardianProductionAsync(int crystalId, Action<SERVER_PLANT_CODE, SERVER_CODE> cb)
	{
		CrystalParameterInformation crystalInfo = ShareItemDB.ShareItemDb.GetCrystalInfoByUid(crystalId);
		// Unlike the other online checks, this one does not look at breadGoTelretia. crystalInfo is
		// fetched first and is needed only offline.
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.StartProductGuardian(crystalId, cb));
		}
		else
		{
			// The end time is the current ShareTime plus the crystal's product time. The slot
			// stores the crystal uid, its material count, the duration, the end time and
			// PRODUCING, and then the factory DB is told that guardian research has started.
			DateTime time = ShareTime.Now + crystalInfo.Data.ProductTime;
			TimeSpan timeSpan = crystalInfo.Data.ProductTime;
			PlantData plantData = ShareFactoryDB.ShareFactoryDb.GetPlantData();
			plantData.GetProductInfo(true).Set(crystalInfo.crystalUid, crystalInfo.WeaponMaterialCount, timeSpan, time, PlantData.ProductionState.PRODUCING);
			ShareFactoryDB.ShareFactoryDb.NotifyStartPlantResearch(true);
			cb.Invoke(SERVER_PLANT_CODE.OK, SERVER_CODE.OK);
		}
	}

	/// <summary>
	/// The offline path builds the guardian from whatever number the guardian slot holds in
	/// GuardianNo. It uses that guardian's base stats, a four-entry skill array of zeros, a new
	/// random adjustment and pid 0.
	/// </summary>
	public void GetProductedGuardianAsync(Action<GuardianData, SERVER_PLANT_CODE, SERVER_CODE> cb)
	{
		if (TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.GetGuardianInfo(cb));
		}
		else
		{
			PlantData plantData = ShareFactoryDB.ShareFactoryDb.GetPlantData();
			GuardianInformation guardianInfo = ShareDefenseDB.Instance.GetGuardianInfoByNo(plantData.GetProductInfo(true).GuardianNo);
			GuardianParameterInformation guardianParam = new GuardianParameterInformation
				(
					 guardianInfo.ElementType
					,guardianInfo.baseHp
					,guardianInfo.baseAttackNum
					,guardianInfo.BaseSkillCoolTime
					,guardianInfo.Personality
					,false
					,new int[4]
					,GuardianAdjustmentInformation.NewRand()
					,GUARDIAN_TYPE.GP
				);
			int                 pid              = 0;
			GuardianData guardianData = new GuardianData(pid, guardianInfo.No, guardianParam);
			cb.Invoke(guardianData, SERVER_PLANT_CODE.OK, SERVER_CODE.OK);
		}
	}

	// NOTE: 守護石の生成時間計算
	public TimeSpan GetMinGuardianProductTimeByCrystalNo(int crystalNo, int weaponMaterialCount)
	{
		ShareProduction  inst       = ShareProduction.ShareHatchery;
		TimeSpan time       = TimeSpan.Zero;
		int      hp         = 0;
		int      attack     = 0;
		float    moveSpeed  = 0;
		int      skillCount = 0;

		CrystalData.GuadianParam guadianParametersByCrystalNo = CrystalData.GetGuadianParamByCrystalNo(crystalNo, weaponMaterialCount);
		if (guadianParametersByCrystalNo == null)
		{
			time = inst.SumGuradianProductTime(hp, attack, moveSpeed, null);
			return time;
		}
		
		for (int i = 0; i < guadianParametersByCrystalNo.VitarityParams.Length; i++)
		{
			CrystalData.GuadianParam.VitarityParam vitarityParam = guadianParametersByCrystalNo.VitarityParams[i];
			if (i == 0 || hp > vitarityParam.MinValue)
			{
				hp = vitarityParam.MinValue;
			}
		}
		for (int i = 0; i < guadianParametersByCrystalNo.AttackParams.Length; i++)
		{
			CrystalData.GuadianParam.AttackParam attackParam = guadianParametersByCrystalNo.AttackParams[i];
			if (i == 0 || attack > attackParam.MinValue)
				attack = attackParam.MinValue;
		}
		for (int i = 0; i < guadianParametersByCrystalNo.MoveSpeedParams.Length; i++)
		{
			CrystalData.GuadianParam.MoveSpeedParam moveSpeedParam = guadianParametersByCrystalNo.MoveSpeedParams[i];
			if (i == 0 || moveSpeed > moveSpeedParam.MinValue)
				moveSpeed = moveSpeedParam.MinValue;
		}
		for (int i = 0; i < guadianParametersByCrystalNo.SkillParams.Length; i++)
		{
			CrystalData.GuadianParam.SkillParam skillParam = guadianParametersByCrystalNo.SkillParams[i];
			if (i == 0 || skillCount > skillParam.SkillNum)
				skillCount = skillParam.SkillNum;
		}
		time = inst.SumGuradianProductTime(hp, attack, moveSpeed, null);
		// The skill part charges the skillCount cheapest skill types, because isDesc is false.
		time += GetGuradianProductTimeBySkillCount(skillCount, false);
		return time;
	}

	/// <summary>
	/// Mirror of the minimum estimate, keeping the largest MaxValue and SkillNum of each list. If
	/// there is no parameter set for the crystal, it falls back to the guardian info stored under
	/// crystalNo. In that case the base skill cool time is fed into the move-speed table, and four
	/// of the most expensive skill types are charged.
	/// </summary>
	public TimeSpan GetMaxGuardianProductTimeByCrystalNo(int crystalNo, int weaponMaterialCount)
	{
		ShareProduction inst = ShareProduction.ShareHatchery;
		TimeSpan time = TimeSpan.Zero;
		int hp = 0;
		int attack = 0;
		float moveSpeed = 0f;
		int skillCount = 0;

		CrystalData.GuadianParam guadianParametersByCrystalNo = CrystalData.GetGuadianParamByCrystalNo(crystalNo, weaponMaterialCount);
		if (guadianParametersByCrystalNo == null)
		{
			ShareDefenseDB     defenseDBInst = ShareDefenseDB.Instance;
			GuardianInformation guardianInfo         = defenseDBInst.GetGuardianInfoByNo(crystalNo);
			hp = guardianInfo.baseHp;
			attack = guardianInfo.baseAttackNum;
			moveSpeed = guardianInfo.BaseSkillCoolTime;
			skillCount = 4;
			time = inst.SumGuradianProductTime(hp, attack, moveSpeed, null);
			time += GetGuradianProductTimeBySkillCount(skillCount, true);
			return time;
		}

		for (int i = 0; i < guadianParametersByCrystalNo.VitarityParams.Length; i++)
		{
			CrystalData.GuadianParam.VitarityParam vitarityParam = guadianParametersByCrystalNo.VitarityParams[i];
			if (i == 0 || hp < vitarityParam.MaxValue)
			{
				hp = vitarityParam.MaxValue;
			}
		}

		for (int i = 0; i < guadianParametersByCrystalNo.AttackParams.Length; i++)
		{
			CrystalData.GuadianParam.AttackParam attackParam = guadianParametersByCrystalNo.AttackParams[i];
			if (i == 0 || attack < attackParam.MaxValue)
				attack = attackParam.MaxValue;
		}
		for (int i = 0; i < guadianParametersByCrystalNo.MoveSpeedParams.Length; i++)
		{
			CrystalData.GuadianParam.MoveSpeedParam moveSpeedParam = guadianParametersByCrystalNo.MoveSpeedParams[i];
			if (i == 0 || moveSpeed < moveSpeedParam.MaxValue)
				moveSpeed = moveSpeedParam.MaxValue;
		}
		for (int i = 0; i < guadianParametersByCrystalNo.SkillParams.Length; i++)
		{
			CrystalData.GuadianParam.SkillParam skillParam = guadianParametersByCrystalNo.SkillParams[i];
			if (i == 0 || skillCount < skillParam.SkillNum)
				skillCount = skillParam.SkillNum;
		}
		time = inst.SumGuradianProductTime(hp, attack, moveSpeed, null);
		time += GetGuradianProductTimeBySkillCount(skillCount, true);
		return time;
	}

	/// <summary>
	/// The comparator returns 1 when x costs no more than y, so the list is sorted from most to
	/// least expensive, and Reverse makes it cheapest first. The first skillCount types are summed,
	/// capped at the number of enum values. For example, with A=10, B=30 and C=20 minutes and
	/// skillCount 2, isDesc true gives B+C=50 and false gives A+C=30.
	/// </summary>
	public TimeSpan GetGuradianProductTimeBySkillCount(int skillCount, bool isDesc)
	{
		if (skillCount <= 0)
			return TimeSpan.Zero;
		ShareProduction inst  = ShareProduction.ShareHatchery;
		List<GUARDIAN_SKILL_TYPE>        types = ShareUtils.GetEnumValues<GUARDIAN_SKILL_TYPE>().ToList();
		types.Sort((x, y) => inst.GetGuradianProductTimeBySkillType(x) <= inst.GetGuradianProductTimeBySkillType(y) ? 1 : -1);
		if (!isDesc)
			types.Reverse();
		List<GUARDIAN_SKILL_TYPE> guardianSkillTypeList = new List<GUARDIAN_SKILL_TYPE>();
		for (int i = 0; i < skillCount && i < types.Count; i++)
		{
			guardianSkillTypeList.Add(types[i]);
		}
		return inst.SumGuradianProductTimeBySkillTypes(guardianSkillTypeList);
	}

	/// <summary>
	/// A null guardian costs zero. Otherwise the current hp, attack and skill cool time are used,
	/// the cool time standing in the move-speed slot, and the skill numbers are read from slots 0
	/// to 3.
	/// </summary>
	public TimeSpan SumGuradianProductTime(GuardianData guardian)
	{
		GuardianData guardianData = guardian;
		if (guardianData == null)
		{
			return TimeSpan.Zero;
		}
		return SumGuradianProductTime(guardianData.Param.CurrentHp, guardianData.Param.CurrenAttack, guardianData.Param.CurrentSkillCoolTime, Enumerable.Range(0, 4).Select((x) => guardianData.Param.GetSkillNo(x)).ToArray());
	}
	/// <summary>
	/// The total is the sum of four independent lookups. A null skillNos adds nothing.
	/// </summary>
	public TimeSpan SumGuradianProductTime(int hp, int attack, float moveSpeed, int[] skillNos)
	{
		TimeSpan timeSpan = TimeSpan.Zero;
		timeSpan += GetGuradianProductTimeByHp(hp);
		timeSpan += GetGuradianProductTimeByAttack(attack);
		timeSpan += GetGuradianProductTimeByMoveSpeed(moveSpeed);
		timeSpan += SumGuradianProductTimeBySkillNos(skillNos);
		return timeSpan;
	}

	/// <summary>
	/// Walks the table in stored order and keeps the value of the last entry whose key is at or
	/// below hp, stopping at the first key above it. This gives the intended step result only if
	/// keys ascend. For example, {0:5, 100:10, 200:20} with hp 150 gives 10 minutes. An hp below
	/// the first key, or a missing asset, gives zero.
	/// </summary>
	public TimeSpan GetGuradianProductTimeByHp(int hp)
	{
		int                             value      = 0;
		CrystalData              data       = CrystalData.LoadAsset();
		CrystalData.IntParameterToProductTimeParam[] paramList = data != null ? data.GuardianProductTimeParams : null;
		if (paramList != null)
		{
			foreach (CrystalData.IntParameterToProductTimeParam p in paramList)
			{
				if (hp < p.Key)
				{
					break;
				}
				value = p.Value;
			}
		}
		return TimeSpan.FromMinutes(value);
	}

	/// <summary>
	/// Same step lookup as hp, and it reads the same GuardianProductTimeParams table, so equal hp
	/// and attack values cost equal time.
	/// </summary>
	public TimeSpan GetGuradianProductTimeByAttack(int attack)
	{
		int                             val      = 0;
		CrystalData              data     = CrystalData.LoadAsset();
		CrystalData.IntParameterToProductTimeParam[] arr      = data != null ? data.GuardianProductTimeParams : null;
		if (arr != null)
		{
			foreach (CrystalData.IntParameterToProductTimeParam p in arr)
			{
				if (attack < p.Key)
					break;
				val = p.Value;
			}
		}
		return TimeSpan.FromMinutes(val);
	}

	/// <summary>
	/// Same step lookup on the float-keyed MoveSpeedProductTimeParams table.
	/// </summary>
	public TimeSpan GetGuradianProductTimeByMoveSpeed(float moveSpeed)
	{
		int                               val       = 0;
		CrystalData                data      = CrystalData.LoadAsset();
		CrystalData.FloatParameterToProductTimeParam[] arr       = data != null ? data.MoveSpeedProductTimeParams : null;
		if (arr != null)
		{
			foreach (CrystalData.FloatParameterToProductTimeParam p in arr)
			{
				if (moveSpeed < p.Key)
					break;
				val = p.Value;
			}
		}
		return TimeSpan.FromMinutes(val);
	}

	/// <summary>
	/// Slots holding 0 or less are treated as empty and skipped. Each remaining number is resolved
	/// to its skill type, and repeated types are charged once per occurrence.
	/// </summary>
	public TimeSpan SumGuradianProductTimeBySkillNos(int[] skillNos)
	{
		if (skillNos == null)
			return TimeSpan.Zero;
		ShareSkillDB db = ShareSkillDB.Instance;
		List<GUARDIAN_SKILL_TYPE> guardianSkillTypeList = new List<GUARDIAN_SKILL_TYPE>();
		int[] source = skillNos;
		foreach (GuardianSkillParameterInformation information in (
			source.Where(a => a > 0).Select((a => db.GetGuardianParamInfoByNo(a))).ToArray()))
			guardianSkillTypeList.Add(information.SkillType);
		return SumGuradianProductTimeBySkillTypes(guardianSkillTypeList);
	}

	/// <summary>
	/// Only positive times are added. A type with no table entry contributes nothing, and a null
	/// list gives zero.
	/// </summary>
	public TimeSpan SumGuradianProductTimeBySkillTypes(List<Share.GUARDIAN_SKILL_TYPE> types)
	{
		if (types == null)
		{
			return TimeSpan.Zero;
		}
		TimeSpan timeSpan = TimeSpan.Zero;
		foreach (var guardianType in types)
		{
			TimeSpan time = GetGuradianProductTimeBySkillType(guardianType);
			if (time > TimeSpan.Zero)
			{
				timeSpan += time;
			}
		}
		return timeSpan;
	}
	public TimeSpan GetGuradianProductTimeBySkillType(GUARDIAN_SKILL_TYPE type)
	{
		var dataInst = CrystalData.LoadAsset();
		// Uses the first table entry whose key matches. A missing entry or a missing asset yields
		// 0 minutes.
		int rt = dataInst != null ? dataInst.SkillProductTimeParams.FirstOrDefault((x) => x.Key == type)?.Value ?? 0 : 0;
		return TimeSpan.FromMinutes(rt);
	}
	/// <summary>
	/// Same slot setup as guardian production, but in the material slot (false) and timed by
	/// ProductWeaponMaterialTime.
	/// </summary>
	public void StartWeaponMaterialsProductionAsync(int crystalUid, Action<SERVER_PLANT_CODE, SERVER_CODE> cb)
	{
		if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.breadGoTelretia && TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.StartProductMeterial(crystalUid, cb));
		}
		else
		{
			PlantData plantData = ShareFactoryDB.ShareFactoryDb.GetPlantData();
			CrystalParameterInformation crystalData = ShareItemDB.ShareItemDb.GetCrystalInfoByUid(crystalUid);
			TimeSpan time = crystalData.ProductWeaponMaterialTime.ProductTime;
			DateTime dateTime = ShareTime.Now + time;
			plantData.GetProductInfo(false).Set(crystalData.crystalUid, crystalData.WeaponMaterialCount, time, dateTime, PlantData.ProductionState.PRODUCING);
			ShareFactoryDB.ShareFactoryDb.NotifyStartPlantResearch(false);
			cb.Invoke(SERVER_PLANT_CODE.OK, SERVER_CODE.OK);
		}
	}

	public void PlantEndUsingJewelAsync(bool isGuardian, Action<SERVER_PLANT_CODE, SERVER_CODE> cb)
	{
		if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.breadGoTelretia && TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.SkipPlantProduct(isGuardian, cb));
		}
		else
		{
			SharePlayerDB           shareUserDBInst = SharePlayerDB.Instance;
			SharePlayerData         playerData  = shareUserDBInst.GetPlayerData();
			PlantData     plantData   = ShareFactoryDB.ShareFactoryDb.GetPlantData();
			// The jewel cost is worked out from the slot's RemainTime before Complete is called on
			// that slot. The jewels are then deducted and completion is announced for the same
			// slot type.
			int                     reqJewelNum = ShareShop.Instance.GetProductCompleteRequireJewel(plantData.GetProductInfo(isGuardian).RemainTime);
			playerData.SetJewel(playerData.Jewel - reqJewelNum);
			plantData.GetProductInfo(isGuardian).Complete();
			ShareFactoryDB.ShareFactoryDb.NotifyCompletePlantResearch(isGuardian);
			cb.Invoke(SERVER_PLANT_CODE.OK, SERVER_CODE.OK);
		}
	}

	// 作成した武器素材一覧を取得する
	public void GetProductedWeaponMaterialsAsync(Action<Pair<int, int>[], SERVER_PLANT_CODE, SERVER_CODE> cb)
	{
		// The offline path reads the material slot's GuardianNo and CrystalLv as the crystal uid
		// and material count, which is what StartWeaponMaterialsProductionAsync stored there.
		if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.breadGoTelretia && TelretiaOnlineProc.IsEnabled())
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.GetWeaponMaterialInfo(cb));
		}
		else
		{
			PlantData plantData = ShareFactoryDB.ShareFactoryDb.GetPlantData();
			int productionCrystalUid = plantData.GetProductInfo(false).GuardianNo;
			int weaponMaterialCount = plantData.GetProductInfo(false).CrystalLv;
			Dictionary<int, int> producted = new Dictionary<int, int>();
			CrystalData.WeaponMaterialSelectCountParam selectCountParam = CrystalData.SafeGetWeaponMaterialCountParam(weaponMaterialCount);
			if (selectCountParam != null)
			{
				int selectCount = selectCountParam.Count;
				bool isSimulation = false;
				// Draws selectCount material numbers from the crystal's rate list in
				// non-simulation mode and tallies repeats. For example, {3,3,8} becomes {3:2,
				// 8:1}.
				int[] array = ShareItemDB.ShareItemDb.GetWeaponMaterialNosInRateParamList(productionCrystalUid, weaponMaterialCount, selectCount, isSimulation).ToArray<int>();
                for (int i = 0; i < array.Length; i++)
                {
                    int weaponMaterialNo = array[i];
                    if (!producted.ContainsKey(weaponMaterialNo))
                    {
                        producted.Add(weaponMaterialNo, 1);
                    }
                    else
                    {
                        producted[weaponMaterialNo]++;
                    }
                }
			}
			// If nothing was drawn, for instance because no count parameter exists, 2 to 9 random
			// materials are chosen, since the int Random.Range excludes its maximum. Each gets a
			// random count from 1 to 99.
			if (producted.Count == 0)
			{
				ItemMaterialParameterInformation[] anyRandom = ShareUtils.GetAnyRandom<ItemMaterialParameterInformation>(ShareItemDB.ShareItemDb.GetWeaponMaterialParamInfos(), UnityEngine.Random.Range(2, 10), false);
				foreach (var anyRandomMaterial in anyRandom)
				{
					producted.Add(anyRandomMaterial.MaterialNo, UnityEngine.Random.Range(1, 100));
				}
			}
			Pair<int, int>[] array2 = producted.Select((a => Pair.New<int, int>(a.Key, a.Value))).ToArray<Pair<int, int>>();
			cb.Invoke(array2, SERVER_PLANT_CODE.OK, SERVER_CODE.OK);
		}
	}

	/// <summary>
	/// With a count parameter, material numbers are drawn with the flag set to true and their
	/// rarity times are summed. Without one, at least one slot is charged at rarity N per material.
	/// For example, a weaponMaterialCount of 0 still costs one N-rarity time.
	/// </summary>
	public TimeSpan GetMinWeaponMaterialProductTimeByCrystalNo(int crystalNo, int weaponMaterialCount)
	{
		ShareItemDB itemDBInst = ShareItemDB.ShareItemDb;
		TimeSpan          time = TimeSpan.Zero;
		int             length = 0;
		CrystalData.WeaponMaterialSelectCountParam selectCountParam = CrystalData.SafeGetWeaponMaterialCountParam(weaponMaterialCount);
		if (selectCountParam != null)
		{
			length = selectCountParam.Count;
			int[] weaponMaterialNosInRateParamList = itemDBInst.GetWeaponMaterialNosInRateParamList(crystalNo, weaponMaterialCount, length, true);
			time = SumWeaponMaterialProductTime(weaponMaterialNosInRateParamList);
		}
		else
		{
			length = Mathf.Max(1, weaponMaterialCount);
			for (int i = 0; i < length; i++)
			{
				time += GetProductTimeByRarity(RARITY.N);
			}
		}
		return time;
	}

	/// <summary>
	/// Same as the minimum estimate but passes false to the draw, and the fallback charges UR
	/// rarity per slot.
	/// </summary>
	public TimeSpan GetMaxWeaponMaterialProductTimeByCrystalNo(int crystalNo, int weaponMaterialCount)
	{
		ShareItemDB itemDBInst = ShareItemDB.ShareItemDb;
		TimeSpan time   = TimeSpan.Zero;
		int      length = 0;
		CrystalData.WeaponMaterialSelectCountParam selectCountParam = CrystalData.SafeGetWeaponMaterialCountParam(weaponMaterialCount);
		if (selectCountParam != null)
		{
			length = selectCountParam.Count;
			int[] nos = itemDBInst.GetWeaponMaterialNosInRateParamList(crystalNo, weaponMaterialCount, length, false);
			time = SumWeaponMaterialProductTime(nos);
		}
		else
		{
			length = Mathf.Max(1, weaponMaterialCount);
			for (int i = 0; i < length; i++)
			{
				time += GetProductTimeByRarity(RARITY.UR);
			}
		}
		return time;
	}

	/// <summary>
	/// Non-positive numbers are dropped as empty before each is resolved to its material info and
	/// summed by rarity.
	/// </summary>
	public TimeSpan SumWeaponMaterialProductTime(int[] nos)
	{
		if (nos == null)
			return TimeSpan.Zero;
		ShareItemDB itemDBInst = ShareItemDB.ShareItemDb;
		return SumWeaponMaterialProductTime(
			nos.Where(a => a > 0)
				.Select(a => itemDBInst.GetWeaponMaterialInfoByNo(a))
				.ToArray<ItemMaterialParameterInformation>()
		);
	}

	/// <summary>
	/// Entries whose MaterialNo is 0 or less are skipped, and only positive rarity times are added.
	/// </summary>
	public TimeSpan SumWeaponMaterialProductTime(ItemMaterialParameterInformation[] parameters)
	{
		if (parameters == null)
		{
			return TimeSpan.Zero;
		}
		TimeSpan timeSpan = TimeSpan.Zero;
		foreach (ItemMaterialParameterInformation weaponMaterial in 
			parameters.Where(a => a.MaterialNo > 0))
		{
			TimeSpan time = GetProductTimeByRarity(weaponMaterial.Rarity);
			if (time > TimeSpan.Zero)
			{
				timeSpan += time;
			}
		}
		return timeSpan;
	}
	public TimeSpan GetProductTimeByRarity(Share.RARITY rarity)
	{
		var dataInst = CrystalData.LoadAsset();
		// Takes the first rarity entry that matches. A missing entry or a missing asset gives zero
		// minutes.
		int rt = dataInst != null ? dataInst.RarityProductTimeParams.FirstOrDefault(e => e.Key == rarity)?.Value ?? 0 : 0;
		return TimeSpan.FromMinutes(rt);
	}
}
