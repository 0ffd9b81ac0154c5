/*
 * Holds the PvP data the client shows: one battle record per PvpHistoryData with its nested
 * DefenseData and AttackRate entries, the player's ranking state in PvpRankingInformation, and the
 * reward table built from PvpRewardInformation, PvpRewardData and PvpRewardItem. Values come in
 * through constructors and are kept in [SerializeField] private fields, with properties on top
 * that mostly only read them. Dates are stored as ShareTime and turned back into DateTime on each
 * read. A few auto-properties are filled in later from a server answer. PvpHistoryData maps its
 * stored results to text through SharePvp.Instance and to a colour itself, and
 * PvpRankingInformation picks a default PvpRankingType by matching its rank change value.
 */
using System;
using System.Linq;
using UnityEngine;
using evrovel.unity.linq;

namespace Share
{
	/// <summary>
	/// One PvP battle record: both sides' results, points, attacker details and troops, plus one
	/// DefenseData per defense. Only the [SerializeField] fields are part of its serialized data.
	/// </summary>
	[Serializable]
	public class PvpHistoryData
	{
		/// <summary>
		/// Copies each argument into its field as is. Arrays are kept by reference, so later
		/// changes to attackTroops or defenseData show through AttackTroops and DefenseDatas. Note
		/// that isRevenge lands in m_Watch (IsWatch) and defenseResult in m_Result
		/// (PvpAvoidResult).
		/// </summary>
		public PvpHistoryData(PVP_TYPE avoidOrAttack, bool isRevenge, bool isGoToEvent, string roomName, PVP_DEFENSE_RESULT defenseResult, PVP_ATTACK_RESULT attackResult, int dp, DateTime playDate, int attackUserId, int attackMemberLevel, int attackTeamPower, int deffenseUserId, bool isMyGuardianWin, bool isEnemyGuardianWin, bool isExpeditionGuardianResult, int attackGeneralImage, int defenseGeneralImage, int rank, TroopsData[] attackTroops, int winCount, PvpHistoryData.DefenseData[] defenseData)
		{
			this.m_Type = avoidOrAttack;
			this.m_Watch = isRevenge;
			this.m_GoEvent = isGoToEvent;
			this.m_RoomName = roomName;
			this.m_Result = defenseResult;
			this.m_AttackResult = attackResult;
			this.m_Dp = dp;
			// The date is kept as a ShareTime and is converted back by PlayDate on every read.
			this.m_Date = new ShareTime(playDate);
			this.m_AttackUserId = attackUserId;
			this.m_AttackMemberLevel = attackMemberLevel;
			this.m_AttackTeamPower = attackTeamPower;
			this.m_DeffenseUserId = deffenseUserId;
			this.m_IsMyGuardianWin = isMyGuardianWin;
			this.m_IsEnemyGuardianWin = isEnemyGuardianWin;
			this.m_IsExpeditionGuardianResult = isExpeditionGuardianResult;
			this.m_AttackGeneralImage = attackGeneralImage;
			this.g_DefenseGeneralImage = defenseGeneralImage;
			this.m_Rank = rank;
			this.m_AttackTroops = attackTroops;
			this.m_WinCount = winCount;
			this.m_DefenseDatas = defenseData;
		}

		/// <summary>
		/// The record's side; GetResultString and GetResultColor branch on whether it is AVOID.
		/// </summary>
		public PVP_TYPE PvpType
		{
			get
			{
				return this.m_Type;
			}
		}

		/// <summary>
		/// Filled from the constructor's isRevenge argument and, unlike the other stored flags, can
		/// be changed after the record is built.
		/// </summary>
		public bool IsWatch
		{
			get
			{
				return this.m_Watch;
			}
			set
			{
				this.m_Watch = value;
			}
		}

		public bool IsGoEvent
		{
			get
			{
				return this.m_GoEvent;
			}
		}

		public string RoomName
		{
			get
			{
				return this.m_RoomName;
			}
		}

