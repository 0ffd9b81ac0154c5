/*
 * Helpers for destroying GameObjects, writing colors as NGUI color tags, and projecting an NGUI
 * widget's bounds to screen space. The GameObject and Component overloads of DestroyAllChildren
 * reduce their argument to its Transform. The Transform overloads then walk the children and hand
 * each one to Destroy, which chooses deferred or immediate destruction. UILabelColorText builds
 * its tag from three ToHexStr calls. GetScreenRect needs the widget to belong to a panel and
 * UICamera.mainCamera to be set.
 */
using System;
using Vector3 = UnityEngine.Vector3;
using Object = UnityEngine.Object;
using Application = UnityEngine.Application;
using GameObject = UnityEngine.GameObject;
using Transform = UnityEngine.Transform;
using Component = UnityEngine.Component;
using Color32 = UnityEngine.Color32;
using Rect = UnityEngine.Rect;


namespace evrovel.unity
{
    //------------------------------------------------------------------------------------------------------------------------
	// Utils
	//------------------------------------------------------------------------------------------------------------------------
	public class Utils
	{
		//------------------------------------------------------------------------------------------------------------------------
		// Constructor
		//------------------------------------------------------------------------------------------------------------------------
		public Utils()
		{
		}

		//------------------------------------------------------------------------------------------------------------------------
		// Static Fuctions
		//------------------------------------------------------------------------------------------------------------------------
		public static void DestroyAllChildren(Transform parentTransform)
        {
			// A null parent is ignored rather than raising an error.
			if (parentTransform == null) {
				return;
			}
            var childrenCount = parentTransform.childCount;
			// Walking from the last index down keeps the remaining indices valid when
			// DestroyImmediate removes a child from the hierarchy at once.
			for (int i = childrenCount - 1; i >= 0; i--) {
				Destroy(parentTransform.GetChild(i).gameObject);
			}
        }

		public static void DestroyAllChildren(Transform parentTransform, bool immediate)
        {
			if (parentTransform == null) {
				return;
			}
            var childrenCount = parentTransform.childCount;
			for (int i = childrenCount - 1; i >= 0; i--) {
				Destroy(parentTransform.GetChild(i).gameObject, immediate);
			}
        }

		public static void DestroyAllChildren(GameObject parentObject)
        {
			if (parentObject == null) {
				return;
			}
			DestroyAllChildren(parentObject.transform);
        }

		public static void DestroyAllChildren(GameObject parentObject, bool immediate)
        {
			if (parentObject == null) {
				return;
			}
			DestroyAllChildren(parentObject.transform, immediate);
        }

		public static void DestroyAllChildren(Component parentComponent)
        {
			if (parentComponent == null) {
				return;
			}
			DestroyAllChildren(parentComponent.transform);
        }

		public static void DestroyAllChildren(Component parentComponent, bool immediate)
        {
			if (parentComponent == null) {
				return;
			}
			DestroyAllChildren(parentComponent.transform, immediate);
        }

		public static void Destroy(Object obj, bool immediate = false)
		{
			if (obj == null) {
				return;
			}
			// Object.Destroy is deferred and only allowed in play mode, so edit-mode calls, and
			// calls that ask for immediate, go through DestroyImmediate.
			if (Application.isPlaying && !immediate) {
				// Playmode && immediateOFF
				Object.Destroy(obj);
			} else {
				Object.DestroyImmediate(obj);
			}
		}
		
		public static string UILabelColorText(Color32 color)
		{
			// For example, Color32(255, 128, 0, 255) gives "[ff8000]"; alpha is not written.
			return "[" + ToHexStr(color.r, 2) + ToHexStr(color.g, 2) + ToHexStr(color.b, 2) + "]";
		}

		/// <summary>
		/// Convert.ToString(value, 16) gives lowercase hex without leading zeros, so 10 becomes "a"
		/// and is padded to "0a". A result longer than paddingLength is kept whole.
		/// </summary>
		public static string ToHexStr(byte value, int paddingLength)
		{
			if (value == 0) {
				return new string('0', paddingLength);
			}
			string hex = Convert.ToString(value, 16);
			if (hex.Length < paddingLength) {
				hex = new string('0', paddingLength - hex.Length) + hex;
			}
			return hex;
		}
		
		public static Rect GetScreenRect(UIWidget widget)
		{
			var parentTrans = widget.panel.transform; // Parent panel.
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(parentTrans, widget.transform); // Bounds

			Vector3 center = bounds.center;
			// extents is half the size, so center ± extents gives the edges.
			Vector3 size = bounds.extents;

			float left = center.x - size.x;
			float top = center.y + size.y;
			float right = center.x + size.x;
			float bottom = center.y - size.y;

			// Bounds are relative to the panel, so the panel transform maps the corners to world
			// space, scale included, before they are projected.
			Vector3 upperLeft = UICamera.mainCamera.WorldToScreenPoint(parentTrans.TransformPoint(new Vector3(left, top, 0)));
			Vector3 lowerRight = UICamera.mainCamera.WorldToScreenPoint(parentTrans.TransformPoint(new Vector3(right, bottom, 0)));

			// Unity screen y grows upward, so the height is upper-left y minus lower-right y and
			// stays positive; the rect's x and y are the upper-left corner.
			return new Rect(upperLeft.x, upperLeft.y, lowerRight.x - upperLeft.x, upperLeft.y - lowerRight.y);
		}
	}
}
