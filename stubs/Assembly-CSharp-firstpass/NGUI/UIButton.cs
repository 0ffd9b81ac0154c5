// Stand-in for NGUI's UIButton (the NGUI plug-in): a button whose onClick list is executed when it gets OnClick
// (from UICamera or a test's SendMessage) while enabled, then its onBack list; isEnabled turns it on and off.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Executed after onClick when this (back) button is clicked.
	public List<EventDelegate> onBack = new List<EventDelegate>();

	public string normalSprite;

	private bool mIsEnabled = true;

	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null && !col.enabled) return false;
			return mIsEnabled;
		}
		set
		{
			if (isEnabled == value) return;
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public bool isEnable
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	// The sprite the button shows.
	public string buttonName
	{
		get { return normalSprite; }
		set
		{
			normalSprite = value;
			UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	// Gives the target the colour of the button's state (normal or disabled).
	public void UpdateColor(bool instant)
	{
		SetState(isEnabled ? State.Normal : State.Disabled, instant);
	}

	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
			EventDelegate.Execute(onBack);
		}
		finally
		{
			current = before;
		}
	}
}
