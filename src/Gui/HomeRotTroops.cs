/*
 * Arranges troop images on an ellipse, one slot per troop, and lets the player spin it by dragging
 * horizontally. Update turns pointer input into either a drag, which rotates troopsAngle and
 * re-lays out the images each frame, or a long tap, which opens the tapped troop's status after
 * 0.3 seconds. Releasing snaps the angle to a slot with a tween. The slot facing the front becomes
 * the centre troop, whose data goes to the home UI and whose index is saved. Touches that start
 * over GUI colliders are ignored.
 */
using UnityEngine;
using System.Collections;
using Gui;
using Gui.home;
using Share;
using System.Collections.Generic;

namespace Gui
{
	public class HomeRotTroops : MonoBehaviour
	{
		public const int TROOP_NUM = 5;

		[SerializeField]
		private HomeTroopsImage[] troopsImg = null;

		[SerializeField]
		private int embededTroopsNum = TROOP_NUM;

		[SerializeField]
		private int[] embededTroopsIds = new int[] {4002, 3024, 3029, 3025, 3041};

		[Range(0.01f, 2f)]
		[SerializeField]
		private float sensitivity = 1;

		[Range(0f, 200f)]
		[SerializeField]
		private float stopValue = 100;
			
		[SerializeField]
		private Vector2 viewSize = new Vector2(512, 300);

		[SerializeField]
		private Transform trLookAt;

		[SerializeField]
		private float troopsAngle;

		[SerializeField]
		private float dragAngle = 20;

		public HomeTroopsImage[] images
		{
			get {
				return troopsImg;
			}
		}

		public int activeTroopsIndex {
			get {
				return centerTroopsIndex;
			}
			set {
				centerTroopsIndex = value;
				// Uses integer arithmetic on TROOP_NUM, not troopsImg.Length: index 2 gives 720 /
				// 5 = 144 degrees.
				troopsAngle = value * 360 / TROOP_NUM;
				rotTroop();
				Share.TroopsData trData = troopsImg[centerTroopsIndex].troops;
				SingletonBase<Home>.Instance.homeMainUI.baTroopsInfo.setData(trData);

				for (int i = 0; i < troopsImg.Length; ++i) {
					troopsImg[i].showEffect(i == centerTroopsIndex);
				}
				ShareHome.SaveTroopsPosition(centerTroopsIndex);
			}
		}

		private HomeTroopsImage longTapTagged {
			get {
				return tappedImg;
			}
			set {
				// Keeps at most one image flagged pressed, clearing the previous one before
				// flagging the new one.
				if (tappedImg != null) {
					tappedImg.pressed = false;
				}
				tappedImg = value;
				if (tappedImg != null) {
					tappedImg.pressed = true;
				}
			}
		}

		private bool dragging;
		private bool dragFlag;
		private bool dragComplete = true;
		private Vector3 preMousePos;
		private Vector3 curMousePos;
		private float dragValue;

		private int centerTroopsIndex = 0;
		private int layerFront;//カメラのフロントレイヤー
		/// <summary>
		/// A sentinel outside 0..360, so the first dragged frame always re-lays out the images.
		/// </summary>
		private float prevCenter = 9999;
		private Camera cam;
		private HomeTroopsImage tappedImg;
		private IEnumerator longTapHandr;

		public bool isTouchGui()
		{
			// Before Root has finished initialising, every touch counts as GUI, so no drag or tap
			// can start.
			if (!Root.Instance.isInitFinish) {
				return true;
			}
			Camera uiCam = Root.Instance.cameraForUi.GetComponent<Camera>();
			Ray ray = uiCam.ScreenPointToRay(Input.mousePosition);
			return Physics.Raycast(ray, 100, layerFront);
		}

		public void updateCenterTroops(bool isClick = false)
		{
			int curDiv = divToIndex();
			for (int i = 0; i < troopsImg.Length; ++i) {
				troopsImg[i].showEffect(i == centerTroopsIndex);
			}
			// Effects are refreshed on every call, but data is resent only when the slot changed
			// or on a click, and only drag-driven changes report HomeTroopsChange.
			if (centerTroopsIndex == curDiv && !isClick) {
				return;
			}
			if (!isClick) {
				ShareAction.instance.GameAction(Share.ACTION.OTHER, "HomeTroopsChange");
			}
			centerTroopsIndex = curDiv;
			Share.TroopsData trData = troopsImg[centerTroopsIndex].troops;
			SingletonBase<Home>.Instance.homeMainUI.baTroopsInfo.setData(trData);
		}

		#region MonoBehaviour method

		private void Awake()
		{
			cam = trLookAt.GetComponent<Camera>();
			troopsAngle = 0;
			layerFront = 1 << LayerMask.NameToLayer("GUI");
		}

		private void Update()
		{
			if (1 < Input.touchCount) {
				return;
			}
			// Once a drag is underway it continues even when the pointer passes over GUI.
			if (!dragging && isTouchGui()) {
				return;
			}
			if (Input.GetMouseButtonDown(0)) {
				iTween.Stop(this.gameObject);
				dragComplete = true;
				preMousePos = curMousePos = Input.mousePosition;
				dragFlag = true;
			}
			else if (Input.GetMouseButtonUp(0)) {
				// Any release clears drag and long-tap state, then snaps from the current angle
				// even if no drag happened.
				resetState();
				endDrag();
			}

			checkTouchState();

			updateAngle();
		}

		#endregion

		#region private method

