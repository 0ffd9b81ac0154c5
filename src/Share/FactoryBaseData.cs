/*
 * Holds the state that every facility shares: current level, the fame, experience, time and
 * guardian requirements for the next level, and the level-up timer. Subclasses fill it in two
 * steps: setData for the current level row, then setNextLevelData for the row above.
 * setNextLevelData also decides whether a next level exists. StartLevelUp sets the timer and the
 * flag, and CompleteLevelUp clears the flag for the subclass to reload.
 */
using UnityEngine;

using System;

namespace Share
{
	/// <summary>
	/// 工場情報：基本クラス
	/// </summary>
	[Serializable]
	public abstract partial class FactoryBaseData
	{
		/// <summary>
		/// 工房の現在の工場レベル
		/// </summary>
		[SerializeField]
		private int m_CurrentLevel;

		/// <summary>
		/// 次の工場レベルに必要な名声値
		/// </summary>
		[SerializeField]
		private int m_NextFactoryFame;

        /// <summary>
        /// 次の工場レベルアップに必要なPow値
        /// </summary>
        [SerializeField]
        private int m_NextExp;

		/// <summary>
		/// レベルアップ中かどうか
		/// </summary>
		[SerializeField]
		private bool m_IsLevelUp;

		/// <summary>
		/// 次のレベルアップに必要な時間
		/// </summary>
		[SerializeField]
		private ShareTime m_DefaultTime;

		/// <summary>
		/// 工場レベルアップ完了日時
		/// </summary>
		[SerializeField]
		private ShareTime m_LevelUpEndTime;

		[SerializeField]
		private int m_RequireMaxGuardianCount;

        /// <summary>
        /// 次のレベルが存在しないか
        /// </summary>
		private bool m_IsNextLevelNone;

		/// <summary>
		/// The two time holders are created here because setNextLevelData and LevelUpEndTime write
		/// into them rather than replace them.
		/// </summary>
		public FactoryBaseData()
		{
            m_DefaultTime = new ShareTime();
            m_LevelUpEndTime = new ShareTime();
		}

		[System.ObsoleteAttribute("Use default constructor instead.")]
		public FactoryBaseData(int currentLevel, int requiredFameForNextLevel, int requiredExpForNextLevel, TimeSpan defaultTime)
		{
			m_CurrentLevel			= currentLevel;
			m_NextFactoryFame		= requiredFameForNextLevel;
			m_NextExp				= requiredExpForNextLevel;
            m_DefaultTime           = new ShareTime(defaultTime);
			m_LevelUpEndTime		= new ShareTime();
		}

		/// <summary>
		/// 工場の現在のレベル
		/// </summary>
		public int CurrentLevel
		{
			get { return m_CurrentLevel; }
		}
		public int level { get { return m_CurrentLevel; } }
		// more names of the values below
		public bool IsMaximumLevel { get { return IsNextLevelNone; } }
		/// <summary>
		/// Reads and writes the same timer as LevelUpEndTime.
		/// </summary>
		public DateTime endTime { get { return LevelUpEndTime; } set { LevelUpEndTime = value; } }
		public bool isProducting { get { return IsLevelUp; } }

		/// <summary>
		/// 工場のレベルアップに必要な名声値
		/// </summary>
		public int RequiredFame
		{
			get { return m_NextFactoryFame; }
		}

        public int RequiredExp
		{
			get { return m_NextExp; }
		}

		/// <summary>
		/// 工場がレベルアップ中かどうか
		/// </summary>
		public bool IsLevelUp
		{
			get { return m_IsLevelUp; }
		}

		/// <summary>
		/// ※ TimeSpanを使用しているので注意。
		/// レベルアップにかかる基本時間を取得する
		/// </summary>
		public TimeSpan DefaultTime
		{
			get { return m_DefaultTime.ToTimeSpan(); }
		}

		/// <summary>
		/// ※ DateTimeを使用しているので注意。
		/// 工場のレベルアップ終了時間を取得する
		/// </summary>
		public DateTime LevelUpEndTime
		{
			get { return m_LevelUpEndTime.ToDateTime(); }
			set { m_LevelUpEndTime.setDateTime(value); }
		}

