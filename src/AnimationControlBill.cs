/*
 * Holds up to five skinned-mesh renderers and enables only the one at the chosen pattern index.
 * While a pattern is shown, Update advances a frame counter through 0..PatternCount-1 every
 * PatternDuration seconds, and GetPatternNum exposes that counter.
 */
using UnityEngine;

/// <summary>
/// ビルボードのパターン制御
/// 最大5枚のビルボードを切り替えて表示する
/// </summary>
public class AnimationControlBill : MonoBehaviour {
	public int PatternCount = 5;
	public float PatternDuration = 0.12f;


	/// <summary>
	/// 指定したパターンになるように表示ビルストを切り替える
	/// </summary>
	/// <param name="pn">表示するパターン。-1なら全て非表示</param>
	public void ChangeBillboardPattern(int pn) {
		// Repeating the current index does nothing, so its frame counter keeps running; -1
		// disables every renderer and stops counting.
		if(bilpatn != pn) {
			//active切り替え
			for(int i = 0; i < bill.Length; i++) {
				if(bill[i] != null) {
					if(i == pn) {
						bill[i].enabled = true;
					} else {
						bill[i].enabled = false;
					}
				}
			}

			bilpatn = pn;
			billtime = 0;
			billpcount = 0;

			if(pn == -1) {
				ofset = true;
			} else {
				ofset = false;
			}
		}
	}

	private float billtime;
	private int billpcount;
	private float logictime;
	private SkinnedMeshRenderer[] bill = new SkinnedMeshRenderer[5];
	private int bilpatn = -1;
	private bool ofset = true;
	
	
	
	
	void Update() {
		//ビルボードのパターン更新
		if(ofset) {
			return;
		} else {
			billtime += Time.deltaTime;
			if(billtime >= PatternDuration) {
				// With 0.12 s and 5 patterns the counter cycles 0-4; subtracting the duration
				// keeps overshoot, so a 0.13 s total leaves 0.01.
				if(++billpcount > PatternCount - 1) {
					billpcount = 0;
				}
				billtime -= (PatternDuration);
			}
		}
	}
	
	public void SetBillboardMesh(int pn, SkinnedMeshRenderer skin) {
		bill[pn] = skin;
	}
	
	/// <summary>
	/// 現在表示しているビルボードの表示メッシュを取得する
	/// </summary>
	/// <returns>現在表示中のメッシュ</returns>
	public Mesh GetBillboardMesh() {
		if(bilpatn == -1) {
			return null;
		}
		// Needs a renderer registered at the current pattern index.
		return bill[bilpatn].sharedMesh;
	}
	
	/// <summary>
	/// 現在のパターン番号を取得する
	/// </summary>
	/// <returns>パターン番号</returns>
	public int GetPatternNum() {
		return billpcount;
	}


}
