namespace SELDANOR {
    /* 탐색 리스트 정보 */
    public class ExploreList : JSONSupport {
		/// <summary>
		/// The counts below are separate fields sent by the server; they are not derived from the
		/// list lengths.
		/// </summary>
		public ExploreList(System.Collections.Generic.Dictionary<string, object> dic) {
			_dictionary = dic;
		}

        /* 일반 탐색 튜토리얼 플레그 */
        public int exploreTutorialStatus { get { return getInt("exploreTutorialStatus"); } }
        /* 특수 탐색 튜토리얼 플레그 */
        public int exploreSpTutorialStatus { get { return getInt("exploreSpTutorialStatus"); } }
        /* 도움 탐색 튜토리얼 플레그 */
        public int exploreHelpTutorialStatus { get { return getInt("exploreHelpTutorialStatus"); } }
        /* 일반 탐색 리스트 갯수 */
        public int exploreListCnt { get { return getInt("exploreListCnt"); } }
        /* 일반 탐색 정보 */
        public ExploreListItem exploreList(int index)
        {
            // Returns a new wrapper on each call; the index is passed through to getListItem
            // unchecked here.
            return new ExploreListItem(getListItem("exploreList", index));
        }
        /* 특수 탐색 리스트 갯수 */
        public int exploreSpListCnt { get { return getInt("exploreSpListCnt"); } }
        /* 특수 탐색 정보 */
        public ExploreListItem exploreSpList(int index)
        {
            return new ExploreListItem(getListItem("exploreSpList", index));
        }
        /* 도움 탐색 리스트 갯수 */
        public int exploreHelpListCnt { get { return getInt("exploreHelpListCnt"); } }
        /* 도움 탐색 정보 */
        public ExploreListItem exploreHelpList(int index)
        {
            return new ExploreListItem(getListItem("exploreHelpList", index));
        }
        /* other names TelretiaOnlineProc.RaidEndAndExplore.cs reads the counts under, and the share state flags */
        public int isExploring { get { return getInt("isExploring"); } }
        public int isHelpReceive { get { return getInt("isHelpReceive"); } }
        public int isHelpNotFound { get { return getInt("isHelpNotFound"); } }
    }
}
