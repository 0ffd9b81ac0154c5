/*
 * Holds what the battle screen exchanges with the server at battle start, and builds the error
 * text and dialog shown when that start fails. GUI_BattleB_Properties creates one instance the
 * first time battleServer is read and passes itself in, so ShowErrorDialog can drive that object's
 * alert window. EncodeGeneralInfo and GetErrorMessage only convert values. ShowErrorDialog is a
 * coroutine: the caller has to run it with StartCoroutine, and it ends only after the alert's
 * button is pressed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

/// <summary>
/// バトル開始時のサーバーとのやりとり(GUI_BattleB_Properties.battleServer): 開始リクエストで送る内容
/// (startSendData)、サーバーから受けたインスタンスID、保存家宝が当たったか、開始に失敗した時の
/// エラーダイアログ. SwipeBattleScriptが詰めて読む.
/// </summary>
public class GUI_BattleB_BattleServer
{
	public Share.Battle_StartBattle_SendData startSendData;		// 開始リクエストで送る内容(送ったらnull)
	public long instanceId;		// サーバーが決めたバトルのインスタンスID(オフラインは0)
	public int heirloomHit;		// 保存家宝が当たったか(1:当たった)
	public object mithrilOpenData;		// ミスリル団開放の通知データ(表示したらnull)

	private GUI_BattleB_Properties properties;

	public GUI_BattleB_BattleServer(GUI_BattleB_Properties properties)
	{
		this.properties = properties;
	}

	/// <summary>
	/// 武将の番号を送る形にする: 部隊の順に、武将番号の文字列(先頭が司令官).
	/// </summary>
	public string[] EncodeGeneralInfo(Share.BATTLE_GENERAL_INFO[] generalInfos)
	{
		string[] ret = new string[generalInfos.Length];
		for (int i = 0; i < generalInfos.Length; i++)
		{
			// One string per input element, in the same order, so an empty array gives an empty
			// array.
			ret[i] = generalInfos[i].generalNo.ToString();
		}
		return ret;
	}

	/// <summary>
	/// 通信エラーのダイアログの文(街の共通エラーと同じ文にエラーコードを付ける).
	/// </summary>
	public string GetErrorMessage(Share.SERVER_CODE code)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine( "通信エラーが発生したため" );
		sb.AppendLine( "実行できませんでした。" );
		// The code is cast to int, so the dialog shows the enum's number, not its name.
		sb.AppendFormat( "エラーコード：{0}", (int)code );
		return sb.ToString();
	}

	/// <summary>
	/// バトル画面のアラートでエラーを出し、閉じられるまで待つ. ボタンはOKだけなので、閉じたらonOKを呼ぶ.
	/// </summary>
	public IEnumerator ShowErrorDialog(string message, Action onOK, Action onNG)
	{
		bool isClosed = false;
		properties.ShowAlertWindow( "通信エラー", message, () => { properties.HideAlertWindow(); isClosed = true; } );
		while (!isClosed)
		{
			yield return null;
		}
		if (onOK != null)
		{
			onOK();
		}
	}
}
