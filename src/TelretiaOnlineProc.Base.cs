// The members of TelretiaOnlineProc.cs that no other file holds, first part: its state and the error
// checks (its uId tables are in TelretiaOnlineProc.0Uid.cs, its online calls in TelretiaOnlineProc.Calls.cs).
// TelretiaOnlineProc.cs also holds thinner copies of Raid_GetInfo (TelretiaOnlineProc.4.cs),
// Explore_SetSupport (.6), Explore_Cancel (.7) and the four Shop_Update*Infos (.10); those files keep the
// fuller copies, so TelretiaOnlineProc.cs stays out of the build and the rest of it stands here.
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

    public static string iosAppCountry { get { return iosCountry; } private set { iosCountry = value; } }

    ///------------------------------------------------------------------------------
    private static bool m_isOnline = false;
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


    //--------- EVENT
    private static int eventJoinCount = 0;
    private static List<Share.PvpPlayer> pvpPlayerList = new List<Share.PvpPlayer>();

    private static Share.SERVER_RAID_CODE RaidInfoResultCode = Share.SERVER_RAID_CODE.OK;

    private static bool isRaidInfoLoaded = false;
    private static string[] serverGroupNames = new string[] { "A", "B" };
    private static bool isRaidBattleActive = false;
    private static bool isResume = false;
    private static bool isPvPRank1RetestMustClose = false;
    private static bool isBackup = false;


}
