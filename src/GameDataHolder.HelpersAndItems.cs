/*
 * Copies explore-party troop assignments into the shared explore database, keeping a barracks cost
 * cap, duplicate checks and a default leader. It builds helper lists from the online helper result
 * or from generated dummy data, and picks quest helpers in friend, stranger and NPC tiers. It also
 * fills the shared skill and item databases from master data and server data. UpdateShareHelpers
 * stores helpers in CommonData_Troops.Helpers, which GetQuestHelpers and GetSelectedHelper later
 * read. UpdateShareItemDBFromMasterData empties the store lists, so the store setup methods must
 * run after it to refill them.
 */
using System;
using UnityEngine;
using Share;
using System.Linq;
using System.Collections.Generic;
using WeaponParam = ItemData.WeaponParam;

/// <summary>
/// ゲーム実行時のデータを保持します。
/// </summary>
public partial class GameDataHolder                     
{
    /// <summary>
    /// Empties every party in the shared explore database: SetTroopsUid(0, 0) plus sub-troop slots
    /// 0 to 3 set to uid 0.
    /// </summary>
    public void ResetTroopsExplorePartyInfos()
    {
        ExploreTroopsPartyInformation[] parties = ShareExploreDB.Instance.GetParties();

        foreach (ExploreTroopsPartyInformation party in parties)
        {
            party.SetTroopsUid(0, 0);

            for (int ii = 0; ii < 4; ii++)
            {
                party.SetSubTroopsUid(ii, 0);
            }
        }
    }

    /// <summary>
    /// Applies each incoming party in turn; parties absent from the array keep their current
    /// contents. A null or empty array resets all parties instead.
    /// </summary>
    public void ExchangeTroopsExplorePartyInfos(ExploreTroopsPartyInformation[] a_arrInfo)
    {
        if( a_arrInfo != null && a_arrInfo.Length > 0)
        {
            foreach( ExploreTroopsPartyInformation info in a_arrInfo)
            {
                ExchangeTroopsExplorePartyInfo(info);
            }
        }else
        {
            //nullが入ってきた場合は、データを初期化
            ResetTroopsExplorePartyInfos();
        }
    }

    /// <summary>
    /// Copies the display fields, then rebuilds the five slots. A negative index falls back to
    /// a_partyInfo.no, and an index at or above MaxPartyCount is ignored. A slot keeps its uid only
    /// if it is positive, not already placed in an earlier slot, found, and its cost fits under
    /// BarracksMaxSpace with the running total. Example: cap 10, costs 4, 5, 3: totals go 4, then
    /// 9, then 9 + 3 = 12 &gt; 10, so slot 2 is emptied and the total stays 9.
    /// </summary>
    public void ExchangeTroopsExplorePartyInfo(ExploreTroopsPartyInformation a_partyInfo , int a_iPartyNo = -1)
    {
        // Running cost of the troops accepted so far; each later slot is checked against it.
        int totalCost = 0;
        if (a_partyInfo == null) return;
        if (a_iPartyNo < 0) a_iPartyNo = a_partyInfo.no;
        if (a_iPartyNo >= ShareExploreDB.Instance.MaxPartyCount) return;

        // Indexes 0 to 4 are read below, so this array must hold at least five entries.
        int[] uids = a_partyInfo.GetTroopsUids();

        // Uids already written to this party; a repeat in a later slot is rejected and that slot
        // becomes 0.
        List<int> recordTroopsUids = new List<int>();

        ExploreTroopsPartyInformation destParty = ShareExploreDB.Instance.GetPartyByIndex(a_iPartyNo);

        destParty.batIcon = a_partyInfo.batIcon;
        destParty.strSpName = a_partyInfo.strSpName;
        destParty.spIcon = a_partyInfo.spIcon;
        destParty.strSpInfo = a_partyInfo.strSpInfo;

        for (int i = 0; i < 5; i++)
        {
            int uid = uids[i];
            TroopsData data = null;
            if (uid > 0)
            {
                if (recordTroopsUids.Count <= 0 || recordTroopsUids.Any(tmp => tmp == uid) == false)
                {
                    data = CommonData_Troops.GetTroopsDataByUid(uid);
                    if (data != null)
                    {
                        // Rejecting here leaves data null, so slot 0 falls to the default leader
                        // and other slots are cleared.
                        if (totalCost + data.PLVMaster.Cost > BarracksMaxSpace)
                        {
                            data = null;
                        }
                    }
                }
            }

            // Slot 0 is never left empty on purpose: a missing, duplicate or over-cap leader is
            // replaced by GetDefaultLeaderUid. Its cost is added without the cap check.
            if(data == null && i == 0)
            {
                var defaultLeader = GetDefaultLeaderUid();
                data = CommonData_Troops.GetTroopsDataByUid(defaultLeader);

            }

            if (data != null)
            {
                // Taking the uid from data makes the fallback leader's uid the one written, not
                // the rejected input.
                uid = data.UID;
                ShareExploreDB.Instance.ExchangeTroopsInParty(a_iPartyNo, i, uid , false);
                totalCost += data.PLVMaster.Cost;
                recordTroopsUids.Add(uid);
            }
            else
            {
                ShareExploreDB.Instance.ExchangeTroopsInParty(a_iPartyNo, i, 0, false);
            }
        }
    }

