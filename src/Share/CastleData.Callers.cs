using System;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// More of the player's castle, as its callers read it: the party cost limits (a develop
	/// value, else the rank's), the areas, the population and the further names of its values.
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
		public int pqk { get { return BarracksMaxSpace; } set { BarracksMaxSpace = value; } }
		public int castleCost { get { return BarracksMaxSpace; } }
		public int troopsLimitCost { get { return BarracksMaxSpace; } }
		public int BarracksCost { get { return BarracksMaxSpace; } }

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
		public int pqm { get { return DefenseMaxSpace; } set { DefenseMaxSpace = value; } }
		public int CostMax { get { return DefenseMaxSpace; } }
		public int holdPoint { get { return DefenseMaxSpace; } }

		/// <summary>the gold the barracks' next level costs</summary>
		public int BarracksCostGold { get { return ShareFactoryDB.Instance.GetBarracksData().NeedGold; } }

		/// <summary>the castle's strength</summary>
		public int ForceValue { get { return m_ForceValue; } set { m_ForceValue = value; } }

		/// <summary>the population the castle holds at most, and how much comes back a second</summary>
		public long ࢠ { get { return m_PopulationMax; } set { m_PopulationMax = value; } }
		public int ࢫ { get { return m_PopulationRecoverPerSecond; } set { m_PopulationRecoverPerSecond = value; } }
		public int RecoverPopulationMax { get { return (int)m_PopulationMax; } }
		public int DefensePopulationMax { get { return (int)m_PopulationMax; } }

		// the areas: the home town (CastleSize) and the living area (ShopSize)
		public AREA HomeTown { get { return CastleSize; } set { CastleSize = value; } }
		public AREA CF_MY_AREA_NO { get { return CastleSize; } set { CastleSize = value; } }
		public AREA CF_MY_AREA_B { get { return CastleSize; } set { CastleSize = value; } }
		public AREA NativePlace { get { return ShopSize; } set { ShopSize = value; } }
		public AREA CF_MY_AREA { get { return ShopSize; } set { ShopSize = value; } }
		public AREA AREA { get { return ShopSize; } set { ShopSize = value; } }

		/// <summary>the player's name as stored (the display option is not applied)</summary>
		public string CF_NAME { get { return GetPlayerName; } set { PlayerName = value; } }
		public string castleData { get { return PlayerName; } }

		public int max_ap { get { return MaxWspirit; } }
		public int haveMoney { get { return SharePlayerDB.Instance.GetPlayerData().Gold; } }
		public float NextLevelPercent { get { return FameRate; } }
		public int staminaManufacturingMinute { get { return IntervalMinutes; } }
		public int mCapacity { get { return Rank; } }
		public int pqj { get { return campPartyIndex; } }
		public int rankUpMaxRank { get { return ShareFactoryDB.Instance.GetMaxCastleRank(); } }

		/// <summary>how many explore parties the castle has</summary>
		public int unit { get { return ShareExploreDB.Instance.GetParties().Length; } }

		// the store: the item limit and how many items are held
		public long StrageItemNumMAX { get { return SharePlayerDB.Instance.GetPlayerData().MaxItemStoreNum; } }
		public int StrageItemCount { get { return ShareItemDB.Instance.GetAllStoresFrameNum(); } }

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
		public int maxFriend { get { return m_FriendMax; } }
		/// <summary>the population and the stamina recovery at this rank</summary>
		public long castlePeopleMax { get { return m_PeopleMax; } set { m_PeopleMax = value; } }
		public long staminaRecover { get { return m_StaminaRecover; } set { m_StaminaRecover = value; } }
		/// <summary>the facility level the rank lets be raised without conditions</summary>
		public int castleCondFreeLevel { get { return m_CondFreeLevel; } set { m_CondFreeLevel = value; } }
	}
}
