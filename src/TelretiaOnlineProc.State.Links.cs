using System;
using System.Collections.Generic;
using SELDANOR.SelvaTec;

/// <summary>
/// The TelretiaOnlineProc members that the files call under names no file declares and that stand
/// for, or work through, members declared in TelretiaOnlineProc.Base.cs and TelretiaOnlineProc.3.cs.
/// </summary>
public partial class TelretiaOnlineProc
{
	/// <summary>Server and error pairs that show no dialog.</summary>
	static cesaLimitList[] errorLimitList = null;
	public static string StoreUrl { get { return storeUrl; } }
	static Share.PvpMatchingData pvp_matching_data { get { return pvpMatchingData; } set { pvpMatchingData = value; } }
	static List<Share.PvpPlayer> eeu { get { return pvpPlayerList; } set { pvpPlayerList = value; } }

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
		lastErrorMessage = WebAPI.errorInfo;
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
		ࢦ = legalUrl;
	}

	/// <summary>Sent to the title because the client is too old: open the store page for the new one.</summary>
	static void InformationForNewClient(Share.SERVER_BATTLE_CODE code, Share.SERVER_CODE serverCode)
	{
		isGameOver = false;
		UnityEngine.Application.OpenURL(storeUrl);
	}

	/// <summary>The name set with SetProfile is the player's name.</summary>
	static string _userName { get { return myName; } set { myName = value; } }

	/// <summary>The PvP ranking information last received.</summary>
	static Share.PvpRankingInformation pvpInfo { get { return pvpRankingInformation_; } }
}