    /// <summary>
    /// 配列から指定した数だけランダムに抽出する関数
    /// </summary>
	/// <param name="parameter">元とする配列</param>
	/// <param name="count">抽出数</param>
    /// <returns>抽出された配列</returns>
	public static T[] GetAnyRandom<T>(T[] parameter, int count, bool isExcessFlag = false)
	{
		// Picks up to count elements at random; a null source gives an empty array.
		if (parameter == null)
		{
			return new T[] { };
		}

		List<T> list = new List<T>();
		// Without isExcessFlag, picks are without replacement and count is capped at the length.
		// Example: 3 elements, count 5 gives the 3 elements in random order. With the flag set,
		// indexes stay in the pool, so 5 picks may repeat elements.
		if(!isExcessFlag) count = Mathf.Min(parameter.Length, count);
		List<int> i_list = Enumerable.Range(0, parameter.Length).ToList();

		// An empty source or a count of zero or less skips the loop and returns an empty array.
		while (count > 0 && i_list.Count > 0)
		{
			int idx = UnityEngine.Random.Range(0, i_list.Count);
			int i = i_list[idx];
			if(!isExcessFlag) i_list.Remove(i);
			list.Add(parameter[i]);
			count--;
		}

		return list.ToArray();
	}


	/// <summary>
	/// ヘルパー情報更新
	/// </summary>
	private void UpdateShareHelpers()
	{
		// Stores the result of GetHelpers as the shared helper list that GetQuestHelpers and
		// GetSelectedHelper read.
		CommonData_Troops.Helpers = GetHelpers();
	}

	/// <summary>
	/// 助っ人の情報を取得する関数
	/// </summary>
	/// <returns>戦力情報配列</returns>
	private HelperTroopsData[] GetHelpers()
	{
		//オンラインの場合はオンラインの情報を取得
		if (TelretiaOnlineProc.IsEnabled() && SingletonMonoBehaviour<TelretiaStayProc>.Instance.isOffline == false)
		{
			// Online path: helperList.ret is the entry count. A null list or ret <= 0 yields an
			// empty array, not null.
			List<HelperTroopsData> result = new List<HelperTroopsData>();
			SELDANOR.HelperList helperList = SELDANOR.Battle.getHelperListResult();
			if (helperList != null && helperList.ret > 0)
			{
				for (int ii = 0; ii < helperList.ret; ii++)
				{
					SELDANOR.HelperListItem helper = helperList.helperList(ii);
					// The troop reference index is mapped through GetRefIndex, and createdAt is
					// converted from Unix time into the helper's last-created time.
					HelperTroopsData data = new HelperTroopsData(helper.userName,
															 TelretiaOnlineProc.GetRefIndex(helper.troopsRefIdx, TelretiaOnlineProc.uIdxType.TROOPS),
																  helper.capacity,
																  helper.guild,
																  helper.battleIcon,
																  helper.spIcon,
                                                                  helper.autoSp,
																  helperFriend: helper.friend != 0 || false,
																  inviteName: helper.spName,
                                                                  fphelp:helper.fphelp,
                                                                  message:helper.message,
																  lastCreatedAt:TelretiaOnlineProc.UnixTimeToSystemDate(helper.createdAt)
																  );
					result.Add(data);
				}
			}

			return result.ToArray();
		}
		else
		{
			//オフラインの場合はダミーデータを生成
			return GEN_DUMMY_HELPER_DATA();
		}
	}
	
	
	/// <summary>
	/// ダミーの助っ人データを作成します
	/// </summary>
	private HelperTroopsData[] GEN_DUMMY_HELPER_DATA()
	{
		//友達の生成
		List<HelperTroopsData> datas = new List<HelperTroopsData>();
		// UnityEngine.Random.Range with ints excludes the upper bound, hence 10 + 1, giving 6 to
		// 10 dummy friends; 50 strangers follow.
		int helperCount = UnityEngine.Random.Range(6, 10 + 1);
		HelperTroopsData[] friends = GEN_DUMMY_HELPER_DATA(HELPER_TYPE.FRINED, helperCount);
		if (friends != null && friends.Length > 0)
		{
			datas.AddRange(friends);
		}
		//知らない人の生成
		helperCount = 50;
		HelperTroopsData[] others = GEN_DUMMY_HELPER_DATA(HELPER_TYPE.OTHERS, helperCount);
		if (others != null && others.Length > 0)
		{
			datas.AddRange(others);
		}
		// Returns null only when both generated groups came back empty.
		return datas.Count > 0 ? datas.ToArray() : null;
	}


