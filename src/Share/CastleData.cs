/*
 * Holds the player castle's state and one rank table row type. CastleData keeps rank, fame, level,
 * experience, stamina and naming fields. ChangeRank pulls a CastleRankInformation row from the
 * factory database and copies its stamina, dojo, plant, interval and guardian limits into the
 * castle. It also pushes the stamina recovery interval to the player data and recomputes the fame
 * needed for the next rank. Many lower-case properties are extra names over the same fields.
 */
using System;

using UnityEngine;

namespace Share
{
	[Serializable]
	public partial class CastleData
	{
		public const int MAX_FAME = 999999999;
		public const int MAX_LEVEL = 999;
		
		[SerializeField]
		private int		m_Rank			= 0;

		[SerializeField]
		private int		m_Fame			= 0;

		[SerializeField]
		private long	m_NextFame		= 0;

		[SerializeField]
		private int		m_MaxWspirit	= 0;

		[SerializeField]
		private int		m_Level			= 0;

		[SerializeField]
		private int		m_Exp			= 0;

		[SerializeField]
		private int		m_CurrentWspirit	= 0;

		[SerializeField]
		private int		m_DojoNum		= 0;

		[SerializeField]
		private string	m_PlayerName	= null;

		[SerializeField]
		private string	m_FriendCode	= null;

		[SerializeField]
		private AREA	m_CastleSize	= AREA.NONE;

		[SerializeField]
		private AREA	m_ShopSize 		= AREA.NONE;

		/// <summary>
		/// Fields from here on have no SerializeField, so Unity does not serialize them; the plant,
		/// interval and guardian values are filled by ChangeRank.
		/// </summary>
		private long	m_CrystalMax		= 0;

		private long	m_NextExp			= 0;

		private int		m_MaxPlantCount		= 0;

		private int		m_IntervalMinutes	= 0;

		private int		m_MaxGuardianCount	= 0;

		/// <summary>
		/// Rank goes through ChangeRank first, so the rank-derived limits and NextFame are filled
		/// before the remaining fields are stored.
		/// </summary>
		public CastleData(int rank, int fame, int level, int exp, string playerName, string friendCode, AREA castleSize, AREA shopSize)
		{
			ChangeRank(rank);
			m_Fame = fame;
			m_Level = level;
			m_Exp = exp;
			m_PlayerName = playerName;
			m_FriendCode = friendCode;
			m_CastleSize = castleSize;
			m_ShopSize = shopSize;
		}

		/// <summary>
		/// 現在のランク
		/// </summary>
		public int Rank
		{
			get { return m_Rank;  }
			// Unlike ChangeRank, this setter changes only the stored rank; stamina, dojo and plant
			// limits and NextFame keep the values of the previous rank.
			set { m_Rank = value; }
		}
		public int rank { get { return m_Rank; } }
		/// <summary>
		/// Reads through PlayerName, so it may return the anonymous name; the setter writes the raw
		/// name.
		/// </summary>
		public string playerName { get { return PlayerName; } set { m_PlayerName = value; } }
		// more names of the values below (the max W spirit is the max stamina)
		public int CastleLevel { get { return m_Level; } }
		public int level { get { return m_Level; } }
		public string Name { get { return PlayerName; } set { m_PlayerName = value; } }
		public int stminaLimit { get { return m_MaxWspirit; } }
		public int MaxStamina { get { return m_MaxWspirit; } }

		/// <summary>the party chosen to go out (the edit screen sets it) and the number of parties</summary>
		[SerializeField]
		private int		m_CampPartyIndex	= 0;
		public int campPartyIndex { get { return m_CampPartyIndex; } set { m_CampPartyIndex = value; } }
		/// <summary>
		/// All three party counts return the same constant, not a value stored on the castle.
		/// </summary>
		public int partyNum { get { return ShareTroopsDB.PARTY_NUM; } }
		public int maxPartyNum { get { return ShareTroopsDB.PARTY_NUM; } }
		public int troopsCount { get { return ShareTroopsDB.PARTY_NUM; } }
		/// <summary>
		/// Despite its field-like name, this is a property returning the fame needed for the next
		/// rank.
		/// </summary>
		public long m_FameMax { get { return m_NextFame; } }

		/// <summary>
		/// 現在の名声値
		/// </summary>
		public int Fame
		{
			get { return m_Fame;  }
			set { m_Fame = value; }
		}

