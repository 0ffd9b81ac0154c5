/*
 * Holds one raid's state as received: status and mode, boss and level, a set of ShareTime moments,
 * the boss's hp against damage dealt (attack), the gauge and display texts. The constructor fixes
 * the serialized fields; the player's records are auto-properties set afterwards and are not
 * serialized. The period checks compare ShareTime.minimumTime against half-open windows built from
 * availableTime, holdTime and operationTime. Defeat, HpRatio and BossPhaseDefineData all derive
 * from hp minus attack.
 */
using System;
using UnityEngine;

namespace Share
{
	[Serializable]
	public class RaidInfoData
	{
		[SerializeField]private RAID_STATUS status;
		[SerializeField]private RAID_MODE raidMode;
		[SerializeField]private bool isLatest;
		[SerializeField]private int level;
		[SerializeField]private int bossGuardianNo;
		[SerializeField]private int conditionId;

		[SerializeField]private ShareTime availableTime;
		[SerializeField]private ShareTime holdTime;
		[SerializeField]private ShareTime operationTime;

		[SerializeField]private string iconName;
		
		[SerializeField]private ShareTime openTime;
		[SerializeField]private ShareTime closeTime;
		[SerializeField]private ShareTime afterCloseTime;

		[SerializeField]private int disappearFever;
		[SerializeField]private long hp;
		[SerializeField]private long attack;
		[SerializeField]private long defence;
		[SerializeField]private long magic;
		[SerializeField]private long hit;

		[SerializeField]private int gauge;
		[SerializeField]private bool isHighRank;
		
		[SerializeField]private string name;
		[SerializeField]private string exp;
		[SerializeField]private string specialEffect;

		[SerializeField]private string tweetConserve;
		[SerializeField]private string tweetCleared;
		[SerializeField]private bool isConserveTime;

		public RAID_STATUS Status
		{
			get { return this.status; }
		}

		public RAID_MODE RaidMode
		{
			get { return this.raidMode; }
		}

		public bool IsLatest
		{
			get { return this.isLatest; }
		}

		/// <summary>Whether the player has hit the boss (taken part in the raid).</summary>
		public bool isMember { get { return 0L < this.attack; } }
		/// <summary>
		/// COMBACK is the only status that counts as recovered.
		/// </summary>
		public bool isRecovered { get { return this.status == RAID_STATUS.COMBACK; } }
		/// <summary>
		/// Shows the end of holdTime in month/day hour:minute form followed by まで. It reads
		/// holdTime, not closeTime.
		/// </summary>
		public string raidTimeText { get { return this.holdTime.ToDateTime().ToString("M/d HH:mm") + "まで"; } }
		/// <summary>
		/// The player's own records in this raid and the screen's switches; Raid_GetInfo sets them
		/// from the server answer after construction, but for totalDefeatCount, which no answer
		/// gives (0).
		/// </summary>
		public long userTotal { get; set; }
		public long firstTotal { get; set; }
		public long fastTime { get; set; }
		public int userRank { get; set; }
		public bool ranking_reward_flg { get; set; }
		public long totalDefeatCount { get; set; }
		public long bestRecord { get; set; }
		public long totalCount { get; set; }
		public bool IsPlayed { get { return 0L < this.totalCount; } }
		public bool pause_recorded_quest { get; set; }
		public string endHtml { get; set; }
		// The participants a raid battle's start data carries (SwipeBattleScript); no answer gives it (0), and
		// that data goes unsent (the start is sent with the scene change).
		public int ParticipantCount { get; set; }
		/// <summary>A raid boss battle (RAID mode) rather than the normal raid.</summary>
		public bool IsBoss() { return this.raidMode == RAID_MODE.RAID; }
		/// <summary>The boss's special gauge and phase at the start: gauge of 100, the boss's hp left.</summary>
		public class BossPhaseDefine
		{
			public int ChargeMax;
			public int ChargeCurrent;
			public int Phase;
			public int PhaseMax;
			public long BossCurrentHp;
		}
		/// <summary>
		/// Builds a new object on every read, so changes to the returned object do not reach this
		/// raid. Only the gauge and the remaining hp come from data; the rest is fixed at phase 1
		/// of 1 with a charge maximum of 100.
		/// </summary>
		public BossPhaseDefine BossPhaseDefineData
		{
			get
			{
				BossPhaseDefine define = new BossPhaseDefine();
				define.ChargeMax = 100;
				define.ChargeCurrent = this.gauge;
				define.Phase = 1;
				define.PhaseMax = 1;
				// Defeat is the remaining hp (hp minus attack, floored at 0), not a count of
				// defeats.
				define.BossCurrentHp = Defeat;
				return define;
			}
		}

