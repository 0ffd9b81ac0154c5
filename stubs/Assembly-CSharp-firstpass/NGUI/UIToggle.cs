// Stand-in for NGUI's UIToggle (the NGUI plug-in): an on/off control; setting value turns the other members of
// its group off and executes onChange (with UIToggle.current set). A click flips it; in a group, a click on the
// one that is on leaves it on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public int activeIndex = 0;
	public int eventReceiverKey = 0;
	public bool startsActive = false;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private bool mIsActive = true;
	private bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (!mStarted)
		{
			mStarted = true;
			mIsActive = startsActive;
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle t in list.ToArray())
			{
				if (t != this && t.group == group) t.Set(false);
			}
		}
		mIsActive = state;
		if (current == null)
		{
			UIToggle tog = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = tog; }
		}
	}
}
