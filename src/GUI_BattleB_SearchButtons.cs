/*
 * Runs the lower-right search panel. Clicks are passed to the GUI_BattleB_Properties singleton,
 * either as its event delegate lists or as ShowTacticsWindow with a tactics type, and
 * isShowTactics swaps which of two windows is active. Each time the panel is enabled, CheckButtons
 * reads four flags from that singleton (friend, tactics disabled, no scout cards, power-up tactics
 * active) and greys out tactics buttons through DisableButton. Those flags must be set before the
 * panel is activated.
 */
using UnityEngine;

//==============================
// サーチボタン管理スクリプト（右下）
//==============================
public class GUI_BattleB_SearchButtons : MonoBehaviour
{
	//==============================
	// パラメーター
	//==============================
	#region -- パラメーター --

	// 奇数ウィンドウ
	[SerializeField]
	private GameObject m_normalWindow;
	/// <summary>
	/// Active exactly when isShowTactics is false; m_normalWindow always gets the opposite state.
	/// </summary>
	[SerializeField]
	private GameObject m_oddWindow;

	// ボタン
	[SerializeField]
	private UIButton m_tacticsAllButton = null;
	[SerializeField]
	private UIButton m_tacticsSPChargeButton = null;
	[SerializeField]
	private UIButton m_tacticsScoutButton = null;
	[SerializeField]
	private UIButton m_tacticsPowerUpButton = null;

	// 戦術ボタンラベル
	[SerializeField]
	private UILabel m_tacticsAllButtonLabel = null;					// 全体戦術ボタンのラベル
	[SerializeField]
	private UILabel m_tacticsScoutButtonLabel = null;				// 偵察隊戦術ボタンのラベル
	[SerializeField]
	private UILabel m_tacticsPowerUpButtonLabel = null;				// 増強部隊戦術ボタンのラベル
	/// <summary>
	/// Shown together with the scout count label only when neither the friend flag nor the
	/// tactics-disabled flag is set.
	/// </summary>
	[SerializeField]
	private UISprite m_tacticsScoutSlashSprite = null;
	[SerializeField]
	private UILabel m_tacticsScoutNumLabel = null;					// 偵察カードの残り個数ラベル
	/// <summary>
	/// Only its left anchor is touched, in CheckButtons, to shift it by whether the scout count is
	/// shown.
	/// </summary>
	[SerializeField]
	private UILabel m_tacticsPowerUpNumLabel = null;

	#endregion パラメーター

	//==============================
	// アクセサ
	//==============================
	#region -- アクセサ --

	// 戦術ウィンドウを表示するか
	private bool m_isShowTactics = false;
	/// <summary>
	/// Setting true activates m_normalWindow and deactivates m_oddWindow, and false does the
	/// reverse. The getter only returns the stored flag, so the windows match it only after the
	/// first assignment.
	/// </summary>
	private bool isShowTactics
	{
		get { return m_isShowTactics; }
		set {
			m_isShowTactics = value;
			m_normalWindow.SetActive( value );
			m_oddWindow.SetActive( !value );
		}
	}

	#endregion アクセサ

	//==============================
	// 関数
	//==============================
	#region -- 関数 --

	// 初期化
	private void Awake()
	{}

	/// <summary>
	/// Re-evaluates the buttons on every activation, not just once, so flag changes made on the
	/// properties singleton while the panel was hidden are picked up.
	/// </summary>
	private void OnEnable()
	{
		CheckButtons();
	}


	// ◆ボタン◆
	// ◇次へ進む
	public void OnClickNextSearchButton()
	{
		// UI操作ロック
		EventDelegate.Execute( SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickNextSearchButton );
	}
	// ◇戦術ボタン
	public void OnClickTacticsButton()
	{
		// 戦術ウィンドウの表示切り替え
		isShowTactics = !isShowTactics;
	}
	// ◇戦術キャンセルボタン
	public void OnClickBattleCancelButton()
	{
		// UI操作ロック
		EventDelegate.Execute( SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickBattleCancelButton );
	}
	// ◇戻るボタン
	public void OnClickBackButton()
	{
		// 戦術ウィンドウの表示切り替え
		isShowTactics = !isShowTactics;
	}

