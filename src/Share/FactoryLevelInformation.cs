using UnityEngine;

using System;

namespace Share
{
	/// <summary>
	/// 施設レベルごとの必要情報を集めたクラス
	/// </summary>
	[Serializable]
	public partial class FactoryLevelInformation
	{
		/// <summary>
		/// 工房レベル
		/// </summary>
		[SerializeField]
		private int m_CurrentLevel;

		/// <summary>
		/// 次の工房レベルに必要な工房名声値
		/// </summary>
		[SerializeField]
		private int m_NextCastleFame;

		/// <summary>
		/// 工房レベルアップ後Exp
		/// </summary>
		[SerializeField]
		private int m_NextMstLevel;

		/// <summary>
		/// 工房レベルアップにかかる時間
		/// </summary>
		[SerializeField]
		private ShareTime m_NeedTime;

        /// <summary>
        /// 契約の契りの聖霊が必要な数
        /// </summary>
        [SerializeField]
        private int m_NextMaxGuardianCount;

		/// <summary>
		/// One row of a facility's level table. NextCastleFame and NextMstLevel become the
		/// facility's RequiredFame and RequiredExp for the next level.
		/// </summary>
		public FactoryLevelInformation(int currentLevel, int nextCastleFame, int nextMstLevel, TimeSpan needTime, int nextMaxGuardianCount)
		{
			m_CurrentLevel				= currentLevel;
			m_NextCastleFame			= nextCastleFame;
			m_NextMstLevel				= nextMstLevel;
            m_NeedTime                  = new ShareTime(needTime);
			m_NextMaxGuardianCount	    = nextMaxGuardianCount;
		}

		/// <summary>
		/// 工房レベルを取得する
		/// </summary>
		public int Level
		{
			get { return m_CurrentLevel; }
		}

		/// <summary>
		/// 次の工房レベルに必要な工房名声値を取得する
		/// </summary>
		public int NextCastleFame
		{
			get { return m_NextCastleFame; }
		}

		/// <summary>
		/// 工房レベルアップ後Expを取得する
		/// </summary>
		public int NextMstLevel
		{
			// Feeds RequiredExp, which CanLevelUp compares with the player's Exp.
			get { return m_NextMstLevel; }
		}

		/// <summary>
		/// 工房レベルアップにかかる時間を取得する
		/// </summary>
		public ShareTime NeedTime
		{
			// Returns the stored instance. setNextLevelData copies from it rather than keeping the
			// reference.
			get { return m_NeedTime; }
		}

        /// <summary>
        /// 契約の契りの聖霊が必要な数を取得する
        /// </summary>
		public int NextMaxGuardianCount
		{
			get { return m_NextMaxGuardianCount; }
		}
	}
}
