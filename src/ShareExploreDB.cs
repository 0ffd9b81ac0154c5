/*
 * Holds the client-side exploration state as a lazily created singleton: the party array, the
 * explore list and end result from the server, and the ExploreData asset behind every master-data
 * lookup. GetExploreData loads that asset once and caches it, and the list, spot, text and rate
 * lookups all read from it. CalcSuccessRate combines an explore list entry, its spot and the
 * chosen party's leader and four sub troops with the rate tables to get a percentage from 0 to
 * 100. Party edits set IsDirty, and ApplyExplorePartyAsync sends them only while that flag is set,
 * then clears it. The other server calls start a coroutine when online mode is enabled and
 * otherwise call their callback at once with OK codes and locally held data.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using ShareTime = Share.ShareTime;

//=============================================================================
/** 
*/
public class ShareExploreDB
{
    /// <summary>
    /// Starting value of _MaxPartyCount, which sets how many entries GetParties creates and caps
    /// PartySelectNo.
    /// </summary>
    const int INIT_MAX_PARTY = 3;
    /// <summary>
    /// A troop at this level or higher adds the level-100 bonus once in CalcSuccessRate, on top of
    /// its per-level bonus.
    /// </summary>
    const int LVMAX_LEVEL = 100;
    /// <summary>
    /// Added to an explore's message number for secret spots so GetHanaMessage searches a separate
    /// block of texts; for example, messageNum 3 on a secret spot looks up text No 103.
    /// </summary>
    const int MESSAGENUM_SECRET = 100;
    /// <summary>
    /// Offset for the SNS block of texts, applied in GetHanaMessage in place of the secret offset
    /// when the SNS path is taken.
    /// </summary>
    const int MESSAGENUM_SNS = 1000;

    //✩ ✩ ✩ ✩ ✩ ✩ ✩

    private static ShareExploreDB _instance;
    /// <summary>
    /// The instance is built on first access; after RemoveInstance the next access builds a fresh
    /// object whose fields are all back at their defaults.
    /// </summary>
    public static ShareExploreDB Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new ShareExploreDB();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Private, so Instance is the only way to obtain an object.
    /// </summary>
    private ShareExploreDB()
    {
        Awake();
    }

    //=============================
    public static void RemoveInstance()
    {
        // Drops every cached value held here (asset reference, parties, server data, dirty flag)
        // along with the instance.
        _instance = null;
    }

    //=============================
    void Awake()
    {
    }

    /// <summary>
    /// Built from ExploreReduceTimes on first use by GetExploreFinishRequireJewelInfos and kept for
    /// the life of this instance.
    /// </summary>
    private Share.TimeToRequireJewelInformation[] _exploreFinishRequireJewelInfos;
    /// <summary>
    /// Written by SetExploreURLSchemeData and read back by GetExploreURLSchemeData; null until the
    /// first set.
    /// </summary>
    private Share.ExploreURLSchemeData _srvURLSchemeData;
    /// <summary>
    /// Party array shared by every party method; null until it is assigned or GetParties builds the
    /// default set.
    /// </summary>
    private Share.ExploreTroopsPartyInformation[] _srvParties;
    /// <summary>
    /// Master data asset, filled on demand by GetExploreData.
    /// </summary>
    private ExploreData _exploreDB;
    /// <summary>
    /// Backing field for both srvExploreListData and exploreList.
    /// </summary>
    private Share.ExploreInfoData _srvExploreListData;
    private Share.ExploreEndResult _srvEndResult;
    /// <summary>
    /// Backing field for IsDirty.
    /// </summary>
    private bool _bIsDirty;
    private bool _isSuccessPostSNS;
    private bool _isSNSPostDone;

    //✩ ✩ ✩ ✩ ✩ ✩ ✩
    // パーティ情報配列.
    private Share.ExploreTroopsPartyInformation[] _aryPartyInformation
    {
        // Private alias over _srvParties, so both names always refer to the same array.
        get { return _srvParties; }
        set { _srvParties = value; }
    }

    public ExploreData exploreDB
    {
        get { return _exploreDB; }
        set { _exploreDB = value; }
    }
    public Share.ExploreInfoData srvExploreListData
    {
        get { return _srvExploreListData; }
        set { _srvExploreListData = value; }
    }
    public Share.ExploreEndResult srvEndResult
    {
        get { return _srvEndResult; }
        set { _srvEndResult = value; }
    }
    /// <summary>
    /// Shares its backing field with srvExploreListData, so assigning through either property
    /// replaces the value seen by both.
    /// </summary>
    public Share.ExploreInfoData exploreList
    {
        get { return _srvExploreListData; }
        set { _srvExploreListData = value; }
    }