		/// <summary>
		/// Each DateTime is wrapped in a new ShareTime. The display times (open, close,
		/// after-close) are stored separately from the three times that drive the period checks.
		/// </summary>
		public RaidInfoData (RAID_STATUS aStatus, RAID_MODE aRaidMode, bool aIsLatest, int aLevel, int aBoss, int aCondition,
			DateTime aAvailable, DateTime aHold, DateTime aOpeation, string aIconName,
			DateTime aOpen, DateTime aClose, DateTime aAfterClose,
			int aDisFever, long aHp, long aAtk, long aDef, long aMagic, long aHit,
			int aGauge, bool aIsHigh, string aName, string aExp, string aSpecial,
			string aTweetConserve, string aTweetCleared, bool aIsConserveTime)
		{
			this.status = aStatus;
			this.raidMode = aRaidMode;
			this.isLatest = aIsLatest;
			this.level = aLevel;
			this.bossGuardianNo = aBoss;
			this.conditionId = aCondition;

			this.availableTime = new ShareTime(aAvailable);
			this.holdTime = new ShareTime(aHold);
			this.operationTime = new ShareTime(aOpeation);

			this.iconName = aIconName;

			this.openTime = new ShareTime(aOpen);
			this.closeTime = new ShareTime(aClose);
			this.afterCloseTime = new ShareTime(aAfterClose);

			this.disappearFever = aDisFever;
			this.hp = aHp;
			this.attack = aAtk;
			this.defence = aDef;
			this.magic = aMagic;
			this.hit = aHit;

			this.gauge = aGauge;
			this.isHighRank = aIsHigh;
			
			this.name = aName;
			this.exp = aExp;
			this.specialEffect = aSpecial;

			this.tweetConserve = aTweetConserve;
			this.tweetCleared = aTweetCleared;
			this.isConserveTime = aIsConserveTime;
		}

		/// <summary>
		/// True from availableTime up to, but not including, holdTime.
		/// </summary>
		public bool isHolding()
		{
			DateTime nowTime = ShareTime.minimumTime;
			return this.availableTime.ToDateTime() <= nowTime && nowTime < this.holdTime.ToDateTime();
		}

		/// <summary>
		/// Covers the stretch after holding ends, from holdTime up to operationTime. For example,
		/// with hold at 12:00 and operation at 18:00, 12:00 counts but 18:00 does not.
		/// </summary>
		public bool isEventAfterglow()
		{
			DateTime nowTime = ShareTime.minimumTime;
			return this.holdTime.ToDateTime() <= nowTime && nowTime < this.operationTime.ToDateTime();
		}

		/// <summary>
		/// Covers availableTime up to operationTime, which spans both previous windows when the
		/// three times are in order.
		/// </summary>
		public bool isRaidPeriod()
		{
			DateTime nowTime = ShareTime.minimumTime;
			return this.availableTime.ToDateTime() <= nowTime && nowTime < this.operationTime.ToDateTime();
		}

		///第2関数群
		public ShareTime AvailableTime{get{return this.availableTime;}}
		public ShareTime HoldTime{get{return this.holdTime;}}
		public ShareTime OperationTime{get{return this.operationTime;}}

		public string IconName{get{return this.iconName;}}

		public ShareTime OpenTime{get{return this.openTime;}}
		public ShareTime CloseTime{get{return this.closeTime;}}
		public ShareTime AfterCloseTime{get{return this.afterCloseTime;}}

		public int BossGuardianNo{get{return this.bossGuardianNo;}}
		public int DisappearFever{get{return this.disappearFever;}}
		public long Hp{get{return this.hp;}}
		public long Attack{get{return this.attack;}}
		public long Defence{get{return this.defence;}}
		public long Magic{get{return this.magic;}}
		public long Hit{get{return this.hit;}}

		public int Gauge{get{return this.gauge;}}
		public bool IsHighRank{get{return this.isHighRank;}}

		public int Level{get{return this.level;}}
		public int ConditionId{get{return this.conditionId;}}

		/// <summary>
		/// Gives the remaining boss hp. For example, hp 1000 with attack 250 gives 750, while
		/// attack 1500 gives 0 rather than -500.
		/// </summary>
		public long Defeat
		{
			get
			{
				long remain = this.hp - this.attack;
				if (remain < 0L)
				{
					remain = 0L;
				}
				return remain;
			}
		}
		/// <summary>
		/// The remaining share of hp, computed in double. For example, hp 1000 with attack 250
		/// gives 0.75.
		/// </summary>
		public float HpRatio{get{return (float)((double)Defeat / (double)this.hp);}}

		public GuardianInformation Guardian
		{
			get
			{
				// Looks up the boss guardian in ShareDefenseDB on every read; nothing is cached.
				return ShareDefenseDB.Instance.GetGuardianInfoByNo(this.bossGuardianNo);
			}
		}
		
		public string Name{get{return this.name;}}
		public string Exp{get{return this.exp;}}
		public string SpecialEffect{get{return this.specialEffect;}}
		
		public string TweetConserve{get{return this.tweetConserve;}}
		public string TweetCleared{get{return this.tweetCleared;}}
		public bool IsConserveTime{get{return this.isConserveTime;}}

	}
}
