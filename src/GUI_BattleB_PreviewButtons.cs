/*
 * Buttons for the battle preview phase, each forwarding its click to the matching event list on
 * GUI_BattleB_Properties. Power-up and SP charge are single-use: after firing their event they
 * disable the clicked button and reveal its label. Init hides both labels. Wall preview and end
 * buttons only forward their events.
 */
using UnityEngine;

public class GUI_BattleB_PreviewButtons : MonoBehaviour
{
	[SerializeField]
	private UILabel powerUpButtonLabel;

	[SerializeField]
	private UILabel SPChargeButtonLabel;

	public void Init()
	{
		powerUpButtonLabel.gameObject.SetActive(false);
		SPChargeButtonLabel.gameObject.SetActive(false);
	}

	public void OnClickWallPreviewButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickPreviewWallButton);
	}

	public void OnClickPowerUpButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickSearchPowerUpButton);
		// UIButton.current is the button whose click is being handled, so this handler must be
		// invoked from a UIButton click.
		DisableButton(UIButton.current, powerUpButtonLabel);
	}

	public void OnClickSPChargeButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickSearchSpChargeButton);
		DisableButton(UIButton.current, SPChargeButtonLabel);
	}

	public void OnClickEndButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickPreviewBattleStartButton);
	}

	private void DisableButton(UIButton button, UILabel label = null)
	{
		// After disabling, every child widget is recoloured to the button's disabledColor. The
		// label, if given, is shown to mark the button as used.
		button.isEnabled = false;
		// Includes widgets on the button itself; inactive children such as a hidden label are
		// skipped by default.
		UIWidget[] componentsInChildren = button.GetComponentsInChildren<UIWidget>();
		UIWidget[] array = componentsInChildren;
		foreach (UIWidget uIWidget in array)
		{
			uIWidget.color = button.disabledColor;
		}
		if (label != null)
		{
			label.gameObject.SetActive(true);
		}
	}
}