		/// <summary>
		/// 次のランクに必要な名声値
		/// </summary>
		public long NextFame
		{
			get { return m_NextFame;  }
			private set { m_NextFame = value; }
		}

        public float FameRate
        {
            get
            {
                // Guards the division when no next-rank fame is known.
                if (NextFame == 0L)
                {
                    return 0.0f;
                }

                // The result is not clamped: Fame 250 with NextFame 1000 gives 0.25, and Fame 1500
                // would give 1.5.
                return (float)Fame / (float)NextFame;
            }
        }

		/// <summary>
		/// クリスタル最大値
		/// 次のランクまでに貯められる量
		/// </summary>
        [System.Obsolete("Don't Use.")]
		public long CrystalMax
		{
			get { return m_CrystalMax; }
			private set { m_CrystalMax = value; }
		}

        [System.Obsolete("Don't Use.")]
		public long NextExp
		{
			get { return m_NextExp;  }
			private set { m_NextExp = value; }
		}

		public int MaxPlantCount
		{
			get { return m_MaxPlantCount;  }
			private set { m_MaxPlantCount = value; }
		}

		public int IntervalMinutes
		{
			get { return m_IntervalMinutes;  }
			private set { m_IntervalMinutes = value; }
		}

		public int MaxGuardianCount
		{
			get { return m_MaxGuardianCount;  }
			private set { m_MaxGuardianCount = value; }
		}

		public int Exp
		{
			get { return m_Exp;  }
			set {
				// Clamps into the range 0 to Level-1: with Level 5, a value of -3 is stored as 0
				// and a value of 9 as 4.
				if (value < 0)
				{
					value = 0;
				}

				if (Level <= value)
				{
					value = Level - 1;
				}

				m_Exp = value;
			}
		}

		public int MaxWspirit
		{
			get { return m_MaxWspirit;  }
			set { m_MaxWspirit = value; }
		}

		public int Level
		{
			get { return m_Level;  }
			set { m_Level = value; }
		}

		public int CurrentWspirit
		{
			get
			{
				// Zero is treated as unset, so the first read stores twice MaxWspirit (MaxWspirit
				// 30 gives 60) and a real value of 0 cannot be kept.
				if (m_CurrentWspirit == 0)
				{
					m_CurrentWspirit = MaxWspirit * 2;
				}

				return m_CurrentWspirit;
			}

			set { m_CurrentWspirit = value; }
		}

		public int CurrentDojoNum
		{
			get { return m_DojoNum;  }
			set { m_DojoNum = value; }
		}

		public string PlayerName
		{
			// Returns the stored name when the show-name option is on or when TelretiaStayProc
			// reports no connection; otherwise the common anonymous name replaces it.
			get
			{
				// ローカル設定表示・非表示設定の状態に応じて
				// プレイヤー名を取得するかどうかを在宅する。
				if (OptionData.IsLobiPlayerNameShow() || ! SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsConnected)
				{
					return m_PlayerName;
				}
				else
				{
					return CommonData.DEFALUT_ANONYMOUS_NAME;
				}
			}

            set { m_PlayerName = value; }
		}

		/// <summary>
		/// プレイヤー名を取得する
		/// </summary>
		public string GetPlayerName
		{
			// Returns the raw stored name, bypassing the show-name option that PlayerName applies.
			get { return m_PlayerName; }
		}

		public string FriendCode
		{
			get { return m_FriendCode; }
			set { m_FriendCode = value;	}
		}

		public AREA CastleSize
		{
			get { return m_CastleSize;  }
			set { m_CastleSize = value; }
		}

		public AREA ShopSize
		{
			get { return m_ShopSize;  }
			set { m_ShopSize = value; }
		}

		/// <summary>
		/// ランクから現在のランク情報を切り替える
		/// </summary>
		public void ChangeRank(int rank)
		{
			// Passing null makes the two-argument overload look the rank up itself.
			ChangeRank(rank, null);
		}

