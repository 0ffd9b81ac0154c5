/*
 * Holds a finished raid's result for the reward screen: the boss, level, participant count, start
 * and end dates, overall damage figures and an array of RaidUserRewardInfo in List. The
 * constructor sets everything except missionComp and showRankingReward, and those constructor-set
 * values are read-only. The dates are kept as ShareTime and converted on each read. ShareRaid's
 * offline path reports REWARD_NOT_FOUND when EndDate is not after ShareTime.minimumTime.
 */
using System;
using UnityEngine;

namespace Share
{
	[Serializable]
	public class RaidRewardData
	{
		[SerializeField] private RAID_STATUS status;
		[SerializeField] private RAID_MODE raidMode;
		[SerializeField] private int bossGuardianNo;
		[SerializeField] private int raidLv;
		[SerializeField] private int totalParticipantNum;
		[SerializeField] private ShareTime startDate;
		[SerializeField] private ShareTime endDate;
		[SerializeField] private int totalDefeatRate;
		[SerializeField] private long totalDamage;
		[SerializeField] private long totalDamageRank;
		[SerializeField] private RaidUserRewardInfo[] list;
		[SerializeField] private string iconName;
		[SerializeField] private string tweetText;

		public RAID_STATUS Status
		{
			get { return this.status; }
		}

		public RAID_MODE RaidMode
		{
			get { return this.raidMode; }
		}

		/// <summary>
		/// The parameter names differ from the fields: aDef fills totalDefeatRate, aTotal fills
		/// totalDamage and aRank fills totalDamageRank. aList is stored as the same array reference
		/// and may be null.
		/// </summary>
		public RaidRewardData(RAID_STATUS aStatus, RAID_MODE aRaidMode, int aGuardianNo, int aLv, int aTotalNum, DateTime aStart, DateTime aEnd,
			int aDef, long aTotal, long aRank, RaidUserRewardInfo[] aList, string aIconName, string aTweet)
		{
			this.status = aStatus;
			this.raidMode = aRaidMode;
			this.bossGuardianNo = aGuardianNo;
			this.raidLv = aLv;
			this.totalParticipantNum = aTotalNum;
			this.startDate = new ShareTime(aStart);
			this.endDate = new ShareTime(aEnd);
			this.totalDefeatRate = aDef;
			this.totalDamage = aTotal;
			this.totalDamageRank = aRank;
			this.list = aList;
			this.iconName = aIconName;
			this.tweetText = aTweet;
		}

		public int BossGuardianNo
		{
			get { return this.bossGuardianNo; }
		}

		public int RaidLv
		{
			get { return this.raidLv; }
		}

		public int TotalParticipantNum
		{
			get { return this.totalParticipantNum; }
		}

		public DateTime StartDate
		{
			get { return this.startDate.ToDateTime(); }
		}

		public DateTime EndDate
		{
			get { return this.endDate.ToDateTime(); }
		}

		public int TotalDefeatRate
		{
			get { return this.totalDefeatRate; }
		}

		public long TotalDamage
		{
			get { return this.totalDamage; }
		}

		public long TotalDamageRank
		{
			get { return this.totalDamageRank; }
		}

		/// <summary>
		/// Returns the stored array itself, so changes made by callers show up in this object.
		/// </summary>
		public RaidUserRewardInfo[] List
		{
			get { return this.list; }
		}

		public string IconName
		{
			get { return this.iconName; }
		}

		public string TweetText
		{
			get { return this.tweetText; }
		}

		// The reward screen's names (Gui.RaidReward).
		/// <summary>YET while no raid has been held (the event rests), else FIXED.</summary>
		public RESULT_STATUS resultStatus { get { return this.status == RAID_STATUS.NONE ? RESULT_STATUS.YET : RESULT_STATUS.FIXED; } }
		/// <summary>The pages (URLs) shown in the mission-complete and ranking-reward panes; null shows none.</summary>
		public string missionComp { get; set; }
		public string showRankingReward { get; set; }
	}
}
