namespace Share
{
	/// <summary>
	/// What a shop item is paid with: gems, or a ticket (ShopItemData.purchaseType, from its buy type).
	/// </summary>
	public enum ShopPurchaseType
	{
		JEWEL,
		TICKET
	}
}