    // 通知(ホームに戻った時に出す).
    public bool hasSupportList;     //!< 支援のお知らせがある.
    public bool isReturnTitle;      //!< タイトルに戻った.
    // 表示中の探索ID.
    public int viewExploreId;

    // 派遣パーティの設定(サーバーの値).
    public int partyPlayerReviewPost;
    public int partyPlayerDeparture;
    public int partyPlayerViewing;
    public int partyPlayerAvailable;
    public int partyGuildReviewPost;
    public int partyGuildDeparture;
    public int partyGuildViewing;
    public int partyGuildHelpSt;
    public int partyGuildAvailable;
    public int helpUsage;
    public int partyRefreshCount;
    public int helpTimingSt1;
    public int helpTimingSt2;
    public int helpTimingSt3;
    public int helpTimingSt4;
    public int helpTimingSt5;
    public int helpTimingSt6;
    public int targetGuildNum;

    // パーティ数とメインパーティ(選択パーティ).
    public int partyCount { get { return _srvParties == null ? 0 : _srvParties.Length; } }

    // ✩ 選択パーティ番号.
    public int PartySelectNo
    {
        get
        {
            return _PartySelectNo;
        }
        set
        {
            // Values at or above _MaxPartyCount are clamped to the last index; with the default
            // maximum of 3, setting 5 stores 2. Values below the maximum, negatives included, are
            // stored as given. IsDirty is set only when the stored number actually changes.
            int befor = _PartySelectNo;
            if (value >= _MaxPartyCount)
            {
                _PartySelectNo = _MaxPartyCount - 1;
            }
            else
            {
                _PartySelectNo = value;
            }
            if (befor != _PartySelectNo)
            {
                IsDirty = true;
            }
        }
    }

    // ✩ パーティ最大数.
    private int _MaxPartyCount = INIT_MAX_PARTY;
    /// <summary>
    /// Changing this does not resize an existing party array or re-clamp PartySelectNo; it only
    /// affects later clamps and the array GetParties creates while none exists.
    /// </summary>
    public int MaxPartyCount
    {
        get
        {
            return _MaxPartyCount;
        }
        set
        {
            _MaxPartyCount = value;
        }
    }
    // ✩ 選択パーティ番号.
    private int _PartySelectNo = 0;

    //====================
    // パーティを探索中に一番直近の終了時間.
    public DateTime ExploringPartyFinishTime
    {
        get
        {
            // The existence check guarantees at least one EXPLORING entry, so l[0] is present;
            // sorting by compTime ascending makes it the earliest finish time. With no exploring
            // party the result is default(DateTime), that is DateTime.MinValue.
            if (IsExploringParty())
            {
                var l = _aryPartyInformation
                    .Where(b => b.status == Share.EXPLORE_STATUS.EXPLORING)
                    .OrderBy(c => c.compTime)
                    .ToArray();
                return l[0].compTime;
            }
            return default(DateTime);
        }
    }

    //====================
    // 探索中のパーティがあるかどうか.
    public bool IsExploringParty()
    {
        // A null party array counts as no exploring party rather than failing.
        if (_aryPartyInformation == null)
        {
            return false;
        }
        for (int i = 0; i < _aryPartyInformation.Length; i++)
        {
            // Stops at the first party in EXPLORING status.
            if (_aryPartyInformation[i].status == Share.EXPLORE_STATUS.EXPLORING)
            {
                return true;
            }
        }
        return false;
    }

    //====================
    // 結果待ちの探索パーティがあるかどうか.
    public bool IsExistFinishedExploreParty()
    {
        // A null party array counts as no finished party.
        if (_aryPartyInformation == null)
        {
            return false;
        }
        return _aryPartyInformation.Any(a => a.status == Share.EXPLORE_STATUS.FINISHED);
    }

    //✩ ✩ ✩ ✩ ✩ ✩ ✩
    /** 探索のリストデータ.
	 *
     *	@return 未作成なら新しく作って返す.
	*/
    public ExploreData GetExploreData()
    {
        // Returns the cached asset when one is held, so LoadAsset runs at most once while a value
        // is cached.
        if (exploreDB != null)
        {
            return exploreDB;
        }

        exploreDB = ExploreData.LoadAsset();
        if (exploreDB == null)
        {
            // If loading yields nothing, an empty ScriptableObject instance is cached instead, so
            // later calls return an object and do not retry the load.
            exploreDB = ScriptableObject.CreateInstance<ExploreData>();
        }
        return exploreDB;
    }

    /** リストのデータを返す.
	 *
	 *	@param	nListId	検索する番号.
     *	@return	返って来た情報データ.
     *				null = 情報が無い.
	*/
    public ExploreData.ExploreList GetListInfo(int nListId)
    {
        ExploreData.ExploreList[] listInfo = GetExploreData().ExploreLists;

        // Linear scan in asset order; if two lists share an id, the first one wins, and null means
        // no match.
        foreach (ExploreData.ExploreList LIST in listInfo)
        {
            if (LIST.ExploreId == nListId)
            {
                return LIST;
            }
        }
        return null;
    }

