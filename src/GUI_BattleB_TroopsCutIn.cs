using UnityEngine;
using System;
using System.Collections;

using TroopsData = Share.TroopsData;

/// <summary>
/// Tactics cut-in of the battle GUI: shows the player's troop, then the enemy's, and the enemy
/// troop's defeat; each call hands back its callback when its animation time has passed.
/// </summary>
public class GUI_BattleB_TroopsCutIn : MonoBehaviour {

	[SerializeField]
	private float m_cutInTime = 2.5f;		// カットインの長さ(秒).
	[SerializeField]
	private float m_killTime = 1.5f;		// 消滅アニメの長さ(秒).

	/// <summary>表示中の部隊.</summary>
	public TroopsData showingTroops { get; private set; }

	public void ShowPlayerCutIn(TroopsData troops, Action endCallback) {
		Show(troops, m_cutInTime, endCallback);
	}

	public void ShowEnemyCutIn(TroopsData troops, Action endCallback) {
		Show(troops, m_cutInTime, endCallback);
	}

	public void ShowKillAnimation(TroopsData troops, Action endCallback) {
		Show(troops, m_killTime, endCallback);
	}

	private void Show(TroopsData troops, float time, Action endCallback) {
		showingTroops = troops;
		gameObject.SetActive(true);
		StartCoroutine(WaitEnd(time, endCallback));
	}

	private IEnumerator WaitEnd(float time, Action endCallback) {
		yield return new WaitForSeconds(time);
		showingTroops = null;
		if(endCallback != null) {
			endCallback();
		}
	}
}
