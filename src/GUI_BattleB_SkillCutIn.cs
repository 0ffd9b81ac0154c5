/*
 * Plays the player or friend cut-in state on the animator. When OnCompleteCutIn runs, it fires the
 * properties' onCompleteAnimSkillCutIn delegates.
 */
using UnityEngine;

public class GUI_BattleB_SkillCutIn : MonoBehaviour
{
	[SerializeField]
	private GUI_BattleB_Properties m_gui_BattleB_Properties;
	[SerializeField]
	private Animator m_animator = null;

	public void StartPlayerSkillCutIn(){
		m_animator.Play("SkillCutIn_Player");
	}
	public void StartFriendSkillCutIn(){
		m_animator.Play("SkillCutIn_Friend");
	}


	
	// アニメーション終了時
	private void OnCompleteCutIn()
	{
		// Uses the serialized properties reference, not the singleton, so that field must be
		// assigned in the inspector.
		EventDelegate.Execute( m_gui_BattleB_Properties.onCompleteAnimSkillCutIn );
	}
}