    /** スポットのデータを返す.
	 *
	 *	@param	nSpotId	検索する番号.
     *	@return	返って来た情報データ.
     *				null = 情報が無い.
	*/
    public ExploreData.ExploreSpot GetSpotInfo(int nSpotId)
    {
        ExploreData.ExploreSpot[] Spots = GetExploreData().ExploreSpots;

        // Linear scan like GetListInfo; the first spot with the id is returned, and null means no
        // match.
        foreach (ExploreData.ExploreSpot SPOT in Spots)
        {
            if (SPOT.ExploreSpotId == nSpotId)
            {
                return SPOT;
            }
        }
        return null;
    }

    /**	サーバー通信で取得した探索情報を返す
     */
    public Share.ExploreInfoData GetExploreInfo()
    {
        // Null until srvExploreListData or exploreList is assigned.
        return srvExploreListData;
    }

    /** 探索所属側が必要とする友好度ポイントを取得する。
     *  戻り値： int.MaxValue 該当する係数が見つからなかった
     *           それ以外      対応する友好度ポイント
     */
    public int GetRequireFriendPointByDifficulty(int difficulty)
    {
        // The first row with a matching difficulty decides the result, so later duplicates are
        // ignored.
        foreach (var rateUpParam in GetExploreData().ExploreRateUpParams)
        {
            if (rateUpParam.Difficulty == difficulty)
            {
                return rateUpParam.FriendPoint;
            }
        }

        return int.MaxValue;
    }

    /** 残り時間から探索完了時間を短縮するのに必要なジュエル数を取得する。
     */
    public int GetRequireJewelByReduceTime(long idxExplore)
    {
        // Finds the list entry by its index and passes the remaining time (return time minus the
        // shared current time) to GetRequireJewel with the cached reduce-time table. An overdue
        // explore gives a negative TimeSpan.
        Share.ExploreListData explore = GetExploreInfo().getExploreListDataByIdx(idxExplore);
        return Share.TimeToRequireJewelInformation.GetRequireJewel(GetExploreFinishRequireJewelInfos(), explore.returnTime.ToDateTime() - ShareTime.Now);
    }

    /** 探索完了時間短縮の情報取得
     *  戻り値：TimeToRequireJewelInformation[]  探索完了時間短縮の情報
     */
    private Share.TimeToRequireJewelInformation[] GetExploreFinishRequireJewelInfos()
    {
        // The table is built once; edits made to the asset afterwards are not picked up.
        if (_exploreFinishRequireJewelInfos != null)
        {
            return _exploreFinishRequireJewelInfos;
        }

        var exploreReduceTimes = GetExploreData().ExploreReduceTimes;

        // One entry per ExploreReduceTimes row, in the same order, copying its min, max and
        // shorten minutes.
        _exploreFinishRequireJewelInfos = new Share.TimeToRequireJewelInformation[exploreReduceTimes.Length];
        for (int i = 0; i < exploreReduceTimes.Length; ++i)
        {
            _exploreFinishRequireJewelInfos[i] = new Share.TimeToRequireJewelInformation(
                exploreReduceTimes[i].MinMinutes,
                exploreReduceTimes[i].MaxMinutes,
                exploreReduceTimes[i].ShortenMinutes);
        }

        return _exploreFinishRequireJewelInfos;
    }

    /** 使用可能な探索パーティー数取得
     *
	 * @param	枠開放条件に必要なアウトプットパラメータ.
	 * @param	使用可能スロット数.
	 */
    public int GetAvailablePartySlot(out int[] openStamnaLevels)
    {
        // Thresholds of stamina limit at which each party slot opens. The slot count is how many
        // thresholds are met: a limit of 25 meets 1 and 20, giving 2 slots. The same array is
        // handed back through openStamnaLevels, and a new one is created on each call.
        int[] STAMINA_LEVEL = new int[]
        {
            1,
            20,
            30,
        };

        Share.CastleData castle = ShareFactoryDB.INSTANCE.GetCastleData();
        // With no castle data, stamina defaults to 1, which still meets the first threshold and
        // yields one slot.
        int stamina = 1;
        if (castle != null)
        {
            stamina = castle.stminaLimit;
        }

        openStamnaLevels = STAMINA_LEVEL;

        int count = 0;
        foreach (var lv in STAMINA_LEVEL)
        {
            if (stamina >= lv)
            {
                count++;
            }
        }

        return count;
    }

