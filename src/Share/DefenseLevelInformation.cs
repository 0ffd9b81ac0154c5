/*
 * Level row for the holy wall: the shared facility requirements plus one defense value, which
 * DefenseData reads as its current or next defense.
 */
using UnityEngine;

using System;

namespace Share
{
	[Serializable]
	public class DefenseLevelInformation : FactoryLevelInformation
	{
		/// <summary>
		/// 難攻難落
		/// </summary>
		[SerializeField]
		private int m_Defense;

		public DefenseLevelInformation(int currentLevel, int nextCastleFame, int nextMstLevel, TimeSpan needTime, int nextMaxGuardianCount, int defense) : base(currentLevel, nextCastleFame, nextMstLevel, needTime, nextMaxGuardianCount)
		{
			m_Defense = defense;
		}

		/// <summary>
		/// 難攻難落を取得する
		/// </summary>
		public int Defense
		{
			get { return m_Defense; }
		}
	}
}
