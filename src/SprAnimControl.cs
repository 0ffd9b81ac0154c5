using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sprite animation of a battle character (king, flying troops): plays named animations of a given
/// length and keeps the billboards (sprite planes) that show them.
/// </summary>
public class SprAnimControl : MonoBehaviour {

	public Transform[] Billboards;		// 表示板.
	public string[] AnimNames = { "Standby" };		// アニメ名.
	public float[] AnimTimes = { 1f };		// アニメの長さ(秒).

	private string playAnimName = "Standby";

	/// <summary>アニメを再生する.</summary>
	public void StartAnim(string animName) {
		playAnimName = animName;
	}

	/// <summary>表示板を最初の向き(正面・等倍)に戻す.</summary>
	public void InitBillboard() {
		if(Billboards == null) {
			return;
		}
		foreach(Transform billboard in Billboards) {
			if(billboard != null) {
				billboard.localRotation = Quaternion.identity;
				billboard.localScale = Vector3.one;
			}
		}
	}

	/// <summary>再生中のアニメ名.</summary>
	public string GetPlayAnimName() {
		return playAnimName;
	}

	/// <summary>アニメの長さ(秒). 知らない名前は0.</summary>
	public float GetPlayAnimTime(string animName) {
		int index = System.Array.IndexOf(AnimNames, animName);
		if(index < 0 || AnimTimes == null || index >= AnimTimes.Length) {
			return 0f;
		}
		return AnimTimes[index];
	}

	/// <summary>表示板. 無ければ自分.</summary>
	public Transform GetBillboard(int index) {
		if(Billboards == null || index < 0 || index >= Billboards.Length || Billboards[index] == null) {
			return transform;
		}
		return Billboards[index];
	}
}