		public PVP_DEFENSE_RESULT PvpAvoidResult
		{
			get
			{
				return this.m_Result;
			}
		}

		public PVP_ATTACK_RESULT PvpAttackResult
		{
			get
			{
				return this.m_AttackResult;
			}
		}

		public int Dp
		{
			get
			{
				return this.m_Dp;
			}
		}

		public DateTime PlayDate
		{
			get
			{
				return this.m_Date.ToDateTime();
			}
		}

		public int AttackUserId
		{
			get
			{
				return this.m_AttackUserId;
			}
		}

		public int AttackMemberLevel
		{
			get
			{
				return this.m_AttackMemberLevel;
			}
		}

		public int AttackTeamPower
		{
			get
			{
				return this.m_AttackTeamPower;
			}
		}

		public int DeffenseUserId
		{
			get
			{
				return this.m_DeffenseUserId;
			}
		}

		public bool IsMyGuardianWin
		{
			get
			{
				return this.m_IsMyGuardianWin;
			}
		}

		public bool IsEnemyGuardianWin
		{
			get
			{
				return this.m_IsEnemyGuardianWin;
			}
		}

		public bool IsExpeditionGuardianResult
		{
			get
			{
				return this.m_IsExpeditionGuardianResult;
			}
		}

		public int AttackGeneralImage
		{
			get
			{
				return this.m_AttackGeneralImage;
			}
		}

		public int DefenseGeneralImage
		{
			get
			{
				return this.g_DefenseGeneralImage;
			}
		}

		public int Rank
		{
			get
			{
				return this.m_Rank;
			}
		}

		/// <summary>
		/// Returns the stored array itself, not a copy, so changing its elements changes this
		/// record.
		/// </summary>
		public TroopsData[] AttackTroops
		{
			get
			{
				return this.m_AttackTroops;
			}
		}

		public int WinCount
		{
			get
			{
				return this.m_WinCount;
			}
		}

		public PvpHistoryData.DefenseData[] DefenseDatas
		{
			get
			{
				return this.m_DefenseDatas;
			}
		}

		/// <summary>
		/// Picks which stored result to show from the viewer's side. With isAvoid true, an AVOID
		/// record gives its defense result and any other type gives its attack result; with isAvoid
		/// false the choice is swapped. The text comes from the matching SharePvp.Instance.ToString
		/// overload.
		/// </summary>
		public string GetResultString(bool isAvoid)
		{
			if (isAvoid)
			{
				if (this.PvpType == PVP_TYPE.AVOID)
				{
					return SharePvp.Instance.ToString(this.PvpAvoidResult);
				}
				return SharePvp.Instance.ToString(this.PvpAttackResult);
			}
			else
			{
				if (this.PvpType == PVP_TYPE.AVOID)
				{
					return SharePvp.Instance.ToString(this.PvpAttackResult);
				}
				return SharePvp.Instance.ToString(this.PvpAvoidResult);
			}
		}

