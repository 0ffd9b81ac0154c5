using System;
using UnityEngine;

/// <summary>
/// 武将合成演出 (GUI_TownB_CreateAnimation.PlayTroopsCombine が呼びます)。
/// The screen fades out, the start action runs, then the combine result
/// (GUI_TownB_TroopsCombineResult) is set up and played; when the player closes it the completion
/// action runs.
/// </summary>
public class GUI_TownB_TroopsCombineAnimation : MonoBehaviour
{
	public GUI_TownB_CreateAnimation mainUI{
		get{
			return transform.parent.GetComponent<GUI_TownB_CreateAnimation>();
		}
	}

	public GUI_TownB_Fade transitionFade{
		get{
			return Gui.SingletonBase<GUI_TownB_Fade>.Instance;
		}
	}

	public void Play(Share.TroopsData[] materials, Share.TroopsData after, Share.SUCCESS_GRADE grade, int leaderLvLimit,
		GUI_TownB_TroopsCombineResult.TroopsLevelUpData[] levelUpData, int powerAdd, Action startAct, Action completeAct)
	{
		FrameRate.Set(FPS.BEST);

		Action complete = delegate() {
			FrameRate.Set(FPS.BASIC);
			gameObject.SetActive(false);
			if(completeAct != null) completeAct();
		};

		this.transitionFade.fadeout(0.2f, () => {
			if(startAct != null) startAct();
			gameObject.SetActive(true);
			var result = mainUI.combineResult;
			// the combine's answer tells of no skill level-up (powerAdd is the experience it added)
			result.Init(after, levelUpData, 0, grade, complete);
			this.transitionFade.fadeIn(0.2f);
			result.Play();
		});
	}
}
