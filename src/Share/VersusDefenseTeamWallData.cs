/*
 * Holds one wall's placement in a battle team: a guardian, or a troop array with a leader position
 * stored one higher than its slot, or -1.
 */
using System;
using UnityEngine;

namespace Share
{
/// <summary>各城壁の配置情報</summary>
[Serializable]
public class VersusDefenseTeamWallData
{
	public GuardianData Guardian;				//!< 守護神データ
	public TroopsData[] TroopsSet;				//!< 兵種データ
    public int leaderPos;//!< 隊長スロット

	/// <summary>守護神かどうか</summary>
    public bool IsGuardian {
		get{ 
			// A guardian with table number 0 counts as no guardian.
			return (this.Guardian != null && this.Guardian.No != 0);
		}
	}

    /// <summary>隊長のスロット番号(未設定時は-1)</summary>
    public int leaderInPos{ get{ return leaderPos == -1 ? leaderPos : leaderPos - 1; } }
}
}
