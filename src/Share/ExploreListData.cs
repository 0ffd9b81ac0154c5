/*
 * Describes one explore spot as the spot list shows it. It is built by one of three constructors,
 * each fixing the explore type to NORMAL, SECRET or HELP. Each constructor gives the values its
 * type doesn't take fixed defaults (0, false, empty or null text, or ShareTime.DAYTIME00) and
 * builds requirements from areaId. status, scheduleText and limitText compare stored times with
 * ShareTime.DAYTIME00. The event values are plain settable properties filled after construction.
 */
using System;

namespace Share
{
	
	[Serializable()]
	public class ExploreListData
	{
		
		[UnityEngine.SerializeField]
		private int m_spotId;
		
		
		[UnityEngine.SerializeField]
		private int m_areaId;
		
		
		[UnityEngine.SerializeField]
		private long m_idx;
		
		
		[UnityEngine.SerializeField]
		private int m_partyIdx;
		
		
		[UnityEngine.SerializeField]
		private EXPLORE_STATUS m_status;
		
		
		[UnityEngine.SerializeField]
		private ShareTime m_return;
		
		
		[UnityEngine.SerializeField]
		private string m_name;
		
		
		[UnityEngine.SerializeField]
		private string m_description;
		
		
		[UnityEngine.SerializeField]
		private float m_timeRate;
		
		
		[UnityEngine.SerializeField]
		private float m_tpRate;
		
		
		[UnityEngine.SerializeField]
		private EXPLORE_TYPE m_exploreType;
		
		
		[UnityEngine.SerializeField]
		private int m_helpPoint;
		
		
		[UnityEngine.SerializeField]
		private ShareTime m_helpLimitAt;
		
		
		[UnityEngine.SerializeField]
		private bool m_isExploreStart;
		
		
		[UnityEngine.SerializeField]
		private bool m_isAutoFormation;
		
		
		[UnityEngine.SerializeField]
		private int m_formationIdx;
		
		
		[UnityEngine.SerializeField]
		private bool m_isCompleteHelp;
		
		
		[UnityEngine.SerializeField]
		private ShareTime m_exploreStartAt;
		
		
		[UnityEngine.SerializeField]
		private ShareTime m_exploreCompleteAt;
		
		
		[UnityEngine.SerializeField]
		private bool m_isFriendHelpOK;
		
		
		[UnityEngine.SerializeField]
		private int m_resistDifficulty;
		
		
		[UnityEngine.SerializeField]
		private ExploreRequireInfo m_exploreRequireInfo;
		
		
		[UnityEngine.SerializeField]
		private int m_pickItemId;
		
		
		[UnityEngine.SerializeField]
		private int m_predatorLevel;
		
		
		[UnityEngine.SerializeField]
		private string m_predatorName;
		
		
		[UnityEngine.SerializeField]
		private int m_predatorImageId;
		
		
		/// <summary>
		/// NORMAL spot. idx0 is stored as partyIdx, and the help limit is set to DAYTIME00 with
		/// help point 0, no pick item and no predator.
		/// </summary>
		public ExploreListData (int spotId, int areaId, long idx, int idx0, EXPLORE_STATUS status, System.DateTime returnTime, string name, string description, float timeRate, float tpRate, bool isAutoF, int formationIdx, bool isCompHelp, System.DateTime startAt, System.DateTime compAt, bool isFriendHelp, int resist)
		{
			this.m_exploreType = EXPLORE_TYPE.NORMAL;
			{
				this.m_spotId = spotId;
				this.m_areaId = areaId;
				this.m_idx = idx;
				this.m_partyIdx = idx0;
				this.m_status = status;
				this.m_return = new ShareTime (returnTime);
				this.m_name = name;
				this.m_description = description;
				this.m_timeRate = timeRate;
				this.m_tpRate = tpRate;
				this.m_isAutoFormation = isAutoF;
				this.m_formationIdx = formationIdx;
				this.m_isCompleteHelp = isCompHelp;
				this.m_exploreStartAt = new ShareTime (startAt);
				this.m_exploreCompleteAt = new ShareTime (compAt);
				this.m_isFriendHelpOK = isFriendHelp;
				this.m_resistDifficulty = resist;
				this.m_helpLimitAt = new ShareTime (ShareTime.DAYTIME00);
				this.m_helpPoint = 0;
				this.m_isExploreStart = false;
				// Every constructor passes areaId as ExploreRequireInfo's eSpotId.
				this.m_exploreRequireInfo = new ExploreRequireInfo (areaId);
				this.m_predatorLevel = 0;
				this.m_predatorImageId = 0;
				this.m_predatorName = string.Empty;
				this.m_pickItemId = 0;
			}
		}
		
