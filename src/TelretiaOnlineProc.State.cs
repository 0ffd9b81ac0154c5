using System;
using System.Collections.Generic;

/// <summary>
/// The state that the TelretiaOnlineProc files share: the one-request-at-a-time flag, the
/// error-dialog state, the new-item and friend counters, and the login flags that the title reads.
/// </summary>
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	//------------------------------------------------------------------
	// One request at a time
	//------------------------------------------------------------------

	/// <summary>
	/// Raised while a request is out to the server. Every request coroutine waits until it is
	/// down, raises it, sends, and lowers it when the answer is in, so only one request runs at a
	/// time.
	/// </summary>
	public static bool isConnecting = false;

	/// <summary>On while loadingCheck's basic check runs; a second check meanwhile is dropped.</summary>
	static bool isLoadingCheck = false;

	/// <summary>Cleared after each friend request.</summary>
	public static bool isRequestMenteInProc = false;

	//------------------------------------------------------------------
	// Error dialog
	//------------------------------------------------------------------

	/// <summary>What ShareErrorDialog does after the dialog (its retry argument).</summary>
	public static class ConnectType
	{
		public const int BLANK = TelretiaOnline.RETRY_OFF;
		public const int CONNECT = TelretiaOnline.RETRY_USER;
	}

	public static class ErrorType
	{
		public const int Ok = TelretiaOnline.RETRY_OFF;
		public const int Retry = TelretiaOnline.RETRY_USER;
	}

	public static class ErrorTitleType
	{
		public const int Common = TelretiaOnline.RETRY_OFF;
		public const int Battle = TelretiaOnline.RETRY_USER;
	}

	/// <summary>Set when an error (or the day change check) sends the game back to the title or the town.</summary>
	static bool isBackToTitle = false;
	/// <summary>On while an error dialog is up; the dialog's buttons clear it.</summary>
	static bool isErrorDialogOpen = false;
	/// <summary>Set when a fatal error came up with no title screen to show its dialog.</summary>
	static bool isErrorWithoutDialog = false;
	/// <summary>Error code and server code of the error being handled.</summary>
	static int errorCode = 0;
	static int addErrorCode = 0;
	/// <summary>The page that was open when the error dialog came up.</summary>
	static string errorPageName = string.Empty;
	/// <summary>The terms page that an error dialog can open; CreateUrlForTerms sets it.</summary>
	static string termsUrl = string.Empty;
	/// <summary>Stage shown in the error dialog.</summary>
	static int stageID = 0;

	//------------------------------------------------------------------
	// New marks (PreUpdateNewAll / PostUpdateNewAll)
	//------------------------------------------------------------------

	public enum updateFlag
	{
		TROOPS,
		GUARDIAN,
		CRYSTAL,
		WEAPON,
		WEAPON_MATERIAL,
		EVOLUTION_MATERIAL,
		TICKET,
	}

	/// <summary>On between PreUpdateNewAll and PostUpdateNewAll.</summary>
	static bool isUpdatingNew = false;
	/// <summary>What was held before the update, per kind, to find what is new after it (the item lists are in TelretiaOnlineProc.State.Data.cs).</summary>
	static List<long> oldTroopsUIdxList;
	static List<long> oldGuardianUIdxList;
	static List<long> oldGachaIdList;
	/// <summary>Gacha id to its new mark (1 new, 0 not).</summary>
	static Dictionary<long, int> gachaNewMarks = new Dictionary<long, int>();

	//------------------------------------------------------------------
	// Friends and messages
	//------------------------------------------------------------------

	public static int friendRequestCount = 0;
	public static int friendRequestCountWork = 0;
	public static int newFriendCount = 0;
	public static int newFriendCountWork = 0;
	static int approveRequestCount = 0;
	public static List<long> friendIdList = new List<long>();
	public static bool isFriendDirty = false;
	static int _unread_message_count = 0;

	//------------------------------------------------------------------
	// Title and login
	//------------------------------------------------------------------

	public static bool bLoginBridge = false;
	/// <summary>The server's user as the login reads it (GameTitle.nextScene): the name set, the tutorial gacha
	/// turned (the tutorial gacha sets them too) and its troop, home town and living area set, the user made (the
	/// new-game tutorial over: GameDataHolder.SetupTutorialStatus).</summary>
	public static bool bSetUserName = false;
	public static bool bTurnGacha = false;
	public static int Gacha_SelectNo = 0;
	public static bool bSetHomeTown = false;
	public static bool bSetLivingArea = false;
	public static bool bMakeUserInit = false;
	public static bool isUserExist = false;
	public static bool isUserTransfer = false;
	public static int firstCheckGeneric = 0;
	static bool isSelectedArea = false;
	static bool isSelectedAreaBattleModel = false;
	static bool isProfileSetted = false;
	/// <summary>The player is known to the server by his name: named at the login, or by the tutorial in this run.</summary>
	public static bool isOnline { get { return bSetUserName || isProfileSetted; } }
	static bool isLivingAreaSet = false;
	static string globalizedGameCode = string.Empty;
	public static string supportUrl = string.Empty;
	static bool birthday_completed = false;
	static int birthMonth = 0;
	static int birthDay = 0;
	static int charge_total = 0;

	/// <summary>The terms page that the title's agree screen links to: the legal page, as the error dialogs'
	/// terms page (CreateUrlForTerms).</summary>
	public static string bTermsUpdated { get { return legalUrl; } }
	/// <summary>Login state that GameDataHolder reads: a first-purchase date and amount are known (eeb, ࡼ year,
	/// eec month, ࠆ amount).</summary>
	public static bool eeb = false;
	public static int ࡼ = -1;
	public static int eec = -1;
	public static int ࠆ = 0;

	//------------------------------------------------------------------
	// Battle, PvP, raid
	//------------------------------------------------------------------

	static int stageRing = 0;
	static bool isQuestInfoErrorShown = false;
	static bool isHelperCached = false;
	static DateTime helperCacheExpire = DateTime.MinValue;
	static DateTime pvpEndDate_;
	static int pvp_event_no = 0;
	static int pvpBonusTotalNum = 0;
	static bool __retired = false;

	/// <summary>How many turns the ticket gacha's batch makes (the jewel batch makes 11).</summary>
	static int ticketGachaBatchCount = 10;
	/// <summary>Names of the image list assets that Download_Data expands; none is named here.</summary>
	static string[] imageListAssetNames = new string[0];
}

/// <summary>The retry modes of TelretiaOnlineProc.ShareErrorDialog.</summary>
public static class TelretiaOnline
{
	public const int RETRY_OFF = 0;
	public const int RETRY_AUTO = 1;
	public const int RETRY_USER = 2;
	public const int RETRY_TITLE = 3;
}
