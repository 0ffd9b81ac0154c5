/*
 * Fills one reused inbox row from a MessageData: new icon, open or closed envelope, title and
 * elapsed time, with opened messages tinted gray. The inbox calls set for each visible widget
 * whenever the list scrolls or is redrawn.
 */
using System;
using UnityEngine;
using Share;

///<summary>インボックスの見出しアイテムを表示するクラス</summary>
public class GUI_TownB_MsgItem : MonoBehaviour
{
	#region private
	/// <summary>赤丸画像</summary>
	[SerializeField]
	private UISprite NewIcon;
	/// <summary>封筒の画像</summary>
	[SerializeField]
	private UISprite back_sprite;
	/// <summary>件名テキスト</summary>
	[SerializeField]
	private UILabel Title;
	/// <summary>日時テキスト</summary>
	[SerializeField]
	private UILabel DateTime;
	/// <summary>経過日時の単位</summary>
	private string[] st_UnitDates;
	/// <summary>経過日時の限界</summary>
	private TimeSpan SetumaiOuhukuJikan;
	//# 既読/未読色の漏れ敵対策
	/// <summary>本体のスプライトマスク</summary>
	private UISprite sprite;
	/// <summary>親のウィンドウのスプライトマスク</summary>
	private UISprite spriteMask;
	//# 既読/未読色の漏れ敵対策
	#endregion 

	#region MonoBehaviour
	/// <summary>処理の開始直前にしてほしい処理</summary>
	private void Awake()
	{
		// Caches the row's own sprite and the sprite behind the title, so set can tint them.
		this.sprite = GetComponent<UISprite>();
		this.spriteMask = this.Title.transform.parent.GetComponent<UISprite>();
		st_UnitDates = new string[]{"{0} 日前", "{1} 時間前", "{2} 分前", "1 分前"};
		// Elapsed time is capped at 99 days.
		SetumaiOuhukuJikan  = new System.TimeSpan(99,00,00,00);
	}
	#endregion
	#region public
	/// <summary>生成時に中身を渡して書き換える</summary>
	public void set(MessageData info)
	{
		// 赤丸画像のオン//
		this.NewIcon.gameObject.SetActive(info.showNewIcon_flag);
		
		// メッセージが開かれているならアイコン変わる //
		this.back_sprite.spriteName = (info.IsOpen) ? "MailOpen_01" : "MailClose_01";

		// 件名テキストの更新//
		this.Title.text = info.Title;
		
		// 日時テキストの更新//
		var past = ShareTime.Now - info.Date;
		// A message sent 120 days ago is shown as 99 days.
		if(past > SetumaiOuhukuJikan) {
			// 99日以上たったら99日にする//
			past = SetumaiOuhukuJikan;
		}
		this.DateTime.text = ShareUtils.ToTimeString(past, this.st_UnitDates);

		// Every visible part is recolored on each call, so a reused row never keeps the previous
		// message's tint.
		Color readColor = (info.IsOpen) ? Color.gray : Color.white;

		// 開かれているかいないか//
		this.sprite.color = readColor;
		spriteMask.color = readColor;
		NewIcon.color = readColor;
		back_sprite.color = readColor;
		Title.color = readColor;
		DateTime.color = readColor;
	}
	#endregion
}
