using System;
using UnityEngine;

/// <summary>
/// The server error dialog of the title, town, home and quest map (and of the battle once its end
/// performance has played), opened by TelretiaOnlineProc.ShareErrorDialog: the error text, its
/// code and the help page to read, in the common alert window; OK hands on to onPush.
/// </summary>
public class GUI_ErrorDialogT : Gui.SingletonBase<GUI_ErrorDialogT>
{
	/// <summary>The code of the error shown last.</summary>
	public int errorCode { get; private set; }
	/// <summary>TelretiaOnline.RETRY_OFF or RETRY_USER: whether the player may send again.</summary>
	public int retry { get; private set; }
	/// <summary>The quest stage being played when the error came, 0 outside quests.</summary>
	public int stageID { get; private set; }
	/// <summary>True when the error is one that connecting again clears.</summary>
	public bool equalError { get; private set; }
	public string canvasName { get; private set; }
	public string sceneName { get; private set; }
	public string message { get; private set; }
	public string helpLink { get; private set; }

	public void show(int errcode, int retry, int stageID, string canvasName, string sceneName, string message, string helpLink, Action onPush, bool equalError)
	{
		this.errorCode = errcode;
		this.retry = retry;
		this.stageID = stageID;
		this.canvasName = canvasName;
		this.sceneName = sceneName;
		this.message = message;
		this.helpLink = helpLink;
		this.equalError = equalError;

		string body = string.Format("{0}\n(エラーコード:{1})", message, errcode);
		// The help page is named under the text when the server gave one.
		if (!string.IsNullOrEmpty(helpLink))
		{
			body += "\n" + helpLink;
		}
		GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
		alert.show("エラー", body, onPush);
	}
}
