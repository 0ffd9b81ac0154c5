/*
 * Each frame copies the TweenAlpha's current value onto the sortie bar effect's alpha.
 */
using UnityEngine;

public class GUI_BattleB_UnitSlotActive : MonoBehaviour {

	[SerializeField]
	private TweenAlpha tweenalpha;

	public UISprite sortieProgressBarEffect;

	void Update(){
		sortieProgressBarEffect.alpha = tweenalpha.value;
	}

}
