/*
 * Side panel for selling troops or guardians. It shows the selected count against a fixed cap and
 * the total gold from ShareShop's sell price for each item. Both buttons are enabled only when
 * something is selected. Callers attach click handlers through closeButton and sellButton, and
 * OnDisable clears them, so handlers must be attached again each time the panel is used.
 */
using evrovel.unity;
using evrovel.unity.linq;
using Share;
using UnityEngine;

/// <summary>
/// 売却に使うサイドのContents
/// 戻る・売却確定ボタン
/// 金額表示
/// </summary>
[GUI_TownB_SideContensAttribute("GUI/SideContents/SellInfo", 80f, -460f)]
public class GUI_TownB_SideSellInfo : GUI_TownB_SideContents
{
	//--------------------------------------
	//! @brief Inspectorでアタッチするもの
	//--------------------------------------

	[SerializeField] private UISprite m_bg;
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_costLabel;
	[SerializeField] private UILabel m_amountLabel;
	[SerializeField] private UIButton m_closeButton;
	[SerializeField] private UIButton m_sellButton;
	/// <summary>
	/// Changed only through amount so that the label stays in step with the value.
	/// </summary>
	private int m_amount;

	public string text {
		get { return m_nameLabel.text; }
		set { m_nameLabel.text = value; }
	}

	public UIButton closeButton { get { return m_closeButton; } }
	public UIButton sellButton { get { return m_sellButton; } }

	public int amount {
		get { return m_amount; }
		set {
			m_amount = value;
			// Grouped in thousands, so 12000 reads "12,000".
			m_amountLabel.text = m_amount.ToString ("#,###0");
		}
	}

	//--------------------------------------
	//! @brief 表示処理
	//--------------------------------------

	/// <summary>
	/// 表示
	/// </summary>
	public void show( string name )
	{
		// Sets the name label, then makes the panel visible through the base show.
		text = name;
		show (true);
	}

	//--------------------------------------
	//! @brief 割り振り処理
	//--------------------------------------

	/// <summary>
	/// 家臣達の割り当て
	/// </summary>
	public void setSellTroops( TroopsData[] troops )
	{
		int num = 0;
		int cost = 0;
		// A null array is treated as empty: count 0, cost 0, and both buttons disabled.
		if (troops != null) {
			num = troops.Length;
			var shop = ShareShop.Instance;
			// The total is built by kgSum from the shop's sell gold for each troop.
			cost = troops.kgSum (troop => shop.GetGoldSellTroops (troop));
		}
		// Troops are shown against a cap of 10, so 3 troops read "3 / 10".
		m_costLabel.text = string.Format ("{0} / {1}", num, 10);
		amount = cost;

		enableButton (num != 0);
	}
	/// <summary>
	/// 宝具の割り当て
	/// </summary>
	public void setSellGaurdians( GuardianData[] guardians )
	{
		int num = 0;
		int cost = 0;
		if (guardians != null) {
			num = guardians.Length;
			var shop = ShareShop.Instance;
			cost = guardians.kgSum (x => shop.GetGoldSellGuardian (x));
		}
		// Guardians are shown against a cap of 4.
		m_costLabel.text = string.Format ("{0} / {1}", num, 4);
		m_amountLabel.text = cost.ToString ("#,###0");
		// The amount setter writes the label again in the same format.
		amount = cost;

		enableButton (num != 0);
	}

	//--------------------------------------
	//! @brief Unity上の処理
	//--------------------------------------

	public override void setupLayout(GUI_TownB_ContentsLayout a)
	{
		// All four edges follow the side frame, so the background fills it.
		m_bg.leftAnchor.target = a.SideFrame;
		m_bg.rightAnchor.target = a.SideFrame;
		m_bg.topAnchor.target = a.SideFrame;
		m_bg.bottomAnchor.target = a.SideFrame;
	}

	/// <summary>
	/// 非有効時の削除処理
	/// </summary>
	private void OnDisable()
	{
		// Removes whatever click handlers callers attached while the panel was shown.
		UIEventListener.Get (closeButton.gameObject).onClick = null;
		UIEventListener.Get (sellButton.gameObject).onClick = null;
	}

	/// <summary>
	/// ボタンの有効化
	/// </summary>
	private void enableButton(bool isEnable = true)
	{
		// Both buttons share one state, so the close button is disabled too when nothing is
		// selected.
		closeButton.isEnable = isEnable;
		sellButton.isEnable = isEnable;

		closeButton.UpdateColor (isEnable);
		sellButton.UpdateColor (isEnable);

		//@子以下のラベルを灰色に
		Color color = isEnable == true ? Color.white : Color.gray;
		var label1 = closeButton.GetComponentsInChildren<UILabel>(true);
		foreach(UILabel l in label1)
		{
			l.color = color;
		}
		var label2 = sellButton.GetComponentsInChildren<UILabel>(true);
		foreach(UILabel l in label2)
		{
			l.color = color;
		}
	}

	/// <summary>
	/// ボタンの無効化
	/// </summary>
	private void disableButton ()
	{
		enableButton (false);
	}
}