	/// <summary>
	/// 助っ人の情報を取得する関数
	/// </summary>
	/// <param name="type">助っ人の種類</param>
	/// <param name="count">助っ人の数</param>
	/// <returns>助っ人情報配列</returns>
	public HelperTroopsData[] GEN_DUMMY_HELPER_DATA(HELPER_TYPE type, int count)
	{
		// Sets up a Create_Helper_Data generator with this holder and the helper type; a count
		// below 1 returns null.
		Create_Helper_Data ch_Data = new Create_Helper_Data();
		ch_Data.Type = type;
		ch_Data.gDataHolder = this;

		if (count < 1)
		{
			return null;
		}

		// Only troops with a cost above zero are offered, and only weapons whose isNoCondition is
		// true.
		int[] troopsNos = GetExistTroopsNos(true);
		ch_Data.TroopsNos = troopsNos;
		WeaponParameterInformation[] skills = CommonData_Item.GetWeaponParamInfos();
		ch_Data.WeaponNos = skills.Where(i => i.isNoCondition()).Select(i => i.WeaponId).ToArray();
		ch_Data.isHelperFriend = false;
		if (ch_Data.Type == HELPER_TYPE.FRINED)
		{
			ch_Data.isHelperFriend = true;
		}
		ch_Data.MinLv = 1;

		// Create_Helper_Info_Data is called once for each index 0 to count - 1, producing one
		// helper per index.
		return Enumerable.Range(0, count).Select(ch_Data.Create_Helper_Info_Data).ToArray();
	}

	public HelperTroopsData[] GetHelperNPCs()
	{
		return CreateHelperNPCs();
	}

	/// <summary>
	/// NPC helpers are generated dummy data of type NPC, 10 by default.
	/// </summary>
	private HelperTroopsData[] CreateHelperNPCs(int count = 10)
	{
		return GEN_DUMMY_HELPER_DATA(HELPER_TYPE.NPC, count);
    }

    /// <summary>
    /// With the check enabled, the filter keeps only troops whose PLVMaster.Cost is above zero;
    /// otherwise a null filter is passed on.
    /// </summary>
    public int[] GetExistTroopsNos(bool isTroopsDataCheck = true)
    {
        if(isTroopsDataCheck == false)
        {
            return CommonData_Troops.GetExistTroopsNos(null);
        }else
        {
            return CommonData_Troops.GetExistTroopsNos((info) =>
            {
                TroopsParameterInformation parameInfo = info.PLVMaster;
                if(parameInfo.Cost > 0)
                {
                    return true;
                }
                return false;
            });
        }
    }

	/// <summary>
	/// 助っ人の情報を取得する関数
	/// 返って来る助っ人の数は req
	/// チュートリアルデータの設定により変更されます
	/// </summary>
	/// <param name="req">助っ人要求数</param>
	/// <returns>助っ人情報配列</returns>
    public HelperTroopsData[] GetAnyHelpers(int req, int questFriendCount= -1, int questOthersCount = -1)
    {
        NewGameTutorialData td = ShareTutorial.Instance.GetNewGameTutorialData();
        // Until the battle tutorial is complete, tutorial helpers are returned whatever req is.
        if (!td.battleTutorialComplete)
        {
            return GetToturialHelpers(false);
        }
        else
        {
			if( questFriendCount < 0 )	{ questFriendCount = req; }
			// Defaults: friend slots equal req, stranger slots req / 2 with integer division, so
			// req 5 gives 2.
			if( questOthersCount < 0 )	{ questOthersCount = req / 2; }
			
			HelperTroopsData[] result = GetQuestHelpers(req, questFriendCount, questOthersCount);	// クエスト出撃の場合
			return result;
		}
	}
	
	
    // クエスト出撃の助っ人情報を取得する
	private HelperTroopsData[] GetQuestHelpers(int maxHelperCount, int friendHelperCount, int otherHelperCount)
	{
		// Returns null when helpers are disabled.
		if (IsEnabledHelper == false)
		{
			return null;
		}

		HelperTroopsData[] helpers, friends, others;
		int count = 0;
		helpers = CommonData_Troops.GetHelpers();

		// Friend points are refreshed and written back to the shared list before it is re-read and
		// split, so the tiers below see the new points.
		var updatedHelpers = UpdateHelperFriendPoint(CommonData_Troops.GetHelpers());
		CommonData_Troops.Helpers = updatedHelpers;

		helpers = CommonData_Troops.GetHelpers();

		// With no friends at all, friends stays null and the whole list serves as strangers.
		bool isIncludeFriends = helpers.Any(r => r.isFriend == true);
		friends = isIncludeFriends ? helpers.Where(r => r.isFriend == true).ToArray() : null;
		others = isIncludeFriends ? helpers.Where(r => r.isFriend == false).ToArray() : helpers;

		HelperTroopsData[] npcs = GetHelperNPCs();
		List<HelperTroopsData> questHelpers = new List<HelperTroopsData>();

		//現在提供数
		count = 0;


		// At least one friend slot is requested, and the total is raised to at least that many.
		if (friendHelperCount < 1) friendHelperCount = 1;
		if (maxHelperCount < friendHelperCount) maxHelperCount = friendHelperCount;

		otherHelperCount = Mathf.Clamp(otherHelperCount, 0, maxHelperCount);


		//友達を設定
		count = friendHelperCount;
		// Tiers fill in order: friends up to friendHelperCount, then strangers up to
		// maxHelperCount, then NPCs. Each count is derived from questHelpers.Count after the
		// previous call.
		if (count > 0) this.SetupQuestHelperList(ref questHelpers, friends, count, HELPER_TYPE.FRINED);

		//知らない奴を派遣
		count = maxHelperCount - questHelpers.Count;
		if (count  > 0) this.SetupQuestHelperList(ref questHelpers, others, count, HELPER_TYPE.OTHERS);

		//nullでハマらないために, NPCで埋める
		count = friendHelperCount - questHelpers.Count;
		// NPCs only top up to friendHelperCount. Example: req 3 gives 3 friend slots and max 3;
		// one friend found and no strangers, so NPCs are asked for 3 - 1 = 2.
		if (count > 0) this.SetupQuestHelperList(ref questHelpers, npcs, count, HELPER_TYPE.NPC);

		
		return (questHelpers != null && questHelpers.Count > 0) ? questHelpers.ToArray() : null;
	}

