using System;
using UnityEngine;

/// <summary>
/// The server error dialog of the battle (TelretiaOnlineProc.ShareErrorDialog opens it while the
/// battle is still playing): the error text and its code in the common alert window; OK hands
/// on to onPush.
/// </summary>
public class GUI_ErrorDialog : Gui.SingletonBase<GUI_ErrorDialog>
{
	/// <summary>The code of the error shown last.</summary>
	public int errorCode { get; private set; }
	/// <summary>TelretiaOnline.RETRY_OFF or RETRY_USER: whether the player may send again.</summary>
	public int retry { get; private set; }
	/// <summary>True when the error is one that connecting again clears.</summary>
	public bool equalError { get; private set; }
	public string canvasName { get; private set; }
	public string sceneName { get; private set; }
	public string message { get; private set; }

	public void show(int errcode, int retry, string canvasName, string sceneName, string message, Action onPush, bool equalError)
	{
		this.errorCode = errcode;
		this.retry = retry;
		this.canvasName = canvasName;
		this.sceneName = sceneName;
		this.message = message;
		this.equalError = equalError;

		GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
		alert.show("エラー", string.Format("{0}\n(エラーコード:{1})", message, errcode), onPush);
	}
}
