/*
 * Provides read-only wrappers over a helper-list response dictionary. HelperList exposes the count
 * and builds a HelperListItem for a single entry of the helperList array. Each HelperListItem
 * property looks up its key in the entry's dictionary on every access, through the JSONSupport
 * getters, so values are never cached.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	public class HelperList : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HelperList(Dictionary<string, object> jsonData){
			// Stores a reference to the given dictionary, not a copy, so later changes to it show
			// through every property.
			dictionary = jsonData;
		}

		/// <summary>
		/// 要素数
		/// </summary>
		public int helperListCnt
		{
			// Comes from the helperListCnt key rather than from counting the array, so it is only
			// as accurate as the value the server sent.
			get{ return getInt("helperListCnt"); }
		}

		/// <summary>
		/// helperList
		/// </summary>
		public HelperListItem helperList(int idx)
		{
			// Creates a new wrapper on every call, with nothing cached, so repeated calls with the
			// same idx return separate objects.
			return new HelperListItem(getListItem("helperList", idx));
		}

		public int ret { get { return getInt("ret"); } }
		/// <summary>
		/// Count reads its own key, separate from helperListCnt, and the two are not compared.
		/// </summary>
		public int Count { get { return getInt("Count"); } }
	}

	public class HelperListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HelperListItem(Dictionary<string, object> jsonData){
			// Wraps the entry dictionary by reference; every property below reads from it on
			// demand.
			dictionary = jsonData;
		}

		/// <summary>
		/// 募集ユーザーID
		/// </summary>
		public int publicUserId
		{
			get{ return getInt("publicUserId"); }
		}

		/// <summary>
		/// 助っ人部隊ユーザー部隊ID
		/// </summary>
		public long uTroopsIdx
		{
			get{ return getLong("uTroopsIdx"); }
		}

		/// <summary>
		/// 助っ人部隊NO（ナンバー）
		/// </summary>
		public int troopsNo
		{
			get{ return getInt("troopsNo"); }
		}

		/// <summary>
		/// 助っ人部隊 レベル
		/// </summary>
		public int troopsLvl
		{
			get{ return getInt("troopsLvl"); }
		}

		/// <summary>
		/// 助っ人部隊 必殺スキルのレベル
		/// </summary>
		public int troopsSpSkillLvl
		{
			get{ return getInt("troopsSpSkillLvl"); }
		}

		/// <summary>
		/// 助っ人部隊 武器NO（ナンバー）
		/// </summary>
		public int troopsWeaponNo
		{
			get{ return getInt("troopsWeaponNo"); }
		}

		/// <summary>
		/// 助っ人部隊 限界突破回数
		/// </summary>
		public int limitBreakCnt
		{
			get{ return getInt("limitBreakCnt"); }
		}

		/// <summary>
		/// 助っ人部隊 フレンド判定1:フレンド,0:マイユーザ,-1:他ユーザ,2:NPC
		/// </summary>
		public int isFriend
		{
			get{ return getInt("isFriend"); }
		}

		/// <summary>
		/// 募集ユーザー名
		/// </summary>
		public string userName
		{
			get{ return getString("userName"); }
		}

		/// <summary>
		/// 国内ランキング順位  自然数にて返ります
		/// </summary>
		public int nationRank
		{
			get{ return getInt("nationRank"); }
		}

		/// <summary>
		/// 助っ人 ポイント
		/// </summary>
		public int friendPt
		{
			get{ return getInt("friendPt"); }
		}

		/// <summary>
		/// 部隊が戦争中の助っ人募集に使われてないか0:使われていない1：使われている
		/// </summary>
		public int isUsedHelper
		{
			get{ return getInt("isUsedHelper"); }
		}

		/// <summary>
		/// 最終プレイ日時
		/// </summary>
		public long lastPlayDate
		{
			get{ return getLong("lastPlayDate"); }
		}



		/// <summary>
		/// The properties from here on read a second set of key names. They are independent of the
		/// documented ones above even where the meanings look alike; for example, nLevel and
		/// troopsLvl read different keys.
		/// </summary>
		public long troopsRefIdx { get { return getLong("troopsRefIdx"); } }
		public int capacity { get { return getInt("capacity"); } }
		public int guild { get { return getInt("guild"); } }
		public int battleIcon { get { return getInt("battleIcon"); } }
		public int spIcon { get { return getInt("spIcon"); } }
		public int autoSp { get { return getInt("autoSp"); } }
		public int friend { get { return getInt("friend"); } }
		public string spName { get { return getString("spName"); } }
		public int fphelp { get { return getInt("fphelp"); } }
		public string message { get { return getString("message"); } }
		public long createdAt { get { return getLong("createdAt"); } }
		public int nHelperIndex { get { return getInt("nHelperIndex"); } }
		public int nTroopsId { get { return getInt("nTroopsId"); } }
		public string strName { get { return getString("strName"); } }
		public int nLevel { get { return getInt("nLevel"); } }
		public int nRarity { get { return getInt("nRarity"); } }
		public int nSkillLevel { get { return getInt("nSkillLevel"); } }
		public int nFriend { get { return getInt("nFriend"); } }
		public int nOutfit { get { return getInt("nOutfit"); } }
		public int nRank { get { return getInt("nRank"); } }
		public int nLeaderSkill { get { return getInt("nLeaderSkill"); } }
		/// <summary>
		/// Read as a long like the other time-like values here. The unit is whatever the server
		/// sends.
		/// </summary>
		public long nLastLogin { get { return getLong("nLastLogin"); } }
	}
}
