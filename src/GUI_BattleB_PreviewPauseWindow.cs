/*
 * Pause window for the preview phase. Cancel fires the preview-resume event, Accept fires the
 * preview-retire event, and the back key clicks the "CancelButton" child. Two write-only
 * properties set the SP-charge and power-up label texts.
 */
using UnityEngine;

public class GUI_BattleB_PreviewPauseWindow : GUI_BattleB_BaseWindow
{
	[SerializeField]
	private UILabel SPChargeLabel;

	[SerializeField]
	private UILabel powerUpLabel;

	[SerializeField]
	private UIButton cancelButton;

	[SerializeField]
	private UIButton acceptButton;

	protected override void Awake()
	{
		base.Awake();
		backAction = delegate
		{
			base.transform.FindChild("CancelButton").SendMessage("OnClick");
		};
	}

	public string setSPChargeLabel
	{
		set
		{
			SPChargeLabel.text = value;
		}
	}

	public string setPowerUpLabel
	{
		set
		{
			powerUpLabel.text = value;
		}
	}

	public void OnClickCancelButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickPreviewResumeButton);
	}

	public void OnClickAcceptButton()
	{
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.onClickPreviewRetireButton);
	}
}
