/*
 * Exposes one entry of a raid ranking response as typed read-only properties, each looked up by
 * key in the JSON dictionary on every access rather than stored.
 */
namespace SELDANOR
{
	///レイド用ランキングのアイテム
	public class RaidRankingListItem : JSONSupport
	{

		/// <summary>
		/// Keeps a reference to the given dictionary, not a copy, so later changes to it show
		/// through the properties.
		/// </summary>
		public	RaidRankingListItem(System.Collections.Generic.Dictionary<string, object> json) {
			dictionary = json;
		}

		/// <summary>
		/// Some properties read keys named differently from themselves: rank reads ranking, score
		/// reads userFirstValue, and worldRank reads nationRank.
		/// </summary>
		public	int		rank			{ get{ return getInt("ranking") ; } }			///順位
		public	long	score			{ get{ return getLong("userFirstValue") ; } }	///総ダメージ
		public	int		publicUserId	{ get{ return getInt("publicUserId") ; } }		///公開用ユーザーID
		public	string	nickName		{ get{ return getString("userName") ; } }			///ニックネーム
		public	int		worldRank		{ get{ return getInt("nationRank") ; } }		///国内ランク
		public	int		dekkiNumber		{ get{ return getInt("leaderTroopsNo") ; } }	///リーダー部隊番号
		public	int		isSelf			{ get{ return getInt("isSelf") ; } }	///自分かどうか

		/// <summary>
		/// nickname reads the key nickname as an int, apart from nickName above, which reads
		/// userName as a string.
		/// </summary>
		public int currentRank { get { return getInt("currentRank"); } }
		public int uid { get { return getInt("uid"); } }
		public int nickname { get { return getInt("nickname"); } }
		public string mostDamageScore { get { return getString("mostDamageScore"); } }
		public int bonusScore { get { return getInt("bonusScore"); } }
		public int damageValue { get { return getInt("damageValue"); } }
		public double damageValueRate { get { return getDouble("damageValueRate"); } }
	};
}
