/*
 * Plays a named animation on each bone Animation in ControlBones, either at once or after a random
 * per-bone delay, and drives sprite-sheet billboards found under each bone's "Hips/HipsBillboard"
 * child. Start attaches an AnimationControlBill to each bone that has that child and gives the
 * billboard renderers private mesh copies. Each frame, Update first fires any delayed starts, then
 * UpdateBillboard turns the billboards toward MainCameraTransform. It also rewrites renderer 0's
 * UVs to the sheet cell for the current viewing angle and frame, swapping between two mesh copies
 * every frame. TagEvent forwards tags to a SwipeBattle found by object name.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// ボーンアニメーションとビルボードのパターン制御
/// </summary>
public class AnimationControl : MonoBehaviour {
	public Transform MainCameraTransform;
	public bool RandomDelay = false;
	public float DelayMax;
	public Animation[] ControlBones;
	public SkinnedMeshRenderer[] SKMeshRenderer;
	
	/// <summary>
	/// Per-bone countdown in seconds, parallel to ControlBones; a positive value means that bone's
	/// start is still pending.
	/// </summary>
	private float[] DelayTime;
	/// <summary>
	/// Set from the text before "+" in StartAnim; partsName takes the text after it and is matched
	/// as a substring of renderer names.
	/// </summary>
	private string AnimName;
	private string partsName;
	/// <summary>
	/// Start resets this to false and StartAnimFade sets it to true; StartAnim never clears it, so
	/// later plain starts keep cross-fading.
	/// </summary>
	private bool fade = false;
	/// <summary>
	/// UV corner offsets for the four quad vertices inside one 0.25 x 0.25 cell of a 4 x 4 sheet;
	/// uduUV swaps each x between 0 and 0.25, mirroring the cell horizontally.
	/// </summary>
	private float [,] ukuUV = {{0.25f, 0.25f}, {0.0f, 0.0f}, {0.0f, 0.25f}, {0.25f, 0.0f}};
	private float [,] uduUV = {{0.0f, 0.25f}, {0.25f, 0.0f}, {0.25f, 0.25f}, {0.0f, 0.0f}};
	/// <summary>
	/// Two copies of renderer 0's mesh, assigned alternately by UpdateBillboard as usemr1 flips.
	/// </summary>
	private Mesh oldMesh;
	private Mesh newMesh;
	private bool usemr1;
	/// <summary>
	/// Billboard transforms rotated toward the camera; bbds holds their controllers in the same
	/// index order.
	/// </summary>
	private List<Transform> bbproc;
	private List<AnimationControlBill> bbds;
	/// <summary>
	/// Stays null when no object named "SwipeBattle" exists, and TagEvent then does nothing.
	/// </summary>
	private SwipeBattle swBattle;


	void Start() {
		GameObject swgo = GameObject.Find("SwipeBattle");
		if(swgo) {
			swBattle = swgo.GetComponent<SwipeBattle>();
		}

		DelayTime = new float[ControlBones.Length];
		for(int i = 0; i < ControlBones.Length; i++) {
			DelayTime[i] = 0;
		}
		
		fade = false;

		bbproc = new List<Transform>();
		bbds = new List<AnimationControlBill>();
		for(int i = 0; i < ControlBones.Length; i++) {
			Transform objs = ControlBones[i].transform;
			// Bones without this child get no controller and are left out of all billboard work.
			Transform bbs = objs.FindChild("Hips/HipsBillboard");
			if(bbs != null) {
				bbproc.Add(bbs);
				AnimationControlBill bds = ControlBones[i].gameObject.AddComponent<AnimationControlBill>();
				bbds.Add(bds);

				bds.PatternCount = 5;
				bds.PatternDuration = 0.12f;
			}
		}

		//ビルボードは生成後にメッシュの複製をしなければならない
		for(int i = 0; i < bbds.Count; i++) {
			// Runs once per controller, so with several controllers each renderer is copied again
			// and oldMesh/newMesh keep the copies from the last pass; renderer j is registered
			// under pattern index j.
			for(int j = 0; j < SKMeshRenderer.Length; j++) {
				// Two private copies are made so UV edits in UpdateBillboard never touch the
				// shared asset; only the copies from renderer 0 stay in oldMesh and
				// newMesh.
				Mesh copyMesh = Instantiate(SKMeshRenderer[j].sharedMesh) as Mesh;
				if(j == 0) {
					oldMesh = copyMesh;
					// This second copy is not on any renderer until UpdateBillboard swaps it in.
					newMesh = Instantiate(SKMeshRenderer[j].sharedMesh) as Mesh;
				}
				SKMeshRenderer[j].sharedMesh = copyMesh;
				bbds[i].SetBillboardMesh(j, SKMeshRenderer[j]);
			}
		}
	}

	void Update() {
		for(int i = 0; i < ControlBones.Length; i++) {
			if(DelayTime[i] > 0.0f) {

				// The start fires on the frame the countdown crosses zero and never again, since
				// the value then stays at or below zero; e.g. 0.05 with 0.033 s frames gives
				// 0.017, then -0.016, starting on frame two.
				if((DelayTime[i] -= Time.deltaTime) <= 0.0f) {
					StartAnimCore(i, fade) ;
				}
			}
		}

		UpdateBillboard();
	}

	void StartAnim(string AnimUvName) {
		// "Walk+Body" gives AnimName "Walk" and partsName "Body"; without "+" both take the whole
		// string.
		if(AnimUvName.IndexOf("+") != -1) {
			string[] str = AnimUvName.Split(new char[] {"+"[0]});
			AnimName = str[0];
			partsName = str[1];
		} else {
			AnimName = AnimUvName;
			partsName = AnimUvName;
		}

		if(RandomDelay) {
			for(int i = 0; i < ControlBones.Length; i++) {
				// Each bone waits a different random time before Update starts it.
				DelayTime[i] = Random.Range(0.01f, DelayMax);
			}
		} else {
			for(int i = 0; i < ControlBones.Length; i++) {
				DelayTime[i] = 0.0f;
				StartAnimCore(i, fade);
			}
		}
	}

	void StartAnimFade(string subAnimName) {
		// Set before StartAnim so both immediate and delayed starts cross-fade.
		fade = true;
		StartAnim(subAnimName);
	}

	void StopAnim() {
		for(int i = 0; i < ControlBones.Length; i++) {
			ControlBones[i].animation.Stop();
			// Clearing the delay keeps Update from restarting a bone that was just stopped.
			DelayTime[i] = 0.0f;
		}
	}

	void SetRandomDelay(bool Random) {
		RandomDelay = Random;
	}

	/// <summary>
	/// Bones without a billboard child have no pattern controller and skip the pattern change.
	/// </summary>
	void StartAnimCore(int i, bool fade) {
		if(fade) {
			ControlBones[i].animation.CrossFade(AnimName);
		} else {
			ControlBones[i].animation.Play(AnimName);
		}
		
		// Only the first renderer whose name contains partsName selects the pattern; if none
		// matches, the current pattern stays.
		for(int j = 0; j < SKMeshRenderer.Length; j++) {
			if(SKMeshRenderer[j].name.IndexOf(partsName) != -1) {
				AnimationControlBill bill = ControlBones[i].GetComponent<AnimationControlBill>();
				if(bill != null) {
					bill.ChangeBillboardPattern(j);
				}
				break;
			}
		}
	}
	
	private void UpdateBillboard()	{
		if(bbproc.Count == 0) {
			return;
		}
		
		if(!MainCameraTransform) {
			return;
		}
		
		Quaternion bRotation = Quaternion.LookRotation(MainCameraTransform.position - transform.position);
		float bAngle = bRotation.eulerAngles.y;
		float dirAngle = this.transform.rotation.eulerAngles.y;
		
		// Wraps the yaw difference into 0-360; e.g. object yaw 30 and camera-direction yaw 90 give
		// -60, then 300.
		dirAngle -= bAngle;
		while(dirAngle < 0) {
			dirAngle += 360.0f;
		}
		
		for(int j = 0; j < bbproc.Count; j++) {
			bbproc[j].rotation = bRotation;
		}

		//切り替え
		usemr1 = !usemr1;

		// This loop covers only index 0, so the first controller's frame alone drives renderer 0's
		// UVs.
		for(int j = 0; j < 1; j++) {
			AnimationControlBill agbus = bbds[j];
			Mesh nm = usemr1 ? newMesh : oldMesh;
			if(nm == null) {
				continue;
			}
			SKMeshRenderer[0].sharedMesh = nm;

			int patternNum = agbus.GetPatternNum();
			Vector2[] uvs = nm.uv;
			// For j = 0 this is vertex 0, so the quad is read from the first four UVs.
			int uvOffset = j * 4;

			int addPattern = 0;
			bool isUD = false;
			// 0-60 and 300-360 start at cell 11, 60-120 and 240-300 at cell 6, 120-240 at cell 1;
			// up to 180 uses the mirrored corners.
			if(dirAngle <= 60) {
				addPattern = 11;
				isUD = true;
			} else if(dirAngle <= 120) {
				addPattern = 6;
				isUD = true;
			} else if(dirAngle <= 180) {
				addPattern = 1;
				isUD = true;
			} else if(dirAngle <= 240) {
				addPattern = 1;
			} else if(dirAngle <= 300) {
				addPattern = 6;
			} else {
				addPattern = 11;
			}
			addPattern += patternNum - 1;

			// The cell is counted left to right from the top row; y is flipped because UV v grows
			// upward. E.g. dirAngle 200 with pattern 2 gives cell 2, so x offset 0.5 and y offset
			// 0.75.
			int addx = addPattern % 4;
			int addy = 3 - addPattern / 4;

			for(int i = 0; i < 4; i++) {
				float ix;
				float iy;
				if(isUD) {
					ix = uduUV[i, 0];
					iy = uduUV[i, 1];
				} else {
					ix = ukuUV[i, 0];
					iy = ukuUV[i, 1];
				}
				uvs[uvOffset + i].x = ix + 0.25f * addx;
				uvs[uvOffset + i].y = iy + 0.25f * addy;
			}

			// Mesh.uv returns a copy, so the edited array must be assigned back to take effect.
			nm.uv = uvs;
		}
	}

	private void TagEvent(string Tag) {
		if(swBattle) {
			swBattle.TagEvent(gameObject, Tag);
		}
	}

}