    /// <summary>
    /// 助力キャラの助っ人希望ポイントの更新を行う
    /// </summary>
    public HelperTroopsData[] UpdateHelperFriendPoint( HelperTroopsData[] a)
    {
        // Points are compared by calendar day as yyyyMMdd strings, not by a 24-hour window.
        DateTime now = Share.ShareTime.Now;
        string today = now.ToString("yyyyMMdd");

        var result = a.Select(d =>
        {
            int point = d.fphelp;

            // Friends not helped today get CommonData.AdditionalAid and friends already helped
            // today get 0. Non-friends keep their fphelp.
            if(d.isFriend == true)
            {
                string tmpString = d.lastDay.ToString("yyyyMMdd");
                if(tmpString.Equals(today) == false)
                {
                    point = CommonData.AdditionalAid;
                }else
                {
                    point = 0;
                }
            }

            // Builds new HelperTroopsData instances instead of changing the inputs; lastDay is
            // carried over by the initializer and LogoutTime is passed as lastCreatedAt.
            return new HelperTroopsData(d.HelperTroopsPlayerName, d.TroopsId, d.Level, d.guildName, d.OutfitId, d.WeaponId, d.spName, d.isFriend, d.spInfoName, d.HelperTroopsPlayerLevel, fphelp: point, lastCreatedAt: d.LogoutTime) { lastDay = d.lastDay };
        }).ToArray();
        return result;
    }

    /// <summary>
    /// クエスト出撃においてサーバーから入手したデータを正規化してリストに突っ込む
    /// </summary>
    private void SetupQuestHelperList(ref List<HelperTroopsData> helperList, HelperTroopsData[] srcHelperTroopsDatas, int limit, HELPER_TYPE helperType)
	{	
		// Wraps the source helpers for selection; a limit of zero or less, or no helpers, leaves
		// the list unchanged.
		GameDataHolder.HelperSelectData[] helpers = GameDataHolder.HelperSelectData.CreateArray(srcHelperTroopsDatas, null);
		if (limit <= 0 || helpers == null || helpers.Length == 0)
		{
			return;
		}

		List<int> preSelectNo = new List<int>();

		DateTime now = Share.ShareTime.Now;
		switch (helperType)
		{
			// Friend priority: points and logout within 24 hours gives 1, points but older gives
			// 2, no points but recent gives 3, otherwise 4.
			case HELPER_TYPE.FRINED:
				foreach(var helper in helpers)
				{
					TimeSpan sub = now - helper.helperTroopsData.LogoutTime;
					if (helper.helperTroopsData.fphelp > 0)
					{
						// Mathf.Abs means a logout time up to 24 hours in the future also counts
						// as recent.
						if (Mathf.Abs((float)sub.TotalHours) <= 24.0f)
						{
							helper.requestType = 1;
						}
						else
						{
							helper.requestType = 2;
						}
					}
					else
					{
						if (Mathf.Abs((float)sub.TotalHours) <= 24.0f)
						{
							helper.requestType = 3;
						}
						else
						{
							helper.requestType = 4;
						}
					}
				}
				break;
			// Stranger priority joins recency with a player level within 10 of CastleRank.
			// Example: level 35, rank 30, logout 30 hours ago: not recent but close, so 3.
			case HELPER_TYPE.OTHERS:
				foreach(var helper in helpers)
				{
					TimeSpan sub = now - helper.helperTroopsData.LogoutTime;
					if (Mathf.Abs((float)sub.TotalHours) <= 24.0f)
					{
						if (Mathf.Abs(helper.helperTroopsData.HelperTroopsPlayerLevel - this.CastleRank) <= 10)
						{
							helper.requestType = 1;
						}
						else
						{
							helper.requestType = 2;
						}
					}
					else
					{
						if (Mathf.Abs(helper.helperTroopsData.HelperTroopsPlayerLevel - this.CastleRank) <= 10)
						{
							helper.requestType = 3;
						}
						else
						{
							helper.requestType = 4;
						}
					}
				}
				break;
			// NPCs get no request type; index 0 is passed as a pre-selected entry instead.
			case HELPER_TYPE.NPC:
				preSelectNo.Add(0);
				break;
		}
		// The shared list is passed by ref, and the caller reads its Count after each tier to size
		// the next one.
		GameDataHolder.HelperSelectData.SelectHelper(ref helperList, ref helpers, limit, preSelectNo, true);
	}

