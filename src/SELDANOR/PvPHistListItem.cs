/*
 * Exposes one entry of the PvP attack or defence history: the opponent, both sides' results and
 * ranks, the ranking the battle counted toward, the battle's time and cost, and the troops,
 * weapons and guardian used. Every getter reads its key from the dictionary each time it is
 * called, so values follow the node as it stands. The wave, guardian skill and plan lists are
 * reached by index through methods that wrap the indexed entry in a new item object, each paired
 * with a count key read on its own. A second flat set of keys, from yrSab on, is read from the
 * same node.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	public class PvPHistListItem : JSONSupport
	{
		public PvPHistListItem(Dictionary<string, object> dic) { node = dic; }
		
		public long pvpId {
			get { return getLong("pvpId"); }
		}

		public int publicUserId {
			get { return getInt("publicUserId"); }
		}

		public string userName {
			get { return getString("userName"); }
		}

		/// <summary>
		/// offPvpResult and the matching def fields below are separate keys, so one entry holds
		/// both sets of result, detail, nation rank and ranking rank.
		/// </summary>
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

		/// <summary>
		/// isExecRankingId is read as an int, not a bool, so callers compare it with a number.
		/// </summary>
		public int isExecRankingId {
			get { return getInt("isExecRankingId"); }
		}

		public int rankingPt {
			get { return getInt("rankingPt"); }
		}

		/// <summary>
		/// date is read as a long through getLong, while elapseTime is an int; the two are separate
		/// keys and neither is derived from the other.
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

		/// <summary>
		/// waveListCnt is the only bound for waveList: the accessor passes any index straight to
		/// getListItem and builds a new PvPWaveListItem around what comes back.
		/// </summary>
		public int waveListCnt {
			get { return getInt("waveListCnt"); }
		}

		public PvPWaveListItem waveList(int index) { return new PvPWaveListItem(getListItem("waveList", index)); }

		/// <summary>
		/// Troop number, level, special attack level, weapon and limit break count each form a
		/// group of one leader key and four numbered keys, all read independently.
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
		/// guardianSpeed is the one fractional field in this first set, read with getDouble.
		/// </summary>
		public double guardianSpeed {
			get { return getDouble("guardianSpeed"); }
		}

		public int guardianSkillListCnt {
			get { return getInt("guardianSkillListCnt"); }
		}

		/// <summary>
		/// Each call wraps the indexed entry in a new PvPGuardianSkillListItem;
		/// guardianSkillListCnt gives the number of entries to walk.
		/// </summary>
		public PvPGuardianSkillListItem guardianSkillList(int index) { return new PvPGuardianSkillListItem(getListItem("guardianSkillList", index)); }
		
		public int usePlanListCnt {
			get { return getInt("usePlanListCnt"); }
		}
		
		/// <summary>
		/// usePlanLis reads the key usePlanList, so the method and key names differ; usePlanListCnt
		/// bounds the index.
		/// </summary>
		public PvPUsePlanListItem usePlanLis(int index) { return new PvPUsePlanListItem(getListItem("usePlanList", index)); }


		// Keys of the history entry that TelretiaOnlineProc.PvpHistory.cs reads (attack and defence logs).
		public string yrSab { get { return getString("yrSab"); } }
		/// <summary>
		/// occTime is a long and batRatio a double; yrSab is this group's only string, and every
		/// other key in the group, oppName included, is read as an int.
		/// </summary>
		public long occTime { get { return getLong("occTime"); } }
		public double batRatio { get { return getDouble("batRatio"); } }
		public int attackResult { get { return getInt("attackResult"); } }
		public int defenseResult { get { return getInt("defenseResult"); } }
		public int yourGrn { get { return getInt("yourGrn"); } }
		public int myGrn { get { return getInt("myGrn"); } }
		public int uPType { get { return getInt("uPType"); } }
		public int oppName { get { return getInt("oppName"); } }
		public int oppLead { get { return getInt("oppLead"); } }
		public int oppExp { get { return getInt("oppExp"); } }
		public int oppCmt { get { return getInt("oppCmt"); } }
		public int oppId { get { return getInt("oppId"); } }
		public int prsId { get { return getInt("prsId"); } }
		public int batHPper { get { return getInt("batHPper"); } }
		public int grdId { get { return getInt("grdId"); } }
		public int batHp { get { return getInt("batHp"); } }
		public int batMax { get { return getInt("batMax"); } }
		/// <summary>
		/// The lv1 to lv5 keys form five groups with the suffixes Ut, Wt, Wh, Ls and Wn,
		/// twenty-five getters in all, each a plain int read with no check across groups.
		/// </summary>
		public int lv1Ut { get { return getInt("lv1Ut"); } }
		public int lv1Wt { get { return getInt("lv1Wt"); } }
		public int lv1Wh { get { return getInt("lv1Wh"); } }
		public int lv1Ls { get { return getInt("lv1Ls"); } }
		public int lv1Wn { get { return getInt("lv1Wn"); } }
		public int lv2Ut { get { return getInt("lv2Ut"); } }
		public int lv2Wt { get { return getInt("lv2Wt"); } }
		public int lv2Wh { get { return getInt("lv2Wh"); } }
		public int lv2Ls { get { return getInt("lv2Ls"); } }
		public int lv2Wn { get { return getInt("lv2Wn"); } }
		public int lv3Ut { get { return getInt("lv3Ut"); } }
		public int lv3Wt { get { return getInt("lv3Wt"); } }
		public int lv3Wh { get { return getInt("lv3Wh"); } }
		public int lv3Ls { get { return getInt("lv3Ls"); } }
		public int lv3Wn { get { return getInt("lv3Wn"); } }
		public int lv4Ut { get { return getInt("lv4Ut"); } }
		public int lv4Wt { get { return getInt("lv4Wt"); } }
		public int lv4Wh { get { return getInt("lv4Wh"); } }
		public int lv4Ls { get { return getInt("lv4Ls"); } }
		public int lv4Wn { get { return getInt("lv4Wn"); } }
		public int lv5Ut { get { return getInt("lv5Ut"); } }
		public int lv5Wt { get { return getInt("lv5Wt"); } }
		public int lv5Wh { get { return getInt("lv5Wh"); } }
		public int lv5Ls { get { return getInt("lv5Ls"); } }
		public int lv5Wn { get { return getInt("lv5Wn"); } }
	}
}
