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
			dvd = jsonData;
		}

		/// <summary>
		/// ユーザー友達ポイント
		/// </summary>
		public int friendPt
		{
			// Holds totals after this battle alongside the amounts gained, so the UI can show both
			// without adding them itself.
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
			get{ return getInt("troopsListCnt"); }
		}

		/// <summary>
		/// troopsList
		/// </summary>
		public BattleTroopsResultListItem troopsList(int idx)
		{
			// One entry per troop in the result, bounded by troopsListCnt.
			return new BattleTroopsResultListItem(getListItem("troopsList", idx));
		}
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
			dvd = jsonData;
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
	}
}
