using System;
using System.Collections;
using System.Collections.Generic;
using SELDANOR.SelvaTec;

/// <summary>
/// TelretiaOnlineProc members that stand for, or work through, members of TelretiaOnlineProc.cs
/// and TelretiaOnlineProc.DownloadsNewFlagsAndErrors.cs.
/// </summary>
public partial class TelretiaOnlineProc
{
	/// <summary>Server and error pairs that show no dialog.</summary>
	static cesaLimitList[] errorLimitList = null;
	/// <summary>The news page that the town's menu opens, as the server names it (empty until it does).</summary>
	public static string URL_HOWTO_NEWS = string.Empty;
	/// <summary>The town's counters and flags: friend calls waiting, the PvP matching wait, and whether the
	/// master data still matches the server's (the town clears it to have it checked again).</summary>
	public static int FriendCallCount = 0;
	public static bool PvP_IsWaitMachingThread = false;
	public static bool isMasterDataMatched = false;
	/// <summary>The PvP banner the player picked last (SharePvp).</summary>
	public static int selectedPvpBannerIndex = 0;
	/// <summary>Set when a new version's notice must show; the town clears it 24 hours after lastShowMessageTimestamp.</summary>
	public static bool forceShowMessageThisVersion = false;
	public static DateTime lastShowMessageTimestamp;
	/// <summary>The image name that the home banners carry (GameDataHolder's banner list); no answer names one.</summary>
	public static string homeBannerImageName = string.Empty;
	/// <summary>The jewels a battle continue costs, as the battle's start answers it (continueJewel).</summary>
	public static int ContinueJewelCost = 10;

	//------------------------------------------------------------------
	// Helpers the files call and none declares
	//------------------------------------------------------------------

	/// <summary>On once a fatal error has sent the game back to the title; no dialog shows after it.</summary>
	static bool isGameOver = false;

	/// <summary>
	/// After an online call: true when the server or the connection reported an error. The code
	/// and text are kept in lastErrorCode and lastErrorMessage.
	/// </summary>
	static bool checkOnlineError()
	{
		if (!IsServerError() && !IsWebError())
		{
			return false;
		}
		lastErrorCode = (WebAPI.getResult() != 0) ? WebAPI.getResult() : WebAPI.getErrorCode();
		lastErrorMessage = WebAPI.ResponseMessage;
		return true;
	}

	static bool IsGameOver()
	{
		return isGameOver;
	}

	/// <summary>A fatal error: no more dialogs, and back to the title as the maintenance alert's OK does.</summary>
	static void InitProcFatalMode()
	{
		isGameOver = true;
		MaintAlertOK();
	}

	/// <summary>The terms page that the error dialogs open is the legal page.</summary>
	static void CreateUrlForTerms()
	{
		termsUrl = legalUrl;
	}

	/// <summary>Sent to the title because the client is too old: open the store page for the new one.</summary>
	static void InformationForNewClient(Share.SERVER_BATTLE_CODE code, Share.SERVER_CODE serverCode)
	{
		isGameOver = false;
		UnityEngine.Application.OpenURL(storeUrl);
	}

	/// <summary>The name set with SetProfile is the player's name.</summary>


	/// <summary>Number of gachas in the last gacha list.</summary>
	static int gachaCount = 0;

	/// <summary>On while the new store service answered; any failure of the store list clears it.</summary>
	static bool ISNEWSERVICE = false;

	/// <summary>No error code is known to stand for the all-gacha error, so none is replaced.</summary>
	static bool IsAllGacha(int errcode)
	{
		return false;
	}

	/// <summary>Before the player's settings are fetched again, the rating information counts as not set.</summary>
	static void _InitNeedCheckPlayerProperties()
	{
		isRatingInfoSet = false;
	}

	/// <summary>Logs in again (after a maintenance message on the title).</summary>
	public static IEnumerator Title_WriteUserAuthentication(Action<Share.SERVER_CODE> onFinish, Action<Share.SERVER_CODE> onError)
	{
		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		yield return Instance.StartCoroutine(UserRequest(() => SELDANOR.User.Login(Instance), c => code = c));
		if (code == Share.SERVER_CODE.OK) {
			if (onFinish != null) onFinish(code);
		} else if (onError != null) {
			onError(code);
		}
	}

	/// <summary>UpdateGuardians' wait: the next task runs the given seconds after the guardians came in.</summary>
	static IEnumerator _GuardianCallbackWait_HACK(float waitSecond, Action nextTask)
	{
		yield return new UnityEngine.WaitForSeconds(waitSecond);
		nextTask();
	}

	/// <summary>UpdateDefenseParty's wait: the next task runs the given seconds after the defense party came in.</summary>
	static IEnumerator _UpdateDefensePartyWait_HACK(float waitSecond, Action nextTask)
	{
		yield return new UnityEngine.WaitForSeconds(waitSecond);
		nextTask();
	}

	/// <summary>The home's information of one kind, fetched again (the homeInfo section); cb gets the kind and the code.</summary>
	public static IEnumerator Home_GetHomeInfo(Share.HomeInfoType infoType, Action<int, Share.SERVER_CODE> cb)
	{
		yield return Instance.StartCoroutine(GenericSection("homeInfo", code => { if (cb != null) cb((int)infoType, code); }));
	}

	/// <summary>The home's sale information of one kind, fetched again (the sale section).</summary>
	public static IEnumerator Home_GetSaleInfo(Share.HomeInfoType infoType, Action<int, Share.SERVER_CODE> cb)
	{
		yield return Instance.StartCoroutine(GenericSection("sale", code => { if (cb != null) cb((int)infoType, code); }));
	}

	/// <summary>One section of SELDANOR.Generic fetched again, one request at a time.</summary>
	static IEnumerator GenericSection(string section, Action<Share.SERVER_CODE> cb)
	{
		while (isConnecting == true)
		{
			yield return 0;
		}
		isConnecting = true;
		SELDANOR.Generic.check(Instance, section, 0);
		while (SELDANOR.ManagerBase<SELDANOR.Generic>.isDone() == false)
		{
			yield return 0;
		}
		isConnecting = false;

		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		if (SELDANOR.ManagerBase<SELDANOR.Generic>.isError() == true || IsServerError() == true)
		{
			if (!IsServerResultError(out code))
			{
				code = IsWebError() ? Share.SERVER_CODE.CANT_CONNECTION : Share.SERVER_CODE.PROC_ERROR;
			}
		}
		if (cb != null)
		{
			cb(code);
		}
	}

	/// <summary>One request on SELDANOR.User, one at a time, as the Title_ calls make them.</summary>
	static IEnumerator UserRequest(Action send, Action<Share.SERVER_CODE> cb)
	{
		while (isConnecting == true)
		{
			yield return 0;
		}
		isConnecting = true;
		send();
		while (SELDANOR.ManagerBase<SELDANOR.User>.isDone() == false)
		{
			yield return 0;
		}
		isConnecting = false;

		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		if (SELDANOR.ManagerBase<SELDANOR.User>.isError() == true || IsServerError() == true)
		{
			if (!IsServerResultError(out code))
			{
				code = IsWebError() ? Share.SERVER_CODE.CANT_CONNECTION : Share.SERVER_CODE.PROC_ERROR;
			}
		}
		if (cb != null)
		{
			cb(code);
		}
	}
}
