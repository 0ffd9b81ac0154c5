/*
 * Holds a particle system and plays it through a private method.
 */
using UnityEngine;

public class WeaponCombineEffect : MonoBehaviour {
	[SerializeField]
	private ParticleSystem effect;

    // コンバインエフェクト再生.
	private void PlayEffect() {
		effect.Play();
	}
}