		private void resetState()
		{
			dragging = false;
			dragFlag = false;
			prevCenter = 9999;
			longTapTagged = null;
			if (longTapHandr != null) {
				StopCoroutine(longTapHandr);
				longTapHandr = null;
			}
		}

		private void checkTouchState()
		{
			if (dragFlag && !dragging) {
				// Despite its name, dragAngle is compared with horizontal pixel movement since the
				// press: 20 or more starts a drag and cancels any pending long tap.
				if (dragAngle <= Mathf.Abs(Input.mousePosition.x - preMousePos.x)) {
					FrameRate.Set(FPS.MAXIMUM);
					dragging = true;
					longTapTagged = null;
					if (longTapHandr != null) {
						StopCoroutine(longTapHandr);
						longTapHandr = null;
					}
				}
				else if (dragComplete && longTapTagged == null) {
					// A long tap is armed only when no snap tween is running and nothing is tagged
					// yet; the raycast uses trLookAt's camera to find a troop image.
					Ray ray = cam.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit)) {
						Collider c = hit.collider;
						longTapTagged = c.gameObject.GetComponent<HomeTroopsImage>();
						if (longTapTagged == null || !c.enabled) {
							return;
						}
						longTapHandr = longTappedImg();
						StartCoroutine(longTapHandr);
					}
				}
			}
		}

		private IEnumerator longTappedImg()
		{
			yield return new WaitForSeconds(0.3f);
			// If the pointer is over GUI once the wait ends, the tap is cancelled.
			if (isTouchGui()) {
				resetState();
				yield break;
			}
			GUI_TownB_MainContentController content = SingletonBase<GUI_TownB_MainContentController> .Instance;
			if (content != null && longTapTagged != null) {
				ShareAction.instance.GameAction(Share.ACTION.LONG_PRESS, null);
				// The leader effect is offense only when the front slot is index 0.
				GUI_TownB_TroopsStatus.LeaderEffect effect = (activeTroopsIndex == 0) ? GUI_TownB_TroopsStatus.LeaderEffect.offense : GUI_TownB_TroopsStatus.LeaderEffect.none;
				content.getContents<GUI_TownB_TroopsStatus>().Show(longTapTagged.troops, true, effect);
			}
			resetState();
			yield break;
		}

		private void updateAngle()
		{
			if (dragging) {
				opAngle();
				if (prevCenter != troopsAngle) {
					rotTroop();
					updateCenterTroops();
					prevCenter = troopsAngle;
				}
			}
		}

		private void opAngle()
		{
			// Moving the pointer left gives a positive delta and raises the angle; dragValue keeps
			// only the last frame's delta, which endDrag reads as release speed.
			dragValue = (curMousePos - Input.mousePosition).x;
			troopsAngle += dragValue * sensitivity;
			curMousePos = Input.mousePosition;
		}

		private void rotTroop()
		{
			// Wraps the angle by a single 360-degree step in either direction.
			if (troopsAngle < 0) {
				troopsAngle += 360;
			}
			else if (360 < troopsAngle) {
				troopsAngle -= 360;
			}

			int len = troopsImg.Length;
			for (int i = 0; i < len; ++i) {

				// Image i sits at 360/len·i degrees minus the rotation, so the image whose angle
				// equals troopsAngle lands at (0, 0, -viewSize.y); for example, at angle 0 that is
				// image 0.
				float div = (360.0f / len) * i;
				float rad = (div - troopsAngle) * Mathf.Deg2Rad;

				Transform tr = troopsImg[i].transform;
				float posX = viewSize.x * Mathf.Sin(rad);
				float posZ = viewSize.y * Mathf.Cos(-rad);
				tr.localPosition = new Vector3(posX, 0, -posZ);
			}
		}

		private void endDrag()
		{
			float start = troopsAngle;

			int imgCount = troopsImg.Length;
			int currentDIv = angleToDiv();
			// A fast final move of at least stopValue in one frame pushes one half-slot further in
			// the move's direction.
			if (stopValue <= Mathf.Abs(dragValue)) {
				currentDIv += (int)Mathf.Sign(dragValue);
			}
			// Integer halving rounds half-slots to slots: with five images and angle 100, div is
			// floor(100/36) = 2 and end is 1 × 72 = 72, while angle 110 gives div 3 and end 144.
			float end = (currentDIv + 1) / 2 *  (360.0f / imgCount);

			dragValue = 0;
			// Stays false until the tween completes, which blocks new long taps in the meantime.
			dragComplete = false;
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", start,
				"to", end,
				"time", 0.5f,
				"onupdate", "endDragTween",
				"oncomplete", "endDragTweenComplete",
				"easetype", iTween.EaseType.easeOutQuad));
		}

		private void endDragTween(float value)
		{
			troopsAngle = value;
			rotTroop();
			updateCenterTroops();
		}

		private void endDragTweenComplete()
		{
			dragComplete = true;
			ShareHome.SaveTroopsPosition(centerTroopsIndex);
			// Restores the frame rate that was raised to maximum when the drag began.
			FrameRate.Set(FPS.BASIC);
		}

		#endregion

		public int angleToDiv()
		{
			// Splits the circle into twice as many half-slots as there are images, 36 degrees each
			// with five images.
			return Mathf.FloorToInt(troopsAngle / (360.0f / (troopsImg.Length * 2)));
		}

		public int divToIndex()
		{
			int div = angleToDiv();
			// Maps pairs of half-slots to slots, wrapping at the end: angle 350 gives div 9, and
			// (10 / 2) % 5 = 0.
			return ((div + 1) / 2) % troopsImg.Length;
		}
	}
}
