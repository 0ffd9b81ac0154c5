using UnityEngine;

/// <summary>
/// Animation of a battle character (soldier, boss, king): its animation states (CharStat, kept by
/// SwipeCharBase), the clip names of its motions, and playing them on the Animation component,
/// with or without cross-fade, at once or queued after the current one.
/// </summary>
public class SwipeCharAnim : MonoBehaviour {

	// モーション名.
	public string AnimDown = "Down01";
	public string AnimDownIdle = "Down02";
	public string AnimStrip = "Strip01";
	public string AnimVanish = "Vanish01";
	public string AnimVanish02 = "Vanish02";
	public string AnimVanish03 = "Vanish03";
	public string AnimAttack01_02 = "Attack01_02";
	public string AnimAttack02_02 = "Attack02_02";
	public string AnimAttack03_02 = "Attack03_02";
	public string AnimAttack04_02 = "Attack04_02";
	public string AnimAttack05_02 = "Attack05_02";
	public string AnimAttack06_02 = "Attack06_02";
	public string AnimAttack07_02 = "Attack07_02";
	public string AnimAttack08_02 = "Attack08_02";

	private bool isCrossFade = true;

	/// <summary>切り替えをクロスフェードにするか.</summary>
	public void SetAnimationCrossFade(bool crossFade) {
		isCrossFade = crossFade;
	}

	/// <summary>モーションを再生する.</summary>
	/// <param name="animName">モーション名.</param>
	/// <param name="queued">今のモーションの後に再生するか.</param>
	/// <param name="fadeTime">クロスフェードの時間.</param>
	public void AnimPlay(string animName, bool queued, float fadeTime) {
		Animation anim = GetComponent<Animation>();
		if(anim == null || string.IsNullOrEmpty(animName)) {
			return;
		}
		if(queued) {
			if(isCrossFade) {
				anim.CrossFadeQueued(animName);
			} else {
				anim.PlayQueued(animName);
			}
		} else if(isCrossFade && fadeTime > 0f) {
			anim.CrossFade(animName, fadeTime);
		} else {
			anim.Play(animName);
		}
	}

	public enum CharStat {
		Standby,
		Walk,
		Attack,
		Attack02,
		Attack03,
		Attack04,
		Attack05,
		Attack06,
		Attack07,
		Attack08,
		Stun,
		Down,
		Liedown,
		Wakeup,
		Strip,
	}
}