		/// <summary>
		/// Uses the same side choice as GetResultString, but always ends with a PVP_DEFENSE_RESULT
		/// so one switch covers both sides.
		/// </summary>
		public Color32 GetResultColor(bool isAvoid)
		{
			PVP_DEFENSE_RESULT pvp_DEFENSE_RESULT;
			if (isAvoid)
			{
				if (this.m_Type == PVP_TYPE.AVOID)
				{
					pvp_DEFENSE_RESULT = this.m_Result;
				}
				else
				{
					// The cast keeps the attack result's numeric value, so it is coloured as the
					// PVP_DEFENSE_RESULT member with that same number.
					pvp_DEFENSE_RESULT = (PVP_DEFENSE_RESULT)this.m_AttackResult;
				}
			}
			else if (this.m_Type == PVP_TYPE.AVOID)
			{
				pvp_DEFENSE_RESULT = (PVP_DEFENSE_RESULT)this.m_AttackResult;
			}
			else
			{
				pvp_DEFENSE_RESULT = this.m_Result;
			}

			// @formatter:off
			switch (pvp_DEFENSE_RESULT)
			{
				// Any value not listed below, including an attack result whose number matches none
				// of the listed cases, is drawn red.
				default: return new Color32(255,   0,   0, 255);// 赤
				
				case PVP_DEFENSE_RESULT.PEACE:
					return new Color32(255, 128,   0, 255);// オレンジ
				               
				case PVP_DEFENSE_RESULT.LOSE_GUARDIAN:
					return new Color32(255, 255,   0, 255);// 黄色
				               
				case PVP_DEFENSE_RESULT.LOSE:
					return new Color32(128, 255,   0, 255);// 黄緑
				               
				case PVP_DEFENSE_RESULT.WIN_GUARDIAN:
					return new Color32(  0, 224, 255, 255);// 水色
				               
				case PVP_DEFENSE_RESULT.WIN:
					return new Color32(255, 128, 255, 255);// ピンク
			}
			// @formatter:on
		}

		[SerializeField]
		private PVP_TYPE m_Type;

		[SerializeField]
		private bool m_Watch;

		[SerializeField]
		private bool m_GoEvent;

		[SerializeField]
		private string m_RoomName;

		[SerializeField]
		private PVP_DEFENSE_RESULT m_Result;

		[SerializeField]
		private PVP_ATTACK_RESULT m_AttackResult;

		[SerializeField]
		private int m_Dp;

		[SerializeField]
		private ShareTime m_Date;

		[SerializeField]
		private int m_AttackUserId;

		[SerializeField]
		private int m_AttackMemberLevel;

		[SerializeField]
		private int m_AttackTeamPower;

		[SerializeField]
		private int m_DeffenseUserId;

		[SerializeField]
		private bool m_IsMyGuardianWin;

		[SerializeField]
		private bool m_IsEnemyGuardianWin;

		[SerializeField]
		private bool m_IsExpeditionGuardianResult;

		[SerializeField]
		private int m_AttackGeneralImage;

		[SerializeField]
		private int g_DefenseGeneralImage;

		[SerializeField]
		private int m_Rank;

		[SerializeField]
		private TroopsData[] m_AttackTroops;

		[SerializeField]
		private int m_WinCount;

		[SerializeField]
		private PvpHistoryData.DefenseData[] m_DefenseDatas;

		/// <summary>The side that won: the attacker on a victory result, else the defender.</summary>
		public PVP_TYPE winnerPvpType
		{
			get
			{
				bool attackWon = this.m_AttackResult == PVP_ATTACK_RESULT.SOLID_VICTORY || this.m_AttackResult == PVP_ATTACK_RESULT.RUNAWAY_VICTORY || this.m_AttackResult == PVP_ATTACK_RESULT.WINNING;
				return attackWon ? PVP_TYPE.ATTACK : PVP_TYPE.DEFENSE;
			}
		}
		/// <summary>The battle's time (ms) and its percentages; the answer sets them (0 until then).</summary>
		public int battleTime { get; set; }
		/// <summary>
		/// These auto-properties, like battleTime, have no SerializeField, so Unity's serializer
		/// leaves them out and they hold only what code sets at run time.
		/// </summary>
		public int couneagePercent { get; set; }
		public int residualAssetPercent { get; set; }

		/// <summary>
		/// Seven float rates, one per constructor argument, stored and returned unchanged with no
		/// computation here.
		/// </summary>
		[Serializable]
		public class AttackRate
		{
			public AttackRate(float troops, float guardian, float normal, float guardianPowerSum, float guardianSkill, float guardianSp, float total)
			{
				this.telretiaPvpAttackRateTroops = troops;
				this.telretiaPvpAttackRateGuardian = guardian;
				this.telretiaPvpAttackRateNormal = normal;
				this.telretiaAttackRateGuardianPowerSum = guardianPowerSum;
				this.telretiaAttackRateGuardianSkill = guardianSkill;
				this.telretiaAttackRateGuardianSp = guardianSp;
				this.telretiaPvpAttackRateTotal = total;
			}