    /**
	 *	探索開始条件を確認する
	 *
     *	@param	info	探索リストデータ.
     *	@param	nPartyNo	確認するパーティの番号.
     *	@return	探索条件を満たしているか.
	 */
    public bool CheckRequirement(Share.ExploreListData info, int nPartyNo)
    {
        // Player-side checks run first, then the party's slot-0 troops. Stamina only needs to
        // reach the requirement. minimumRanking must equal CastleLevel exactly, and reqLifeScoreId
        // must equal gachaCnt exactly; a value of 0 turns either check off.
        Share.ExploreRequireInfo req = info.exploreRequireInfo;

        Share.CastleData playerInfo = ShareFactoryDB.INSTANCE.GetCastleData();
        if (req.reqStamina > playerInfo.stminaLimit)
        {
            return false;
        }
        if (req.minimumRanking != 0 && req.minimumRanking != playerInfo.CastleLevel)
        {
            return false;
        }
        if (req.reqLifeScoreId != 0 && req.reqLifeScoreId != playerInfo.gachaCnt)
        {
            return false;
        }

        return CheckRequirement(req, GetPartyByIndex(nPartyNo).GetTroopsData(0));
    }
    /// <summary>
    /// Checks only troop requirements against the given troops and skips every player-side check.
    /// </summary>
    public bool CheckRequirement(Share.ExploreListData info, Share.TroopsData secretTroops)
    {
        return CheckRequirement(info.exploreRequireInfo, secretTroops);
    }
    /** コストオーバーしている探索パーティがあるか
      */
    public bool IsPartyCostOver()
    {
        foreach (var troopsInfo in _aryPartyInformation)
        {
            // Null party entries are skipped, so they never count as over cost.
            if (troopsInfo == null) continue;
            if (troopsInfo.isPartyCostOver)
            {
                return true;
            }
        }

        return false;
    }
    /** 必須条件を満たしているか
	 *
	 *	@param	req		必須条件データ.
     *	@param	data	隊データ.
     *	@return	条件を満たしているか.
	*/
    private bool CheckRequirement(Share.ExploreRequireInfo req, Share.TroopsData troopsData)
    {
        // Every condition must pass, and null troops fail outright. Rarity is compared as an int,
        // so the troop's rarity must be at least the required one.
        if (troopsData == null) return false;

        if (req.minimumLevel > troopsData.Level)
        {
            return false;
        }
        if ((int)req.rarity > (int)troopsData.PLVMaster.Rarity)
        {
            return false;
        }
        // A null or empty element list accepts any element; otherwise the troop's element must be
        // one of those listed.
        if (req.element != null && req.element.Length > 0)
        {
            if (!req.element.Contains(troopsData.PLVMaster.ElementType))
            {
                return false;
            }
        }
        // Same rule as elements: a null or empty unit-type list accepts any type.
        if (req.unitType != null && req.unitType.Length > 0)
        {
            if (!req.unitType.Contains(troopsData.PLVMaster.UnitType))
            {
                return false;
            }
        }
        // TROOPS_TYPE.NONE means no troops-type requirement.
        if (req.troopsType != Share.TROOPS_TYPE.NONE &&
            req.troopsType != troopsData.Detail.TroopsType)
        {
            return false;
        }

        return true;
    }

