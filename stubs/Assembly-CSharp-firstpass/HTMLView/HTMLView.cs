// Stand-in for the HTMLView plug-in (a native web view shown over the game). No page is loaded or shown: Open
// keeps the address and rectangle and calls the finish hook at once with an empty string (a blank page has
// finished); Close forgets them.
using System;
using UnityEngine;

public class HTMLView : MonoBehaviour
{
	public string url { get; private set; }
	public Rect rect { get; private set; }
	public bool isOpen { get; private set; }

	public void Open(string url, int x, int y, int w, int h, Action<string> finishAtHtmlHook)
	{
		this.url = url;
		rect = new Rect(x, y, w, h);
		isOpen = true;
		if (finishAtHtmlHook != null) finishAtHtmlHook(string.Empty);
	}

	public void Close()
	{
		url = null;
		isOpen = false;
	}
}
