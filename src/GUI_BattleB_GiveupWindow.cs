/*
 * Give-up confirmation window: Yes fires the shared give-up event, No reserves back-key
 * reactivation, and back-key presses click the "NoButton" child; neither button plays the tap
 * sound.
 */
using UnityEngine;

public class GUI_BattleB_GiveupWindow : GUI_BattleB_BaseWindow
{
	protected override void Awake()
	{
		base.Awake();
		backAction = delegate
		{
			base.transform.FindChild("NoButton").SendMessage("OnClick");
		};
	}

	public void OnClickYesButton()
	{
		battleProperties.isBackKeyActive = false;
		EventDelegate.Execute(battleProperties.onClickGiveupButton);
	}

	public void OnClickNoButton()
	{
		battleProperties.isBackKeyActive = false;
		battleProperties.isActivateBackKeyActionReserved = true;
	}
}
