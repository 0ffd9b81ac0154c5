/*
 * Fades the screen with a plane on a dedicated camera. iTween's ValueTo tweens alpha linearly and
 * calls the update and complete methods by name. Those methods must therefore stay public and keep
 * their names. Each fade direction holds only one pending callback, so a new call replaces the old
 * one.
 */
using System;
using System.Collections;
using UnityEngine;

public class GachaFade : MonoBehaviour
{
	private void Awake()
	{
		// Renderer.material returns this renderer's own material instance, so the fade color
		// changes don't touch the shared asset.
		this.fadeMaterial = this.fadePlane.material;
	}

	public void FadeOut(float _time, Action _action = null)
	{
		this.FadeOut(_time, Color.black, _action);
	}

	public void FadeOut(float _time, Color _color, Action _action = null)
	{
		this.fadeOutAction = _action;
		// Alpha starts at 0 before the camera is shown, so the fade doesn't flash. The RGB color
		// is kept for later fades.
		_color.a = 0f;
		this.fadeMaterial.SetColor("_Color", _color);
		this.fadeCamera.gameObject.SetActive(true);
		Hashtable args = iTween.Hash(new object[]
		{
			"from",
			0f,
			"to",
			1f,
			"time",
			_time,
			"easetype",
			iTween.EaseType.linear,
			"onupdate",
			"FadeOutUpdate",
			"oncomplete",
			"FadeOutComplete"
		});
		iTween.ValueTo(base.gameObject, args);
	}

	public void FadeOutUpdate(float _alpha)
	{
		Color color = this.fadeMaterial.GetColor("_Color");
		color.a = _alpha;
		this.fadeMaterial.SetColor("_Color", color);
	}

	public void FadeOutComplete()
	{
		if (this.fadeOutAction != null)
		{
			this.fadeOutAction();
		}
	}

	public void FadeIn(float _time, Action _action = null)
	{
		// Only alpha is changed, so the color stays as the last FadeOut set it.
		this.fadeInAction = _action;
		this.fadeCamera.gameObject.SetActive(true);
		Hashtable args = iTween.Hash(new object[]
		{
			"from",
			1f,
			"to",
			0f,
			"time",
			_time,
			"easetype",
			iTween.EaseType.linear,
			"onupdate",
			"FadeInUpdate",
			"oncomplete",
			"FadeInComplete"
		});
		iTween.ValueTo(base.gameObject, args);
	}

	public void FadeInUpdate(float _alpha)
	{
		Color color = this.fadeMaterial.GetColor("_Color");
		color.a = _alpha;
		this.fadeMaterial.SetColor("_Color", color);
	}

	public void FadeInComplete()
	{
		// The camera is hidden before the callback runs.
		this.fadeCamera.gameObject.SetActive(false);
		if (this.fadeInAction != null)
		{
			this.fadeInAction();
		}
	}

	[SerializeField]
	private Camera fadeCamera;

	[SerializeField]
	private MeshRenderer fadePlane;

	private Material fadeMaterial;

	private Action fadeOutAction;

	private Action fadeInAction;
}
