namespace SELDANOR {
    /* 탐색 생략 결과 정보 */
    public class SkipExploreResult : JSONSupport {
        public SkipExploreResult(System.Collections.Generic.Dictionary<string, object> dic)
        {
            // jewel is the amount spent and jewelTotal the balance after the skip.
            _dictionary = dic;
        }
        /* 탐색 생략에 의해 사용한 유신석 수 */
        public int    jewel { get { return getInt("jewel"); } }
        /* 유신석 총합 */
        public int    jewelTotal { get { return getInt("jewelTotal"); } }

        public int reqeustResultJewel { get { return getInt("reqeustResultJewel"); } }
    }
}