    /// <summary>
    /// 選ばれている助っ人を取り出します
    /// </summary>
    public HelperTroopsData GetSelectedHelper()
    {
        // The chosen helper is cached in _ChangedHelperTroopsData; null is returned when no
        // helpers can be found.
        if(_ChangedHelperTroopsData == null)
        {
            HelperTroopsData[] helpers = CommonData_Troops.Helpers;
            // When no current helpers are stored, ten are requested; the first entry is cached and
            // reused until _ChangedHelperTroopsData is cleared.
            if (helpers == null) helpers = CommonData_Troops.GetAnyHelpers(10);
            if (helpers != null && helpers.Length > 0)
            {
                _ChangedHelperTroopsData = helpers[0];
            }
        }
        return _ChangedHelperTroopsData;
    }

    /// <summary>
    /// Stamps lastDay on the selected helper; this is the date UpdateHelperFriendPoint compares
    /// with today when setting friend points.
    /// </summary>
    public void UpdateSelectedHelperLasetHelpTime()
    {
        HelperTroopsData data = GetSelectedHelper();
        data.lastDay = DateTime.Now;
    }

	// シェアスキルデータ内容をマスタデータから設定
	private void UpdateShareSkillDB()
	{
		// Each getter returns an empty array when TryLoadGameData is false, so these arrays are
		// never assigned null on that path.
		ShareSkillDB.specialAttackParamInfos 	= GetSpecialParamInfosFromMasterData();
		ShareSkillDB.offenseParamInfos 			= GetOffenseParamInfosFromMasterData();
		ShareSkillDB.defenseInfos 				= GetDefenseParamInfosFromMasterData();
		ShareSkillDB.guardianSkillParamInfos    = GetGuardianSkillParamsFromMasetrData();
	}

	// 合戦用スキルの情報をゲームデータから取得
	private SpecialAttackParameterInfomation[] GetSpecialParamInfosFromMasterData()
	{
		if (!TryLoadGameData)
		{
			return new SpecialAttackParameterInfomation[0];
		}

		var skillParams = GameData.SpecialAttackParameters;
		return skillParams.Select(i =>
		{
			var info = i.Info;
			GameData.SPECIAL_ATTACK_TYPE type = GameData.SPECIAL_ATTACK_TYPE.NONE;
			int levelUpID = 0;
			if (type == GameData.SPECIAL_ATTACK_TYPE.NONE)
			{
				// Type and level-up ID come from the first effect parameter; without
				// EffectParameter they stay NONE and 0.
				GameData.SpecialAttackEffectParameter effectParam = i.EffectParameter != null ? i.EffectParameter[0] : null;
				if (effectParam != null)
				{
					type = effectParam.Type;
					levelUpID = effectParam.LevelUpID;
				}
			}
			return new SpecialAttackParameterInfomation(info.no, info.name, info.iconIndex, info.attackTime, info.consumeCount, type, levelUpID);
		}).ToArray();
	}

	// 攻撃スキルの情報をゲームデータから取得
	private OffenseSkillParameterInfomation[] GetOffenseParamInfosFromMasterData()
	{
		if (!TryLoadGameData)
		{
			return new OffenseSkillParameterInfomation[0];
		}
		var skillParams = GameData.OffenseSkillParameters;
		return skillParams.Select(i => i.Info).ToArray();
	}

	// 防衛スキルの情報をゲームデータから取得
	private DefenseSkillParameterInfomation[] GetDefenseParamInfosFromMasterData()
	{
		if (!TryLoadGameData)
		{
			return new DefenseSkillParameterInfomation[0];
		}
		var skillParams = GameData.DefenseSkillParameters;
		return skillParams.Select(i => i.Info).ToArray();
	}

