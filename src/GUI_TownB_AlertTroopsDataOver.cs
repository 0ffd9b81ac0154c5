using UnityEngine;

/// <summary>
/// 武将の所持枠がいっぱいの時のAlertを内包するコンポーネントです
/// </summary>
[GUI_TownB_AlertAttribute("GUI/Alert/TroopsDataOver")]
public class GUI_TownB_AlertTroopsDataOver : GUI_TownB_AlertContentBase
{
	/// <summary>
	/// 所持枠増やすボタン
	/// </summary>
	[SerializeField]
	private GUI_BasicButtonAnimation BtnExpansion;
	
	/// <summary>
	/// 武将を売るボタン
	/// </summary>
	[SerializeField]
	private GUI_BasicButtonAnimation BtnCashOut;
	
	/// <summary>
	/// 覚醒しているものを売るボタン
	/// </summary>
	[SerializeField]
	private GUI_BasicButtonAnimation BtnSellRebirth;
	
	/// <summary>
	/// Yes押下時のコールバック
	/// </summary>
	private System.Action callback;

	/// <summary>
	/// Alertを表示
	/// </summary>
	public void showAlert(bool IsDrawBackground = false, System.Action _callback = null)
	{
		// Held until closing(), where it is invoked once the panel closes by any route (button,
		// mask or back), not only after a Yes.
		callback = _callback;
		Title = "武将の所持枠がいっぱいです";
		// When false, taps on the mask are ignored and the back button is hidden, so the alert
		// closes only through its own buttons.
		basicWindow.enableInput = IsDrawBackground;
		basicWindow.isActiveBackButton = IsDrawBackground;
		// Set the title and the parent flags before show(), so the panel appears already in its
		// final state.
		show();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Listeners are wired once in Awake; wiring them in OnEnable would add a duplicate handler
		// every time the panel is reopened.
		observeEvt();
	}

	/// <summary>
	/// On the enable.
	/// </summary>
	void OnEnable()
	{
		//限界なら拡張ボタンを押せなくする
		BtnExpansion.isEnabled = !isLimitTroopsFrame();
	}

	/// <summary>
	/// 閉じる直前に呼ばれる
	/// </summary>
	public override void closing()
	{
		// The callback runs after base.closing(), so it sees the panel already torn down.
		base.closing();
		if (callback != null)
			callback();
	}

	/// <summary>
	/// ボタンsetup
	/// </summary>
	private void observeEvt()
	{
		UIEventListener.Get(BtnExpansion.gameObject).onClick += (go) =>
		{
			// Plays the tap feedback before navigating, as the other two buttons also do.
			ShareAction.instance.GameAction(Share.ACTION.TAP, null);

			// ぶきや街へ移動
			var subRoot = GUI_TownB_MainContentController.Instance;
			subRoot.OpenShop(Share.SHOP_TYPE.EXPANSION_STORE_FRAME);
			// The hide is deferred until the next screen transition's fade-out, so the alert stays
			// visible until the screen change covers it.
			willHide();
		};
		UIEventListener.Get(BtnSellRebirth.gameObject).onClick += (go) =>
		{
			ShareAction.instance.GameAction(Share.ACTION.TAP, null);

			var subRoot = GUI_TownB_MainContentController.Instance;
			var control = subRoot.getContents<GUI_TownB_TroopsList>();
			// The list state is set before Open, so the list opens directly in power-up source
			// selection mode.
			control._mType2 = GUI_TownB_TroopsList.ListType.powerUpSrcSelect;
			//武将管理画面へ
			subRoot.Open<GUI_TownB_TroopsList>();
			willHide();
		};
		UIEventListener.Get(BtnCashOut.gameObject).onClick += (go) => 
		{
			ShareAction.instance.GameAction(Share.ACTION.TAP, null);

			GUI_TownB_MainContentController subRoot = GUI_TownB_MainContentController.Instance;

			GUI_TownB_TroopsList control = subRoot.getContents<GUI_TownB_TroopsList>();
			control.showSelectCashOut();
			willHide();
		};
	}

	/// <summary>
	/// Determines whether this instance is limit troops frame.
	/// </summary>
	/// <returns><c>true</c> if this instance is limit troops frame; otherwise, <c>false</c>.</returns>
	private bool isLimitTroopsFrame()
	{
		var playerData = SharePlayerDB.Instance.GetPlayerData();
		// True once the capacity reaches or passes maxTroopsFrame; OnEnable then disables the
		// expansion button. Example: a max of 300 with a capacity of 300 disables it.
		return ShareTroopsDB.Instance.maxTroopsFrame <= playerData.MaxTroopsStoreNum;
	}

	/// <summary>
	/// 消えるのを予約する
	/// </summary>
	private void willHide()
	{
		GUI_TownB_MainContentController subRoot = GUI_TownB_MainContentController.Instance;
		// fadeoutEvtAtOnce implies a one-shot event, so each press schedules its own hide.
		subRoot.fade.fadeoutEvtAtOnce += () => { hide(); };
	}

	/// <summary>
	/// WillShowContentその後
	/// </summary>
	private void willShowContentsProc()
	{
		if (callback != null)
			callback();
	}
}
