/*
 * Shows how much the player has spent and the purchase limit for their age, and hides itself when
 * Age is 20 or more or when the shop gives a negative limit. It refreshes when enabled and on each
 * player update. Awake records the label's starting color so a value below the limit goes back to
 * it after being red.
 */
using evrovel.unity.linq;
using Share;
using UnityEngine;

public class GUI_TownB_SidePurchaseAmountInfo : GUI_TownB_SideContents
{
	//--------------------------------------
	//! @brief Inspectorでアタッチするもの
	//--------------------------------------

	[SerializeField] private UILabel m_limitPurchaseAmount;
	[SerializeField] private UILabel m_nowPurchaseAmount;

	//--------------------------------------
	//! @brief プライベート
	//--------------------------------------

	private Color m_nowAmountBaseColor;

	public override void setupLayout(GUI_TownB_ContentsLayout a)
	{
		UISprite bg = GetComponent<UISprite> ();
		bg.leftAnchor.target = a.SideFrame;
		bg.rightAnchor.target = a.SideFrame;
	}

	/// <summary>
	/// 購入の制限額の更新
	/// </summary>
	public void updatePurchaseAmount()
	{
		SharePlayerData player = SharePlayerDB.Instance.GetPlayerData ();
		//@一定ランク以上の時は何も表示しない
		if (player.Age >= 20) {
			hide ();
			return;
		}

		m_nowPurchaseAmount.text = player.PurchasedAmount.ToString ("#,###0") + "円";

		//@購入額が決まっていないので非表示
		int amount = ShareShop.Instance.GetLimitPurchasedAmount (player.Age);
		// A negative limit hides the panel; the spent amount has already been written by then.
		if (amount < 0) {
			hide ();
			return;
		}

		//@購入の制限を超えたら赤で表示する
		Color color = amount <= player.PurchasedAmount ? Color.red : m_nowAmountBaseColor;
		m_nowPurchaseAmount.color = color;

		m_limitPurchaseAmount.text = amount.ToString ("#,###0") + "円";
	}

	//--------------------------------------
	//! @brief 起動処理
	//--------------------------------------

	private void Awake()
	{
		// Awake runs before the first OnEnable, so this captures the color before
		// updatePurchaseAmount can turn it red.
		m_nowAmountBaseColor = m_nowPurchaseAmount.color;
	}
	private void OnEnable()
	{
		SharePlayerDB.Instance.PlayerUpdateEvt += updatePurchaseAmount;
		updatePurchaseAmount ();
	}
	private void OnDisable()
	{
		SharePlayerDB.Instance.PlayerUpdateEvt -= updatePurchaseAmount;
	}
}
