/*
 * Relays events between town-screen GUI parts: one side subscribes handlers to the public events,
 * another calls the matching notify method, and the proxy forwards the call and its arguments to
 * whatever handlers are attached at that moment. Each notify method checks for null first, so
 * notifying with no subscribers does nothing instead of throwing. Handlers stay attached to this
 * object until removeAllEvt clears them all, which OnDestroy does when the object is destroyed.
 */
using UnityEngine;
using System;

//====================================================
/// <summary>
/// 補足）TownBのGUI間通信用
/// </summary>
public class GUI_TownB_Proxy : Gui.SingletonBase<GUI_TownB_Proxy> {

	/// <summary>ガチャ画面表示</summary>
	public event System.Action gachaOpenEvt;
	/// <summary>ガチャ実行</summary>
	public event System.Action gachaStartGachaEvt;
	/// <summary>ガチャ結果表示終了</summary>
	public event System.Action gachaResultCloseEvt;
	/// <summary>ユニット合成完了</summary>
	public event System.Action troopsCombineCompleteEvt;
	/// <summary>武器作成完了</summary>
	public event System.Action productWeaponCompleteEvt;
	/// <summary>ワールドマップ画面終了</summary>
	public event System.Action worldMapDisableEvt;
	/// <summary>クエスト開始</summary>
	public event System.Action questStartEvt;
	/// <summary>対人開始</summary>
	public event System.Action<int, Share.PvpPlayer> pvpStartEvt;
	/// <summary>対人コンテンツ表示</summary>
	public event System.Action<bool> showPvpContentsEvt;
	/// <summary>対人プレイヤー（対戦相手）選択UI表示</summary>
	public event System.Action showSelectPvpPlayerEvt;
    /// <summary>防衛アイテムプレビュー表示</summary>
    public event System.Action defensePreviewEvt;
    /// <summary>「投稿された動画」をみる</summary>
    public event System.Action viewPostedMoviesEvt;
	
	//======================================
	// 以下、Notifyメソッド
	//======================================
	public void notifyGachaOpen() { if(null != gachaOpenEvt) gachaOpenEvt.Invoke(); }
	public void notifyGachaStartGacha() { if(null != gachaStartGachaEvt) gachaStartGachaEvt.Invoke(); }
	public void notifyGachaResultClose() { if(null != gachaResultCloseEvt) gachaResultCloseEvt.Invoke(); }
	public void notifyTroopsCombineComplete() { if(null != troopsCombineCompleteEvt) troopsCombineCompleteEvt.Invoke(); }
	public void notifyProductWeaponComplete() { if(null != productWeaponCompleteEvt) productWeaponCompleteEvt.Invoke(); }
	public void notifyWorldMapDisable() { if(null != worldMapDisableEvt) worldMapDisableEvt.Invoke(); }
	public void notifyQuestStart() { if(null != questStartEvt) questStartEvt.Invoke(); }
	/// <summary>
	/// The id and player data are forwarded exactly as the caller supplied them.
	/// </summary>
	public void notifyPvpStart(int id, Share.PvpPlayer data) { if(null != pvpStartEvt) pvpStartEvt.Invoke(id, data); }
	/// <summary>
	/// One event covers both directions; the bool is passed through as given, and handlers decide
	/// from it whether to show or hide.
	/// </summary>
	public void notifyShowPvpContentsEvt(bool isShow) { if(null != showPvpContentsEvt) showPvpContentsEvt.Invoke(isShow); }
	public void notifyShowSelectPvpPlayerEvt() { if(null != showSelectPvpPlayerEvt) showSelectPvpPlayerEvt.Invoke(); }
    public void notifyDefensePreviewEvt() { if (null != defensePreviewEvt) defensePreviewEvt.Invoke(); }
    public void notifyViewPostedMoviesEvt() { if (null != viewPostedMoviesEvt) viewPostedMoviesEvt.Invoke(); }
    
	//==========================================================================
	// 各イベント削除
	// OnDestroy()などで呼んで登録してあるイベントを削除します
	//==========================================================================
	public void removeAllEvt()
	{
		// Assigning null inside the class drops every handler at once, including ones whose owners
		// never unsubscribed, and notify calls become no-ops until something subscribes again.
		gachaOpenEvt = null;
		gachaStartGachaEvt = null;
		gachaResultCloseEvt = null;
		troopsCombineCompleteEvt = null;
		productWeaponCompleteEvt = null;
		worldMapDisableEvt = null;
		questStartEvt = null;
		pvpStartEvt = null;
		showPvpContentsEvt = null;
		showSelectPvpPlayerEvt = null;
        defensePreviewEvt = null;
        viewPostedMoviesEvt = null;
    }

    //=============================================================
    // 破棄
    //=============================================================
    void OnDestroy()
    {
        // Clearing here releases the delegates, so subscribers are no longer referenced or invoked
        // through this object after it is destroyed.
        removeAllEvt();
    }
}
