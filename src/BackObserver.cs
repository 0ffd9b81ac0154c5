/*
 * Singleton that keeps a stack of BackNotifier entries and, when Escape is released, runs the top
 * entry's action if back input is allowed. Popping an entry starts a lockout of that entry's
 * workForceTime seconds, counted down each Update; pushing cancels the lockout. Back is refused
 * while touches are active, while the loading view shows, while other input or loading checks say
 * no, during a lockout, or in tutorial mode for entries not marked for it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アンドロイドのバックキー押された時の場所を制御
/// スタックの先頭に積まれた処理をバックキーで実行する
/// </summary>
public class BackObserver : MonoBehaviour {
	
	public static BackObserver config {
		get;
		private set;
	}
	
	private Stack<BackNotifier> notifierStack_ = new Stack<BackNotifier>();
	private float timeProtectTime_;
	
	public void Push(BackNotifier value) {
		if(value == null) {
			throw new System.ArgumentNullException("n");
		}
		notifierStack_.Push(value);
		//push時はプロテクトをキャンセル
		timeProtectTime_ = 0;
	}
	
	public BackNotifier Pop() {
		if(notifierStack_.Count == 0) {
			return null;
		}
		BackNotifier result = notifierStack_.Pop();
		//pop時はプロテクトをかける
		timeProtectTime_ = result.workForceTime;
		return result;
	}
	
	public BackNotifier Peek() {
		if(notifierStack_.Count == 0) {
			return null;
		}
		return notifierStack_.Peek();
	}
	
	public void Clear() {
		notifierStack_.Clear();
	}
	
	void Awake() {
		// The first instance becomes config; any later one destroys its whole GameObject.
		if(config != null) {
			Object.Destroy(this.gameObject);
			return;
		}
		
		config = this;
	}
	
	void Update() {
		//プロテクトは常に更新
		if(0 < timeProtectTime_) {
			timeProtectTime_ -= Time.deltaTime;
		}
		
		
		//ケアするボタンが押された場合
		if(Input.GetKeyUp(KeyCode.Escape)) {
			
			//バックを押して良い場合
			if(EnableBack()) {
				// アクションチェック
				OnBack();
			}
		}   
	}
	
	private bool EnableBack() {
		
		//マルチタッチが行われて居る時は無効
		if(0 < Input.touchCount) {
			return false;
		}
		
		//入力被り無効なら無効
		if(!GUI_UserActionEventSetting.IsUseAction(null)) {
			return false;
		}
		
		//Loadingシーン時は無効
		if(Gui.SingletonBase<Gui.Load>.Instance != null && Gui.SingletonBase<Gui.Load>.Instance.IsShow) {
			return false;
		}
		
		//続きから読み込み中は無効
		if(TelretiaStayProc.Instance.IsShowLoadingProgress()) {
			return false;
		}
		
		//プロテクト中は無効
		//バック無効アニメーション中なども含む
		if(0 < timeProtectTime_) {
			return false;
		}

		
		return true;
	}
	
	private void OnBack() {
		// Peek leaves the entry on the stack, so running it starts no lockout here.
		BackNotifier backNotifier = Peek();
		if(backNotifier == null) {
			return;
		}

		//チュートリアル中に、チュートリアルを必要としない動作なら無効
		if(ShareTutorial.Instance.IsTutorialMode() && !backNotifier.isNeedTutorial) {
			return;
		}
		
		//スタックの先頭のクラスに処理をかませる。
		backNotifier.action();
	}
	
}