    /// <summary>
    /// ガーディアンスキルパラメータを取得する
    /// </summary>
    private GuardianSkillParameterInformation[] GetGuardianSkillParamsFromMasetrData()
    {
        if (!TryLoadGameData)
        {
            return new GuardianSkillParameterInformation[0];
        }

        var skillParams = BossData.GuardianSkillParams;
        return skillParams.Select(i =>
        {
            int no = i.No;
            GUARDIAN_SKILL_TYPE type = i.Type;
            string name = i.Name;
            string format = i.SkillInformation;
            // Master text uses 【Value 0】 and 【Value 1】 markers, turned into {0} and {1} for
            // string.Format. Empty text falls back to a format chosen by type.
            if(!string.IsNullOrEmpty(format)){
            	format = format.Replace("【Value 0】", "{0}");
            	format = format.Replace("【Value 1】", "{1}");
            }else{
            	format = GetGuardianSkillParamTextFormat(type);
            }
            return new GuardianSkillParameterInformation(no, type, name, format);
        }).ToArray();
    }

    /// <summary>
    /// ガーディアンスキルの値タイプに応じて、値を表示するための文字列フォーマットを取得する
    /// </summary>
    public static string GetGuardianSkillParamTextFormat(GUARDIAN_SKILL_TYPE type)
    {
        // Formats take one argument, the value, except RECOVER and INTERCEPT, which take an
        // interval {0} and an amount {1}. Unlisted types get a label with the enum name and no
        // placeholder.
        string result = string.Empty;
        switch(type)
        {
            case GUARDIAN_SKILL_TYPE.HP:
                result = "体力が{0}%アップします。";
                break;
			case GUARDIAN_SKILL_TYPE.ATTACK:
				result = "攻撃力が{0}%アップします。";
				break;
			case GUARDIAN_SKILL_TYPE.SPEED:
				result = "移動速度が{0}%アップします。";
				break;
			case GUARDIAN_SKILL_TYPE.BEARING:
				result = "補足状態になるまでに必要なコンボ数が{0}%アップします。";
				break;
			case GUARDIAN_SKILL_TYPE.GUARD:
				result = "受けるダメージを{0}%ダウンします。";
				break;
			case GUARDIAN_SKILL_TYPE.RECOVER:
				result = "{0}秒毎に{1}ポイントずつ体力を回復させます。";
				break;
            case GUARDIAN_SKILL_TYPE.INTERCEPT:
                result = "{0}秒毎に{1}ポイントずつダメージを与えます。";
                break;
			case GUARDIAN_SKILL_TYPE.LUCK:
				result = "報酬の量が{0}%アップします。";
				break;
			case GUARDIAN_SKILL_TYPE.COERCION:
				result = "相手の出力ゲージを{0}%ダウンします。";
				break;
			case GUARDIAN_SKILL_TYPE.ENHANCEMENT:	// 防護壁強化
                result = "倒されたときに、城壁の体力を{0}ポイント加算します。";
				break;

            default:
                result = "効果の種類:" + type.ToString();
                break;
        }
        return result;
    }

	// 武装アイテム情報をマスタデータから取得
	private void UpdateShareItemDBFromMasterData()
	{
		// Weapon and recipe infos both come from ItemData.GetWeaponParams. The store lists are
		// emptied last, so store setup must run after this.
		CommonData_Item.weaponParamInfos 						= GetWeaponInfos();
		CommonData_Item.weaponMaterialParamInfos 				= GetWeaponMaterialInfos();
		CommonData_Item.weaponRecipeParamInfos 						= GetRecipeInfos();
		CommonData_Item.evolutionMaterialParamInfos 				= GetEvolutionMaterialInfos();
		CommonData_Item.ticketInfos 						= GetTicketInfos();
		ClearShareItemStoreDataList();
	}

	// 指定の種類と番号に該当するパラメータが存在するかを確認する
	public bool IsExistItemNo(int no, ITEM_TYPE type)
	{
		// Each case looks up the number and confirms that the returned entry carries the same ID.
		// Unlisted item types return false.
		switch (type)
		{
		case ITEM_TYPE.WEAPON:
			WeaponParameterInformation weaponParam = ShareItemDB.instance.GetWeaponParamInfoByNo(no);
			return weaponParam != null && weaponParam.WeaponId == no;
		case ITEM_TYPE.CRYSTAL:
			GuardianInformation crystalParam = ShareDefenseDB.Instance.GetGuardianInfoByNo(no);
			return crystalParam != null && crystalParam.GuardianID == no;
		case ITEM_TYPE.WEAPON_MATERIAL:
			ItemMaterialParameterInformation weaponMaterialParam = ShareItemDB.instance.GetWeaponMaterialInfoByNo(no);
			return weaponMaterialParam != null && weaponMaterialParam.no == no;
		case ITEM_TYPE.EVOLUTION_MATERIAL:
			ItemMaterialParameterInformation evolutionMaterialParam = ShareItemDB.instance.GetEvolutionMaterialInfoByNo(no);
			return evolutionMaterialParam != null && evolutionMaterialParam.no == no;
		}
		return false;
	}

