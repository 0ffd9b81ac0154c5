/*
 * Holds one store entry: an item number, an amount, an item type and, for crystal entries only, a
 * crystal number. The amount is changed only through Increment and Decrement, which never let it
 * drop below zero. clone copies the entry with a new amount and carries the crystal number over
 * only for crystals. Grade reads the weapon table only for weapon entries and gives NORMAL in
 * every other case.
 */
using System;
using UnityEngine;


namespace Share
{
	/// <summary>
	/// 商品データ
	/// </summary>
	[System.Serializable]
	public class ItemStoreData
	{
		/// <summary>最大基本購入可能数</summary>
		public const int MAX_AMOUNT_NORMAL = 99;

		[SerializeField]
		private int noItemStore;
		[SerializeField]
		private int amount;
		[SerializeField]
		private ITEM_TYPE itemType;
		public int itemNo { get { return this.noItemStore; } }
		public int ItemNo { get { return this.noItemStore; } }
		[SerializeField]
		private int crystalNo;


		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noItemStore">商品No</param>
		/// <param name="amount">基本購入可能数</param>
		/// <param name="itemType">ITEM_TYPE</param>
		public ItemStoreData(int noItemStore , int amount , ITEM_TYPE itemType)
		{
			this.noItemStore = noItemStore;
			this.amount = amount;
			this.itemType = itemType;
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noItemStore">商品No</param>
		/// <param name="amount">基本購入可能数</param>
		/// <param name="crystalNo">クリスタルNo</param>
		public ItemStoreData(int noItemStore , int amount , int crystalNo)
			: this(noItemStore , amount , ITEM_TYPE.CRYSTAL)
		{
			// Chains to the main constructor with ITEM_TYPE.CRYSTAL, so the crystal number is set
			// only on entries built this way or cloned from them.
			this.crystalNo = crystalNo;
		}


		public int NoItemStore { get { return this.noItemStore; } }
		public int Amount { get { return this.amount; } }
		public ITEM_TYPE ItemType { get { return this.itemType; } }
		// The callers read the item's number and amount under these names too.
		public int num { get { return this.amount; } }
		public int Count { get { return this.amount; } }
		public int count { get { return this.amount; } }
		public int dataNo { get { return this.noItemStore; } }
		public int _itemHaveNum { get { return this.amount; } }

		public SUCCESS_GRADE Grade
		{
			get
			{
				// Non-weapon entries, and weapons missing from the table, both give NORMAL.
				if(ItemType != ITEM_TYPE.WEAPON) return SUCCESS_GRADE.NORMAL;

				var info = ShareItemDB.ItemDB.GetWeaponParamInfoByNo(NoItemStore);
				var grade = info != null ? info.SuccessGrade : SUCCESS_GRADE.NORMAL;
				return grade;
			}
		}

		public int CrystalNo { get { return this.crystalNo; } }


		public ItemStoreData clone(int amount)
		{
			// The amount given replaces this entry's amount; the crystal number is copied below
			// only for CRYSTAL entries and stays 0 for every other type.
			var clone = new ItemStoreData(this.NoItemStore , amount , this.ItemType);

			switch(this.ItemType)
			{
				case ITEM_TYPE.CRYSTAL:
					clone.crystalNo = this.CrystalNo;
					break;
			}

			return clone;
		}


		public void Increment(int val)
		{
			this.amount += val;

			// Clamps at zero with no upper cap. Example: an amount of 3 after Increment(-5) is 0,
			// and MAX_AMOUNT_NORMAL is not checked here.
			if(this.amount < 0) this.amount = 0;
		}


		public void Decrement(int val)
		{
			// Decrement(2) is the same as Increment(-2), so it clamps at zero in the same way.
			this.Increment(-val);
		}
	}
}