		/// <summary>
		/// SECRET spot. It takes a help limit, a help point and a pick item, and sets time and TP
		/// rates to 0. formationIdx, isFriendHelpOK and resistDifficulty keep their default values.
		/// </summary>
		public ExploreListData (int spotId, int areaId, long idx, int partyIdx, EXPLORE_STATUS status, System.DateTime returnTime, System.DateTime helpLimitAt, int helpPoint, bool isCompHelp, System.DateTime startAt, System.DateTime compAt, string name, string description, int pickItemId)
		{
			this.m_exploreType = EXPLORE_TYPE.SECRET;
			{
				this.m_spotId = spotId;
				this.m_areaId = areaId;
				this.m_idx = idx;
				this.m_partyIdx = partyIdx;
				this.m_name = name;
				this.m_description = description;
				this.m_status = status;
				this.m_return = new ShareTime (returnTime);
				this.m_helpLimitAt = new ShareTime (helpLimitAt);
				this.m_helpPoint = helpPoint;
				this.m_isCompleteHelp = isCompHelp;
				this.m_exploreStartAt = new ShareTime (startAt);
				this.m_exploreCompleteAt = new ShareTime (compAt);
				this.m_isAutoFormation = false;
				this.m_timeRate = 0;
				this.m_tpRate = 0;
				this.m_isExploreStart = false;
				this.m_exploreRequireInfo = new ExploreRequireInfo (areaId);
				this.m_pickItemId = pickItemId;
				this.m_predatorLevel = 0;
				this.m_predatorName = string.Empty;
				this.m_predatorImageId = 0;
			}
		}
		
		/// <summary>
		/// HELP spot. Name and description are null, and start and complete times are DAYTIME00, so
		/// limitText gives "あと 0 分". It also takes predator level, name and image.
		/// </summary>
		public ExploreListData (int spotId, int areaId, long idx, int partyIdx, EXPLORE_STATUS status, System.DateTime returnTime, System.DateTime helpLimitAt, bool isExploreStart, bool isAutoFormation, int pickItemId, int predatorLevel, string predatorName, int predatorImageId)
		{
			this.m_exploreType = EXPLORE_TYPE.HELP;
			{
				this.m_spotId = spotId;
				this.m_areaId = areaId;
				this.m_idx = idx;
				this.m_partyIdx = partyIdx;
				this.m_status = status;
				this.m_return = new ShareTime (returnTime);
				this.m_helpLimitAt = new ShareTime (helpLimitAt);
				this.m_isExploreStart = isExploreStart;
				this.m_helpPoint = 0;
				this.m_isAutoFormation = isAutoFormation;
				this.m_isCompleteHelp = false;
				this.m_exploreStartAt = new ShareTime (ShareTime.DAYTIME00);
				this.m_exploreCompleteAt = new ShareTime (ShareTime.DAYTIME00);
				this.m_name = null;
				this.m_description = null;
				this.m_timeRate = 0;
				this.m_tpRate = 0;
				this.m_exploreRequireInfo = new ExploreRequireInfo (areaId);
				this.m_pickItemId = pickItemId;
				this.m_predatorLevel = predatorLevel;
				this.m_predatorName = predatorName;
				this.m_predatorImageId = predatorImageId;
			}
		}
		
		
		/// <summary>
		/// True only for spots built by the SECRET constructor.
		/// </summary>
		public bool IsSecretExplore { get { return this.exploreType == EXPLORE_TYPE.SECRET; } }

