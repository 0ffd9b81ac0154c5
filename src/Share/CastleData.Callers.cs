using System;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// More of the player's castle: the party cost limits (a develop
	/// value, else the rank's), the population, the strength and the values test scenes set.
	/// </summary>
	public partial class CastleData
	{
		[SerializeField]
		private int m_BarracksMaxSpace;
		[SerializeField]
		private int m_DefenseMaxSpace;
		[SerializeField]
		private int m_ForceValue;
		[SerializeField]
		private long m_PopulationMax = 100;
		[SerializeField]
		private int m_PopulationRecoverPerSecond = 1;

		/// <summary>the cost an offense party may hold (set by develop mode, else the rank's)</summary>
		public int BarracksMaxSpace
		{
			get
			{
				if (m_BarracksMaxSpace > 0) { return m_BarracksMaxSpace; }
				CastleRankInformation info = GetRankingInfo();
				return (info != null) ? info.costUnitHold : 0;
			}
			set { m_BarracksMaxSpace = value; }
		}

		/// <summary>the cost the defense walls may hold (set by develop mode, else the rank's)</summary>
		public int DefenseMaxSpace
		{
			get
			{
				if (m_DefenseMaxSpace > 0) { return m_DefenseMaxSpace; }
				CastleRankInformation info = GetRankingInfo();
				return (info != null) ? info.costUnitHoldDef : 0;
			}
			set { m_DefenseMaxSpace = value; }
		}

		/// <summary>the castle's strength</summary>
		public int ForceValue { get { return m_ForceValue; } set { m_ForceValue = value; } }

		/// <summary>the population the castle holds at most, and how much comes back a second</summary>
		public long PopulationMax { get { return m_PopulationMax; } set { m_PopulationMax = value; } }
		public int PopulationRecoverPerSecond { get { return m_PopulationRecoverPerSecond; } set { m_PopulationRecoverPerSecond = value; } }
		public int RecoverPopulationMax { get { return (int)m_PopulationMax; } }
		public int DefensePopulationMax { get { return (int)m_PopulationMax; } }

		/// <summary>the player's name as stored (the display option is not applied)</summary>
		public string CF_NAME { get { return GetPlayerName; } set { PlayerName = value; } }

		/// <summary>the stock limits a sample scene sets</summary>
		public int workGuildMaxStock;
		public int colosseumMaxStock;

		/// <summary>how many gachas the player has turned</summary>
		public int gachaCnt;
	}

	public partial class CastleRankInformation
	{
		[SerializeField]
		private int m_CostUnitHold;
		[SerializeField]
		private int m_CostUnitHoldDef;
		[SerializeField]
		private int m_FriendMax;
		[SerializeField]
		private long m_PeopleMax;
		[SerializeField]
		private long m_StaminaRecover;
		[SerializeField]
		private int m_CondFreeLevel;

		/// <summary>the cost an offense party and the defense may hold at this rank</summary>
		public int costUnitHold { get { return m_CostUnitHold; } set { m_CostUnitHold = value; } }
		public int costUnitHoldDef { get { return m_CostUnitHoldDef; } set { m_CostUnitHoldDef = value; } }
		/// <summary>how many friends the player may have at this rank</summary>
		public int friendMax { get { return m_FriendMax; } set { m_FriendMax = value; } }
		/// <summary>the population and the stamina recovery at this rank</summary>
		public long castlePeopleMax { get { return m_PeopleMax; } set { m_PeopleMax = value; } }
		public long staminaRecover { get { return m_StaminaRecover; } set { m_StaminaRecover = value; } }
		/// <summary>the facility level the rank lets be raised without conditions</summary>
		public int castleCondFreeLevel { get { return m_CondFreeLevel; } set { m_CondFreeLevel = value; } }
	}
}
