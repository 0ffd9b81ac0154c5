/*
 * Level row for the research plant: the shared facility requirements plus the number of products
 * allowed at that level, which PlantData reads as its current or next available count.
 */
using UnityEngine;

using System;

namespace Share
{
	/// <summary>
	/// 研究所レベルごとの必要情報を集めたクラス
	/// </summary>
	[Serializable]
	public class PlantLevelInformation : FactoryLevelInformation
	{
		/// <summary>
		/// 生産可能アイテム数
		/// </summary>
		[SerializeField]
		private int m_AvairableProductCount;

		public PlantLevelInformation(int currentLevel, int nextCastleFame, int nextMstLevel, TimeSpan needTime, int nextMaxGuardianCount, int availableCount)
			: base(currentLevel, nextCastleFame, nextMstLevel, needTime, nextMaxGuardianCount)
		{
			this.m_AvairableProductCount = availableCount;
		}

		/// <summary>
		/// 生産可能アイテム数を取得する
		/// </summary>
		public int AvailableProductCount
		{
			get { return m_AvairableProductCount; }
		}
	}
}
