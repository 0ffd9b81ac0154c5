/*
 * A ring-scrolling picker of consecutive integers from minValue to maxValue, using the current
 * year when maxValue is negative. Clicking an item unmarks the previous one, marks the new one by
 * enabling a child sprite, stores its index and raises onSelect with its value. A press shrinks
 * the hit item and releasing restores it. Setting needsReset clears the selection and defers
 * rebuilding the list to the next OnEnable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using evrovel.unity;

public class GUI_TownB_SelectDate : MonoBehaviour
{
	[SerializeField]
	private UIDragScrollView dragScrollView;

	[SerializeField]
	private kgRingScrollView scrollView;

	[SerializeField]
	private int minValue;

	[SerializeField]
	private int maxValue;

	[SerializeField]
	private int initialValue;

	private int[] values;

	private bool resetRequested;

	private Action<int> onSelectHandler = delegate(int value)
	{
	};

	private int selectedIndexValue;

	public event Action<int> onSelect
	{
		add
		{
			this.onSelectHandler = (Action<int>)Delegate.Combine(this.onSelectHandler, value);
		}
		remove
		{
			this.onSelectHandler = (Action<int>)Delegate.Remove(this.onSelectHandler, value);
		}
	}

	public int selectedIndex
	{
		get
		{
			return this.selectedIndexValue;
		}
		private set
		{
			this.selectedIndexValue = value;
		}
	}

	/// <summary>
	/// Returns -1 before the list is built or when nothing is selected, for example right after
	/// needsReset is set to true.
	/// </summary>
	public int selectedValue
	{
		get
		{
			if (this.values == null)
			{
				return -1;
			}
			if (this.selectedIndex < 0 || this.values.Length <= this.selectedIndex)
			{
				return -1;
			}
			return this.values[this.selectedIndex];
		}
	}

	public int depth
	{
		get
		{
			return this.scrollView.GetComponent<UIPanel>().depth;
		}
		set
		{
			this.scrollView.GetComponent<UIPanel>().depth = value;
		}
	}

	public bool needsReset
	{
		get
		{
			return this.resetRequested;
		}
		// Setting true clears the selection at once, but the values and widgets are rebuilt only
		// on the next OnEnable.
		set
		{
			this.resetRequested = value;
			if (value)
			{
				this.selectedIndex = -1;
			}
		}
	}

	public void show(bool isShow = true)
	{
		this.gameObject.SetActive(isShow);
	}

	public void hide()
	{
		this.show(false);
	}

	/// <summary>
	/// On first activation Unity calls OnEnable before Start, and the flag starts false, so the
	/// first build happens in Start.
	/// </summary>
	private void OnEnable()
	{
		if (this.needsReset)
		{
			this.needsReset = false;
			this.reset();
		}
	}

	private void Start()
	{
		this.selectedIndex = -1;
		this.reset();
		this.observeEvt();
	}

	private void observeEvt()
	{
		// This variable is captured by both press handlers, so a release restores exactly the item
		// that the press shrank.
		UnityEngine.Transform pressed = null;
		this.scrollView.updateWidgetsEvt += new Action<int, UIWidget[]>(this.updateWidgets);
		UIEventListener uIEventListener = UIEventListener.Get(base.gameObject);
		uIEventListener.onPress += delegate(GameObject go, bool isPressed)
		{
			if (isPressed)
			{
				pressed = this.scrollView.getComponentOnLastHit<UnityEngine.Transform>();
				if (pressed != null)
				{
					pressed.localScale = new UnityEngine.Vector3(0.90f, 0.90f, 0.90f);
					return;
				}
			}
			else if (pressed != null)
			{
				pressed.localScale = UnityEngine.Vector3.one;
				pressed = null;
			}
		};
		uIEventListener.onClick += delegate(GameObject go)
		{
			int index;
			UIWidget widgetOnLastHit = this.scrollView.getWidgetOnLastHit(out index);
			if (widgetOnLastHit == null)
			{
				return;
			}
			UIWidget widgetByItemIndex = this.scrollView.getWidgetByItemIndex(this.selectedIndex);
			if (widgetByItemIndex != null)
			{
				this.doCheck(widgetByItemIndex, false);
			}
			this.doCheck(widgetOnLastHit, true);
			this.selectedIndex = index;
			// index comes from the ring view's hit, and values is indexed by it directly.
			this.onSelectHandler(this.values[index]);
		};
	}

	private void reset()
	{
		// Once replaced by the current year, the value stays, so later resets keep that upper
		// bound.
		if (this.maxValue < 0)
		{
			this.maxValue = DateTime.Now.Year;
		}
		// The range includes both ends. For example, minValue 1950 and maxValue 1955 give a count
		// of 6 and the values 1950 to 1955.
		IEnumerable<int> range = Enumerable.Range(this.minValue, this.maxValue - this.minValue + 1);
		this.values = range.Select((int value) => value).ToArray();
		this.scrollView.ItemCount = this.values.Length;
		// An initialValue of 0 or below, or one outside the range, leaves the scroll position
		// unchanged.
		if (this.initialValue > 0)
		{
			int num = Array.IndexOf<int>(this.values, this.initialValue);
			if (num >= 0)
			{
				this.scrollView.updatePosition(num);
			}
		}
		int start;
		UIWidget[] availableWidget;
		// The visible widgets are filled at once instead of waiting for the scroll view's update
		// event.
		this.scrollView.getAvailableWidget(out start, out availableWidget);
		this.updateWidgets(start, availableWidget);
	}

	/// <summary>
	/// The start argument is the item index of the first widget. Widget i shows values[start + i]
	/// and is marked only when that index equals selectedIndex.
	/// </summary>
	private void updateWidgets(int start, UIWidget[] widgets)
	{
		if (start < 0 || this.values.Length <= start)
		{
			return;
		}
		for (int i = 0; i < widgets.Length; i++)
		{
			UIWidget uIWidget = widgets[i];
			UILabel component = uIWidget.GetComponent<UILabel>();
			component.text = this.values[start + i].ToString();
			this.doCheck(uIWidget, start + i == this.selectedIndex);
		}
	}

	private void doCheck(UIWidget widget, bool isCheck)
	{
		if (widget == null)
		{
			return;
		}
		widget.transform.findComponentInChildren<UISprite>(false).gameObject.SetActive(isCheck);
	}
}
