/*
 * Pause window showing the current stage's time and population limits, with resume, escape and
 * skill-check buttons. OnEnable refills the labels each time the window opens. Real values come
 * from stage info only on regular stages; PvP, raid B and tutorial battles keep the dash
 * placeholders. The back key clicks the resume button.
 */
using Gui;
using UnityEngine;

public class GUI_BattleB_PauseWindow : GUI_BattleB_BaseWindow
{
	[SerializeField]
	private SPInfoWindow spInfoWindow;

	[SerializeField]
	private UILabel timeLimit;

	[SerializeField]
	private UILabel popLimit;

	protected override void Awake()
	{
		base.Awake();
		backAction = delegate
		{
			base.transform.FindChild("ResumeButton").SendMessage("OnClick");
		};
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetTimeUI();
	}

	private void SetTimeUI()
	{
		string text = "－－秒";
		string text2 = "－－人";
		GUI_BattleB_Properties.LAYOUT_MODE currentMode = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.layoutMode;
		// Both singletons must exist, and the mode must be none of the PvP or raid B modes and not
		// the tutorial.
		if (ShareQuestDB.Instance != null && GameDataHolder.Instance != null && currentMode != GUI_BattleB_Properties.LAYOUT_MODE.PvP_READY && currentMode != GUI_BattleB_Properties.LAYOUT_MODE.PvP_SCOUT && currentMode != GUI_BattleB_Properties.LAYOUT_MODE.PvP_BATTLE && currentMode != GUI_BattleB_Properties.LAYOUT_MODE.RAID_B_READY && currentMode != GUI_BattleB_Properties.LAYOUT_MODE.RAID_B_BATTLE && !SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.isTutorial)
		{
			Share.StageInformation stageInfoByNo = ShareQuestDB.Instance.GetStageInfoByNo(GameDataHolder.Instance.StageNo);
			int targetTime = stageInfoByNo.TargetTime;
			long Population = stageInfoByNo.Population;
			// A zero or negative limit leaves the placeholder, and so does a non-positive
			// population.
			if (targetTime > 0)
			{
				text = targetTime + "秒";
			}
			if (Population > 0)
			{
				// "#,0" groups thousands with the current culture's separator; for example, 12000
				// becomes "12,000".
				text2 = $"{Population:#,0}" + "人";
			}
		}
		timeLimit.text = text;
		popLimit.text = text2;
	}

	public void OnClickEscapeButton()
	{
		ShareAction.Instance.GameAction(Share.ACTION.TAP);
		// Unlike the No buttons of the confirmation windows, this clears any reserved back-key
		// reactivation and sets the flag true.
		battleProperties.isActivateBackKeyActionReserved = false;
		battleProperties.isBackKeyActive = true;
	}

	public void OnClickResumeButton()
	{
		ShareAction.Instance.GameAction(Share.ACTION.TAP);
		EventDelegate.Execute(battleProperties.onClickResumeButton);
	}

	public void OnClickSkillCheckButton()
	{
		ShareAction.Instance.GameAction(Share.ACTION.TAP);
		battleProperties.isActivateBackKeyActionReserved = false;
		// Uses the window held by the properties singleton, not the serialized spInfoWindow field;
		// the delegate passed to Show sets this window active again.
		SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.spInfoWindow.Show(delegate
		{
			base.gameObject.SetActive(true);
		});
	}
}
