/*
 * Pairs a damage rank with its reward items. RANGE_COUNT is a constant, and nothing here ties the
 * range array's length to it.
 */
using System;
using UnityEngine;

namespace Share
{
	[Serializable]
	public class RaidUserRewardInfo
	{
		public const int RANGE_COUNT = 6;
		[SerializeField] private long damageRank;
		[SerializeField] private PvpRewardItem[] range;

		public RaidUserRewardInfo(long aDamageRank, PvpRewardItem[] aRange)
		{
			this.damageRank = aDamageRank;
			this.range = aRange;
		}

		public long DamageRank
		{
			get { return this.damageRank; }
		}

		public PvpRewardItem[] Range
		{
			get { return this.range; }
		}
	}
}
