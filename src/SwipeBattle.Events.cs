/*
 * EventDelegate.Set clears a list and then adds the one handler. So each GUI list ends up with
 * only this battle's handler, calling SetGUIEvent again does not stack handlers, and anything
 * added to these lists before is dropped. Some handlers serve several lists:
 * onClickNextSearchButton and onClickAcceptNextSearch both run OnClickNextSearchButton.
 */
using UnityEngine;

/// <summary>
/// SwipeBattle.SetGUIEvent, which the battle's set-up calls once the battle GUI exists: hands the
/// GUI's button and animation events to the battle's handlers (the same pairs BATTLE_WORK.SetEvent
/// binds for its test screen).
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	private void SetGUIEvent()
	{
		// m_battle_properties must already be set, or the first Set call throws.
		GUI_BattleB_Properties bp = m_battle_properties;
		EventDelegate.Set(bp.onClickNextSearchButton, OnClickNextSearchButton);
		EventDelegate.Set(bp.onClickAcceptNextSearch, OnClickNextSearchButton);
		EventDelegate.Set(bp.onClickScoutButton, OnClickScoutButton);
		EventDelegate.Set(bp.onClickBattleCancelButton, OnClickBattleCancelButton);
		EventDelegate.Set(bp.onClickPause, OnPauseButton);
		EventDelegate.Set(bp.onClickResumeButton, OnPauseWindowResumeButton);
		EventDelegate.Set(bp.onClickEscapeButton, OnEscapeWindowEscapeButton);
		EventDelegate.Set(bp.onClickContinueButton, OnClickContinueButton);
		// The give-up buttons and the isBattleGiveUp setter both fire this list, so either path
		// reaches OnClickGiveupButton.
		EventDelegate.Set(bp.onClickGiveupButton, OnClickGiveupButton);
		EventDelegate.Set(bp.onClickSkillButton, OnClickSkillButton);
		EventDelegate.Set(bp.onCompleteAnimBattleStart, OnCompleteBattleStart);
		EventDelegate.Set(bp.onCompleteAnimNextBattle, OnCompleteNextBattle);
		EventDelegate.Set(bp.onCompleteAnimBossBattle, OnCompleteBossBattle);
		EventDelegate.Set(bp.onCompleteAnimFinalBattle, OnCompleteFinalBattle);
		EventDelegate.Set(bp.onCompleteAnimSkillCutIn, OnCompleteSkillCutIn);
		EventDelegate.Set(bp.onCompleteAnimWinLose, OnCompleteWinLoseAnim);
		EventDelegate.Set(bp.onClickRegisteredFriendOKButton, OnClickRegisteredFriendOKButton);
		EventDelegate.Set(bp.onClickRegisterFriend, OnClickRegisterFriendAcceptButton);
		EventDelegate.Set(bp.onClickCancelRegisterFriend, OnClickRegisterFriendCancelButton);
		// The result screen's end callback is a list bound the same way as the buttons, which is
		// how it reaches OnCompleteResult.
		EventDelegate.Set(bp.resultEndCallback, OnCompleteResult);
		EventDelegate.Set(bp.onClickPartyChange, OnClickPartyChangeButton);
		EventDelegate.Set(bp.onClickAllTacticsButton, OnClickTacticsAllButton);
		EventDelegate.Set(bp.onClickSearchScoutButton, OnClickTacticsScoutButton);
		EventDelegate.Set(bp.onClickSearchPowerUpButton, OnClickTacticsPowerUpButton);
		EventDelegate.Set(bp.onClickSearchSpChargeButton, OnClickTacticsSPChargeButton);
		EventDelegate.Set(bp.onClickScoutFirstLine, OnClickScoutFirstLine);
		EventDelegate.Set(bp.onClickScoutSecondLine, OnClickScoutSecondLine);
		EventDelegate.Set(bp.onClickScoutLastLine, OnClickScoutLastLine);
		EventDelegate.Set(bp.onClickScoutCompleteButton, OnClickScoutCompleteButton);
		EventDelegate.Set(bp.onClickPreviewWallButton, OnClickPreviewWallButton);
		EventDelegate.Set(bp.onClickPreviewPowerUpButton, OnClickPreviewPowerUpButton);
		EventDelegate.Set(bp.onClickPreviewSPChargeButton, OnClickPreviewSPChargeButton);
		EventDelegate.Set(bp.onClickPreviewEndButton, OnClickPreviewEndButton);
		EventDelegate.Set(bp.onClickPreviewScoutCompleteButton, OnClickPreviewScoutCompleteButton);
		// The preview end dialog's resume and retire buttons lead to the cancel and accept
		// handlers.
		EventDelegate.Set(bp.onClickPreviewResumeButton, OnClickPreviewEndCancelButton);
		EventDelegate.Set(bp.onClickPreviewRetireButton, OnClickPreviewEndAcceptButton);
		EventDelegate.Set(bp.onClickPvpEscapeButton, OnClickAcceptEscapePvP);
	}
}
