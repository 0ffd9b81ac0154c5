/*
 * Confirmation window for retreating from a battle. Its warning text depends on the layout mode,
 * and the back key clicks its No button. Yes clears isBackKeyActive and fires the shared escape
 * event. No clears the flag and reserves reactivation of the back-key action.
 */
using UnityEngine;

public class GUI_BattleB_EscapeWindow : GUI_BattleB_BaseWindow
{
	[SerializeField]
	private UILabel label;

	protected override void Awake()
	{
		base.Awake();
		// Back-key presses become an OnClick on the child named "NoButton", so that child must
		// exist.
		backAction = delegate
		{
			base.transform.FindChild("NoButton").SendMessage("OnClick");
		};
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// PvP modes are checked first, then raid B modes or the tutorial, and all other battles
		// get the third text; bracketed tags are NGUI colour codes.
		if (battleProperties.layoutMode == GUI_BattleB_Properties.LAYOUT_MODE.PvP_READY || battleProperties.layoutMode == GUI_BattleB_Properties.LAYOUT_MODE.PvP_BATTLE || battleProperties.layoutMode == GUI_BattleB_Properties.LAYOUT_MODE.PvP_SCOUT)
		{
			label.text = "[504020]あきらめて退却すると\n[FF0000]敗北してしまいます。[-]\n本当によろしいですか？[-]";
		}
		else if (battleProperties.layoutMode == GUI_BattleB_Properties.LAYOUT_MODE.RAID_B_READY || battleProperties.layoutMode == GUI_BattleB_Properties.LAYOUT_MODE.RAID_B_BATTLE || battleProperties.isTutorial)
		{
			label.text = "[504020]あきらめて退却すると\n[FF0000]バトル結果は記録されません。[-]\n本当によろしいですか？[-]";
		}
		else
		{
			label.text = "[504020]あきらめて退却すると\n[FF0000]このステージで獲得したゴールド、宝箱は\n失われてしまいます。[-]\n本当によろしいですか？[-]";
		}
	}

	public void OnClickYesButton()
	{
		ShareAction.Instance.GameAction(Share.ACTION.TAP);
		battleProperties.isBackKeyActive = false;
		EventDelegate.Execute(battleProperties.onClickEscapeButton);
	}

	public void OnClickNoButton()
	{
		ShareAction.Instance.GameAction(Share.ACTION.TAP);
		battleProperties.isBackKeyActive = false;
		battleProperties.isActivateBackKeyActionReserved = true;
	}
}
