using System;
using System.Collections;
using UnityEngine;
using Gui;

/// <summary>
/// Year and month picker; it only reports a selection once both columns hold a value.
/// </summary>
public class GUI_TownB_SelectBirthday : MonoBehaviour
{
	[Serializable]
	private class InputSelect
	{
		public UILabel _label;

		public UIButton _btInput;

		public GUI_TownB_SelectDate _dateSelection;
	}

	[SerializeField]
	private UISprite selectionOverlay;

	[SerializeField]
	private InputSelect yearInput;

	[SerializeField]
	private InputSelect monthInput;

	[SerializeField]
	private UIButton cancelButton;

	[SerializeField]
	private UIButton registButton;

	private BackNotifier backNotifier;

	private Action onCancel = delegate()
	{
	};

	private Action<int, int> onSelect = delegate(int year, int month)
	{
	};

	public event Action onCancelEvt
	{
		add
		{
			this.onCancel = (Action)Delegate.Combine(this.onCancel, value);
		}
		remove
		{
			this.onCancel = (Action)Delegate.Remove(this.onCancel, value);
		}
	}

	public event Action<int, int> onSelectEvt
	{
		add
		{
			this.onSelect = (Action<int, int>)Delegate.Combine(this.onSelect, value);
		}
		remove
		{
			this.onSelect = (Action<int, int>)Delegate.Remove(this.onSelect, value);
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

	public void reset()
	{
		this.yearInput._label.text = string.Empty;
		this.yearInput._dateSelection.needsReset = true;
		this.monthInput._label.text = string.Empty;
		this.monthInput._dateSelection.needsReset = true;
	}

	private void Awake()
	{
		int shopDepth = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Shop>().sortingOrder;
		// Picker panels sit three above the shop depth so they draw over it.
		this.yearInput._dateSelection.depth = shopDepth + 3;
		this.monthInput._dateSelection.depth = shopDepth + 3;
		this.observeEvt();
	}

	/// <summary>
	/// A new notifier per enable; OnDisable pops one entry, keeping the back stack balanced.
	/// </summary>
	private void OnEnable()
	{
		this.backNotifier = new BackNotifier(delegate
		{
			ShareAction.Instance.GameAction(Share.ACTION.CANCEL, null);
			this.onCancel();
		}, false, 0.5f);
		BackObserver.config.Push(this.backNotifier);
	}

	private void OnDisable()
	{
		BackObserver.config.Pop();
	}

	private void observeEvt()
	{
		this.observeSelection(this.yearInput);
		this.observeSelection(this.monthInput);
		UIEventListener.Get(this.cancelButton.gameObject).onClick += delegate(GameObject go)
		{
			this.onCancel();
		};
		UIEventListener.Get(this.registButton.gameObject).onClick += delegate(GameObject go)
		{
			int year = this.yearInput._dateSelection.selectedValue;
			int month = this.monthInput._dateSelection.selectedValue;
			// selectedValue is -1 when nothing is picked, so either column left empty shows the
			// alert.
			if (year < 0 || month < 0)
			{
				GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				alert.show("誕生年月が入力されていません", "誕生年月を正しく入力して\n「登録する」をタップしてください。", null);
				return;
			}
			this.onSelect(year, month);
		};
	}

	/// <summary>
	/// Each column pushes its own back notifier on open; hideDateSelection pops it, so every close
	/// path has to go through that method.
	/// </summary>
	private void observeSelection(InputSelect input)
	{
		ShareAction action = ShareAction.Instance;
		BackNotifier notifier = null;
		UIEventListener.Get(input._btInput.gameObject).onClick += delegate(GameObject go)
		{
			this.selectionOverlay.gameObject.SetActive(true);
			input._dateSelection.show(true);
			notifier = new BackNotifier(delegate
			{
				action.GameAction(Share.ACTION.CLOSE, null);
				this.hideDateSelection(input);
			}, false, 0.5f);
			BackObserver.config.Push(notifier);
		};
		input._dateSelection.onSelect += delegate(int value)
		{
			int selected = value;
			action.GameAction(Share.ACTION.SELECT, null);
			// The 0.1 second wait lets the check mark show before the column closes.
			base.StartCoroutine(this.delayHide(0.1f, delegate
			{
				input._label.text = selected.ToString();
				this.hideDateSelection(input);
			}));
		};
		// The overlay is shared, so both columns add a handler to it; a tap runs both, each
		// closing its own column.
		UIEventListener.Get(this.selectionOverlay.gameObject).onClick += delegate(GameObject go)
		{
			action.GameAction(Share.ACTION.CLOSE, null);
			this.hideDateSelection(input);
		};
	}

	private void hideDateSelection(InputSelect input)
	{
		input._dateSelection.hide();
		this.selectionOverlay.gameObject.SetActive(false);
		BackObserver.config.Pop();
	}

	private IEnumerator delayHide(float delay, Action callback)
	{
		yield return new WaitForSeconds(delay);
		if (callback != null)
		{
			callback();
		}
	}
}
