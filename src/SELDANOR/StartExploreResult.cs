namespace SELDANOR {
    /* 탐색 시작 결과 정보 */
    public class StartExploreResult : JSONSupport {
        /// <summary>
        /// A read-only view of the start response.
        /// </summary>
        public StartExploreResult(System.Collections.Generic.Dictionary<string, object> dic)
        {
            _dictionary = dic;
        }

        /* 시작한 탐색의 t_user_explore의 idx */
        public long    exploreIdx { get { return getLong("exploreIdx"); } }
        /* 지원 시킨 친구 포인트 */
        public int    friendPt { get { return getInt("friendPt"); } }
        /* 친구 포인트 총합 */
        public int    friendPtTotal { get { return getInt("friendPtTotal"); } }
    }
}