	// ◆全体戦術フロート
	public void OnClickTacticsAllButton()
	{
		// 全体戦術選択
		SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.ShowTacticsWindow( Share.TACTICS_TYPE.ALL );
	}

	// ◆偵察戦術フロート
	public void OnClickTacticsScoutButton()
	{
		// フレンドなら選択不能
		if( SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.m_isFriend )
		{
			// 不能ウィンドウ表示
			EventDelegate.Execute( SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.m_noShowTacticsScout );
		}
		// 偵察戦術選択
		else SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.ShowTacticsWindow( Share.TACTICS_TYPE.SCOUT );
	}

	// ◆増援戦術フロート
	public void OnClickTacticsPowerUpButton()
	{
		// 増強戦術選択
		SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.ShowTacticsWindow( Share.TACTICS_TYPE.POWER_UP );
	}

	// ◆支援戦術フロート
	public void OnClickTacticsSPChargeButton()
    {
		// 支援戦術選択
		SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.ShowTacticsWindow( Share.TACTICS_TYPE.SP_CHARGE );
	}

	/// <summary>
	/// Greys a button out: isEnabled stops clicks, then every UIWidget on the button's object and
	/// its children is painted the button's disabledColor. A label passed in is switched on, not
	/// off.
	/// </summary>
	private void DisableButton( UIButton button, UILabel numLabel = null )
	{
		// 押せなくする
		button.isEnabled = false;

		// 色を灰色にする
		UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>();
		foreach( UIWidget widget in widgets )
		{
			widget.color = button.disabledColor;
		}

		// ラベルが設定されていれば、アクティブ化する
		if( numLabel != null )
		{
			numLabel.gameObject.SetActive( true );
		}
	}

	public void CheckButtons()
	{
		GUI_BattleB_Properties gui_BattleB_Properties = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance;

		// 残り使用回数表示切替
		m_tacticsScoutSlashSprite.gameObject.SetActive( !gui_BattleB_Properties.m_isTacticsDisable && !gui_BattleB_Properties.m_isFriend );
		m_tacticsScoutNumLabel.gameObject.SetActive( !gui_BattleB_Properties.m_isTacticsDisable && !gui_BattleB_Properties.m_isFriend );

		// ラベルをずらす
		UIRect.AnchorPoint temp = m_tacticsPowerUpNumLabel.leftAnchor;
		int label_X = 0;

		// Example: a friend battle gives offset 15; a normal battle, where the scout slash and
		// count are visible, gives 67 to leave room for them.
		if(gui_BattleB_Properties.m_isTacticsDisable || gui_BattleB_Properties.m_isFriend)
		{
			label_X = 15;
		}
		else{ label_X = 67; }

		// AnchorPoint is a reference type in NGUI, so Set writes relative 0 and absolute label_X
		// straight into the label's left anchor.
		temp.Set(0.0f, label_X);

		// フレンド
		if( gui_BattleB_Properties.m_isFriend ||
		   gui_BattleB_Properties.m_isTacticsScoutNone ||
			gui_BattleB_Properties.m_isPowerUpTacticsActive )
		{
			// 全体戦術ボタンを押せなくする
			DisableButton( m_tacticsAllButton );
		}
		// 報酬変換戦闘
		else if( gui_BattleB_Properties.m_isTacticsDisable )
		{
			// Reached only when the first branch failed. The friend, no-scout and power-up flags
			// take priority, and with any of them set the two checks below still decide the scout
			// and power-up buttons.
			DisableButton( m_tacticsAllButton );
			DisableButton( m_tacticsScoutButton, m_tacticsScoutButtonLabel );
			DisableButton( m_tacticsPowerUpButton, m_tacticsPowerUpButtonLabel );
			// Returning skips the scout and power-up checks below, which would only disable the
			// same buttons again.
			return;
		}

		// 偵察カードがなければ
		if( gui_BattleB_Properties.m_isTacticsScoutNone )
		{
			// 偵察戦術ボタンを押せなくする
			DisableButton( m_tacticsScoutButton, m_tacticsScoutButtonLabel );
		}
		// 増援戦術中なら
		if( gui_BattleB_Properties.m_isPowerUpTacticsActive )
		{
			// 増援戦術ボタンを押せなくする
			DisableButton( m_tacticsPowerUpButton, m_tacticsPowerUpButtonLabel );
		}
	}
	#endregion 関数
}
