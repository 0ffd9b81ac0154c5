namespace SELDANOR {
	/* 탐색 도움 리스트 파라미터 */
	public class ExploreHelperListParam : JSONSupport {
		/// <summary>
		/// Wraps the given dictionary without copying it, so edits made here show in the caller's
		/// dictionary.
		/// </summary>
		public ExploreHelperListParam(System.Collections.Generic.Dictionary<string, object> dic) {
			_dictionary = dic;
		}

		/// <summary>An empty helper list (the list itself is made on the first addHelper).</summary>
		public ExploreHelperListParam() : this(new System.Collections.Generic.Dictionary<string, object>()) {
		}

		public ExploreHelperListParamItem helperList(int index) {
			return new ExploreHelperListParamItem(getListItem("helperList", index));
		}

		public void addHelper(ExploreHelperListParamItem item) {
			// The list is created lazily, so the first add works on a dictionary that has no
			// "helperList" entry.
			if(getList("helperList") == null) {
				_dictionary["helperList"] = new System.Collections.Generic.List<System.Object>();
			}

			// Stores the item's underlying dictionary, not the wrapper, so the list stays plain
			// JSON-serializable data.
			getList("helperList").Add(item.getDictionary());
		}

		public void deleteHelper(int index) {
			// Unlike addHelper, this does not create the list, and an index out of range throws.
			getList("helperList").RemoveAt(index);
		}
		
		public System.Collections.Generic.List<System.Object> getHelperList() {
			return getList("helperList");
		}
	}

	/* 탐색 도움 리스트 파라미터 아이템 */
	public class ExploreHelperListParamItem : JSONSupport {
		public ExploreHelperListParamItem(System.Collections.Generic.Dictionary<string, System.Object> dic) {
			_dictionary = dic;
		}
		public ExploreHelperListParamItem(int _publicUserId, long _uTroopsIdx, int _troopsNo, int _troopsLvl,
										  int _troopsSpSkillLvl, int _troopsWeaponNo, int _limitBreakCnt, string _userName, int _nationRank) {

			// The keys must match the names that the getters below and the server read.
			_dictionary = new System.Collections.Generic.Dictionary<string, System.Object>() {
				{ "publicUserId", _publicUserId },
				{ "uTroopsIdx", _uTroopsIdx },
				{ "troopsNo", _troopsNo },
				{ "troopsLvl", _troopsLvl },
				{ "troopsSpSkillLvl", _troopsSpSkillLvl },
				{ "troopsWeaponNo", _troopsWeaponNo },
				{ "limitBreakCnt", _limitBreakCnt },
				{ "userName", _userName },
				{ "nationRank", _nationRank }
			};
		}

		/// <summary>The same item from a caller that holds the eighth value as a number (sent as its text).</summary>
		public ExploreHelperListParamItem(int _publicUserId, long _uTroopsIdx, int _troopsNo, int _troopsLvl,
										  int _troopsSpSkillLvl, int _troopsWeaponNo, int _limitBreakCnt, int _userName, int _nationRank)
			: this(_publicUserId, _uTroopsIdx, _troopsNo, _troopsLvl, _troopsSpSkillLvl, _troopsWeaponNo, _limitBreakCnt, _userName.ToString(), _nationRank) {
		}

		/* 유저 id */
		public int			publicUserId	{ get { return getInt("publicUserId"); } }
		/* t_user_troops의 no */
		public long			uTroopsIdx		{ get { return getLong("uTroopsIdx"); } }
		/* 부대 no */
		public int			troopsNo		{ get { return getInt("troopsNo"); } }
		/* 부대 레벨 */
		public int			troopsLvl		{ get { return getInt("troopsLvl"); } }
		/* 부대 특기 레벨 */
		public int			troopsSpSkillLvl{ get { return getInt("troopsSpSkillLvl"); } }
		/* 부대 무장 no */
		public int			troopsWeaponNo	{ get { return getInt("troopsWeaponNo"); } }
		/* 부대 한계 돌파 횟수 */
		public int			limitBreakCnt	{ get { return getInt("limitBreakCnt"); } }
		/* 유저 명칭 */
		public string		userName		{ get { return getString("userName"); } }
		/* 부대 국가랭크 */
		public int			nationRank		{ get { return getInt("nationRank"); } }
	}
}