		public int spotId {
			get { return this.m_spotId; }
		}
		
		
		public int areaId {
			get { return this.m_areaId; }
		}
		
		
		public long idx {
			get { return this.m_idx; }
		}
		
		
		public int partyIdx {
			get { return this.m_partyIdx; }
		}
		
		
		/// <summary>
		/// A stored EXPLORING is reported as FINISHED once the return time is at or before
		/// DAYTIME00; every other state is returned as stored. IsNew and StageFlags read the stored
		/// field, not this mapping.
		/// </summary>
		public EXPLORE_STATUS status {
			get {
				if (this.m_status == EXPLORE_STATUS.EXPLORING) {
					if (this.m_return.ToDateTime () <= ShareTime.DAYTIME00) {
						return EXPLORE_STATUS.FINISHED;
					}
				}
				return this.m_status;
			}
		}
		
		
		public ShareTime returnTime {
			get { return this.m_return; }
		}
		
		
		/// <summary>
		/// Span from DAYTIME00 to the return time, prefixed "あと ". A zero or negative span gives
		/// "あと 0 分", and otherwise ShareUtils.ToTimeString formats the span with the four patterns
		/// below.
		/// </summary>
		public string scheduleText {
			get {
				System.TimeSpan span = this.m_return.ToDateTime () - ShareTime.DAYTIME00;
				if (span <= System.TimeSpan.Zero) {
					return "あと 0 分";
				}
				string[] format = new string[] {
					"{0} 日",
					"{1} 時間 {2} 分",
					"{2} 分",
					"{3} 秒"
				};
				return "あと " + ShareUtils.ToTimeString (span, format);
			}
		}
		
		
		public string name {
			get { return this.m_name; }
		}
		
		
		public string description {
			get { return this.m_description; }
		}
		
		
		public float timeRate {
			get { return this.m_timeRate; }
		}
		
		
		public float tpRate {
			get { return this.m_tpRate; }
		}
		
		
		public EXPLORE_TYPE exploreType {
			get { return this.m_exploreType; }
		}
		
		
		public int helpPoint {
			get { return this.m_helpPoint; }
		}
		
		
		public ShareTime helpLimitAt {
			get { return this.m_helpLimitAt; }
		}
		
		
		/// <summary>
		/// Like scheduleText but measured to exploreCompleteAt, with a fixed "1 分" as the fourth
		/// pattern and two extra true flags passed to ToTimeString.
		/// </summary>
		public string limitText {
			get {
				System.TimeSpan span = this.m_exploreCompleteAt.ToDateTime () - ShareTime.DAYTIME00;
				if (span <= System.TimeSpan.Zero) {
					return "あと 0 分";
				}
				string[] format = new string[] {
					"{0} 日",
					"{1} 時間",
					"{2} 分",
					"1 分"
				};
				return "あと " + ShareUtils.ToTimeString (span, format, true, true);
			}
		}
		
		
		public bool isExploreStart {
			get { return this.m_isExploreStart; }
		}
		
		
		public bool isAutoFormation {
			get { return this.m_isAutoFormation; }
		}
		
		
		public int formationIdx {
			get { return this.m_formationIdx; }
		}
		
		
		public bool isCompleteHelp {
			get { return this.m_isCompleteHelp; }
		}
		
		
		public ShareTime exploreStartAt {
			get { return this.m_exploreStartAt; }
		}
		
		
		public ShareTime exploreCompleteAt {
			get { return this.m_exploreCompleteAt; }
		}
		
		
		public bool isFriendHelpOK {
			get { return this.m_isFriendHelpOK; }
		}
		
		
		public int resistDifficulty {
			get { return this.m_resistDifficulty; }
		}
		
		
		public ExploreRequireInfo exploreRequireInfo {
			get { return this.m_exploreRequireInfo; }
		}
		
		
		public int pickItemId {
			get { return this.m_pickItemId; }
		}
		
		
		public int predatorLevel {
			get { return this.m_predatorLevel; }
		}
		
		
		public string predatorName {
			get { return this.m_predatorName; }
		}
		
		
		public int predatorImageId {
			get { return this.m_predatorImageId; }
		}
		
		/// <summary>New until a run has been started on it; cleared (flags above 0) once one has come home.</summary>
		public bool IsNew { get { return this.m_status == EXPLORE_STATUS.NONE && !this.m_isExploreStart; } }
		/// <summary>
		/// Gives 1 only when the stored status is FINISHED. An EXPLORING spot whose return time has
		/// passed still gives 0 here.
		/// </summary>
		public int StageFlags { get { return this.m_status == EXPLORE_STATUS.FINISHED ? 1 : 0; } }
		
		/// <summary>
		/// The event the spot belongs to (0 none), its message and end, the messages and cheers
		/// the run got, and its bonus texts; the list answer sets them.
		/// </summary>
		public int eventId { get; set; }
		public string eventMessage { get; set; }
		public System.DateTime eventEnd { get; set; }
		public int messageNum { get; set; }
		public int snsCnt { get; set; }
		public string BonusExplanation { get; set; }
		public string SecretBonusExplanation { get; set; }
		/// <summary>
		/// A spot counts as an event only with a non-zero eventId, and eventId is 0 until it is
		/// set.
		/// </summary>
		public bool isEvent { get { return this.eventId != 0; } }
		public bool IsSecretEvent { get { return isEvent && this.m_exploreType == EXPLORE_TYPE.SECRET; } }
		/// <summary>Time left until the event ends, as a span (zero or less once it is over).</summary>
		public ShareTime eventEndDate { get { return new ShareTime(this.eventEnd - ShareTime.Now); } }
		/// <summary>
		/// False for spots that aren't events, whatever eventEnd holds.
		/// </summary>
		public bool isEventFinished { get { return isEvent && this.eventEnd <= ShareTime.Now; } }
	}
}
