/*
 * 購入限度額の表示
 */
using UnityEngine;

public class GUI_TownB_BuyLimitInfo : MonoBehaviour
{
	[SerializeField]
	public UILabel _under15Label;
	[SerializeField]
	public UILabel _under19Label;

	void OnEnable()
	{
		var shop	= ShareShop.Instance;
		// Each enable refills both labels from GetLimitPurchasedAmount for 15 and 19, with
		// thousands separators, so that 5000 shows as 5,000.
		int limit15	= shop.GetLimitPurchasedAmount(15);
		int limit19	= shop.GetLimitPurchasedAmount(19);
		string format= "１ヶ月{0:#,###0}円まで";
		_under15Label.text = string.Format(format, limit15);
		_under19Label.text = string.Format(format, limit19);
	}
}
