/*
 * A town-screen button that shows a facility level-up or research in progress and lets the player
 * finish it at once with jewels. Data arrives through init, and a coroutine started in OnEnable
 * waits for it, then calls updateUi once a second while isDisplayReady is false. The jewel finish
 * paths share one pattern: price the remaining time, check the player's jewels with checkJewel,
 * show the server-communication indicator, call the async level-up on ShareFactoryDB, then hide
 * the indicator and pass the result codes to checkServerCode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Share;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Gui;

public class GUI_TownB_ProgressButton : MonoBehaviour {

	//定義-------------------------------------->

	public enum ProgressType {
		levelUp,
		research,
	}

	//スクリプトビュー上の設定項目---------------------->
	[SerializeField]
	Share.FACTORY_TYPE	factoryType;// 地図上での見た目設定情報(FACTORY_TYPE)
	[SerializeField]
	ProgressType		progressType;// 進捗表示情報

	[SerializeField]
	UIButton				progressButton;				// プログレスバーのあるボタン

	[SerializeField]
	GUI_TownB_ProgressTime	progressTime;				// プログレス進捗のUI　

	[SerializeField]
	UISprite				buildSpriteEmpty;			// basement用スプライト アンロック前
	[SerializeField]
	UIButton				progressInstantButton;		// 即終了させるボタン
	[SerializeField]
	UILabel					levelUpProgressJewelLabel;	// レベルアップ確定に必要な聖霊石
	[SerializeField]
	UILabel					buildingNameLabel;			// 建物レベルアップでは建物名　研究では研究名
	[SerializeField]
	UISprite				buildSprite;				// basement用スプライト アンロック前以外
	Share.FactoryBaseData	factoryBaseDataField = null;// 工場基本情報

	bool					isDisplayReady = false;

	/// <summary>
	/// Holds the running update coroutine; OnDisable clears it so the next enable starts a new one
	/// instead of only calling updateUi.
	/// </summary>
	System.Collections.IEnumerator updateCor = null;

	Color					priorCol;					// 無効化時に戻す色

	//--------------------------------------------<<



	// MonoBehaviour messages <<---------------------
	//
	void Awake () {
		// Captures the sprite color as it is at Awake so OnDisable can restore it.
		priorCol = buildSprite.color;
		observeEvt();
	}

	//
	void OnEnable() {
		// Reset on every enable so the loop polls again; if a coroutine reference is still held,
		// the display is refreshed at once instead of starting a second loop.
		isDisplayReady = false;
		if (updateCor == null) {
			updateCor = updateCoroutine();
			StartCoroutine(updateCor);
		} else {
			updateUi();
		}
	}

	//
	void OnDisable() {
		updateCor  = null;
		buildSprite.color = priorCol;
	}

	//
	IEnumerator updateCoroutine () {
		while ( !isDisplayReady ) {
			// Until init supplies data, the check repeats every frame rather than once a second.
			if ( null == factoryBaseDataField ) {
				yield return null;
				continue;
			}
			updateUi();
			yield return new WaitForSeconds( 1.0f );
		}
	}


	//--------------------------------------------<<
	//フィールドから参照されるクラスメソッド
	//--------------------------------------------<<
	public void show() {
		GameObject go = gameObject;
		if ( go.activeSelf ) {
			return;
		}
		go.SetActive( true );
	}


	public void init( FactoryBaseData data ) {
		// The update coroutine picks up this reference on its next poll.
		factoryBaseDataField = data;
	}


	public void afterCompleteProc( FACTORY_TYPE type, ProgressType progtype ) {
	}


	//--------------------------------------------<<
	//メンバーのみで参照されるクラスメソッド-------------->
	//--------------------------------------------<<

	void observeEvt() {
	}


	void updateUi() {
	}


	void LevelUpBaracksUsingJewel () {
		// データベース操作クラス
		ShareFactoryDB	readDB		= ShareFactoryDB.Instance;
		// The price depends only on the facility's remaining time; if the player lacks jewels,
		// checkJewel shows the shortage alert and nothing is sent to the server.
		int				requireJewel	= ShareShop.Instance.GetFactoryLevelUpRequireJewel( factoryBaseDataField.RemainTime );
		if ( !checkJewel( requireJewel ) ) {
			return;
		}
		// visible ServerCommunicate
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		// The callback hides the indicator before checking the codes, on success and failure
		// alike.
		readDB.LevelUpBaracksUsingJewelAsync ( ( SERVER_BARRACKS_CODE result, SERVER_CODE serverEvent ) => {

			//invisible ServerCommunicate
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			checkServerCode( (int)result, serverEvent );
		});
	}




	void LevelUpPlantJewel () {
		// データベース操作クラス
		ShareFactoryDB	readDB		= ShareFactoryDB.Instance;
		// Same flow as LevelUpBaracksUsingJewel, with the PLANT endpoint and its result code type.
		int				requireJewel	= ShareShop.Instance.GetFactoryLevelUpRequireJewel( factoryBaseDataField.RemainTime );
		if ( !checkJewel( requireJewel ) ) {
			return;
		}
		// visible ServerCommunicate
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		readDB.LevelUpPlantUsingJewelAsync ( ( SERVER_PLANT_CODE result, SERVER_CODE serverEvent ) => {

			//invisible ServerCommunicate
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			checkServerCode( (int)result, serverEvent );
		});
	}



	void LevelUpDefenseJewel () {
		// データベース操作クラス
		ShareFactoryDB	readDB		= ShareFactoryDB.Instance;
		// Same flow again, with the DEFENSE endpoint and its result code type.
		int				requireJewel	= ShareShop.Instance.GetFactoryLevelUpRequireJewel( factoryBaseDataField.RemainTime );
		if ( !checkJewel( requireJewel ) ) {
			return;
		}
		// visible ServerCommunicate
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		readDB.LevelUpDefenseUsingJewelAsync ( ( SERVER_DEFENSE_CODE result, SERVER_CODE serverEvent ) => {

			//invisible ServerCommunicate
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			checkServerCode( (int)result, serverEvent );
		});
	}



	void CompleteResearchJewel () {
	}



	/// 所持聖霊石が必要数以上あるか確認し、不足ならアラートを出す関数
	bool checkJewel ( int requireJewel ) {
		SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
		// Equality passes: needing 50 with exactly 50 held returns true, while holding 30 shows
		// the shortage alert and returns false.
		if ( requireJewel <= playerData.Jewel ) {
			return	true;
		}
		GUI_TownB_AlertLackJewel alertScript = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertShortage;
		alertScript.show(null, null);
		return	false;
	}



	/// サーバー通信の結果を受け、失敗した時はエラー文を挙げる関数
	void checkServerCode ( int serverCode1, SERVER_CODE serverCode2 ) {
		// Success needs the endpoint-specific code to be 0 and the common code to be SUCCESS; a 0
		// result with any other common code is still handled as an error.
		if ( serverCode1 == 0 && serverCode2 == SERVER_CODE.SUCCESS ) {
			ShareAction.Instance.GameAction( ACTION.BUY, null );
		}
		// サーバー失敗時はエラー文を挙げる
		else {
			// On failure, plays the TAP action and passes both codes to the shared error alert.
			ShareAction.Instance.GameAction( ACTION.TAP, null );
			GUI_TownB_AlertBasic alertScript = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			alertScript.showServerCommonError( serverCode1, serverCode2, null );
		}
	}

}