			public float TelretiaPvpAttackRateTroops
			{
				get
				{
					return this.telretiaPvpAttackRateTroops;
				}
			}

			public float TelretiaPvpAttackRateGuardian
			{
				get
				{
					return this.telretiaPvpAttackRateGuardian;
				}
			}

			public float TelretiaPvpAttackRateNormal
			{
				get
				{
					return this.telretiaPvpAttackRateNormal;
				}
			}

			public float TelretiaAttackRateGuardianPowerSum
			{
				get
				{
					return this.telretiaAttackRateGuardianPowerSum;
				}
			}

			public float TelretiaAttackRateGuardianSkill
			{
				get
				{
					return this.telretiaAttackRateGuardianSkill;
				}
			}

			public float TelretiaAttackRateGuardianSp
			{
				get
				{
					return this.telretiaAttackRateGuardianSp;
				}
			}

			public float TelretiaPvpAttackRateTotal
			{
				get
				{
					return this.telretiaPvpAttackRateTotal;
				}
			}

			[SerializeField]
			private float telretiaPvpAttackRateTroops;

			[SerializeField]
			private float telretiaPvpAttackRateGuardian;

			[SerializeField]
			private float telretiaPvpAttackRateNormal;

			[SerializeField]
			private float telretiaAttackRateGuardianPowerSum;

			[SerializeField]
			private float telretiaAttackRateGuardianSkill;

			[SerializeField]
			private float telretiaAttackRateGuardianSp;

			[SerializeField]
			private float telretiaPvpAttackRateTotal;
		}

		[Serializable]
		public class DefenseData
		{
			/// <summary>
			/// Stores each argument as is. guardianSp is kept by reference and read by
			/// isUseSpSkill, and skillUsingNumber backs both TelretiaSpSkillUse and
			/// TelretiaGuardianSpUseIndex.
			/// </summary>
			public DefenseData(TroopsData[] troops, GuardianData guardian, int rateToPre, int rateToSrc, int stopGuardianMember, int resultType, PvpHistoryData.AttackRate attackRate, int skillUsingNumber, int[] guardianSp)
			{
				this.m_Troops = troops;
				this.m_Guardian = guardian;
				this.m_RateToPrevious = rateToPre;
				this.m_RateToSource = rateToSrc;
				this.m_StopGuardianMember = stopGuardianMember;
				this.m_ResultType = resultType;
				this.m_AttackRate = attackRate;
				this.k_SkillUsingNumber = skillUsingNumber;
				this.k_GuardianSp = guardianSp;
			}

			public TroopsData[] Troops
			{
				get
				{
					return this.m_Troops;
				}
			}

			public GuardianData Guardian
			{
				get
				{
					return this.m_Guardian;
				}
			}

			public int RateToPrevious
			{
				get
				{
					return this.m_RateToPrevious;
				}
			}

			public int RateToSource
			{
				get
				{
					return this.m_RateToSource;
				}
			}

			public int StopGuardianMember
			{
				get
				{
					return this.m_StopGuardianMember;
				}
			}

			public int ResultType
			{
				get
				{
					return this.m_ResultType;
				}
			}

			public PvpHistoryData.AttackRate TelretiaPvpAttackRate
			{
				get
				{
					return this.m_AttackRate;
				}
			}

			/// <summary>
			/// False when no guardian object was given or when its GuardianNo is 0, so a
			/// GuardianData with number 0 counts as no guardian.
			/// </summary>
			public bool HasGuardian
			{
				get
				{
					return this.m_Guardian != null && this.m_Guardian.GuardianNo != 0;
				}
			}

			public int TelretiaSpSkillUse
			{
				get
				{
					return this.k_SkillUsingNumber;
				}
			}

