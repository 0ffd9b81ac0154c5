/*
 * Wraps the response of a cleared quest. BattleResult exposes the rewards and totals for the
 * player and builds a BattleTroopsResultListItem for one entry of the troopsList array on request.
 * Both classes pair documented camelCase keys with a second, independent set of keys. All
 * properties read their key on each access through the JSONSupport getters.
 */
using System.Collections.Generic;

namespace SELDANOR
{

	/// <summary>
	/// クエスト クリアしたユーザー入手物
	/// </summary>
	public class BattleResult : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleResult(Dictionary<string, object> jsonData){
			// Holds a reference to the response dictionary; nothing is parsed up front.
			dictionary = jsonData;
		}

		/// <summary>
		/// ユーザー友達ポイント
		/// </summary>
		public int friendPt
		{
			get{ return getInt("friendPt"); }
		}

		/// <summary>
		/// 今回獲得した隊長経験値
		/// </summary>
		public int fameExp
		{
			get{ return getInt("fameExp"); }
		}

		/// <summary>
		/// 今回反映後の合計隊長経験値
		/// </summary>
		public int fameExpTotal
		{
			get{ return getInt("fameExpTotal"); }
		}

		/// <summary>
		/// ランク
		/// </summary>
		public int rank
		{
			get{ return getInt("rank"); }
		}

		/// <summary>
		/// 得た金
		/// </summary>
		public int gold
		{
			get{ return getInt("gold"); }
		}

		/// <summary>
		/// 今回反映後の合計金
		/// </summary>
		public int goldTotal
		{
			get{ return getInt("goldTotal"); }
		}

		/// <summary>
		/// 要素数
		/// </summary>
		public int troopsListCnt
		{
			// Comes from the troopsListCnt key rather than the array's length; use it as the bound
			// for troopsList(idx).
			get{ return getInt("troopsListCnt"); }
		}

		/// <summary>
		/// troopsList
		/// </summary>
		public BattleTroopsResultListItem troopsList(int idx)
		{
			// Creates a new wrapper over the entry at idx on each call.
			return new BattleTroopsResultListItem(getListItem("troopsList", idx));
		}

		/// <summary>
		/// These read separately named keys; for example, nGold is not derived from gold or
		/// goldTotal.
		/// </summary>
		public int nExp { get { return getInt("nExp"); } }
		public int nGold { get { return getInt("nGold"); } }
		public int nJewel { get { return getInt("nJewel"); } }
		public int nRank { get { return getInt("nRank"); } }
		public int nScore { get { return getInt("nScore"); } }
		public int nBonus { get { return getInt("nBonus"); } }
		public int nTroopsCount { get { return getInt("nTroopsCount"); } }
	}

	/// <summary>
	/// クエスト クリアしたユーザー入手物
	/// </summary>
	public class BattleTroopsResultListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleTroopsResultListItem(Dictionary<string, object> jsonData){
			// Stores one troop's result entry by reference.
			dictionary = jsonData;
		}

		/// <summary>
		/// ユーザー部隊ID
		/// </summary>
		public long uTroopsIdx
		{
			get{ return getLong("uTroopsIdx"); }
		}

		/// <summary>
		/// ユーザー部隊（ユニット）NO（ナンバー）
		/// </summary>
		public int troopsNo
		{
			get{ return getInt("troopsNo"); }
		}

		/// <summary>
		/// 今回獲得した部隊（ユニット）経験値
		/// </summary>
		public int exp
		{
			get{ return getInt("exp"); }
		}

		/// <summary>
		/// 今回反映後の合計部隊（ユニット）経験値
		/// </summary>
		public int expTotal
		{
			get{ return getInt("expTotal"); }
		}

		/// <summary>
		/// ユーザー部隊（ユニット）レベル
		/// </summary>
		public int lvl
		{
			get{ return getInt("lvl"); }
		}

		/// <summary>
		/// This second set of keys overlaps the ones above in meaning but not in key name; for
		/// example, nLevel, lvl and troopsLv are three separate lookups.
		/// </summary>
		public int nLevel { get { return getInt("nLevel"); } }
		public int nExp { get { return getInt("nExp"); } }
		public int nNextExp { get { return getInt("nNextExp"); } }
		/// <summary>
		/// Unlike most values here, bLevelUp and isLevelup are read as booleans through getBool.
		/// </summary>
		public bool bLevelUp { get { return getBool("bLevelUp"); } }
		public long uIdx { get { return getLong("uIdx"); } }
		public long troopsId { get { return getLong("troopsId"); } }
		public string troopsName { get { return getString("troopsName"); } }
		public int troopsLv { get { return getInt("troopsLv"); } }
		public int playerLv { get { return getInt("playerLv"); } }
		public bool isLevelup { get { return getBool("isLevelup"); } }
	}
}
