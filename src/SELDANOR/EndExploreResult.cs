namespace SELDANOR {
    /* 탐색 종료 결과 정보 */
    public class EndExploreResult : JSONSupport {
        /// <summary>
        /// A read-only view of the end response.
        /// </summary>
        public EndExploreResult(System.Collections.Generic.Dictionary<string, object> dic)
        {
            _dictionary = dic;
        }

        /* 특수 탐색 여부 (0:일반탐색/1:특수탐색) */
        public int    isExploreSp { get { return getInt("isExploreSp"); } }
        /* 탐색 결과 (0:실패/1:성공) */
        public int    exploreResult { get { return getInt("exploreResult"); } }
        /* 획득한 골드 수 */
        public int    gold { get { return getInt("gold"); } }
        /* 유저의 골드 총합 */
        public int    goldTotal { get { return getInt("goldTotal"); } }
        /* 획득한 군단 리스트 수 */
        public int    troopsListCnt { get { return getInt("troopsListCnt"); } }
        public ExploreTroopsListItem    troopsList(int index)
        {
            // troopsListCnt is sent separately; indexing past the real list length is not guarded
            // here.
            return new ExploreTroopsListItem(getListItem("troopsList", index));
        }
        /* 획득한 아이템 리스트 수 */
        public int    itemListCnt { get { return getInt("itemListCnt"); } }
        public ExploreItemListItem    itemList(int index)
        {
            return new ExploreItemListItem(getListItem("itemList", index));
        }
        /* 획득한 유신석 수 */
        public int    jewel { get { return getInt("jewel"); } }
        /* 유신석 총합 */
        public int    jewelTotal { get { return getInt("jewelTotal"); } }
        /* SNS팔로우 보너스 대상 여부 (0:자격X/1:자격O) */
        public int    isSnsBonus { get { return getInt("isSnsBonus"); } }
        /* SNS팔로우에 의한 유신석 획득 수 */
        public int    jewelSns { get { return getInt("jewelSns"); } }
        /* 연전 보너스 적용 여부 (0:미획득/1:획득) */
        public int    isDifficultyBonus { get { return getInt("isDifficultyBonus"); } }

        public int troopsCount { get { return getInt("troopsCount"); } }
        public int itemCount { get { return getInt("itemCount"); } }
        public int isSuccess { get { return getInt("isSuccess"); } }
        public int grade { get { return getInt("grade"); } }
        public int getGold { get { return getInt("getGold"); } }
        public int resultGold { get { return getInt("resultGold"); } }
        public int getJewel { get { return getInt("getJewel"); } }
        public int reqeustResultJewel { get { return getInt("reqeustResultJewel"); } }
        public int isFirstClear { get { return getInt("isFirstClear"); } }
        public int isGreatSuccess { get { return getInt("isGreatSuccess"); } }
        public int bonusJewel { get { return getInt("bonusJewel"); } }
    }

    /* 탐색 종료에 의해 획득한 군단 리스트 정보 */
    public class ExploreTroopsListItem : JSONSupport {
        public ExploreTroopsListItem(System.Collections.Generic.Dictionary<string, object> dic)
        {
            _dictionary = dic;
        }

        /* 군단UID */
        public long    uTroopsIdx { get { return getLong("uTroopsIdx"); } }
        /* 획득한 군단 번호 */
        public int    troopsNo { get { return getInt("troopsNo"); } }
        /* 획득한 경험치 */
        public int    exp { get { return getInt("exp"); } }
        /* 군단의 경험치 총합 */
        public int    expTotal { get { return getInt("expTotal"); } }
        /* 군단의 레벨 */
        public int    lvl { get { return getInt("lvl"); } }

        public long uid { get { return getLong("uid"); } }
        public int getExp { get { return getInt("getExp"); } }
        /* the exp got (exp), which TelretiaOnlineProc.Explore_EndExplore hands on as ExploreTroopsData's gainExp */
        public int level { get { return getInt("exp"); } }
        public int isLevelUp { get { return getInt("isLevelUp"); } }
    }

    /* 탐색 종료에 의해 획득한 아이템 리스트 정보 */
    public class ExploreItemListItem : JSONSupport {
        public ExploreItemListItem(System.Collections.Generic.Dictionary<string, object> dic)
        {
            _dictionary = dic;
        }

        /* 보상의 타입 (1:유신석/31:랭크이벤트유신석/32:콜라보이벤트/33:밸런타인/34:주해복주머니/35:화이트데이/36:신년이벤트/37:헌채장비 2013년11월기하제(타입37)/38:유적이벤트(타입 38)) */
        public int    dropType { get { return getInt("dropType"); } }
        /* dropType이 31의 경우: msterRankEventTboxRewards.ID, 32의 경우: msterMissionIdx.id, 33의 경우: msterValentineEventTBoxRewards.ID, 34의 경우: msterNicoEventTboxRewards.ID, 35의 경우: cmn_white_day_panels.id, 36의 경우: new_year_panels.id, 38의 경우: isu_mining_games.id */
        public int    dropValue1 { get { return getInt("dropValue1"); } }
        /* 장비의 경우: 장비번호, 군단의 경우 군단번호 */
        public int    dropValue2 { get { return getInt("dropValue2"); } }

        public int category { get { return getInt("category"); } }
        public int favorite { get { return getInt("favorite"); } }
        public int num { get { return getInt("num"); } }
    }
}
