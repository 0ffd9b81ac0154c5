/*
 * Runs the birthday registration flow. Showing the window opens a first alert, and OK or close on
 * it swaps to the year-month selector and the buy-limit info. Picking a date stores it and opens
 * the confirmation. Declining goes back to the selector, and confirming sends the stored year and
 * month to the server. On success everything is hidden and onRegistComplete receives the returned
 * items. A selector cancel or a server error raises onCancel.
 */
using System;
using UnityEngine;
using Gui;

public class GUI_TownB_RegistBirthday : MonoBehaviour
{
	[SerializeField]
	private UISprite firstAlertSprite;

	[SerializeField]
	private UIButton firstAlertOkButton;

	[SerializeField]
	private UIButton firstAlertCloseButton;

	[SerializeField]
	private UISprite extraSprite;

	[SerializeField]
	public GUI_TownB_SelectBirthday _selectBirthday;

	[SerializeField]
	public GUI_TownB_ConfirmBirthday _birthdayConfirm;

	[SerializeField]
	public UISprite _buyLimitInfo;

	/// <summary>
	/// Written by the selector's onSelect handler and read by registBirthday, so confirming always
	/// sends the most recently picked date.
	/// </summary>
	private int selectedYear;

	private int selectedMonth;

	private Action<Share.ShopItemData[]> onRegistComplete = delegate(Share.ShopItemData[] items)
	{
	};

	private Action onCancel = delegate()
	{
	};

	public event Action<Share.ShopItemData[]> onRegistCompleteEvt
	{
		add
		{
			this.onRegistComplete = (Action<Share.ShopItemData[]>)Delegate.Combine(this.onRegistComplete, value);
		}
		remove
		{
			this.onRegistComplete = (Action<Share.ShopItemData[]>)Delegate.Remove(this.onRegistComplete, value);
		}
	}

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

	private int tagValue
	{
		get;
		set;
	}

	public int tag
	{
		get
		{
			return this.tagValue;
		}
		set
		{
			this.tagValue = value;
		}
	}

	public int depth
	{
		get
		{
			return base.GetComponent<UIPanel>().depth;
		}
		set
		{
			base.GetComponent<UIPanel>().depth = value;
		}
	}

	/// <summary>
	/// Only the first alert is shown here; the selector appears once that alert is dismissed.
	/// </summary>
	public void show(bool isShow = true)
	{
		this.firstAlertSprite.gameObject.SetActive(isShow);
		this.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Resetting the selector before hiding it means the next showing starts without the previous
	/// choice.
	/// </summary>
	public void hide()
	{
		this._buyLimitInfo.gameObject.SetActive(false);
		this.firstAlertSprite.gameObject.SetActive(false);
		this._selectBirthday.reset();
		this._selectBirthday.hide();
		this._birthdayConfirm.hide();
		this.show(false);
	}

	private void Awake()
	{
		this.observeEvt();
	}

	private void observeEvt()
	{
		UIEventListener.Get(this.firstAlertOkButton.gameObject).onClick += delegate(GameObject go)
		{
			this.hideFirstAlert();
		};
		UIEventListener.Get(this.firstAlertCloseButton.gameObject).onClick += delegate(GameObject go)
		{
			this.hideFirstAlert();
		};
		this._selectBirthday.onCancelEvt += delegate
		{
			this.onCancel();
		};
		this._selectBirthday.onSelectEvt += delegate(int year, int month)
		{
			this.selectedYear = year;
			this.selectedMonth = month;
			this._selectBirthday.hide();
			this._birthdayConfirm.show(year, month);
		};
		this._birthdayConfirm.onClickedBtEvt += delegate(bool isOk)
		{
			if (!isOk)
			{
				this._birthdayConfirm.hide();
				this._selectBirthday.show(true);
				return;
			}
			this.registBirthday();
		};
	}

	private void hideFirstAlert()
	{
		this.firstAlertSprite.gameObject.SetActive(false);
		this._selectBirthday.show(true);
		this._buyLimitInfo.gameObject.SetActive(true);
	}

	private void registBirthday()
	{
		// The communicating indicator stays up until the async callback clears it, on both the
		// success and the failure path.
		SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareShop.Instance.RegistBirthAsync(this.selectedYear, this.selectedMonth, delegate(Share.ShopItemData[] items, Share.SERVER_CHARGE_CODE chargeCode, Share.SERVER_CODE serverCode)
		{
			SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			// Any charge code other than UNDEFINE or any server code other than NONE counts as a
			// failure.
			if (chargeCode != Share.SERVER_CHARGE_CODE.UNDEFINE || serverCode != Share.SERVER_CODE.NONE)
			{
				ShareAction.Instance.GameAction(Share.ACTION.TAP, null);
				GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				// On failure the window is not hidden here; onCancel runs only after the error
				// alert is closed.
				alert.showServerCommonError((int)chargeCode, serverCode, delegate
				{
					this.onCancel();
				});
				return;
			}
			ShareAction.Instance.GameAction(Share.ACTION.OK, null);
			this.hide();
			this.onRegistComplete(items);
		});
	}
}
