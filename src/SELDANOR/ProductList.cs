using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>
	/// The shop's product list answer: the products (productListCnt of them, also read as
	/// productNum), the player's purchased amount, the store frame expansion, the stamina and
	/// versus medal ratings and the age-rating purchase limits.
	/// </summary>
	public class ProductList : JSONSupport
	{
		public ProductList(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public int productListCnt { get { return getInt("productListCnt"); } }

		public ProductListItem productList(int idx)
		{
			return new ProductListItem(getListItem("productList", idx));
		}

		public int purchasedAmount { get { return getInt("purchasedAmount"); } }
		public int expansionStoreFrame { get { return getInt("expansionStoreFrame"); } }
		public int ratingStamina { get { return getInt("ratingStamina"); } }
		public int ratingVsMedal { get { return getInt("ratingVsMedal"); } }
		public int cesaLimitListSize { get { return getInt("cesaLimitListSize"); } }

		public CesaLimitListItem cesaLimitList(int idx)
		{
			return new CesaLimitListItem(getListItem("cesaLimitList", idx));
		}
	}

	/// <summary>One product of the shop's product list.</summary>
	public class ProductListItem : JSONSupport
	{
		public ProductListItem(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public string productId { get { return getString("productId"); } }
		public string productName { get { return getString("productName"); } }
		public string productDetail { get { return getString("productDetail"); } }
		public string googlePlayProductId { get { return getString("googlePlayProductId"); } }
		public int dispOrder { get { return getInt("dispOrder"); } }
		public int isNew { get { return getInt("isNew"); } }
		public int isCampaign { get { return getInt("isCampaign"); } }
		public int pieces { get { return getInt("pieces"); } }
		public int battlePoint { get { return getInt("battlePoint"); } }
		public int vilLvup { get { return getInt("vilLvup"); } }
		public int value { get { return getInt("value"); } }
		public int jewel { get { return getInt("jewel"); } }
		public int pfType { get { return getInt("pfType"); } }
	}

	/// <summary>One age-rating purchase limit: the item and its limit.</summary>
	public class CesaLimitListItem : JSONSupport
	{
		public CesaLimitListItem(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public int itemid { get { return getInt("itemid"); } }
		public int limitRaingspercent { get { return getInt("limitRaingspercent"); } }
	}
}
