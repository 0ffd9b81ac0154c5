/*
 * Barracks level row; it adds nothing to the shared facility level row and only forwards its
 * constructor arguments.
 */
using UnityEngine;

using System;

namespace Share
{
	/// <summary>
	/// 兵舎レベルごとの必要情報を集めたクラス
	/// </summary>
	[Serializable]
	public partial class BarracksLevelInformation : FactoryLevelInformation
	{
		public BarracksLevelInformation(int currentLevel, int nextCastleFame, int nextMstLevel, TimeSpan needTime, int nextMaxGuardianCount) : base(currentLevel, nextCastleFame, nextMstLevel, needTime, nextMaxGuardianCount)
		{}
	}
}
