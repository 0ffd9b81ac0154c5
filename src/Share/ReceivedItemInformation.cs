/*
 * Records one received item: its kind, its number, the count from this receipt and a running
 * total. AddCnt changes only the total. Sort orders an array through ShareUtils.OrdersBy with
 * three keys: the kind converted by OrderVal.ToInt, then the item number, then the per-receipt
 * count. It returns a new array. LoginBonusItemInformation adds a remaining count, set once in its
 * constructor, to the same fields.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Share
{
	/// <summary>
	/// 受け取ったアイテムの情報
	/// </summary>
	[System.Serializable]
	public class ReceivedItemInformation
	{
		[SerializeField]
		private RECEIVED_ITEM_TYPE _kind;
		[SerializeField]
		private int _itemNo;
		[SerializeField]
		private int _itemCnt;
		[SerializeField]
		private int _totalItemCnt;


		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="kind"></param>
		/// <param name="itemNo"></param>
		/// <param name="itemCnt"></param>
		/// <param name="totalItemCnt"></param>
		public ReceivedItemInformation(RECEIVED_ITEM_TYPE kind, int itemNo, int itemCnt, int totalItemCnt)
		{
			_kind = kind;
			this._itemNo = itemNo;
			this._itemCnt = itemCnt;
			this._totalItemCnt = totalItemCnt;
		}


		public RECEIVED_ITEM_TYPE Kind { get { return this._kind; } }
		public int ItemNo { get { return this._itemNo; } }
		public int ItemCnt { get { return this._itemCnt; } }
		public int TotalItemCnt { get { return this._totalItemCnt; } }


		/// <summary>
		/// 指定数を足す
		/// </summary>
		/// <param name="add"></param>
		public void AddCnt(int add)
		{
			// Only the total changes and the per-receipt count stays the same; a negative add
			// lowers the total with no floor.
			_totalItemCnt += add;
		}


		/// <summary>
		/// ソートする
		/// </summary>
		/// <param name="itmes"></param>
		/// <returns></returns>
		public static ReceivedItemInformation[] Sort(ReceivedItemInformation[] itmes)
		{
			// The kind is turned into a sort key through OrderVal.ToInt and not by casting the
			// enum.
			Func<ReceivedItemInformation , object>	sort1		= (a) => OrderVal.ToInt(a.Kind);
			ShareUtils.OrderInfo<ReceivedItemInformation>	order1		= new ShareUtils.OrderInfo<ReceivedItemInformation>(sort1 , false);

			Func<ReceivedItemInformation , object>	sort2		= (a) => a.ItemNo;
			ShareUtils.OrderInfo<ReceivedItemInformation>	order2		= new ShareUtils.OrderInfo<ReceivedItemInformation>(sort2 , false);

			Func<ReceivedItemInformation , object>	sort3		= (a) => a.ItemCnt;
			ShareUtils.OrderInfo<ReceivedItemInformation>	order3		= new ShareUtils.OrderInfo<ReceivedItemInformation>(sort3 , false);

			// The keys are passed kind first, then item number, then count, and ToArray returns a
			// new array instead of reordering the input.
			return ShareUtils.OrdersBy(itmes , order1 , order2 , order3).ToArray();
		}
	}


	/// <summary>
	/// ログインボーナスで受け取ったアイテム情報
	/// </summary>
	[System.Serializable]
	public class LoginBonusItemInformation : ReceivedItemInformation
	{

		[SerializeField]
		private int _remainingItemCnt;


		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="kind"></param>
		/// <param name="itemNo"></param>
		/// <param name="itemCnt"></param>
		/// <param name="totalItemCnt"></param>
		/// <param name="remainingItemCnt"></param>
		public LoginBonusItemInformation(RECEIVED_ITEM_TYPE kind, int itemNo, int itemCnt, int totalItemCnt, int remainingItemCnt)
			: base(kind , itemNo , itemCnt , totalItemCnt)
		{
			// The base constructor has already stored kind, number, count and total, so only the
			// remaining count is set here.
			this._remainingItemCnt = remainingItemCnt;
		}


		public int RemainingItemCnt { get { return this._remainingItemCnt; } }
	}
}
