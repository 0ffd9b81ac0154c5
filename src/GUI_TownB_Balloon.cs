/*
 * Pops a town balloon in by scaling it from zero to full size whenever it is enabled, and forwards
 * clicks from the serialized trigger to the public callback. Setting position places it at the
 * main camera's screen point for a world position, scaled by the UI root's pixel size adjustment.
 * Hide only deactivates it, so the next enable replays the pop-in.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUI_TownB_Balloon : MonoBehaviour
{
	[SerializeField]
	private UIEventTrigger _clickEventTrigger;

	public Action onClick;

	private Hashtable _scaleAnimation;

	private Transform _cachedTransform;

	public Transform cachedRectTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = base.transform;
			}
			return _cachedTransform;
		}
	}

	private void Awake()
	{
		// Built once here and reused by every enable.
		_scaleAnimation = iTween.Hash("scale", Vector3.one, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic);
		if (_clickEventTrigger != null)
		{
			EventDelegate.Set(_clickEventTrigger.onClick, OnClickEventTrigger);
		}
	}

	private void OnClickEventTrigger()
	{
		if (onClick != null)
		{
			onClick();
		}
	}

	private void OnEnable()
	{
		// Scale is reset first so each pop-in starts from zero, not from whatever scale it was
		// left at.
		cachedRectTransform.localScale = Vector3.zero;
		iTween.ScaleTo(base.gameObject, _scaleAnimation);
	}

	protected virtual void OnDisable()
	{
	}

	public Vector3 position
	{
		set
		{
			cachedRectTransform.localPosition = GetPixelSizeAdjustmentScreenPosition(value);
		}
	}

	private Vector3 GetPixelSizeAdjustmentScreenPosition(Vector3 worldPosition)
	{
		Vector3 result = Camera.main.WorldToScreenPoint(worldPosition);
		float pixelSizeAdjustment = SingletonMonoBehaviour<GUI_TownB_Properties>.instance.GetUIRoot().pixelSizeAdjustment;
		result.x *= pixelSizeAdjustment;
		result.y *= pixelSizeAdjustment;
		// WorldToScreenPoint puts the distance from the camera in z, so it is cleared rather than
		// carried into the local position.
		result.z = 0f;
		return result;
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