    /** レア度による基本成功率
     */
    public float GetBaseRateByRarity(Share.RARITY rarity, bool bIsSecret = false)
    {
        // Secret explores read SECRET rows and all others read NORMAL rows; this choice is made
        // the same way in each rate getter below.
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // The first row matching type, RARITY base and the rarity's int value wins, and 0 is
            // returned when none match.
            if (baseParam.Type == exType
                && baseParam.BaseType == ExploreData.EXPLORE_BASE.RARITY
                && baseParam.Param == (int)rarity)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /** レベルによる基本成功率
     */
    public float GetBaseRateByLevel(bool bIsSecret = false)
    {
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        // First matching LEVEL row; the value is a per-level rate, which CalcSuccessRate
        // multiplies by each troop's level.
        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            if (baseParam.Type == exType && baseParam.BaseType == ExploreData.EXPLORE_BASE.LEVEL)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /** 最大レベル到達による基本成功率
     */
    public float GetBaseRateByLevel100(bool bIsSecret = false)
    {
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // First matching LEVEL_100 row; the flat bonus CalcSuccessRate adds for each troop at
            // or above LVMAX_LEVEL.
            if (baseParam.Type == exType && baseParam.BaseType == ExploreData.EXPLORE_BASE.LEVEL_100)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /** 属性による基本成功率
     */
    public float GetBaseRateByElement(bool bIsSecret = false)
    {
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // First matching ELEMENT row; added once for each troop whose element matches the
            // spot's favoured element.
            if (baseParam.Type == exType && baseParam.BaseType == ExploreData.EXPLORE_BASE.ELEMENT)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /** 応援数による成功率（通常探索のみ、条件を満たす最大値）
     */
    public float GetBaseRateBySupportCnt(int supportCnt, bool bIsSecret = false)
    {
        // Secret explores always get 0 from support count.
        float rate = 0f;
        if (bIsSecret)
        {
            return rate;
        }

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // Keeps the largest Base among FRIEND_REQUEST rows whose Param is at most supportCnt,
            // whatever their order. With rows (1, 2) and (5, 6), a count of 3 gives 2 and a count
            // of 5 gives 6. Because rate starts at 0, rows with a Base of 0 or less are never
            // chosen.
            if (baseParam.Type == Share.EXPLORE_TYPE.NORMAL
                && baseParam.BaseType == ExploreData.EXPLORE_BASE.FRIEND_REQUEST
                && baseParam.Param <= supportCnt
                && rate < baseParam.Base)
            {
                rate = baseParam.Base;
            }
        }
        return rate;
    }

    /** キャンペーンによる成功率
     */
    public float GetBaseRateByCampaign(bool bIsSecret = false)
    {
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // First matching CAMPAIGN row; added to every calculation of that explore type.
            if (baseParam.Type == exType && baseParam.BaseType == ExploreData.EXPLORE_BASE.CAMPAIGN)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /** 友好度ポイント使用による成功率
     */
    public float GetBaseRateByFriendPoint(bool bIsSecret = false)
    {
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // First matching FRIEND_POINT row; added only when isFriendPointUsed is true.
            if (baseParam.Type == exType && baseParam.BaseType == ExploreData.EXPLORE_BASE.FRIEND_POINT)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /** 投稿ボーナスによる成功率
     */
    public float GetBaseRateByPost(bool bIsSecret = false)
    {
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // First matching POST_BONUS row; added only when isPost is true.
            if (baseParam.Type == exType && baseParam.BaseType == ExploreData.EXPLORE_BASE.POST_BONUS)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /** SNS数ごとの成功率
     */
    public float GetBaseRateBySNS(bool bIsSecret = false)
    {
        Share.EXPLORE_TYPE exType = bIsSecret ? Share.EXPLORE_TYPE.SECRET : Share.EXPLORE_TYPE.NORMAL;

        foreach (var baseParam in GetExploreData().exploreBaseParam)
        {
            // First matching SNS_NUMBER row; a per-count rate that CalcSuccessRate multiplies by
            // snsCnt.
            if (baseParam.Type == exType && baseParam.BaseType == ExploreData.EXPLORE_BASE.SNS_NUMBER)
            {
                return baseParam.Base;
            }
        }
        return 0f;
    }

    /**	 探索の成功率を計算する
     *	@param	探索ID
     *	@param	探索スポットID
     *	@param	INDEX
     *	@return 成功率 0～100
     */
    public int CalcSuccessRate(int exploreId, int spotId, int index, int supportCnt, bool isFriendPointUsed, bool isPost = false, int snsCnt = 0)
    {
        // The explore is looked up by id here rather than by list index, and index is a party
        // number. A missing explore or spot gives 0 after a debug log.
        Share.ExploreListData exploreListData = GetExploreInfo().getExploreListDataById(exploreId);
        ExploreData.ExploreSpot exploreSpotData = GetSpotInfo(spotId);

        if (exploreListData == null || exploreSpotData == null)
        {
            Debug.Log("Explore List Data or Spot not found " + exploreId + " " + spotId);
            return 0;
        }

        // The explore entry's type decides secret versus normal rows for every rate below.
        bool bIsSecret = exploreListData.exploreType == Share.EXPLORE_TYPE.SECRET;

        // The explore entry's timeRate is the starting value before any troop bonuses are added.
        float baseDefault = exploreListData.timeRate;

        Share.TroopsData troopsData;
        Share.TroopsData[] subTroopsData;
        // Leader troops plus a fixed set of four sub slots, any of which can be null.
        GetTroopsDataInParty(index, out troopsData, out subTroopsData);

        float baseRarity = 0f;
        float baseLevel = 0f;
        float baseLevel100 = 0f;
        float baseElement = 0f;

        // The leader adds its rarity rate, its level times the per-level rate, the level-100 bonus
        // if it qualifies, and the element bonus if its element is the one GetGoodElement maps the
        // spot's element to.
        if (troopsData != null)
        {
            baseRarity = GetBaseRateByRarity(troopsData.PLVMaster.Rarity, bIsSecret);
            if (troopsData.Level >= LVMAX_LEVEL)
            {
                baseLevel100 += GetBaseRateByLevel100(bIsSecret);
            }
            baseLevel += GetBaseRateByLevel(bIsSecret) * troopsData.Level;
            if (GetGoodElement(exploreSpotData.Element) == troopsData.PLVMaster.ElementType)
            {
                baseElement += GetBaseRateByElement(bIsSecret);
            }
        }

        // Sub troops add the same bonuses as the leader, and null slots add nothing.
        foreach (Share.TroopsData troops in subTroopsData)
        {
            if (troops != null)
            {
                baseRarity += GetBaseRateByRarity(troops.PLVMaster.Rarity, bIsSecret);
                if (troops.Level >= LVMAX_LEVEL)
                {
                    baseLevel100 += GetBaseRateByLevel100(bIsSecret);
                }
                baseLevel += GetBaseRateByLevel(bIsSecret) * troops.Level;
                if (GetGoodElement(exploreSpotData.Element) == troops.PLVMaster.ElementType)
                {
                    baseElement += GetBaseRateByElement(bIsSecret);
                }
            }
        }

        // Example: timeRate 30, leader rarity 10, per-level rate 0.1 at level 50 (adding 5), no
        // subs, no support and no campaign rows gives 45.
        float totalScore = baseDefault + baseRarity + baseLevel
                + baseLevel100
                + baseElement
                + GetBaseRateBySupportCnt(supportCnt, bIsSecret)
                + GetBaseRateByCampaign(bIsSecret);

        float friendRandom = isFriendPointUsed ? GetBaseRateByFriendPoint(bIsSecret) : 0;
        float postRandom = isPost ? GetBaseRateByPost(bIsSecret) : 0;
        float snsRandom = GetBaseRateBySNS(bIsSecret) * snsCnt;

        // The friend, post and SNS bonuses are added last, then the sum is clamped to 0..100 and
        // truncated toward zero: 57.9 becomes 57, and 130 becomes 100.
        float rareteScore = totalScore + friendRandom + postRandom + snsRandom;
        rareteScore = Mathf.Clamp(rareteScore, 0, 100);

        return (int)rareteScore;
    }

    /** 良し悪しの属性
     *
     */
    private Share.ELEMENT_TYPE GetGoodElement(Share.ELEMENT_TYPE element)
    {
        // Maps a spot's element to the troop element that earns the element bonus, so a FIRE spot
        // rewards WATER troops. Elements outside these five map to NONE.
        switch (element)
        {
            case Share.ELEMENT_TYPE.FIRE:
                return Share.ELEMENT_TYPE.WATER;
            case Share.ELEMENT_TYPE.LEAF:
                return Share.ELEMENT_TYPE.FIRE;
            case Share.ELEMENT_TYPE.WATER:
                return Share.ELEMENT_TYPE.LEAF;
            case Share.ELEMENT_TYPE.BRIGHT:
                return Share.ELEMENT_TYPE.DARK;
            case Share.ELEMENT_TYPE.DARK:
                return Share.ELEMENT_TYPE.BRIGHT;
        }
        return Share.ELEMENT_TYPE.NONE;
    }

    /** Hanaちゃんの言葉
     *
     */
    public string GetHanaMessage(long idxExplore)
    {
        // Returns null when no explore exists at this index.
        Share.ExploreListData explore = GetExploreInfo().getExploreListDataByIdx(idxExplore);
        if (explore == null)
        {
            return null;
        }
        // The spot comes from the explore's spotId, and a secret spot shifts the message number by
        // MESSAGENUM_SECRET.
        ExploreData.ExploreSpot spot = GetSpotInfo(explore.spotId);
        bool bSecret = spot.Type == Share.EXPLORE_TYPE.SECRET;
        bool bSNS = false;

        int num = explore.messageNum;
        // Minutes left until return, truncated; negative values are clamped to 0 below.
        int diff = (int)(explore.returnTime.ToDateTime() - ShareTime.Now).TotalMinutes;

        int spanMinutes = spot.Minutes;
        int cheerMax = 0;
        int cheerSum = 0;

        if (bSNS)
        {
            cheerSum = explore.snsCnt;
            cheerMax = spot.MaxCheerUp;
        }

        ExploreData.ExploreText[] Texts = GetExploreData().ExploreTexts;

        if (diff < 0)
        {
            diff = 0;
        }

        if (bSNS)
        {
            num = num + MESSAGENUM_SNS;
        }
        else
        {
            if (bSecret)
            {
                num = num + MESSAGENUM_SECRET;
            }
        }

        // Collects the Message of every text whose No equals num, in asset order.
        var searchedNo = from ec in Texts
                         where ec.No == num
                         select ec.Message;

        string[] messages = searchedNo.Select(r => r).ToArray();
        int numMessages = messages.Length;

        if (numMessages > 0)
        {
            if (bSNS)
            {
                cheerMax = cheerMax / numMessages;

                int index = cheerSum / cheerMax;
                if (index >= numMessages)
                {
                    index = numMessages - 1;
                }
                return messages[index];
            }
            else
            {
                // The spot's duration is split evenly across the matched messages and indexed in
                // reverse, so the first message shows early and the last shows near the end. For
                // example, 60 minutes and 3 messages give 20-minute spans: 50 minutes left gives
                // messages[0], 30 gives messages[1] and 5 gives messages[2]. With 60 or more
                // minutes left the index runs past the end, and the asset's first text is returned
                // instead.
                spanMinutes = spanMinutes / numMessages;

                int indexMath = diff / spanMinutes;
                if (indexMath < numMessages)
                {
                    // 時間はElementのオーダーを逆順する.
                    return messages[(numMessages - indexMath) - 1];
                }
            }
        }

        // 該当なしは先頭のメッセージ.
        return Texts[0].Message;
    }

    /** パーティデータが変わった
     */
    public bool IsDirty
    {
        get { return _bIsDirty; }
        set { _bIsDirty = value; }
    }

    /** パーティ情報の取得
	 *
	 * @return 未作成なら最大数分を作成して返す.
	 */
    public Share.ExploreTroopsPartyInformation[] GetParties()
    {
        // An array that was already assigned is returned as is, whatever MaxPartyCount now holds.
        if (_aryPartyInformation != null)
        {
            return _aryPartyInformation;
        }

        // Otherwise one default entry per _MaxPartyCount is created, each given its own index, and
        // cached.
        _aryPartyInformation = Enumerable.Range(0, _MaxPartyCount)
            .Select(idx => new Share.ExploreTroopsPartyInformation(idx))
            .ToArray();
        return _aryPartyInformation;
    }

    public Share.ExploreTroopsPartyInformation GetPartyByIndex(int nIndex)
    {
        // Indexes straight into the array, so an index outside its range throws
        // IndexOutOfRangeException.
        return GetParties()[nIndex];
    }

    /** インデックスのデータを戦隊User 戦士と属性部隊を分けて取得.
    *
    */
    public void GetTroopsDataInParty(int nPartyNo, out Share.TroopsData troopsData, out Share.TroopsData[] subTroopsData)
    {
        // The leader comes from the party's secretUid and each sub slot from GetSubTroopsUid.
        Share.ExploreTroopsPartyInformation partyInfo = GetParties()[nPartyNo];

        troopsData = ShareTroopsDB.Instance.GetTroopsDataByUid(partyInfo.secretUid);

        // Always four sub slots, whatever the party holds; CalcSuccessRate skips those that come
        // back null.
        int subCount = 4;

        subTroopsData = new Share.TroopsData[subCount];

        for (int i = 0; i < subCount; ++i)
        {
            subTroopsData[i] = ShareTroopsDB.Instance.GetTroopsDataByUid(partyInfo.GetSubTroopsUid(i));
        }
    }

    /** 指定部隊の指定戦士の入れ替え
     *
     */
    public void ExchangeTroopsInParty(int nPartyNo, int nExploreTroopsTypeKey, int nTroopsUid, bool isDirty = true)
    {
        // Party numbers at or above _MaxPartyCount are ignored without error.
        if (_MaxPartyCount > nPartyNo)
        {
            Share.ExploreTroopsPartyInformation parties = GetParties()[nPartyNo];
            // IsDirty is set only when isDirty is true and the uid actually changes; passing false
            // writes the uid without touching the flag.
            if (isDirty && parties.GetTroopsUid(nExploreTroopsTypeKey) != nTroopsUid)
            {
                IsDirty = true;
            }
            parties.SetTroopsUid(nExploreTroopsTypeKey, nTroopsUid);
        }
    }

    /** パーティの変更を反映させる.
     */
    public void ApplyExplorePartyAsync(System.Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // The server is contacted only when there are unsent changes and online mode is enabled;
        // otherwise the callback reports OK at once.
        if (IsDirty && TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_ApplyParty(OnFinished));
        }
        else
        {
            OnFinished(Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }

        // Cleared as soon as the request is started or skipped, without waiting for the callback's
        // result.
        IsDirty = false;
    }

    /** 探索リストの取得
     *
     */
    public void GetExloreListAsync(System.Action<Share.ExploreInfoData, Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Offline, the callback receives the cached srvExploreListData, which may still be null.
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_getList(OnFinished));
        }
        else
        {
            OnFinished(srvExploreListData, Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }

    /**	 探索開始 */
    public void StartExploreAsync(Share.ExploreListData exploreData, long exploreListIndex, int helperUnitId, bool isHelperSp2Evolution, Share.HelperTroopsData[] helperTroopsDatas, System.Action<long, Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Offline, the callback is given 0 as its long result.
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_Start(exploreData, exploreListIndex, helperUnitId, isHelperSp2Evolution, helperTroopsDatas, OnFinished));
        }
        else
        {
            Share.ExploreListData tmp = srvExploreListData.getExploreListDataByIdx(exploreListIndex);

            OnFinished(0, Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }
    //
    public void StartExploreAsync(Share.ExploreListData exploreData, long exploreListIndex, System.Action<long, Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Starts without a helper: helper id -1, no SP2 evolution and no helper troops.
        StartExploreAsync(exploreData, exploreListIndex, -1, false, null, OnFinished);
    }

    /** 探索終了
     */
    public void EndExploreAsync(long idxExplore, System.Action<Share.ExploreEndResult, Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Offline, the callback receives the cached srvEndResult.
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_End(idxExplore, OnFinished));
        }
        else
        {
            Share.ExploreListData tmp = srvExploreListData.getExploreListDataByIdx(idxExplore);

            OnFinished(srvEndResult, Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }

    /// 探索の応援（仕込み）データを送信する.
    public void SetExploreSupportAsync(Share.ExploreURLSchemeData data, System.Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Offline, the support data is not stored or sent, and OK is reported.
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_SetSupport(data, OnFinished));
        }
        else
        {
            OnFinished(Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }

    /** 即時完了 */
    public void SkipExploreAsync(long idxExplore, System.Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Offline, OK is reported without changing any explore state here.
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_Skip(idxExplore, OnFinished));
        }
        else
        {
            Share.ExploreListData tmp = srvExploreListData.getExploreListDataByIdx(idxExplore);

            OnFinished(Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }

    /** 探索キャンセル */
    public void cancelExploreAsync(long idxExplore, System.Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Offline, OK is reported without changing any explore state here.
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_Cancel(idxExplore, OnFinished));
        }
        else
        {
            Share.ExploreListData tmp = srvExploreListData.getExploreListDataByIdx(idxExplore);

            OnFinished(Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }

    /// <summary>
    /// Online, the helper list comes from the server coroutine.
    /// </summary>
    public void GetExploreHelperListAsync(System.Action<Share.ExploreHelperTroopsData[], Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_GetHelperList(OnFinished));
        }
        else
        {
            // Offline, ten entries are built whose numeric fields come from the loop index, with
            // today's date and fixed areas, and passed straight to the callback.
            Share.ExploreHelperTroopsData[] serverDatas = new Share.ExploreHelperTroopsData[10];
            for (int i = 0; i < serverDatas.Length; ++i)
            {
                serverDatas[i] = new Share.ExploreHelperTroopsData(i,i,10,i,i,i,i,true,"TestName"+i,i,i,DateTime.Today,Share.AREA.KYOTO,Share.AREA.TOKYO);
            }
            OnFinished(serverDatas, Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }

    /** チュートリアル探索完了をサーバーに通知する.
    */
    public void SetExploreTutorialDoneAsync(Share.EXPLORE_TYPE exType, System.Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> OnFinished)
    {
        // Offline, the tutorial state is not recorded here, and OK is reported.
        if (TelretiaOnlineProc.IsEnabled())
        {
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Explore_SetTutorialDone(exType, OnFinished));
        }
        else
        {
            OnFinished(Share.SERVER_EXPLORE_CODE.OK, Share.SERVER_CODE.OK);
        }
    }

    /// <summary>
    /// A plain flag with no logic in this class; other code sets and reads it.
    /// </summary>
    public bool isSuccessPostSNS
    {
        get { return _isSuccessPostSNS; }
        set { _isSuccessPostSNS = value; }
    }
    public bool isSNSPostDone
    {
        get { return _isSNSPostDone; }
        set { _isSNSPostDone = value; }
    }

    /** 探索仕込みデータを設定する.
     */
    public void SetExploreURLSchemeData(int exploreId, int spotId, long idxExplore, int index, Share.EXPLORE_SUPPORT_TYPE supportType)
    {
        // Replaces any previously stored data with a new object built from these values.
        _srvURLSchemeData = new Share.ExploreURLSchemeData(exploreId, spotId, idxExplore, index, supportType);
    }
    /// <summary>
    /// Returns the last value set, or null if none has been set.
    /// </summary>
    public Share.ExploreURLSchemeData GetExploreURLSchemeData()
    {
        return _srvURLSchemeData;
    }
    /// <summary>
    /// A Unity coroutine that waits half a second of scaled time and then finishes; it does
    /// something only when run through StartCoroutine.
    /// </summary>
    public IEnumerator ExplorePostSNS(Share.ExploreListData exploreData, long idxExplore, Share.EXPLORE_SUPPORT_TYPE supportType)
    {
        yield return new WaitForSeconds(0.5f);

    }
}