			/// <summary>
			/// Turns the stored skill number into a zero-based index: a negative number gives -1
			/// and any other number is reduced by one, so 3 gives 2 and 0 also gives -1.
			/// </summary>
			public int TelretiaGuardianSpUseIndex
			{
				get
				{
					if (this.TelretiaSpSkillUse < 0)
					{
						return -1;
					}
					return this.TelretiaSpSkillUse - 1;
				}
			}

			/// <summary>
			/// Reports whether k_GuardianSp holds a non-zero entry at position attack. attack must
			/// be a valid index into the array given to the constructor, or the lookup throws.
			/// </summary>
			public bool isUseSpSkill(int attack)
			{
				return this.k_GuardianSp[attack] != 0;
			}

			[SerializeField]
			private TroopsData[] m_Troops;

			[SerializeField]
			private GuardianData m_Guardian;

			[SerializeField]
			private int m_RateToPrevious;

			[SerializeField]
			private int m_RateToSource;

			[SerializeField]
			private int m_StopGuardianMember;

			[SerializeField]
			private int m_ResultType;

			[SerializeField]
			private PvpHistoryData.AttackRate m_AttackRate;

			[SerializeField]
			private int k_SkillUsingNumber;

			[SerializeField]
			private int[] k_GuardianSp;

			/// <summary>The leader's place in the team and the time (ms) the defense was wiped out; the answer sets them.</summary>
			public int leaderIndex { get; set; }
			public int extermination { get; set; }
		}
	}

	[Serializable]
	public class PvpRankingInformation
	{
		/// <summary>
		/// Maps isRanking true to PVP_EXEC_STATE.RANKING and false to DEADLINE, then forwards to
		/// the main constructor with -1 for both rankChange and pvpPoint.
		/// </summary>
		[Obsolete("Don't Use.")]
		public PvpRankingInformation(int ownRankNo, bool isRanking, DateTime endDate, DateTime nextPlayableDate, int continueWinningCount, string rewardDate, PvpRewardInformation rewardInfo, PvpRankingType[] rankingTypes, int possessGold, int rankType, int pvpInitPoint = -1, int winningCount = -1, int pvpChangePoint = -1, int winGuardianCount = -1)
			: this(ownRankNo, ((!isRanking) ? PVP_EXEC_STATE.DEADLINE : PVP_EXEC_STATE.RANKING), endDate, nextPlayableDate, continueWinningCount, rewardDate, rewardInfo, rankingTypes, possessGold, rankType, -1, -1)
		{
		}

		/// <summary>
		/// m_TelretiaPvpPoint is never assigned here, so TelretiaPvpPoint stays 0 whatever pvpPoint is.
		/// </summary>
		public PvpRankingInformation(int rankNumber, PVP_EXEC_STATE execState, DateTime endDate, DateTime nextPlayableDate, int continueWinningCount, string rewardDate, PvpRewardInformation rewardInfo, PvpRankingType[] rankingTypes, int possessGold, int rankType, int rankChange = -1, int pvpPoint = -1)
		{
			this.m_RankingType = rankType;
			this.m_RankNumber = rankNumber;
			this.k_PvpExecSts = execState;
			this.m_EndDate = new ShareTime(endDate);
			this.k_NextPlayableDate = new ShareTime(nextPlayableDate);
			this.m_ContinueWinningCount = continueWinningCount;
			this.m_RewardDate = rewardDate;
			this.k_RewardInfo = rewardInfo;
			// A null list becomes an empty array, so RankingTypes is never null and the foreach in
			// ResetParameter can run without a null check.
			if (rankingTypes == null)
			{
				rankingTypes = new PvpRankingType[0];
			}
			this.k_RankingTypes = rankingTypes;
			this.m_PossessGold = possessGold;
			// This value is what GetDefaultRankingType and GetDefaultRankingTypeIndex compare with
			// each type's InitType. With the default of -1, only a type whose InitType is -1
			// matches.
			this.m_TelretiaPvpRankChange = rankChange;
		}

