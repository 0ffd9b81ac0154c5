// Stand-in for NGUI's UIProgressBar (the NGUI plug-in): a control holding a value from 0 to 1; setting it changes
// the foreground widget's fill and executes onChange. The prefabs are not here: a bar of a blank prefab
// (StandIn.IsFromBlankPrefab) with no foreground or background widget is given a blank sprite child for it when asked.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected UIWidget mBG;

	public UIWidget progressBar;
	public UIWidget barBlur;

	public UIWidget backgroundWidget
	{
		get { return Blank(ref mBG, "Background"); }
		set { mBG = value; }
	}

	public UIWidget foreground { get { return Blank(ref mFG, "Foreground"); } }
	public UIWidget background { get { return Blank(ref mBG, "Background"); } }

	private UIWidget Blank(ref UIWidget widget, string name)
	{
		if (widget == null && StandIn.IsFromBlankPrefab(gameObject))
		{
			GameObject child = new GameObject(name);
			child.transform.parent = transform;
			widget = child.AddComponent<UISprite>();
		}
		return widget;
	}
	[SerializeField] protected float mValue = 1f;

	public int numberOfSteps = 0;

	public UIWidget foregroundWidget
	{
		get { return Blank(ref mFG, "Foreground"); }
		set { mFG = value; }
	}

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			ForceUpdate();
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	public virtual void ForceUpdate()
	{
		UISprite sprite = mFG as UISprite;
		if (sprite != null) sprite.fillAmount = value;
	}
}
