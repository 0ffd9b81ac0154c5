// Stand-in for NGUI's UIInput (the NGUI plug-in): a text field holding its value; OnSubmit executes onSubmit and
// setting the value executes onChange, with UIInput.current set to the field.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : UIWidgetContainer
{
	public static UIInput current;

	public UILabel label;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (mValue == v) return;
			mValue = v;
			if (label != null) label.text = v;
			ExecuteOnChange();
		}
	}

	public bool isSelected = false;

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	// Sent by the input camera (or a test) when the person submits the field.
	void OnSubmit()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}

	protected void ExecuteOnChange()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}
}
