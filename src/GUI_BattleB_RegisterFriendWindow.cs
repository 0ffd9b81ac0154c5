/*
 * Shows a battle-result popup with the helper who assisted, the friend points earned and the
 * player's new total. Show fills the helper view and the point text. Setting
 * eFriendPointWindowType switches between a layout with accept and cancel buttons and one with a
 * single OK button. Button handlers run delegates held by the GUI_BattleB_Properties singleton,
 * and the back action clicks whichever button the current layout shows.
 */
using UnityEngine;

public class GUI_BattleB_RegisterFriendWindow : GUI_BattleB_BaseWindow
{
	public enum FRIEDN_POINT_WINDOW_TYPE
	{
		REGISTER,
		REGISTERED
	}

	[SerializeField]
	private UISprite m_selectedFriendBoaderBG;

	[SerializeField]
	private UIPanel m_registerFriendPanel;

	[SerializeField]
	private UILabel m_selectedFriendWindowTitleLabel;

	[SerializeField]
	private UILabel m_selectedFriendRegisterLabel;

	[SerializeField]
	private UIButton m_selectedFriendRegisterAcceptButton;

	[SerializeField]
	private UIButton m_selectedFriendRegisterCancelButton;

	[SerializeField]
	private UIButton m_selectedFriendOKButton;

	[SerializeField]
	private UILabel m_selectedFriendPointLabel;

	[SerializeField]
	private FRIEDN_POINT_WINDOW_TYPE m_eFriendPointWindowType;

	[SerializeField]
	private GUI_TownB_FriendInfoSimple m_helperFriendInfoSimple;

	/// <summary>
	/// Only the setter applies the layout through ChangeWindowType, so writing the serialized field
	/// alone leaves the visible buttons unchanged.
	/// </summary>
	public FRIEDN_POINT_WINDOW_TYPE eFriendPointWindowType
	{
		get
		{
			return m_eFriendPointWindowType;
		}
		set
		{
			m_eFriendPointWindowType = value;
			ChangeWindowType();
		}
	}

	public void Show(Share.HelperTroopsData helperData, int playerFriendPoint)
	{
		// Back input is routed to OnBack, so it follows whichever layout is active.
		backAction = OnBack;
		m_registerFriendPanel.gameObject.SetActive(true);
		base.gameObject.SetActive(true);
		m_helperFriendInfoSimple.SetHelperData(helperData);
		m_helperFriendInfoSimple.UnitSimpleView.removeButtionComponent();
		// Both numbers use the #,###0 pattern, so 12345 shows as 12,345 and 0 shows as 0. The
		// bracketed hex codes are NGUI color tags, and each [-] closes the most recent color.
		m_selectedFriendPointLabel.text = string.Format("[504020]フレンドポイント [0066FF]{0:#,###0}[-]を獲得しました！\n現在のフレンドポイント [0066FF]{1:#,###0}[-][-]", helperData.fphelp, playerFriendPoint);
	}

	public override void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void OnClickOKButton()
	{
		// OK runs the same delegate as the cancel button, so closing the registered layout takes
		// the same path as declining registration.
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickCancelRegisterFriend);
	}

	public void OnClickRegisterAcceptButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickRegisterFriend);
	}

	public void OnClickRegisterCancelButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickCancelRegisterFriend);
	}

	private void ChangeWindowType()
	{
		// The two branches exclude each other, and any other value keeps the previous layout.
		// REGISTER uses the taller 660 border and shows the register label with accept and cancel,
		// while REGISTERED uses 540 and shows only OK.
		if (eFriendPointWindowType == FRIEDN_POINT_WINDOW_TYPE.REGISTER)
		{
			m_selectedFriendBoaderBG.height = 660;
			m_selectedFriendWindowTitleLabel.text = "今回協力してくれたユーザー";
			m_selectedFriendRegisterLabel.gameObject.SetActive(true);
			m_selectedFriendOKButton.gameObject.SetActive(false);
			m_selectedFriendRegisterAcceptButton.gameObject.SetActive(true);
			m_selectedFriendRegisterCancelButton.gameObject.SetActive(true);
		}
		if (eFriendPointWindowType == FRIEDN_POINT_WINDOW_TYPE.REGISTERED)
		{
			m_selectedFriendBoaderBG.height = 540;
			m_selectedFriendWindowTitleLabel.text = "今回協力してくれたフレンド";
			m_selectedFriendRegisterLabel.gameObject.SetActive(false);
			m_selectedFriendOKButton.gameObject.SetActive(true);
			m_selectedFriendRegisterAcceptButton.gameObject.SetActive(false);
			m_selectedFriendRegisterCancelButton.gameObject.SetActive(false);
		}
	}

	private void OnBack()
	{
		// SendMessage("OnClick") makes back go through the visible button's own click handling
		// rather than running a delegate directly.
		if (eFriendPointWindowType == FRIEDN_POINT_WINDOW_TYPE.REGISTER)
		{
			m_selectedFriendRegisterCancelButton.SendMessage("OnClick");
		}
		else if (eFriendPointWindowType == FRIEDN_POINT_WINDOW_TYPE.REGISTERED)
		{
			m_selectedFriendOKButton.SendMessage("OnClick");
		}
	}
}
