/*
 * Holds the parameters of one raid ranking request: which raid and boss, how rows are picked
 * (fetch type and filter value), and where the page sits (offset and page), all as plain get/set
 * properties over private fields.
 */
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
        /// A new request starts on the player's own standing with no filter value (-1) on the first
        /// page (0); RaidNo, BossNo and Offset keep their default of zero until set.
        /// </summary>
        public RaidGetRankingPostData() {
            FetchType = RANKING_FETCH_TYPE.SELF;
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

        /// <summary>The rows a ranking page holds (sent with the ranking request).</summary>
        public int rankPageDisp { get { return 100; } }
    }
}
