/*
 * Fetches paid and free jewel counts from the server and opens this panel to show them with their
 * total. The server communication overlay stays up for the request and is hidden when the reply
 * arrives. On success, the two setters store the raw values, write each clamped to minNum..maxNum
 * with thousands separators, and refresh the total. A failure code goes to the shared alert window
 * instead.
 */
using Gui;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// 宝石数チェック
/// </summary>
[GUI_TownB_ContentsAttribute("GUI/Contents/JewelCheck")]
public class GUI_TownB_JewelCheck : GUI_TownB_Contents
{
	[SerializeField] private UILabel _labelPaid;    // 有償
	[SerializeField] private UILabel _labelFree;    // 無償
	[SerializeField] private UILabel _labelTotal;   // 合計
	[SerializeField] private int minNum = 0;        // 表示最小値
	private int paid;
	private int free;
	[SerializeField] private int maxNum = 999999;   // 表示最大値 

	/// <summary>
	/// 有償宝石数
	/// </summary>
	public int Paid
	{
		// The raw value is stored unclamped, and clamping happens on every read, so the getter and
		// the label always agree.
		get { return roundNum(this.paid); }
		set
		{
			this.paid = value;
			int value1 = roundNum(value);
			this._labelPaid.text = toThousandsSeparator(value1);
			updateTotal();
		}
	}
	/// <summary>
	/// 無償宝石数
	/// </summary>
	public int Free
	{
		get { return roundNum(this.free); }
		set
		{
			this.free = value;
			int value1 = roundNum(value);
			this._labelFree.text = toThousandsSeparator(value1);
			updateTotal();
		}
	}

	/// <summary>
	/// 宝石数取得後、画面表示
	/// </summary>
	public void showDisplay()
	{
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareShop.Instance.GetJewelDetailAsync(
			(paid, free, chargeCode, code) => {
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

				if (chargeCode == Share.SERVER_CHARGE_CODE.SUCCESS && code == Share.SERVER_CODE.SUCCESS)
				{
					this.Paid = paid;
					this.Free = free;
					controller.Open<GUI_TownB_JewelCheck>();
				}
				else
				{
					var alertWindow = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
					alertWindow.showServerCommonError((int)chargeCode, code);
				}
			}
		);
	}

	/// <summary>
	/// 合計値
	/// </summary>
	private void updateTotal()
	{
		// Sums the already clamped counts, then clamps again. With maxNum 999999, paid 600000 and
		// free 500000 show as 600,000, 500,000 and a total of 999,999.
		var total = this.Paid + this.Free;
		total = roundNum(total);
		this._labelTotal.text = toThousandsSeparator(total);
	}

	/// <summary>
	/// 端数丸め
	/// </summary>
	private int roundNum(int value)
	{
		if (value < this.minNum)
		{
			value = this.minNum;
		}

		if (value > this.maxNum)
		{
			value = this.maxNum;
		}
		return value;
	}

	/// <summary>
	/// 1000の位でカンマ区切り
	/// </summary>
	private string toThousandsSeparator(int value)
	{
		// The #,##0 pattern groups thousands and prints 0 for zero, so 123456 becomes 123,456.
		return string.Format("{0:#,##0}", value);
	}

	/// <summary>
	/// テンプレート実装
	/// </summary>
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
	{
		// Anchors the left, right and top edges to the given panel, not to the layout's main
		// frame.
		UIWidget widget = base.GetComponent<UIWidget>();
		widget.leftAnchor.target = panel.transform;
		widget.rightAnchor.target = panel.transform;
		widget.topAnchor.target = panel.transform;
	}
}