		public int RankNumber
		{
			get
			{
				return this.m_RankNumber;
			}
		}

		public PVP_EXEC_STATE TelretiaPvpExecState
		{
			get
			{
				return this.k_PvpExecSts;
			}
		}

		/// <summary>
		/// True only for RANKING; DEADLINE and every other state read as false.
		/// </summary>
		[Obsolete("Use ExecSts instead.")]
		public bool IsRanking
		{
			get
			{
				return this.k_PvpExecSts == PVP_EXEC_STATE.RANKING;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return this.m_EndDate.ToDateTime();
			}
		}

		public DateTime NextPlayableDate
		{
			get
			{
				return this.k_NextPlayableDate.ToDateTime();
			}
		}

		public int ContinueWinningCount
		{
			get
			{
				return this.m_ContinueWinningCount;
			}
		}

		public string RewardDate
		{
			get
			{
				return this.m_RewardDate;
			}
		}

		public PvpRewardInformation RewardInfo
		{
			get
			{
				return this.k_RewardInfo;
			}
		}

		public PvpRankingType[] RankingTypes
		{
			get
			{
				return this.k_RankingTypes;
			}
		}

		public int PossessGold
		{
			get
			{
				return this.m_PossessGold;
			}
			set
			{
				this.m_PossessGold = value;
			}
		}

		public int RankingType
		{
			get
			{
				return this.m_RankingType;
			}
		}

		public int TelretiaRankChange
		{
			get
			{
				return this.m_TelretiaPvpRankChange;
			}
		}

		/// <summary>
		/// Shares its field with myPoint, so a value written through myPoint is what this returns.
		/// </summary>
		public int TelretiaPvpPoint
		{
			get
			{
				return this.m_TelretiaPvpPoint;
			}
		}

		/// <summary>
		/// Does nothing outside the RANKING state. It resets every ranking type and then sets the
		/// default filter on the type chosen by GetDefaultRankingType; in the reverse order, that
		/// type's ResetParameter would run after its filter was set. A RANKING state with an empty
		/// RankingTypes array fails at that lookup.
		/// </summary>
		public void ResetParameter()
		{
			if (this.TelretiaPvpExecState != PVP_EXEC_STATE.RANKING)
			{
				return;
			}
			foreach (PvpRankingType pvpRankingType in this.RankingTypes)
			{
				pvpRankingType.ResetParameter();
			}
			PvpRankingType defaultRankingType = this.GetDefaultRankingType();
			defaultRankingType.SetDefaultFilter();
		}

		/// <summary>
		/// Returns null outside the RANKING state, so callers must check for null before use.
		/// </summary>
		public PvpRankingType GetDefaultRankingType()
		{
			if (this.TelretiaPvpExecState != PVP_EXEC_STATE.RANKING)
			{
				return null;
			}
			// Prefers the type whose InitType equals TelretiaRankChange and falls back to the first
			// entry when none matches.
			PvpRankingType pvpRankingType = this.RankingTypes.FirstOrDefault((PvpRankingType l) => l.InitType == this.TelretiaRankChange);
			if (pvpRankingType == null)
			{
				// For example, with a rank change of 2 and types whose InitType values are 0 and
				// 1, the first type is returned. This index needs at least one entry or it throws.
				pvpRankingType = this.RankingTypes[0];
			}
			return pvpRankingType;
		}

		/// <summary>
		/// Uses the same match as GetDefaultRankingType but has no state check and no fallback to
		/// the first entry. When no InitType matches, it returns kgIndexOf's no-match result, not
		/// 0.
		/// </summary>
		public int GetDefaultRankingTypeIndex()
		{
			return kgLinq.kgIndexOf(this.RankingTypes, (PvpRankingType l) => l.InitType == this.TelretiaRankChange);
		}

		[SerializeField]
		private int m_RankNumber;

