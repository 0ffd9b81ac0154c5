/*
 * Holds the stat values a raid battle starts with: hp, attack and defence as longs, plus the
 * same-element attack and defence ratios as ints. The constructor sets every field once, and they
 * are exposed only through read-only getters. ShareRaid's offline path fills one with 1000, 150,
 * 0, 0, 0.
 */
using System;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// レイドバトル開始情報
	/// </summary>
	[Serializable]
	public class RaidBattleStartInfo
	{
		[SerializeField] private long hp;
		[SerializeField] private long atk;
		[SerializeField] private long def;
		[SerializeField] private int sameElementAttackRatio;
		[SerializeField] private int sameElementDefenceRatio;

		// コンストラクタ
		public RaidBattleStartInfo(long hp, long atk, long def, int seAtkRatio, int seDefRatio)
		{
			this.hp = hp;
			this.atk = atk;
			this.def = def;
			this.sameElementAttackRatio = seAtkRatio;
			this.sameElementDefenceRatio = seDefRatio;
		}

		public long hpValue
		{
			get { return this.hp; }
		}

		public long atkValue
		{
			get { return this.atk; }
		}

		public long defValue
		{
			get { return this.def; }
		}

		public int seAtkRatio
		{
			get { return this.sameElementAttackRatio; }
		}

		public int seDefRatio
		{
			get { return this.sameElementDefenceRatio; }
		}
	}
}
