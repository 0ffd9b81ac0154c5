/*
 * A confirmation window asking whether to finish a level-up or research at once for a number of
 * jewels. Callers pass the facility, progress type, price and the action to run through show,
 * which fills the text and activates the window. The cancel, close and window-background clicks
 * each play the cancel action and hide it; OK plays the OK action and runs the stored callback
 * without hiding the window itself.
 */
using System;
using System.Text;
using System.Diagnostics;
using Share;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Gui;



public class GUI_TownB_ProgressConfirmCompletion : MonoBehaviour {

	// スクリプトビュー上の設定項目<<---------------------
	[SerializeField]
	UIButtonScale cancelButtonScale;
	[SerializeField]
	UIButtonScale okButtonScale;
	[SerializeField]
	UIButtonScale closeButtonScale;
	[SerializeField]
	UISprite windowSprite;

	[SerializeField]
	UILabel titleLabel;
	[SerializeField]
	UILabel messageLabel;

	[SerializeField]
	UILabel requireJewelCntLabel;
	[SerializeField]
	UILabel hasJewelCntLabel;
	//
	//--------------------------------------------------->>

	// その他フィールド<<-------------------------------
	Share.FACTORY_TYPE factoryType;
	GUI_TownB_ProgressButton.ProgressType progressType;
	int requireJewel;
	/// <summary>
	/// Replaced on each show call, so OK only runs the latest caller's action.
	/// </summary>
	System.Action okAction;
	//
	//-------------------------------------------<<

	// message ---------<<
	//
	void Awake () {
		observeEvt();
	}
	//
	// -------------------<<

	//--------------------------------------------<
	//フィールド・メンバー以外から参照されるクラスメソッド------------------------>>

	void show (bool isShow = true) {
		this.gameObject.SetActive(isShow);
	}

	public void hide () {
		show(false);
	}



	// observeEvent --------------<<
	//
	void observeEvt() {
		{
			// Handlers are added once from Awake, so repeated shows do not stack listeners.
			GameObject[] buttonobjs = new GameObject[3] { cancelButtonScale.gameObject, closeButtonScale.gameObject, windowSprite.gameObject};
			foreach ( GameObject goes in buttonobjs ) {
				UIEventListener.Get( goes ).onClick += delegate(GameObject button) {
					ShareAction.Instance.GameAction( ACTION.CANCEL, null );
					hide();
				};
			}
		}
		{
			GameObject[] buttonobjs = new GameObject[1] { okButtonScale.gameObject };
			foreach ( GameObject goes in buttonobjs ) {
				UIEventListener.Get( goes ).onClick += delegate(GameObject button) {
					ShareAction.Instance.GameAction( ACTION.OK, null );
					// The null check covers a window opened without an action.
					if ( okAction != null ) {
						okAction();
					}
				};
			}
		}
	}
	//
	// -------------->>




	public void show ( FACTORY_TYPE faType, GUI_TownB_ProgressButton.ProgressType prtype, int jewelCnt, System.Action act ) {

		okAction	= act;
		setText( faType, prtype, jewelCnt );
		show(true);
	}


	void setText( FACTORY_TYPE faType, GUI_TownB_ProgressButton.ProgressType prtype, int jewelCnt ) {
		string okButtonText		= string.Empty;
		string titleText		= string.Empty;
		// Any other progress type leaves both texts empty.
		switch ( prtype ) {
		case GUI_TownB_ProgressButton.ProgressType.levelUp:
			{
				okButtonText		= "今すぐ完成させる";
				// For a type factoryName does not cover it returns null, and the concatenation
				// simply leaves the name out.
				titleText			= factoryName(faType) +"のレベルアップを\n今すぐ終わらせますか？\n\n";
				break;
			}
		case GUI_TownB_ProgressButton.ProgressType.research:
			{
				okButtonText		= "今すぐ完了させる";
				titleText			= "結晶の研究を\n今すぐ終わらせますか？\n\n";
				break;
			}
		}

		// The title label receives the OK-button wording; titleText goes into the message body
		// below.
		titleLabel.text = okButtonText;

		SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();

		StringBuilder msg = new StringBuilder();
		// The format groups thousands and prints zero as 0, so 12345 becomes 12,345.
		msg.AppendFormat("聖霊石{0:#,###0}個で\n",jewelCnt);
		msg.Append(titleText);
		msg.AppendFormat("聖霊石を{0:#,###0}個所持しています。",playerData.Jewel);

		messageLabel.text = msg.ToString();
		requireJewelCntLabel.text = "×" + jewelCnt.ToString ("#,###0");

		this.gameObject.SetActive(true);
	}




	string factoryName(FACTORY_TYPE faType) {
		switch (faType) {
		case FACTORY_TYPE.BARRACKS:
			return	"兵舎";
		case FACTORY_TYPE.PLANT:
			return	"研究所";
		case FACTORY_TYPE.DEFENSE:
			return	"防衛施設";
		}
		return	null;
	}



}
