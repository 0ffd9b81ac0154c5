namespace Share
{
    public class RaidGetRankingPostData  
    {   
        private int raidNo;
        private int bossNo;
        private RANKING_FETCH_TYPE fetchType;
        private int filterValue;
        private int offset;
        private int page;

        /// <summary>
        /// Defaults fetch the player's own ranking with no filter value and the first page, so a
        /// caller only has to set RaidNo and BossNo.
        /// </summary>
        public RaidGetRankingPostData() {
            FetchType = RANKING_FETCH_TYPE.SELF;
            // -1 stands for no filter value chosen; filter values come from
            // RaidRankingFilter.Value.
            FilterValue = -1;
            Page = 0;
        }
        public int RaidNo
        {   
            get { return raidNo; }
            set { raidNo = value; }
        }   

        public int BossNo
        {   
            get { return bossNo; }
            set { bossNo = value; }
        }   

        public RANKING_FETCH_TYPE FetchType
        {   
            get { return fetchType; }
            set { fetchType = value; }
        }   

        public int FilterValue
        {   
            get { return filterValue; }
            set { filterValue = value; }
        }   

        /// <summary>
        /// Offset is left at zero by the constructor and is set apart from Page.
        /// </summary>
        public int Offset
        {   
            get { return offset; }
            set { offset = value; }
        }   

        public int Page
        {   
            get { return page; }
            set { page = value; }
        }

        // The ranking screen's names (Gui.RaidRanking): the raid and boss, the fetch type, the
        // filter value, the page move (0 the filter's page, 1 higher, 2 lower) and the offset
        // it moves from.
        public int cc { get { return RaidNo; } set { RaidNo = value; } }
        public int ch { get { return BossNo; } set { BossNo = value; } }
        public RANKING_FETCH_TYPE ck { get { return FetchType; } set { FetchType = value; } }
        public int ct { get { return FilterValue; } set { FilterValue = value; } }
        public int cj { get { return Page; } set { Page = value; } }
        public int cl { get { return Offset; } set { Offset = value; } }
        public int PageMove { get { return Page; } }
        public int FilterId { get { return FilterValue; } }
        // The names the ranking request is sent under (TelretiaOnlineProc.Raid_GetRankingInfo):
        // raid, page move, fetch type, filter, offset and the rows a page holds.
        public int riIndex { get { return RaidNo; } }
        public int myUid { get { return Page; } }
        public RANKING_FETCH_TYPE rankingType { get { return FetchType; } }
        public int rankFilterId { get { return FilterValue; } set { FilterValue = value; } }
        public int rankPage { get { return Offset; } }
        public int rankPageDisp { get { return 100; } }
    }
}