		[SerializeField]
		private PVP_EXEC_STATE k_PvpExecSts;

		[SerializeField]
		private ShareTime m_EndDate;

		[SerializeField]
		private ShareTime k_NextPlayableDate;

		[SerializeField]
		private int m_ContinueWinningCount;

		[SerializeField]
		private string m_RewardDate;

		[SerializeField]
		private PvpRewardInformation k_RewardInfo;

		[SerializeField]
		private PvpRankingType[] k_RankingTypes;

		[SerializeField]
		private int m_PossessGold;

		[SerializeField]
		private int m_RankingType;

		[SerializeField]
		private int m_TelretiaPvpRankChange;

		[SerializeField]
		private int m_TelretiaPvpPoint;

		/// <summary>The player's points (TelretiaOnlineProc.Battle sets them after a battle).</summary>
		public int myPoint { get { return this.m_TelretiaPvpPoint; } set { this.m_TelretiaPvpPoint = value; } }
		/// <summary>
		/// The ranking's id (sent with every ranking request), its start, and the page of the
		/// last ranking's result; the answer sets them.
		/// </summary>
		public int pvpCtrlGid_ { get; set; }
		public DateTime start { get; set; }
		public string PrevResultPage { get; set; }
	}

	[Serializable]
	public class PvpRewardInformation
	{
		/// <summary>
		/// Keeps the date string and the rewards array exactly as given; the array is held by
		/// reference.
		/// </summary>
		public PvpRewardInformation(string rewardDate, PvpRewardData[] rewards)
		{
			this.m_Date = rewardDate;
			this.m_Rewards = rewards;
		}

		public string Date
		{
			get
			{
				return this.m_Date;
			}
		}

		public PvpRewardData[] Rewards
		{
			get
			{
				return this.m_Rewards;
			}
		}

		[SerializeField]
		private string m_Date;

		[SerializeField]
		private PvpRewardData[] m_Rewards;

		/// <summary>The page (URL) of the notes on the ranking rewards (null until the answer sets it).</summary>
		public string rankingRewardAttentionHTML { get; set; }
	}

	[Serializable]
	public class PvpRewardData
	{
		public const int rewardItemNum = 6;

		[SerializeField]
		private int m_RewardRank;

		[SerializeField]
		private PvpRewardItem[] m_RewardItem;

		public PvpRewardData(int rewardRank, PvpRewardItem[] rewards)
		{
			this.m_RewardRank = rewardRank;
			this.m_RewardItem = rewards;
		}

		public int Rank
		{
			get
			{
				return this.m_RewardRank;
			}
		}

		public PvpRewardItem[] Rewards
		{
			get
			{
				return this.m_RewardItem;
			}
		}
	}

	[Serializable]
	public class PvpRewardItem
	{
		[SerializeField]
		private PVP_REWARD_TYPE k_RewardType;

		[SerializeField]
		private int m_RewardId;

		[SerializeField]
		private int m_RewardValue;

		[SerializeField]
		private int m_RewardValue2;

		public PvpRewardItem(PVP_REWARD_TYPE rewardType, int rewardId, int rewardValue, int rewardValue2)
		{
			this.k_RewardType = rewardType;
			this.m_RewardId = rewardId;
			this.m_RewardValue = rewardValue;
			this.m_RewardValue2 = rewardValue2;
		}

		public PVP_REWARD_TYPE RewardType
		{
			get
			{
				return this.k_RewardType;
			}
		}

		public int RewardId
		{
			get
			{
				return this.m_RewardId;
			}
		}

		public int RewardValue
		{
			get
			{
				return this.m_RewardValue;
			}
		}

		/// <summary>
		/// Returns the fourth constructor argument, rewardValue2, not the k_RewardType that
		/// RewardType returns.
		/// </summary>
		public int TelretiaRewardType
		{
			get
			{
				return this.m_RewardValue2;
			}
		}
	}
}
