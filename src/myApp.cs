using UnityEngine;

/// <summary>
/// The message side of the error handling in TelretiaOnlineProc.ShareErrorDialog: the text for an
/// error code, the names shown with it, and the maintenance message that is "talked" in
/// GUI_AlertMaintenance until the player closes it.
/// </summary>
public static class myApp
{
	/// <summary>The error code whose message is up, 0 when none.</summary>
	static int talkingCode = 0;

	/// <summary>The message for an error code (WebAPI's error table).</summary>
	public static string err(ref Share.SERVER_CODE server, int errcode)
	{
		return SELDANOR.SelvaTec.WebAPI.getErrorString(errcode);
	}

	/// <summary>Puts the message for errcode into the maintenance alert; it stays talked until the alert's OK.</summary>
	public static void talkMessage(ref Share.SERVER_CODE server, int errcode, float wait)
	{
		talkingCode = errcode;
		GUI_AlertMaintenance alert = Gui.SingletonBase<GUI_AlertMaintenance>.Instance;
		if (alert == null) {
			talkingCode = 0;
			return;
		}
		alert.okEvt += OnTalkOk;
		alert.show(err(ref server, errcode));
	}

	static void OnTalkOk()
	{
		talkingCode = 0;
		GUI_AlertMaintenance alert = Gui.SingletonBase<GUI_AlertMaintenance>.Instance;
		if (alert != null) {
			alert.okEvt -= OnTalkOk;
		}
	}

	/// <summary>True while the message for errcode is up.</summary>
	public static bool isTalkMessage(int errcode)
	{
		return talkingCode != 0 && talkingCode == errcode;
	}

	/// <summary>The name of the page (scene) that is open.</summary>
	public static string GetCurrentPageName()
	{
		return Application.loadedLevelName;
	}

	public static string GetSceneName(TelretiaStayProc.SceneType sceneType)
	{
		return sceneType.ToString();
	}
}
