/*
 * Carries a raid's ranking results: the raid and boss state, its time window, the player's own
 * rank, name and score, the filter choices and one page of ranked rows. RaidRankingData is filled
 * once through its constructor and read through getter-only properties, except param and
 * type_name, which the answer sets afterward. Each RaidRankingFilter pairs a fetch type with a
 * value and label, and each RaidRankingInfo is one row whose troop details are looked up from
 * ShareTroopsDB on first read and then cached.
 */
namespace Share
{
    /// <summary>
    /// Serializable with private fields marked SerializeField, so Unity's serializer stores the
    /// fields while outside code can only read them.
    /// </summary>
    [System.Serializable]
    public class RaidRankingData
    {
        [UnityEngine.SerializeField] private RAID_STATUS status;
        [UnityEngine.SerializeField] private RAID_MODE mode;
        [UnityEngine.SerializeField] private int raidNo;
        [UnityEngine.SerializeField] private int bossNo;
        [UnityEngine.SerializeField] private int bossLevel;
        /// <summary>
        /// Times are kept as ShareTime rather than DateTime; the constructor wraps each DateTime,
        /// and StartTime and EndTime convert back to a fresh DateTime on every read.
        /// </summary>
        [UnityEngine.SerializeField] private ShareTime startTime;
        [UnityEngine.SerializeField] private ShareTime endTime;
        [UnityEngine.SerializeField] private string bossName;
        /// <summary>
        /// The player's own rank and score are kept apart from the rankings array rather than
        /// looked up in it.
        /// </summary>
        [UnityEngine.SerializeField] private int myRank;
        [UnityEngine.SerializeField] private string myName;
        [UnityEngine.SerializeField] private int totalCount;
        [UnityEngine.SerializeField] private RaidRankingFilter[] filters;
        [UnityEngine.SerializeField] private RaidRankingInfo[] rankings;
        [UnityEngine.SerializeField] private int myScore;

        public RaidRankingData(RAID_STATUS status, RAID_MODE mode, int raidNo, int bossNo, int bossLevel, System.DateTime startTime, System.DateTime endTime, string bossName, int myRank, string myName, int totalCount, RaidRankingFilter[] filters, RaidRankingInfo[] rankings, int myScore)
        {
            this.status = status;
            this.mode = mode;
            this.raidNo = raidNo;
            this.bossNo = bossNo;
            this.bossLevel = bossLevel;
            this.startTime = new ShareTime(startTime);
            this.endTime = new ShareTime(endTime);
            this.bossName = bossName;
            this.myRank = myRank;
            this.myName = myName;
            this.totalCount = totalCount;
            // The filters and rankings arrays are stored as passed, not copied, so later changes
            // by the caller show through Filters and Rankings, and a null array stays null.
            this.filters = filters;
            this.rankings = rankings;
            this.myScore = myScore;
        }

        public RAID_STATUS Status { get { return status; } }
        public RAID_MODE Mode { get { return mode; } }
        public int RaidNo { get { return raidNo; } }
        public int BossNo { get { return bossNo; } }
        public int BossLevel { get { return bossLevel; } }
        public System.DateTime StartTime { get { return startTime.ToDateTime(); } }
        public System.DateTime EndTime { get { return endTime.ToDateTime(); } }
        public string BossName { get { return bossName; } }
        public int MyRank { get { return myRank; } }
        public string MyName { get { return myName; } }
        public int TotalCount { get { return totalCount; } }
        public RaidRankingFilter[] Filters { get { return filters; } }
        public RaidRankingInfo[] Rankings { get { return rankings; } }
        public int MyScore { get { return myScore; } }
        // The ranking screen's names (Gui.RaidRanking, RaidRankingSelection).
        /// <summary>
        /// Where this page starts in the whole ranking; the next request carries it on (cl) so a
        /// higher or lower page is taken from here. The answer sets it.
        /// </summary>
        public int param { get; set; }
        /// <summary>The ranking's heading; the answer sets it (null until then).</summary>
        public string type_name { get; set; }
    }

    [System.Serializable]
    public class RaidRankingFilter
    {
        /// <summary>
        /// The fetch type and value together name one way to pick ranking rows; the label is the
        /// text that goes with it.
        /// </summary>
        [UnityEngine.SerializeField] private RANKING_FETCH_TYPE fetchType;
        [UnityEngine.SerializeField] private int value;
        [UnityEngine.SerializeField] private string label;

        public RaidRankingFilter(RANKING_FETCH_TYPE fetchType, int value, string label)
        {
            this.fetchType = fetchType;
            this.value = value;
            this.label = label;
        }

        public RANKING_FETCH_TYPE FetchType { get { return fetchType; } }
        public int Value { get { return value; } }
        public string Label { get { return label; } }
    }

    [System.Serializable]
    public class RaidRankingInfo
    {
        [UnityEngine.SerializeField] private int rank;
        [UnityEngine.SerializeField] private long userId;
        [UnityEngine.SerializeField] private int level;
        [UnityEngine.SerializeField] private string userName;
        [UnityEngine.SerializeField] private int score;
        [UnityEngine.SerializeField] private int troopsNo;
        [UnityEngine.SerializeField] private bool isSelf;
        /// <summary>
        /// Not marked SerializeField, so the troop details are left out of serialization and
        /// rebuilt by TroopsInfo from TroopsNo.
        /// </summary>
        private TroopsInformation troopsInfo;

        public RaidRankingInfo(int rank, long userId, int level, string userName, int score, int troopsNo, bool isSelf) {
            this.rank = rank;
            this.userId = userId;
            this.level = level;
            this.userName = userName;
            this.score = score;
            this.troopsNo = troopsNo;
            this.isSelf = isSelf;
        }
        public int Rank { get { return rank; } }
        /// <summary>
        /// Virtual, so a subclass may supply the user id in place of the stored field.
        /// </summary>
        public virtual long UserId { get { return userId; } }
        public int Level { get { return level; } }
        public string UserName { get { return userName; } }
        public int Score { get { return score; } }
        public int TroopsNo { get { return troopsNo; } }
        public bool IsSelf { get { return isSelf; } }
        /// <summary>The row's rating label (GUI_TownB_PvpRankingData): the player's level.</summary>
        public string tag { get { return "Lv." + level; } }
        public TroopsInformation TroopsInfo
        {
            get
            {
                // The lookup runs on first read and its result is cached; if it returns null, the
                // lookup repeats on every later read. For troopsNo 3, the first read asks
                // ShareTroopsDB for troop 3 and later reads return that same object.
                if (troopsInfo == null)
                    troopsInfo = ShareTroopsDB.Instance.GetTroopsInfoByNo(TroopsNo);
                return troopsInfo;
            }
        }
    }
}
