/*
 * Shows an on-map progress display for a facility while a level-up or research runs and hides it
 * when it completes. onStart makes the object visible and starts the update coroutine once,
 * keeping its reference; OnEnable restarts that stored coroutine whenever the object is
 * re-enabled, and onComplete drops the reference and hides the object. Local events are registered
 * from Awake through observeEvt and removed in OnDestroy.
 */
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Share;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Gui;

public class GUI_TownB_ProgressTimeOnFactory : MonoBehaviour {
	//--------------------------------------------<<
	//スクリプトビュー上の設定項目---------------------->
	[SerializeField]
	Share.FACTORY_TYPE	factoryType;// 地図上での見た目設定情報(FACTORY_TYPE)
	[SerializeField]
	GUI_TownB_ProgressButton.ProgressType	progressType;// 進捗表示情報

	GameObject				progressTimeOnFactoryObject;

	Share.FactoryBaseData	factoryBaseDataField =null;	// 工場基本情報

	System.Collections.IEnumerator updateCorField = null;

	// message ---------<<
	//
	void Awake () {
		// onStart and onComplete show and hide this component's own GameObject.
		this.progressTimeOnFactoryObject	= this.gameObject;
		observeEvt();
	}



	/// <summary>
	/// 有効なタイミングで都度呼ばれる
	/// </summary>
	void OnEnable() {
		if ( null != updateCorField ) {
			// Only a coroutine kept from onStart is restarted; after onComplete the field is null
			// and nothing is started.
			StartCoroutine( updateCorField );
		}
	}



	/// <summary>
	/// 初回しか呼ばれない
	/// </summary>
	void Start () {
	}

	//
	void OnDestroy() {
		removeEvt ();
	}


	IEnumerator updateCoroutine () {
		yield break;
	}



	//--------------------------------------------<<
	//フィールドから参照されるクラスメソッド
	//--------------------------------------------<<

	void observeEvt() {
		addEvt();
	}


	/// <summary>
	/// レベルアップ、研究開始　であるので、進捗ステートUIを開始状態にする
	/// </summary>
	void onStart() {
		// 進捗表示を見えるようにする
		progressTimeOnFactoryObject.SetActive( true );

		// 更新コルーチンを開始
		if ( null == updateCorField ) {
			// The object is activated before this because Unity cannot start a coroutine on an
			// inactive object; the null check keeps a repeated onStart from starting a duplicate.
			updateCorField = updateCoroutine();
			StartCoroutine ( updateCorField );
		}
	}



	/// <summary>
	/// レベルアップ、研究完了
	/// </summary>
	void onComplete() {

		// Cleared before hiding so that a later enable does not restart it.
		updateCorField   = null;

		// 進捗表示を非表示にする
		this.progressTimeOnFactoryObject.SetActive( false );
	}



//---------<<
	/// <summary>
	/// ローカルイベント登録
	/// </summary>
	void addEvt() {
	}


	/// <summary>
	/// ローカルイベント解除
	/// </summary>
	void removeEvt() {
	}
//-------------->
}
