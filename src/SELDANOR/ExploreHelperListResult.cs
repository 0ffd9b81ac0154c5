/*
 * Read-only views over a parsed helper-list reply. The result type exposes counts and wraps each
 * list entry in an item type, and each of the item's properties reads one key from that entry's
 * dictionary.
 */
namespace SELDANOR {
    /* 탐색 도움 리스트 결과 정보 */
    public class ExploreHelperListResult : JSONSupport {
        public ExploreHelperListResult(System.Collections.Generic.Dictionary<string, object> dic)
        {
            // Stores the dictionary reference itself, so every getter reads the live data on each
            // access and nothing is cached.
            _dictionary = dic;
        }

        /* 도움 유저의 유저 수 */
        public int    helperListCnt { get { return getInt("helperListCnt"); } }
        /// <summary>
        /// Each call wraps the index-th helperList entry in a new item. The index is not checked
        /// against helperListCnt here.
        /// </summary>
        public ExploreHelperListResultItem    helperList(int index)
        {
            return new ExploreHelperListResultItem(getListItem("helperList", index));
        }

        /// <summary>
        /// A count stored under a different key from helperListCnt; the two are read independently
        /// and never compared.
        /// </summary>
        public int helperListLength { get { return getInt("helperListLength"); } }
    }

    /* 탐색 도움 리스트 결과 아이템 정보 */
    public class ExploreHelperListResultItem : JSONSupport {
        /// <summary>
        /// Wraps one helperList entry, which shares key names such as publicUserId and troopsNo
        /// with ExploreHelperListParamItem.
        /// </summary>
        public ExploreHelperListResultItem(System.Collections.Generic.Dictionary<string, object> dic)
        {
            _dictionary = dic;
        }

        /* 유저idx */
        public int    publicUserId { get { return getInt("publicUserId"); } }
        /* t_user_troops.no */
        public long    uTroopsIdx { get { return getLong("uTroopsIdx"); } }
        /* 부대번호 */
        public int    troopsNo { get { return getInt("troopsNo"); } }
        /* 부대레벨 */
        public int    troopsLvl { get { return getInt("troopsLvl"); } }
        /* 부대특기레벨 */
        public int    troopsSpSkillLvl { get { return getInt("troopsSpSkillLvl"); } }
        /* 부대무장번호 */
        public int    troopsWeaponNo { get { return getInt("troopsWeaponNo"); } }
        /* 부대한계돌파횟수 */
        public int    limitBreakCnt { get { return getInt("limitBreakCnt"); } }
        /* 유저명칭 */
        public int    userName { get { return getInt("userName"); } }
        /* 국가랭크 */
        public int    nationRank { get { return getInt("nationRank"); } }
        /* 친구 포인트 */
        public int    friendPt { get { return getInt("friendPt"); } }
        /* 근거지 번호 */
        public int    livingArea { get { return getInt("livingArea"); } }
        /* 본거지 번호 */
        public int    homeTownArea { get { return getInt("homeTownArea"); } }
        /* 로그인 시간 */
        public long    lastPlayDate { get { return getLong("lastPlayDate"); } }

        /// <summary>
        /// A second set of keys, each read on its own; skillLevel is the only one of them read as
        /// text.
        /// </summary>
        public long troopsIdx { get { return getLong("troopsIdx"); } }
        public int troopsMid { get { return getInt("troopsMid"); } }
        public int level { get { return getInt("level"); } }
        public int userRank { get { return getInt("userRank"); } }
        public int comment { get { return getInt("comment"); } }
        public string skillLevel { get { return getString("skillLevel"); } }
        public int awakeLevel { get { return getInt("awakeLevel"); } }
        public int plusValue { get { return getInt("plusValue"); } }
        /// <summary>
        /// Read as long, like lastPlayDate above, so time values beyond the int range fit.
        /// </summary>
        public long lastLoginTime { get { return getLong("lastLoginTime"); } }
        public int mainArea { get { return getInt("mainArea"); } }
        public int subArea { get { return getInt("subArea"); } }
        public int helperIdx { get { return getInt("helperIdx"); } }
    }
}