		public void ChangeRank(int rank, CastleRankInformation rankInfo)
		{
			m_Rank = rank;

			// A row supplied by the caller is used as is, even if its rank differs from the given
			// rank.
			if (rankInfo == null)
			{
				rankInfo = ShareFactoryDB.Instance.SafeGetCastleRankInfoByRank(rank);
			}

			// If the lookup finds no row, only the rank and NextFame change, and the other limits
			// keep their old values.
			if (rankInfo != null)
			{
				m_MaxWspirit     = rankInfo.MaxWspirit;
				m_CurrentWspirit = rankInfo.Wspirit;
				m_DojoNum        = rankInfo.NumberOfDojo;
				MaxPlantCount    = rankInfo.MaxPlantCount;
				IntervalMinutes  = rankInfo.IntervalMinutes;
				MaxGuardianCount = rankInfo.MaxGuardianCount;
				var playerData = SharePlayerDB.Instance.GetPlayerData();
				// The recovery interval is converted from minutes, so 5 becomes a five-minute
				// TimeSpan; the push is skipped when no player data exists.
				if (playerData != null)
				{
					playerData.StaminaRecoverInterval = TimeSpan.FromMinutes(IntervalMinutes);
				}
			}

			// This runs whether or not a row was found; for rank 3 the database sum is asked with
			// 4 and 3.
			m_NextFame = ShareFactoryDB.Instance.SumTotalFameRequireRankUp(rank + 1, rank);
		}

		public CastleRankInformation GetRankingInfo()
		{
			// Looks up by the stored rank on each call, so it follows Rank changes made through
			// the plain setter.
			return ShareFactoryDB.Instance.SafeGetCastleRankInfoByRank(m_Rank);
		}
	}

	[Serializable]
	public partial class CastleRankInformation
	{
		/// <summary>
		/// One rank table row; every value comes from the constructor and none has a public setter,
		/// so a row read by ChangeRank keeps its values.
		/// </summary>
		[SerializeField]
		private int		m_Rank					= 0;

		[SerializeField]
		private int		m_CastleLevel			= 0;

		[SerializeField]
		private int		m_MaxWspirit			= 0;

		[SerializeField]
		private int		m_Wspirit				= 0;

		[SerializeField]
		private int		m_Fame					= 0;

		[SerializeField]
		private int		m_NumberOfDojo			= 0;

		private long	m_DefaultCrystalMax		= 0;

		private long	m_DefaultStorageSize	= 0;

		private int		m_MaxPlantCount			= 0;

		private int		m_IntervalMinutes		= 0;

		private int		m_MaxGuardianCount		= 0;

		public CastleRankInformation(int rank, int castleLevel, int maxWspirit, int wspirit, int fame, int numberOfDojo, int maxPlantCount, int intervalMinutes, int maxGuardianCount)
		{
			m_Rank				 = rank;
			m_CastleLevel		 = castleLevel;
			m_MaxWspirit		 = maxWspirit;
			m_Wspirit			 = wspirit;
			m_Fame				 = fame;
			m_NumberOfDojo		 = numberOfDojo;
			MaxPlantCount		 = maxPlantCount;
			IntervalMinutes		 = intervalMinutes;
			MaxGuardianCount	 = maxGuardianCount;
		}

		/// <summary>
		/// ランク
		/// </summary>
		public int Rank
		{
			get { return m_Rank;  }
		}
		public int rank { get { return m_Rank; } }

		/// <summary>
		/// マスターレベル
		/// </summary>
		public int MstLevel
		{
			get { return m_CastleLevel;  }
		}

		/// <summary>
		/// クリスタル最大値
		/// </summary>
        [System.ObsoleteAttribute("Don't Use.")]
		public long DefaultCrystalMax
		{
			get { return m_DefaultCrystalMax; }
			private set { m_DefaultCrystalMax = value; }
		}

        [System.ObsoleteAttribute("Don't Use.")]
		public long DefaultStorageSize
		{
			get { return m_DefaultStorageSize; }
			private set { m_DefaultStorageSize = value; }
		}

		public int MaxWspirit
		{
			get { return m_MaxWspirit;  }
		}

		public int Wspirit
		{
			get { return m_Wspirit;  }
		}

		/// <summary>
		/// 名声値
		/// </summary>
		public int Fame
		{
			get { return m_Fame;  }
		}
		public int needFame { get { return m_Fame; } }
		// the max W spirit as the max stamina
		public int staminaMax { get { return m_MaxWspirit; } }

		public int NumberOfDojo
		{
			get { return m_NumberOfDojo;  }
		}

		public int MaxPlantCount
		{
			get { return m_MaxPlantCount; }
			private set { m_MaxPlantCount = value; }
		}

		public int IntervalMinutes
		{
			get { return m_IntervalMinutes; }
			private set { m_IntervalMinutes = value; }
		}

		public int MaxGuardianCount
		{
			get { return m_MaxGuardianCount; }
			private set { m_MaxGuardianCount = value; }
		}
	}
}
