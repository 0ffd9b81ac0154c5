using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELDANOR.SelvaTec;
using Share;
using SELDANOR;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    ///------------------------------------------------------------------------------
    ///  前処理
    ///------------------------------------------------------------------------------
    public const string HELP_URL        = "Help.html";
    public const string CREDITS_URL     = "Credits.html";
    public const string COPYRIGHT_URL   = "Copyright.html";
    public const string BRIDGE_URL      = "http://bridge.example/?utm_source=mugen-knights&utm_medium=app";
    private const int VIP_BASE_LEVEL = 10;

    public static bool ratingPurchase = false;
    public static int ratingStamina = 0;
    public static int ratingVsMedal;
    public static int expansionStoreFrame = 0;
    public static string myName = null;
    public static string myComment = null;
    public static string myStatusText;
    public static bool isPvPRank1MustClose;
    public static Share.PvpMatchingData pvpMatchingData = null;
    private static DateTime pvpENDMatching;
    public static int pvpStandByPeriod;
    public static int pvpStandByInterval = 0;
    public static Share.PVP_EXEC_STATE appPvpState;
    public static DateTime pvpStartBoost;
    public static DateTime pvpENDBoost;
    public static bool isFriendMatching = false;
    public static DateTime pvpENDCooldown;
    private static DateTime pvpENDRefreshTargetFriend;
    private static List<Share.GachaData> gachaData;
    private static List<long> removeTroopsList;
    private static List<long> removeWeaponsList;
    private static List<long> removeCrystalsList;
    private static List<Share.ItemStoreData> removeItemList_FreeTicketStore;
    private static List<Share.ItemStoreData> removeItemList_MonthlyChargeStore;
    private static List<Share.ItemStoreData> removeItemList_LimitedItemStore;
    private static List<Share.ItemStoreData> removeItemList_ItemStore;
    private static int expLevelUpCrystalNum = 0;
    private static int expLevelUpWeaponNum = 0;
    private static string iosCountry = null;

    public static string platform { get { return CommonData.platform; } }
    public static string iosAppCountry { get { return iosCountry; } private set { iosCountry = value; } }

    ///------------------------------------------------------------------------------
    private static bool m_isOnline = false;
    public static cesaLimitList[] ratingCesaLimitList = new cesaLimitList[0];
    public static bool isRatingInfoSet = false;
    public static int dataVersion = 1;
    public static string storeUrl = "https://play.google.com/store/apps/details?id=com.example.mugen_knights";
    public static string legalUrl = "http://www.legal.example/mugen-knights/legal/";
    public static bool isNotificationServerEnabled = false;
    private static long notificationServerId = 0;
    public static bool isNotificationServerConnected = false;
    public static int pendingCount = 0;
    public static int pendingIndex = 0;
    private static int retryCount = 0;
    private static int retryIndex = 0;
    private static List<int> pendingIdList = new List<int>();
    public static bool isRequestPending = false;
    public static bool isReloadRequired = false;
    public static bool isPlayerDataDirty = false;
    public static bool isTownDataDirty = false;
    public static bool isShopDataDirty = false;
    public static string lastErrorMessage = string.Empty;
    public static int lastErrorCode = 0;
    private static bool isErrorShown = false;

    public static Share.PvpMatchingData.PlanProduct getPvPPlanProduct(int itemUtid)
    {
        if (pvpMatchingData == null)
            return null;

        return pvpMatchingData.getPlanInfo(itemUtid);
    }

    public static Share.VersusDefenseTeamData getVersusDefenseTeamData()
    {
        if (pvpMatchingData == null)
            return null;

        return pvpMatchingData.GetVersusDefenseTeamData();
    }

    /// <summary>
    /// オンラインプロックが有効か
    /// </summary>
    /// <returns></returns>
    public static bool IsEnabled()
    {
        return m_isOnline;
    }

    /// <summary>
    /// オンラインプロックを有効にする
    /// </summary>
    public static void EnableOnlineProc()
    {
        m_isOnline = true;
    }

    /// <summary>
    /// ロード時コールバック
    /// </summary>
    protected override void ChildAwake()
    {
        m_isOnline = false;

        InitStates();
        WebAPI.Initialize();
        Partytrack.start(0, "PARTYTRACK_APP_KEY");
        SELDANOR.Achievement.Init();
    }

    /// <summary>
    /// ステータスの初期化
    /// </summary>
    public static void InitStates()
    {
        isNotificationServerEnabled = false;
        notificationServerId = 0;
        isNotificationServerConnected = false;

        pvpStandByPeriod = 1;

        appPvpState = Share.PVP_EXEC_STATE.NORMAL;
        isFriendMatching = false;
        pvpENDBoost = ShareTime.limitDate;
        isPvPRank1MustClose = false;

        isBackup = false;
        isResume = false;
        isPvPRank1RetestMustClose = false;
    }

    /// <summary>
    /// 通信でエラーがあったか
    /// </summary>
    /// <returns>エラーが有れば true</returns>
    private static bool IsWebError()
    {
        if (WebAPI.getErrorCode() == 0 && WebAPI.isError() && WebAPI.ErrorDetail == null && WebAPI.ResponseMessage != string.Empty)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// サーバーでエラーがあったか
    /// </summary>
    /// <returns>エラーが有れば true</returns>
    private static bool IsServerError()
    {
        if (WebAPI.getResult() != 0 || WebAPI.isError() && WebAPI.ErrorDetail == null && WebAPI.ResponseMessage != string.Empty)
        {
            return true;
        }

        return false;
    }

    private static bool IsServerResultError(out Share.SERVER_CODE _servercode)
    {
        int result = WebAPI.getResult();
        _servercode = Share.SERVER_CODE.OK;
        if (result >= 1 && result <= 3)
        {
            switch (result)
            {
                case 1: { _servercode = Share.SERVER_CODE.MAINTENANCE_ERROR; break; }
                case 2: { _servercode = Share.SERVER_CODE.APP_NEW_VERSION; break; }
                case 3: { _servercode = Share.SERVER_CODE.RES_NEW_VERSION; break; }
            }
            return true;
        }

        return false;
    }


    ///------------------------------------------------------------------------------
    /// 　ユニークID（uId)からローカルIDを取得する関連の処理
    ///------------------------------------------------------------------------------
    /// <summary>
    /// uIdxType・・・参照データ名
    /// </summary>
    public enum uIdxType
    {
        TROOPS,
        GUARDIAN,
        ITEM,
        MESSAGE
    }
    //--------- EVENT
    private static int eventJoinCount = 0;
    private static List<Share.PvpPlayer> pvpPlayerList = new List<Share.PvpPlayer>();
    //--------- UID_TABLE
    /// <summary>
    /// ローカルIDと、ユニークIDのテーブル（key(ローカル) = uId、Value(ユニーク) =  localId)
    /// </summary>
    private static Dictionary<long, int> troopsTable = new Dictionary<long, int>();
    private static Dictionary<long, int> guardianTable = new Dictionary<long, int>();
    private static Dictionary<long, int> itemTable = new Dictionary<long, int>();
    private static Dictionary<long, int> messageTable = new Dictionary<long, int>();

    /// <summary>
    /// Table情報保持の為に使用するローカルIndex番号
    /// </summary>
    private static int tableRefIndex = 0;

    private static Share.SERVER_RAID_CODE RaidInfoResultCode = Share.SERVER_RAID_CODE.OK;

    private static bool isRaidInfoLoaded = false;
    private static string[] serverGroupNames = new string[] { "A", "B" };
    private static bool isRaidBattleActive = false;
    private static bool isResume = false;
    private static bool isPvPRank1RetestMustClose = false;
    private static bool isBackup = false;

    /// <summary>
    /// ローカルIDが使用済みか
    /// </summary>
    private static bool FindLocalIndex(int localIndex, uIdxType type)
    {
        switch (type)
        {
            case uIdxType.TROOPS:
                if (troopsTable.ContainsValue(localIndex))
                    return true;
                break;
            case uIdxType.GUARDIAN:
                if (guardianTable.ContainsValue(localIndex))
                    return true;
                break;
            case uIdxType.ITEM:
                if (itemTable.ContainsValue(localIndex))
                    return true;
                break;
            case uIdxType.MESSAGE:
                if (messageTable.ContainsValue(localIndex))
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// ユニークIDからローカルIDを取得する
    /// </summary>
    public static bool GetLocalIndex(long uId, out int localIndex, uIdxType type)
    {
        localIndex = 0;
        switch (type)
        {
            case uIdxType.TROOPS:
                return troopsTable.TryGetValue(uId, out localIndex);
            case uIdxType.GUARDIAN:
                return guardianTable.TryGetValue(uId, out localIndex);
            case uIdxType.ITEM:
                return itemTable.TryGetValue(uId, out localIndex);
            case uIdxType.MESSAGE:
                return messageTable.TryGetValue(uId, out localIndex);
            default:
                return false;
        }
    }

    /// <summary>
    /// ローカルIDからユニークIDを取得する
    /// </summary>
    public static long GetuIdx(int localIndex, uIdxType type)
    {
        switch (type)
        {
            case uIdxType.TROOPS:
                return troopsTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            case uIdxType.GUARDIAN:
                return guardianTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            case uIdxType.ITEM:
                return itemTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            case uIdxType.MESSAGE:
                return messageTable.FirstOrDefault(pair => pair.Value == localIndex).Key;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 未使用のローカルIDまで進める
    /// </summary>
    private static void NextLocalIndex(uIdxType type)
    {
        while (tableRefIndex == 0 || FindLocalIndex(tableRefIndex, type))
        {
            tableRefIndex++;
        }
    }

    /// <summary>
    /// ユニークIDに対応するローカルIDを取得する（無ければ登録する）
    /// </summary>
    public static int GetRefIndex(long uId, uIdxType type)
    {
        int localIndex = 0;
        // An id of 0 or less (a party's empty slot, -1) names nothing on the server and gets no local id: 0, empty.
        if (uId <= 0)
            return localIndex;
        if (GetLocalIndex(uId, out localIndex, type))
            return localIndex;

        NextLocalIndex(type);
        switch (type)
        {
            case uIdxType.TROOPS:
                troopsTable.Add(uId, tableRefIndex);
                break;
            case uIdxType.GUARDIAN:
                guardianTable.Add(uId, tableRefIndex);
                break;
            case uIdxType.ITEM:
                itemTable.Add(uId, tableRefIndex);
                break;
            case uIdxType.MESSAGE:
                messageTable.Add(uId, tableRefIndex);
                break;
        }
        return tableRefIndex;
    }

    ///------------------------------------------------------------------------------
    /// local
    /// surfix LC
    /// アクセス時に uId がわからないものは rId だけで記述する
    /// rId とは、ローカルの id のこと uId と 参照テーブルが異なる
    ///------------------------------------------------------------------------------
    /// <summary>
    /// ゲーム起動時の処理
    /// </summary>
    public static IEnumerator CheckGeneric(string _uuid, int _storeMatter = 0, Action<Share.SERVER_TITLE_CODE, Share.SERVER_CODE> cb = null)
    {
        string platform = "android";
#if (UNITY_IOS)
        {
            platform = "ios";
        }
#endif // #if (UNITY_IOS)
        SavePref.Save();
#if !UNITY_EDITOR
        Telretia.LBDK.BackupManager.backupIfTimePassed ();
#endif

        ///------------------------------------------------------------------------------
        /// ゲームバージョン情報取得処理
        ///------------------------------------------------------------------------------
        bool isCalled = false;
        WebAPI.GenericCheckVersion(Application.version, platform, ( Share.SERVER_CODE _ServerCode ) =>
        {
            if(cb != null)
            {
                cb(Share.SERVER_TITLE_CODE.VERSION, _ServerCode);
            }
            isCalled = true;
        });
        while (isCalled == false)
            yield return 0;
        if (TelretiaOnlineProc.checkOnlineError() == true)
            yield break;

        ///------------------------------------------------------------------------------
        /// ゲーム整合性チェック処理
        ///------------------------------------------------------------------------------
        isCalled = false;
        WebAPI.GenericCheckMaster(_storeMatter, (Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(Share.SERVER_TITLE_CODE.MASTER, ServerCode);
            }
            isCalled = true;
        });
        while (isCalled == false)
            yield return 0;
        if (TelretiaOnlineProc.checkOnlineError() == true)
            yield break;

        ///------------------------------------------------------------------------------
        /// 規約取得処理
        ///------------------------------------------------------------------------------
        isCalled = false;
        WebAPI.RiyaCheckKiyaku((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(Share.SERVER_TITLE_CODE.RIYA, ServerCode);
            }
            isCalled = true;
        });
        while (isCalled == false)
            yield return 0;
        if (TelretiaOnlineProc.checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// サーバータイムをセットする
    /// </summary>
    private static void SetTimeDifference(long nowSvTimestamp)
    {
        ShareTime.SetSvTimeSpan(UnixTimeToSystemDate(nowSvTimestamp));
    }

    /// <summary>
    /// アプリのレーテリング購入情報を設定する（コールバック書いておく）
    /// </summary>
    /// <param name="isRatingPurchase">レーテリング購入を全て行ったか</param>
    public static void SetRatingInfo(bool isRatingPurchase)
    {
        isRatingInfoSet = true;

        ratingPurchase = isRatingPurchase;
        if (ratingPurchase)
        {
            ratingStamina           = SELDANOR.Shop.getProductListResult().ratingStamina;
            ratingVsMedal           = SELDANOR.Shop.getProductListResult().ratingVsMedal;
            expansionStoreFrame     = SELDANOR.Shop.getProductListResult().expansionStoreFrame;
        }
        else
        {
            ratingPurchase = false;
            ratingStamina = 0;
            ratingVsMedal = 0;
            expansionStoreFrame = 0;
        }

        if (SELDANOR.Shop.getProductListResult().cesaLimitListSize > 0)
        {
            ratingCesaLimitList = new cesaLimitList[SELDANOR.Shop.getProductListResult().cesaLimitListSize];
            for (int i = 0; i < SELDANOR.Shop.getProductListResult().cesaLimitListSize; ++i)
            {
                ratingCesaLimitList[i] = new cesaLimitList(SELDANOR.Shop.getProductListResult().cesaLimitList(i).itemid, SELDANOR.Shop.getProductListResult().cesaLimitList(i).limitRaingspercent);
            }
        }
    }

    public static int GetCesaLimit(int limittown)
    {
        for( int i=0 ; i < ratingCesaLimitList.Length ; ++i )
        {
            if( limittown < ratingCesaLimitList[i].code )
            {
                return ratingCesaLimitList[i].errorValue;
            }
        }
        return -1;
    }

    ///------------------------------------------------------------------------------
    /// プレイヤー情報を取得する（ログイン時、Titleで実施）
    ///------------------------------------------------------------------------------
    public static IEnumerator SetupPlayerProperties(Action<Share.SERVER_CODE> cb = null)
    {
        _InitNeedCheckPlayerProperties();

        ///------------------------------------------------------------------------------
        /// プレイヤー情報取得＆ヘルプページ
        ///------------------------------------------------------------------------------
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        WebAPI.GenericPlayerGetSetting(( Share.SERVER_CODE ServerCode ) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        ///------------------------------------------------------------------------------
        /// 外部リンク処理（バナー情報など）
        ///------------------------------------------------------------------------------
        yield return OnlineUtilty.StartCoroutineMultipul
            (new IEnumerator[] {
				GetInfoURL((code)=>{current_SERVER_CODE=code;}),
                Option_SetLobiRec(ManagerLobiRecAPI.isEnable(), ( Share.SERVER_CODE code ) => { }),
			});
        if (checkOnlineError() == true)
            yield break;
        yield return OnlineUtilty.StartCoroutineMultipul
            (new IEnumerator[] {
				LobiRec_Status(ManagerLobiRecAPI.isEnable() ? 0 : LobiRecNotificationManager.createDialogTimer(), ( Share.SERVER_CODE code ) => { current_SERVER_CODE = code; }),
			});
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    ///------------------------------------------------------------------------------
    ///  外部リンク処理（バナー情報など）
    ///------------------------------------------------------------------------------
    public static IEnumerator GetInfoURL(Action<Share.SERVER_CODE> cb = null)
    {
        if (Money.IsEnableLanriTix)
        {
            bool isCalledHomeBanner = false;
            bool isCalledGetHomeInfo = false;
            bool isCalledGetSaleInfo = false;
            yield return OnlineUtilty.StartCoroutineMultipul
                (new IEnumerator[] {
				    Banner_GetBannerInfo( (int)Share.BANNER_TYPE.HOME, ( int _bannerType, Share.SERVER_CODE code ) => { isCalledHomeBanner = true; } ),
				});
            yield return OnlineUtilty.StartCoroutineMultipul
                (new IEnumerator[] {
				    Home_GetHomeInfo( (Share.HomeInfoType)((int) SELDANOR.Generic.HOME_INFO_TYPE.INFORMATION), ( int _salesType, Share.SERVER_CODE code ) => { if (cb != null) cb(code); isCalledGetHomeInfo = true; } ),
                    Home_GetHomeInfo( (Share.HomeInfoType)((int) SELDANOR.Generic.HOME_INFO_TYPE.NEWS), ( int _salesType, Share.SERVER_CODE code ) => { if (cb != null) cb(code); isCalledGetHomeInfo = true; } ),
                    Home_GetHomeInfo( (Share.HomeInfoType)((int) SELDANOR.Generic.HOME_INFO_TYPE.ITEM), ( int _salesType, Share.SERVER_CODE code ) => { if (cb != null) cb(code); isCalledGetHomeInfo = true; } ),
                    Explore_UpdateExplore( ( Share.SERVER_CODE code ) => { if (cb != null) cb(code); isCalledGetHomeInfo = true; } ),
				});
            yield return OnlineUtilty.StartCoroutineMultipul
                (new IEnumerator[] {
				    Home_GetSaleInfo( (Share.HomeInfoType)((int) SELDANOR.Generic.HOME_SALE_INFO_TYPE.LAYER_7_DAYS_INFO), ( int _salesType, Share.SERVER_CODE code ) => { if (cb != null) cb(code); isCalledGetSaleInfo = true; } ),
				});
            while (isCalledHomeBanner == false || isCalledGetHomeInfo == false || isCalledGetSaleInfo == false)
                yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// ロビー通知のオン・オフ状態を設定する
    /// </summary>
    public static IEnumerator Option_SetLobiRec(bool enable, Action<Share.SERVER_CODE> cb = null)
    {
        ///------------------------------------------------------------------------------
        /// ロビーレックオプション設定
        ///------------------------------------------------------------------------------
        Instance.StartCoroutine(WebapiRecordToLobi(enable, cb));

        yield return 0;
    }

    /// <summary>
    /// ロビー通知の状態を通知する
    /// </summary>
    public static IEnumerator LobiRec_Status(int status, Action<Share.SERVER_CODE> cb = null)
    {
        ///------------------------------------------------------------------------------
        /// ロビーレックオプション設定
        ///------------------------------------------------------------------------------
        yield return OnlineUtilty.StartCoroutineMultipul
            (new IEnumerator[] {
				WebapiRecordStatusToLobi(status, cb),
			});

        yield return 0;
    }

    /// <summary>
    /// 外部リンク処理（バナー情報など）
    /// </summary>
    public static IEnumerator Banner_GetBannerInfo(int bannerType, Action<int, Share.SERVER_CODE> cb = null)
    {
        ///------------------------------------------------------------------------------
        /// バナー処理＆ゲームバージョン情報表示
        ///------------------------------------------------------------------------------
        bool isCalled = false;
        WebAPI.BannerGetBannerInfo(bannerType, (Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(bannerType, ServerCode);
            }
            isCalled = true;
        });
        while (isCalled == false)
            yield return 0;
    }

    /// <summary>
    /// ホームインフォメーション情報を取得する
    /// </summary>
    public static Share.HomeInformation Home_GetHomeInfo( Share.HomeInfoType infoType )
    {
        int count = SELDANOR.Generic.homeInfo.listCnt;
        for (int i = 0; i < count; ++i)
        {
            SELDANOR.GenericHomeInfoItem item = SELDANOR.Generic.homeInfo.list(i);
            if (item.infoType == (int)infoType)
            {
                Share.HomeInformation info = new Share.HomeInformation(infoType, item.message, TelretiaOnlineProc.UnixTimeToSystemDate(item.openDate), TelretiaOnlineProc.UnixTimeToSystemDate(item.closeDate));
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// ホームインフォメーション" セールスタイプし "情報を取得する
    /// </summary>
    public static Share.HomeInformation Home_GetSaleInfo(Share.HomeInfoType infoType)
    {
        int count = SELDANOR.Generic.sale.listCnt;
        for (int i = 0; i < count; ++i)
        {
            SELDANOR.GenericSaleItem item = SELDANOR.Generic.sale.list(i);
            if (item.eventType == (int)infoType)
            {
                Share.HomeInformation info = new Share.HomeInformation(infoType, item.message, TelretiaOnlineProc.UnixTimeToSystemDate(item.gachaOpenDate), TelretiaOnlineProc.UnixTimeToSystemDate(item.eOpenDate));
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// ユグドラシル遠征 - 概要情報を取得する
    /// </summary>
    public static Share.RaidHomeInformation Raid_GetHomeInfo()
    {
        Share.RaidHomeInformation info = new Share.RaidHomeInformation(TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.bossInfo.startTime),
                                                                  TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.bossInfo.endTime),
                                                                  TelretiaOnlineProc.UnixTimeToSystemDate(SELDANOR.Generic.bossInfo.viewEndTime));
        return info;
    }

    /// <summary>
    /// ユグドラシル遠征 - バトルを開始する
    /// </summary>
    /// <param name="ratingId">別ミッションID</param>
    /// <param name="chapterId">該当チャプターID</param>
    /// <param name="missionSerialNum">何回目の挑戦か</param>
    public static IEnumerator Raid_StartBattle(int ratingId, int chapterId, int missionSerialNum,
                                                                       Action<Share.RaidInfoData, Share.SERVER_RAID_CODE, Share.SERVER_CODE> showCbInfoCallBack, Action<int> raidResult )
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return Raid_Start(ratingId, chapterId, missionSerialNum, (Share.RaidInfoData raidInfoData, Share.SERVER_RAID_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            if (showCbInfoCallBack != null)
            {
                showCbInfoCallBack(raidInfoData, result, ServerCode);
            }
            if (raidResult != null)
            {
                raidResult((int)result);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        }, null);
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - 情報内コールバック関数
    /// </summary>
    private static void getinfocb( Share.RaidInfoData dt, Share.SERVER_RAID_CODE t, Share.SERVER_CODE serverCode )
    {
        RaidInfoResultCode = t;
    }

    /// <summary>
    /// ユグドラシル遠征 - バトルを終了する
    /// </summary>
    public static IEnumerator Raid_EndBattle(SwipeBattle.BattleEndParam battleEndParam, Action<SwipeBattle.BattleEndResult, Share.SERVER_RAID_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return endRaidBattle(battleEndParam, (SwipeBattle.BattleEndResult endGrade, Share.SERVER_RAID_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(endGrade, result, ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - 報酬の情報を取得する
    /// </summary>
    public static IEnumerator Raid_GetRewardInfo(int kind, int donateAmount, Action<Share.RaidRewardData, Share.SERVER_RAID_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return getRaidReward(kind, donateAmount, (Share.RaidRewardData info, Share.SERVER_RAID_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(info, result, ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - ランキング情報を取得する
    /// </summary>
    public static IEnumerator Raid_GetRankingInfo(Share.RaidGetRankingPostData postData, Action<Share.RaidRankingData, Share.SERVER_RAID_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return getRaidRanking(postData, (Share.RaidRankingData VersusList, Share.SERVER_RAID_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(VersusList, result, ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 -  EXPLORE 情報取得
    /// </summary>
    public static IEnumerator Explore_UpdateExplore(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateShareExploreDefaultPartyFromServer((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - 潜入先リストを取得する
    /// </summary>
    public static IEnumerator Explore_getList(Action<Share.ExploreInfoData, Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return GetExploreList((Share.ExploreInfoData _ExploreInfoData, Share.SERVER_EXPLORE_CODE _result, Share.SERVER_CODE ServerCode) =>
        {
            if( cb != null )
            {
                cb( _ExploreInfoData, _result, ServerCode );
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - パーティを申請する
    /// </summary>
    public static IEnumerator Explore_ApplyParty(Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return Explore_StartExplore((Share.SERVER_EXPLORE_CODE _result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb( _result, ServerCode );
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - 探索を開始する
    /// </summary>
    public static IEnumerator Explore_Start(Share.ExploreListData _ExploreListData, long useCrystalNums, int helperTroopsId, bool isHighFive, Share.HelperTroopsData[] _HelperTroopsData, Action<long, Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> cb = null )
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return Explore_StartExploreToGetList(_HelperTroopsData, _ExploreListData, useCrystalNums, helperTroopsId, isHighFive, (long addPoint, Share.SERVER_EXPLORE_CODE _result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb( addPoint, _result, ServerCode );
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - バトルを終了する
    /// </summary>
    public static IEnumerator Explore_End(long battleEndSeqMasterId, Action<Share.ExploreEndResult, Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> cb = null )
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return Explore_EndExplore(battleEndSeqMasterId, (Share.ExploreEndResult _ExploreEndResult, Share.SERVER_EXPLORE_CODE _result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(_ExploreEndResult, _result, ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - 潜入中のユグドラシル遠征の時間を短縮する
    /// </summary>
    public static IEnumerator Explore_Skip(long exploreUserinquiryId, Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return Explore_SkipExplore(exploreUserinquiryId, (Share.SERVER_EXPLORE_CODE _result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb( _result, ServerCode );
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - ヘルパー部隊を取得する
    /// </summary>
    public static IEnumerator Explore_GetHelperList(Action<Share.ExploreHelperTroopsData[], Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> cb = null )
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return Explore_getHelperList((Share.ExploreHelperTroopsData[] _ExploreHelperTroopsData, Share.SERVER_EXPLORE_CODE _result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb( _ExploreHelperTroopsData, _result, ServerCode );
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    /// <summary>
    /// ユグドラシル遠征 - テュートリアル終了を設定
    /// </summary>
    public static IEnumerator Explore_SetTutorialDone(EXPLORE_TYPE exploreType, Action<Share.SERVER_EXPLORE_CODE, Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return Explore_TutorialDone(exploreType, (Share.SERVER_EXPLORE_CODE _result, Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb( _result, ServerCode );
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;

        yield return 0;
    }

    ///------------------------------------------------------------------------------
    ///  城レベル確認
    ///------------------------------------------------------------------------------
    public static IEnumerator CheckTownLevelUp(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return loadingCheck((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 部隊情報取得
    /// </summary>
    public static IEnumerator UpdateTroops(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return GetFromServerTroopsPlantDataList((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 進化素材情報取得
    /// </summary>
    public static IEnumerator UpdateEvolutionMaterials(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return GetFromServerEvolutionMaterial((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 守護獣情報取得
    /// </summary>
    public static IEnumerator UpdateGuardians(Action<Share.SERVER_CODE> cb = null, float addCallbackWaitSecond = 0f)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return GetFromServerGuardianList((Share.SERVER_CODE ServerCode) =>
        {
            Action nextTask = () =>
            {
                if (cb != null)
                    cb(ServerCode);
                isCalled = true;
                current_SERVER_CODE = ServerCode;
            };

            // HACK: サーバーから結果を取得後、守護獣ステータスが適応されるまで待p
            if (addCallbackWaitSecond <= 0f)
                nextTask();
            else
                Instance.StartCoroutine(_GuardianCallbackWait_HACK(addCallbackWaitSecond, nextTask));
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 結晶情報取得
    /// </summary>
    public static IEnumerator UpdateCrystals(Action<Share.SERVER_CODE> cb = null, bool updateNum = true)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return GetFromServerCrystal((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        }, updateNum);
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 武器情報取得
    /// </summary>
    public static IEnumerator UpdateWeapons(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateGetShareWeaponStoreDataList((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 武器素材情報取得
    /// </summary>
    public static IEnumerator UpdateWeaponMaterials(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateGetShareWeaponStoreMaterialDataList((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 城内チケット情報取得
    /// </summary>
    public static IEnumerator UpdateTickets(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateGetShareTicketStoreDataList((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 出撃パーティ情報取得
    /// </summary>
    public static IEnumerator UpdateOffenseParty(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateShareOffensePartyDBFromSaveData((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 防衛パーティ情報取得
    /// </summary>
    public static IEnumerator UpdateDefenseParty(Action<Share.SERVER_CODE> cb = null, float addCallbackWaitSecond = 0f)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateShareDefensePartyDBFromSaveData((Share.SERVER_CODE ServerCode) =>
        {
            Action nextTask = () =>
            {
                if (cb != null)
                    cb(ServerCode);
                isCalled = true;
                current_SERVER_CODE = ServerCode;
            };

                // HACK: サーバーから結果を取得後、部隊ステータスが適応されるまで待p
                if (addCallbackWaitSecond <= 0f)
                nextTask();
            else
                Instance.StartCoroutine(_UpdateDefensePartyWait_HACK(addCallbackWaitSecond, nextTask));
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 所有している物のローカルIDを再カウント
    /// </summary>
    public static IEnumerator UpdateInventories(Action<Share.SERVER_CODE> cb = null)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateTownBattleDataTotal((Share.SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 編成
    /// </summary>
    public static IEnumerator Troops_ApplyParty(Action<Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UpdateSetShareOffenseParty((Share.SERVER_BARRACKS_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            cb(result, ServerCode);
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 部隊強化
    /// </summary>
    public static IEnumerator Troops_PowerUp(Share.TroopsData baseTroops, List<Share.TroopsData> materialTroopsList, Share.Action<Share.TroopsData[], SUCCESS_GRADE, int, GUI_TownB_TroopsCombineResult.TroopsLevelUpData[], int, Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return SynthTroops(materialTroopsList, baseTroops, (Share.TroopsData[] _troopsListAry, SUCCESS_GRADE _success, int _resLevel, GUI_TownB_TroopsCombineResult.TroopsLevelUpData[] _levelupData, int retexpValue, Share.SERVER_BARRACKS_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            cb(_troopsListAry, _success, _resLevel, _levelupData, retexpValue, result, ServerCode);
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 部隊進化
    /// </summary>
    public static IEnumerator Troops_Evolution(Share.TroopsData baseData, Share.TroopsInformation resultData, System.Action<Share.TroopsData, Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return EvoTroops(resultData, baseData, (Share.TroopsData _troopsAry, Share.SERVER_BARRACKS_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            cb(_troopsAry, result, ServerCode);
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 武装装備
    /// </summary>
    public static IEnumerator Troops_Equip(Share.TroopsData haveData, Share.WeaponParameterInformation data, Action<Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return SetWeapon(haveData, data, (Share.SERVER_BARRACKS_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            cb(result, ServerCode);
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 武装はずし
    /// </summary>
    public static IEnumerator Troops_UnEquip(Share.TroopsData data, Action<Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> cb)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return UnsetWeapon(data, (Share.SERVER_BARRACKS_CODE result, Share.SERVER_CODE ServerCode) =>
        {
            cb(result, ServerCode);
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
    }

    /// <summary>
    /// 防衛パーティ申請
    /// </summary>
    public static IEnumerator Defense_ApplyDefense(Action<Share.SERVER_DEFENSE_CODE, Share.SERVER_CODE> cb = null, long pre_uId = 0)
    {
        bool isCalled = false;
        Share.SERVER_CODE current_SERVER_CODE = Share.SERVER_CODE.OK;
        yield return SetDefenseParty_GuardianMode(pre_uId, (Share.SERVER_DEFENSE_CODE _result, SERVER_CODE ServerCode) =>
        {
            if (cb != null)
            {
                cb(_result, ServerCode);
            }
            isCalled = true;
            current_SERVER_CODE = ServerCode;
        });
        while (isCalled == false)
            yield return 0;
        if (checkOnlineError() == true)
            yield break;
        yield return 0;
    }

}
