/*
 * Wraps a quest drop-list response. DropItemList exposes the count, the population and continue
 * values, and builds a DropItemListItem for one array entry on request. Every property reads its
 * key through the JSONSupport getters each time it is accessed.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>
	/// クエスト入手物リストの応答データを保持するクラス
	/// </summary>
	public class DropItemList : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DropItemList(Dictionary<string, object> jsonData){
			// Stores the response dictionary by reference; nothing is copied or checked here.
			dictionary = jsonData;
		}

		/// <summary>
		/// 入手物リストの要素数
		/// </summary>
		public int dropItemListCnt
		{
			// Taken from its own key rather than from the array length, so loops over dropItemList
			// should trust the server to keep the two in agreement.
			get{ return getInt("dropItemListCnt"); }
		}

		/// <summary>
		/// 入手物リスト要素を1つ取得する
		/// </summary>
		public DropItemListItem dropItemList(int idx)
		{
			// Builds a new wrapper on each call for the entry at idx.
			return new DropItemListItem(getListItem("dropItemList", idx));
		}

		/// <summary>
		/// プレイで消費する残存人口
		/// </summary>
		public long population
		{
			get{ return getLong("population"); }
		}

		/// <summary>
		/// 継続回数使用宝玉数
		/// </summary>
		public int continueJewel
		{
			get{ return getInt("continueJewel"); }
		}

		/// <summary>
		/// nDropItemCount is a separate key from dropItemListCnt, and the two are not reconciled.
		/// </summary>
		public int nDropItemCount { get { return getInt("nDropItemCount"); } }
		public int nRing { get { return getInt("nRing"); } }
	}

	/// <summary>
	/// クエスト入手物リストの応答データを保持するクラス
	/// </summary>
	public class DropItemListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DropItemListItem(Dictionary<string, object> jsonData){
			// Holds one drop entry's dictionary; what dropValue1 and dropValue2 mean depends on
			// dropType.
			dictionary = jsonData;
		}

		/// <summary>
		/// 入手済みのウェーブ
		/// </summary>
		public int wave
		{
			get{ return getInt("wave"); }
		}

		/// <summary>
		/// ユニット種別
		/// </summary>
		public int unitType
		{
			get{ return getInt("unitType"); }
		}

		/// <summary>
		/// ユニットNO（ナンバー）
		/// </summary>
		public int unitNo
		{
			get{ return getInt("unitNo"); }
		}

		/// <summary>
		/// 入手種別
		/// </summary>
		public int dropType
		{
			get{ return getInt("dropType"); }
		}

		/// <summary>
		/// 入手値1（主にアイテムNo）
		/// </summary>
		public int dropValue1
		{
			get{ return getInt("dropValue1"); }
		}

		/// <summary>
		/// 入手値2（主にアイテム数）
		/// </summary>
		public int dropValue2
		{
			get{ return getInt("dropValue2"); }
		}

		/// <summary>
		/// These properties read a second, independent set of keys alongside the documented ones
		/// above.
		/// </summary>
		public int nNum { get { return getInt("nNum"); } }
		public int nNumType { get { return getInt("nNumType"); } }
		public string strName { get { return getString("strName"); } }
		public int nItemCode { get { return getInt("nItemCode"); } }
		public int itemType { get { return getInt("itemType"); } }
		public int isEventItem { get { return getInt("isEventItem"); } }
		public int fieldId { get { return getInt("fieldId"); } }
		public int probabilityId { get { return getInt("probabilityId"); } }
		public int itemId { get { return getInt("itemId"); } }
	}

}