	// 武器強化素材の情報を取得
	private ItemMaterialParameterInformation[] GetWeaponMaterialInfos()
	{
		return ItemDataLoader.LoadWeaponMaterialInfos();
	}

	// 進化素材の情報を取得
	private ItemMaterialParameterInformation[] GetEvolutionMaterialInfos()
	{
		return ItemDataLoader.LoadEvolutionMaterialInfos();
	}

	// つうこう様の情報を取得
	private TicketInformation[] GetTicketInfos()
	{
		return ItemDataLoader.LoadTicketInfos();
	}

	// 武器の情報を取得
	private WeaponParameterInformation[] GetWeaponInfos()
	{
		var weaponParams = ItemData.GetWeaponParams();
		return ConvertWeaponParameterInfos(weaponParams);
	}

	/// <summary>
	/// 武器パラメータを武器パラメータ情報に変換します
	/// </summary>
	public static WeaponParameterInformation[] ConvertWeaponParameterInfos(WeaponParam[] weaponParams)
	{
		if (weaponParams == null)
		{
			return new WeaponParameterInformation[0];
		}

		// The grade depends on load order within each rarity; rarityCount is created fresh on each
		// call.
		SUCCESS_GRADE[] grades = ShareUtils.GetEnumValues<SUCCESS_GRADE>();
		Dictionary<int, int> rarityCount = new Dictionary<int, int>();

		return weaponParams.Select(i =>
		{
			
			string tmp = i.InfomationText;

			// 武装アイテムが何も設定されていない場合は、no込で説明を作成しておく
			if(string.IsNullOrEmpty(tmp))
			{
				// A missing description is replaced by text built from WeaponNo.
				tmp = "武具" + i.WeaponNo + "の説明";
			}

				int rarity = (int)i.Rarity;
				if (!rarityCount.ContainsKey(rarity))
				{
					rarityCount.Add(rarity, 0);
				}
				// The nth weapon of a rarity gets grades[n] after ShareUtils.ClampIndex. Example:
				// three weapons of one rarity get grades[0], grades[1] and grades[2].
				int gradeIndex = ShareUtils.ClampIndex(rarityCount[rarity], grades.Length);
				SUCCESS_GRADE grade = grades[gradeIndex];
				rarityCount[rarity]++;
			
			// The advantage type always comes from Type1, while each value is taken from whichever
			// slot holds that type, Type1 first. Example: Type1 SORTIE_GAUGE 5 and Type2 ATTACK 20
			// give attackType SORTIE_GAUGE, attack 20, sortie 5 and cost 0.
			WEAPON_ADVANTAGE_TYPE attackType = i.AdvantageParam.Type1;
			int attackValue = 0;
			if (i.AdvantageParam.Type1 == WEAPON_ADVANTAGE_TYPE.ATTACK)
			{
				attackValue = i.AdvantageParam.Value1;
			}else if (i.AdvantageParam.Type2 == WEAPON_ADVANTAGE_TYPE.ATTACK)
			{
				attackValue = i.AdvantageParam.Value2;
			}

			int sortieValue = 0;
			if (attackType == WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE)
			{
				sortieValue = i.AdvantageParam.Value1;
			}else if (i.AdvantageParam.Type2 == WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE)
			{
				sortieValue = i.AdvantageParam.Value2;
			}
			
			int costValue = 0;
			if (attackType == WEAPON_ADVANTAGE_TYPE.USE_POPULATION)
			{
				costValue = i.AdvantageParam.Value1;
			}else if (i.AdvantageParam.Type2 == WEAPON_ADVANTAGE_TYPE.USE_POPULATION)
			{
				costValue = i.AdvantageParam.Value2;
			}

			// Conditions are added in the order attack type, element, troops type, and at most two
			// are kept, so a third one is dropped.
			List<WeaponEquipmentCondition> conditionList = new List<WeaponEquipmentCondition>();
			if (i.ConditionUnit.Type == WEAPON_CONDITION_TYPE.ATTACK_TYPE && conditionList.Count < 2)
			{
				conditionList.Add(new WeaponEquipmentCondition((ATTACK_ICON_TYPE)i.ConditionUnit.Index));
			}
			if (i.ConditionElement.Type == WEAPON_CONDITION_TYPE.ELEMENT && conditionList.Count < 2)
			{
				conditionList.Add(new WeaponEquipmentCondition((ELEMENT_TYPE)i.ConditionElement.Index));
			}
			if (i.ConditionType.Type == WEAPON_CONDITION_TYPE.TROOPS_TYPE && conditionList.Count < 2)
			{
				conditionList.Add(new WeaponEquipmentCondition((TROOPS_TYPE)i.ConditionType.Index));
			}

			return new WeaponParameterInformation(
				i.WeaponNo,
				i.WeaponName,
				tmp,
				i.WeaponType,
				i.Rarity,
				attackType,
				grade,
				attackValue,
				sortieValue,
				costValue,
                conditionList.ToArray(),
                i.WeaponTypeElement
            )

			{
				ShortName = i.ShortName,
			};
		}
		).ToArray();
	}


