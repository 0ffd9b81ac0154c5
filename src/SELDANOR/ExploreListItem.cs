namespace SELDANOR {
    /* 탐색 리스트 정보 */
    public class ExploreListItem : JSONSupport {
        public ExploreListItem(System.Collections.Generic.Dictionary<string, object> dic)
        {
            // Every getter reads the dictionary lazily, so a missing key yields whatever
            // JSONSupport returns by default.
            _dictionary = dic;
        }

        /* 탐색 마스터 id */
        public int exploreId { get { return getInt("exploreId"); } }
        /* 특수탐색 스팟 번호 */
        public int exploreSpotId { get { return getInt("exploreSpotId"); } }
        /* 탐색 idx */
        public long exploreIdx { get { return getLong("exploreIdx"); } }
        /* 탐색 난이도 */
        public int difficulty { get { return getInt("difficulty"); } }
        /* 탐색 상태 (0:false/1:true) */
        public int exploreStatus { get { return getInt("exploreStatus"); } }
        /* 탐색 종료 시간 */
        public long finishTime { get { return getLong("finishTime"); } }
        /* 일반 탐색 보상 url */
        public string rewardUrl { get { return getString("rewardUrl"); } }
        /* 특수 탐색 보상 url */
        public string rewardUrlSp { get { return getString("rewardUrlSp"); } }
        /* 지원 부대 남은 시간 (분) */
        public long supTime { get { return getLong("supTime"); } }
        /* 탐색 성공 확률 기본 수치 */
        public float baseSuccessRate { get { return getFloat("baseSuccessRate"); } }
        /* 연전에 의한 특수탐색 성공확률 보정치 */
        public float baseSpExploreRate { get { return getFloat("baseSpExploreRate"); } }
        /* NEW 마크 표시 기준 시간 */
        public int isNew { get { return getInt("isNew"); } }
        /* 클리어 횟수 */
        public int clearCnt { get { return getInt("clearCnt"); } }
        /* 스태미나 회복 남은 시간 */
        public long remainingTime { get { return getLong("remainingTime"); } }
        /* 연전 횟수 */
        public int cooperationCnt { get { return getInt("cooperationCnt"); } }
        /* 기간 한정 탐색 여부 (0:이벤트없음 1:이벤트 진행중) */
        public int isEvent { get { return getInt("isEvent"); } }
        /* 이벤트 시작 시간 */
        public long eventStartTime { get { return getLong("eventStartTime"); } }
        /* 이벤트 종료 시간 */
        public long eventEndTime { get { return getLong("eventEndTime"); } }
        /* 친구 지원 사용여부 (0:no/1:yes) */
        public int isFriend { get { return getInt("isFriend"); } }
        /* 도움부대 탐색 여부 (0:일반탐색/1:특수탐색) */
        public int isExploreSp { get { return getInt("isExploreSp"); } }
        /* 특수탐색 스팟 번호 (마스터 정보에 존재) */
        public int spExploreSpotNo { get { return getInt("spExploreSpotNo"); } }
        /* 기간한정 탐색 번호(마스터 정보 이용) */
        public int eventNo { get { return getInt("eventNo"); } }
        /* 호스트의 특수 탐색 횟수 */
        public int hostCooperationCnt { get { return getInt("hostCooperationCnt"); } }
        /* 호스트 유저명 */
        public string hostUserName { get { return getString("hostUserName"); } }
        /* 호스트 국가 랭크 */
        public int hostNationRank { get { return getInt("hostNationRank"); } }

        /* keys of the share entries (exploreList / exploreSpList / exploreHelpList) read by TelretiaOnlineProc.RaidEndAndExplore.cs */
        public int exploreDataId { get { return getInt("exploreDataId"); } }
        public int exploreExtraId { get { return getInt("exploreExtraId"); } }
        public int exploreCategory { get { return getInt("exploreCategory"); } }
        public int exploreKumiai { get { return getInt("exploreKumiai"); } }
        public int exploreHelpStatus { get { return getInt("exploreHelpStatus"); } }
        public long exploreCreatedDate { get { return getLong("exploreCreatedDate"); } }
        public long exploreExpires { get { return getLong("exploreExpires"); } }
        public string resultTitle { get { return getString("resultTitle"); } }
        public string resultKumiai { get { return getString("resultKumiai"); } }
        public int requestUid { get { return getInt("requestUid"); } }
        public float requestUname { get { return getFloat("requestUname"); } }
        public int isRequestComment { get { return getInt("isRequestComment"); } }
        public int requestComment { get { return getInt("requestComment"); } }
        public int isHelpRequest { get { return getInt("isHelpRequest"); } }
        public long helpRequestDate { get { return getLong("helpRequestDate"); } }
        public long helpRequestExpires { get { return getLong("helpRequestExpires"); } }
        public int isReceiveReward { get { return getInt("isReceiveReward"); } }
        public int targetHelpUid { get { return getInt("targetHelpUid"); } }
        public int spTitle { get { return getInt("spTitle"); } }
        public int isSpHallOfFame { get { return getInt("isSpHallOfFame"); } }
        public int targetNkmUid { get { return getInt("targetNkmUid"); } }
        public int targetNkmKumiai { get { return getInt("targetNkmKumiai"); } }
        public string helpUid { get { return getString("helpUid"); } }
        public int helpUname { get { return getInt("helpUname"); } }
    }
}
