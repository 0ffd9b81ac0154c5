using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>
	/// One history entry. Each field set has an off* and a def* version, one for each side of the
	/// battle.
	/// </summary>
	public class PvPHistListItem : JSONSupport
	{
		public PvPHistListItem(Dictionary<string, object> dic) { node = dic; }
		
		/// <summary>
		/// Read as long, in the same way as pvpId in EndPvPBattleParam.
		/// </summary>
		public long pvpId {
			get { return getLong("pvpId"); }
		}

		public int publicUserId {
			get { return getInt("publicUserId"); }
		}

		public string userName {
			get { return getString("userName"); }
		}

		public int offPvpResult {
			get { return getInt("offPvpResult"); }
		}

		public int offPvpResultDetail {
			get { return getInt("offPvpResultDetail"); }
		}

		public int offNationRank {
			get { return getInt("offNationRank"); }
		}

		public int offRankingRank {
			get { return getInt("offRankingRank"); }
		}

		public int defPvpResult {
			get { return getInt("defPvpResult"); }
		}

		public int defPvpResultDetail {
			get { return getInt("defPvpResultDetail"); }
		}

		public int defNationRank {
			get { return getInt("defNationRank"); }
		}

		public int defRankingRank {
			get { return getInt("defRankingRank"); }
		}

		public int rankingId {
			get { return getInt("rankingId"); }
		}

		public int isExecRankingId {
			get { return getInt("isExecRankingId"); }
		}

		public int rankingPt {
			get { return getInt("rankingPt"); }
		}

		/// <summary>
		/// Read as long, unlike most fields here.
		/// </summary>
		public long date {
			get { return getLong("date"); }
		}

		public int elapseTime {
			get { return getInt("elapseTime"); }
		}

		public int population {
			get { return getInt("population"); }
		}

		public int kingHp {
			get { return getInt("kingHp"); }
		}

		public int isNew {
			get { return getInt("isNew"); }
		}

		public int waveListCnt {
			get { return getInt("waveListCnt"); }
		}

		/// <summary>
		/// The index must be below waveListCnt; each call builds a new wrapper.
		/// </summary>
		public PvPWaveListItem waveList(int index) { return new PvPWaveListItem(getListItem("waveList", index)); }

		/// <summary>
		/// The leader has its own fields, and numbered slots 1 to 4 follow it; this differs from
		/// the five numbered slots used in PvPWavePlayDataListItem.
		/// </summary>
		public int leaderTroopsNo {
			get { return getInt("leaderTroopsNo"); }
		}

		public int troopsNo1 {
			get { return getInt("troopsNo1"); }
		}

		public int troopsNo2 {
			get { return getInt("troopsNo2"); }
		}

		public int troopsNo3 {
			get { return getInt("troopsNo3"); }
		}

		public int troopsNo4 {
			get { return getInt("troopsNo4"); }
		}

		public int leaderTroopsLvl {
			get { return getInt("leaderTroopsLvl"); }
		}

		public int troopsLvl1 {
			get { return getInt("troopsLvl1"); }
		}

		public int troopsLvl2 {
			get { return getInt("troopsLvl2"); }
		}

		public int troopsLvl3 {
			get { return getInt("troopsLvl3"); }
		}

		public int troopsLvl4 {
			get { return getInt("troopsLvl4"); }
		}

		public int leaderTroopsSpAttackLvl {
			get { return getInt("leaderTroopsSpAttackLvl"); }
		}

		public int troopsSpAttackLvl1 {
			get { return getInt("troopsSpAttackLvl1"); }
		}

		public int troopsSpAttackLvl2 {
			get { return getInt("troopsSpAttackLvl2"); }
		}

		public int troopsSpAttackLvl3 {
			get { return getInt("troopsSpAttackLvl3"); }
		}

		public int troopsSpAttackLvl4 {
			get { return getInt("troopsSpAttackLvl4"); }
		}

		public int leaderTroopsWeaponNo {
			get { return getInt("leaderTroopsWeaponNo"); }
		}

		public int troopsWeaponNo1 {
			get { return getInt("troopsWeaponNo1"); }
		}

		public int troopsWeaponNo2 {
			get { return getInt("troopsWeaponNo2"); }
		}

		public int troopsWeaponNo3 {
			get { return getInt("troopsWeaponNo3"); }
		}

		public int troopsWeaponNo4 {
			get { return getInt("troopsWeaponNo4"); }
		}

		public int leaderTroopsLimitBreakCnt {
			get { return getInt("leaderTroopsLimitBreakCnt"); }
		}

		public int troopsLimitBreakCnt1 {
			get { return getInt("troopsLimitBreakCnt1"); }
		}

		public int troopsLimitBreakCnt2 {
			get { return getInt("troopsLimitBreakCnt2"); }
		}

		public int troopsLimitBreakCnt3 {
			get { return getInt("troopsLimitBreakCnt3"); }
		}

		public int troopsLimitBreakCnt4 {
			get { return getInt("troopsLimitBreakCnt4"); }
		}

		public int guardianBossNo {
			get { return getInt("guardianBossNo"); }
		}

		public int guardianAttack {
			get { return getInt("guardianAttack"); }
		}

		public int guardianHp {
			get { return getInt("guardianHp"); }
		}

		/// <summary>
		/// Read as double here, while the sending side passes this value as text made from a float.
		/// </summary>
		public double guardianSpeed {
			get { return getDouble("guardianSpeed"); }
		}

		public int guardianSkillListCnt {
			get { return getInt("guardianSkillListCnt"); }
		}

		/// <summary>
		/// The index must be below guardianSkillListCnt.
		/// </summary>
		public PvPGuardianSkillListItem guardianSkillList(int index) { return new PvPGuardianSkillListItem(getListItem("guardianSkillList", index)); }
		
		public int usePlanListCnt {
			get { return getInt("usePlanListCnt"); }
		}
		
		/// <summary>
		/// Reads the "usePlanList" key; the index must be below usePlanListCnt.
		/// </summary>
		public PvPUsePlanListItem usePlanLis(int index) { return new PvPUsePlanListItem(getListItem("usePlanList", index)); }

	}
}