	// 武器レシピの情報を取得
	private WeaponRecipeParameterInformation[] GetRecipeInfos()
	{
		var addWeaponParams = ItemData.GetWeaponParams();
		return ConvertRecipeParameterInfos(addWeaponParams);
	}

	/// <summary>
	/// 武器パラメータから武器素材レシピを作成して返します
	/// </summary>
	public static WeaponRecipeParameterInformation[] ConvertRecipeParameterInfos(WeaponParam[] weaponParams)
	{
		if (weaponParams == null)
		{
			return new WeaponRecipeParameterInformation[0];
		}

		// Only parameters marked IsRecipe become recipes.
		return weaponParams.Where(i => i.IsRecipe).Select(i =>
		{
			// Material numbers are padded with zeros or truncated to six. Example: {11, 12}
			// becomes {11, 12, 0, 0, 0, 0}.
			int matCount = 6;
			int[] mats = new int[matCount];
			for (int index = 0; index < matCount; index++)
			{
				if(i.MaterialNos != null && index < i.MaterialNos.Length)
				{
					mats[index] = i.MaterialNos[index];
				}else
				{
					mats[index] = 0;
				}
			}
			int barrackLevel = i.BarrackLevel;
			int productGold = i.ProductGold;
			// A negative production gold value is stored as 0.
			if(productGold < 0)
			{
				productGold = 0;
			}
			return new WeaponRecipeParameterInformation(
				i.WeaponNo,
				mats,
				productGold,
				barrackLevel);
		}).ToArray();
	}

	// 実数を指定して、その値に対する星の数を計算する
	public static int ToStarCount(RARITY num)
	{
		// Star count is the rarity's enum value plus one, so value 0 gives 1 star.
		return (int)num + 1;
	}

	/// <summary>
	/// ShareItemStoreDataのキーをクリアします。(武器やクリスタルの存在しているキーもクリアするのでご注意を)
	/// </summary>
	public void ClearShareItemStoreDataList()
	{
		// Replaces every store list with a new empty list, including the weapon, crystal and
		// ticket lists.
		CommonData_Item.weaponMaterialStoreList 			= new List<ItemStoreData>();
		CommonData_Item.evolutionMaterialStoreList 	= new List<ItemStoreData>();
		CommonData_Item.weaponStoreList 			= new List<ItemStoreData>();
		CommonData_Item.crystalList			= new List<CrystalParameterInformation>();
		CommonData_Item.ticketStoreList 					= new List<ItemStoreData>();
	}

	// ゲームデータを参照し、店のデータを作成
	private void SetupShareItemStoreDataList()
	{
		// Runs only when isItemStoreEnabled. The ticket store list is not rebuilt here.
		if(isItemStoreEnabled)
		{
			CommonData_Item.weaponStoreList = GetItemStoreDataListByItemType(ITEM_TYPE.WEAPON);
			CommonData_Item.crystalList = GetCrystalStoreList();
			CommonData_Item.weaponMaterialStoreList = GetItemStoreDataListByItemType(ITEM_TYPE.WEAPON_MATERIAL);
			CommonData_Item.evolutionMaterialStoreList = GetItemStoreDataListByItemType(ITEM_TYPE.EVOLUTION_MATERIAL);
		}
	}

	public void SetupShareEvolutionMaterialFromServer()
    {
        List<ItemStoreData> newDatas = new List<ItemStoreData>();
        // Server rows with the same material number are merged through Increment, so each number
        // gets one ItemStoreData.
        for(int ii = 0; ii < SELDANOR.Generic.evolutionMaterial.listCnt; ii++)
        {
            int mtUid = SELDANOR.Generic.evolutionMaterial.list(ii).no;
            int num = SELDANOR.Generic.evolutionMaterial.list(ii).cnt;

            ItemStoreData cacheData = newDatas.FirstOrDefault(a => a.ItemNo == mtUid);
            if (cacheData != null)
            {
                cacheData.Increment(num);
            }
            else
            {
                newDatas.Add(new ItemStoreData(mtUid, num, ITEM_TYPE.EVOLUTION_MATERIAL));
            }
        }

        // The merged list replaces the previous evolution material store list as a whole.
        CommonData_Item.evolutionMaterialStoreList = newDatas;
    }

    public void SetupShareItemStoreDataListFromServer()
    {
        // Runs the per-category server setups in sequence: weapons, crystals, weapon materials,
        // evolution materials, then tickets.
        SetupShareWeaponStoreDataListFromServer();
        SetupShareCrystalStoreDataListFromServer();
        SetupShareWeaponMaterialStoreDataListFromServer();
        SetupShareEvolutionMaterialFromServer();        
        SetupShareTicketStoreDataListFromServer();
    }
}