		/// <summary>
		/// 工場のレベルアップに必要な時間
		/// </summary>
		public TimeSpan RemainTime
		{
			get
			{
				DateTime endTime = LevelUpEndTime;
				TimeSpan defaultTime = DefaultTime;
				DateTime currentTime = ShareTime.Now;

				// Until the new game tutorial is complete, the full default time is reported
				// instead of a countdown.
				if (! ShareTutorial.Instance.GetNewGameTutorialData().isCompleted)
				{
					return defaultTime;
				}

				// With an end of 10:30 and a current time of 10:00 this gives 30 minutes; at 10:45
				// the span is negative and is raised to zero.
				TimeSpan remainTime = endTime - currentTime;
				if (remainTime < TimeSpan.Zero) { remainTime = TimeSpan.Zero; }

				return remainTime;
			}
		}

        /// <summary>
        /// 契約の契りの聖霊を必要とする数を取得する
        /// </summary>
        public int RequireMaxGuardianCount
		{
			get { return m_RequireMaxGuardianCount; }
		}

        public bool IsNextLevelNone
        {
            get { return m_IsNextLevelNone; }
            protected set { m_IsNextLevelNone = value; }
        }
        
        /// <summary>
		/// レベルアップ可能かどうかの確認
		/// </summary>
		public bool CanLevelUp
		{
			get
			{
                // The checks run in order, and the first failing one returns false: no next level,
                // then the castle Rank against RequiredFame, then player Exp against RequiredExp;
                // Rank 5 with RequiredFame 6 fails.
                if (IsNextLevelNone)
                {
                    return false;
                }

				if(ShareFactoryDB.Instance.GetCastleData().Rank < RequiredFame)
				{
					return false;
				}
				if(SharePlayerDB.Instance.GetPlayerData().Exp < RequiredExp)
				{
					return false;
				}

				return true;
			}			
		}

        /// <summary>
        /// 工場の施設データ情報を更新して設定する
        /// </summary>
		public virtual void setData(FactoryLevelInformation levelInfo)
		{
            // Only the level and guardian count are taken here; the next-level requirements need a
            // following setNextLevelData call.
            m_CurrentLevel = levelInfo.Level;
            m_RequireMaxGuardianCount = levelInfo.NextMaxGuardianCount;
		}

        /// <summary>
        /// 引数で渡されたレベル情報を次のレベルとして設定する
        /// </summary>
		protected virtual void setNextLevelData(FactoryLevelInformation levelInfo)
		{
			// A null row marks the maximum level and leaves the previous fame, experience and time
			// values untouched.
			if(levelInfo == null) { m_IsNextLevelNone = true; return; }

            m_IsNextLevelNone = false;
			m_NextFactoryFame		= levelInfo.NextCastleFame;
			// The experience requirement is read from the row's NextMstLevel value.
			m_NextExp				= levelInfo.NextMstLevel;
			m_DefaultTime.copy(levelInfo.NeedTime);
		}

		/// <summary>
		/// レベルアップ処理開始
		/// </summary>
		public void StartLevelUp(DateTime endTime)
		{
            // Sets the flag before storing the end time; RemainTime counts down to this time.
            m_IsLevelUp = true;
            m_LevelUpEndTime.setDateTime(endTime);
		}

		/// <summary>
		/// Same as the DateTime overload, with the end time given as a long.
		/// </summary>
		public void StartLevelUp(long endTime)
		{
            m_IsLevelUp = true;
            m_LevelUpEndTime.setDateTime(endTime);
		}

		/// <summary>
		/// レベルアップ処理完了（複数個の設定用）
		/// </summary>
		public virtual void CompleteLevelUp(int nextLevel)
		{
            // Only the flag is cleared here; the overrides reload the level rows for nextLevel.
            m_IsLevelUp = false;
		}

		/// <summary>
		/// レベルアップ処理完了（複数個の設定用）
		/// </summary>
        [System.ObsoleteAttribute("Use CompleteLevelUp(int) instead.")]
		public virtual void CompleteLevelUp(FactoryBaseData factory)
		{
            // Takes the level and requirements from another instance; the guardian count and the
            // next-level flag are not copied.
            m_IsLevelUp = false;
			this.m_CurrentLevel				= factory.CurrentLevel;
			this.m_NextFactoryFame			= factory.RequiredFame;
			this.m_NextExp					= factory.RequiredExp;
			this.m_DefaultTime.copy(factory.m_DefaultTime);
		}
	}
}
