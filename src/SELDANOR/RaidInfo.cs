/*
 * Exposes the raid event state: status and battle flags, quest and stage names, comments, ids,
 * dates held as long values, battle count, reward flag, the boss's HP figures and the player's
 * damage and rank. Each getter reads its key from the dictionary on every access, so nothing is
 * cached or derived. A second set of keys, from raidStatus to raidBossKillCount, is read from the
 * same node and shares no key with the first.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// レイド情報
	//  Node名：raidInfo
	///////////////////////////////////////////////////////////////////////
	public class RaidInfo : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ
		
		// ステータス
		//  0:開催準備中
		//  1:開催中
		//  2:終了
		public int execSts {
			get { return getInt("execSts"); }
		}

		// バトルフラグ
		//  0:スタンバイ
		//  1:バトル中
		public int isBossMode {
			get { return getInt("isBossMode"); }
		}

		// バトル終了フラグ
		public int isBossWin {
			get { return getInt("isBossWin"); }
		}

		// レイドイベントクエスト名
		public string bossEventQuestName {
			get { return getString("bossEventQuestName"); }
		}

		// レイドイベントステージ名
		public string bossEventStageName {
			get { return getString("bossEventStageName"); }
		}

		// (発生中)コメント
		public string bossEventComment {
			get { return getString("bossEventComment"); }
		}

		// (終了)コメント
		public string bossFinishComment {
			get { return getString("bossFinishComment"); }
		}

		// (終了)城に戻る_コメント
		public string bossReturnComment {
			get { return getString("bossReturnComment"); }
		}

		// まったりフラグ
		public int isLobiRecNg {
			get { return getInt("isLobiRecNg"); }
		}

		// レイドイベントID
		public int bossEventId {
			get { return getInt("bossEventId"); }
		}

		// レイドボスID
		public int bossId {
			get { return getInt("bossId"); }
		}

		// ユーザーレイドボスID
		public int uBossId {
			get { return getInt("uBossId"); }
		}

		// 本日の勝敗
		public int vsMedal {
			get { return getInt("vsMedal"); }
		}

		// 開始日時
		public long startDate {
			get { return getLong("startDate"); }
		}

		// 報酬付与日時
		public long endDate {
			get { return getLong("endDate"); }
		}

		// 次回開催日
		public long nextStartDate {
			get { return getLong("nextStartDate"); }
		}

		// バトル可能回数
		public int battleCnt {
			get { return getInt("battleCnt"); }
		}

		// 報酬受取可能か
		public int isGetRankRewards {
			// isGetRankRewards is an int read with getInt, so test it against a number rather than
			// as a bool.
			get { return getInt("isGetRankRewards"); }
		}

		// 最初に3分クリアにした時点のℏ_クリアした時点の敵HP
		public long clearValue {
			// clearValue, totalValue, userTotalValue, remainingValue and userFirstValue are longs,
			// each read on its own; none is computed from the others here.
			get { return getLong("clearValue"); }
		}

		// ボスの最大HP
		public long totalValue {
			get { return getLong("totalValue"); }
		}

		// 自分のトータル与ダメージ
		public long userTotalValue {
			get { return getLong("userTotalValue"); }
		}

		// ボスの残りHP
		public long remainingValue {
			get { return getLong("remainingValue"); }
		}

		// 与ダメージ
		public long userFirstValue {
			get { return getLong("userFirstValue"); }
		}

		// 順位
		public int userRank {
			get { return getInt("userRank"); }
		}

		// イベント基礎日
		public long eventStartDate {
			// eventStartDate, eventEndDate and eventViewEndDate are longs separate from startDate
			// and endDate above; no property here orders or compares them.
			get { return getLong("eventStartDate"); }
		}

		// イベント終了日
		public long eventEndDate {
			get { return getLong("eventEndDate"); }
		}

		// 終了閲覧終了日
		public long eventViewEndDate {
			get { return getLong("eventViewEndDate"); }
		}

		// 終了閲覧可能期間終了後に誘導するURL
		public string viewEndInfoUrl {
			get { return getString("viewEndInfoUrl"); }
		}

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidInfo(Dictionary<string, object> dic) { node = dic; }

		public int raidStatus { get { return getInt("raidStatus"); } }
		public int raidMode { get { return getInt("raidMode"); } }
		public int raidReset { get { return getInt("raidReset"); } }
		public int bossInfoId { get { return getInt("bossInfoId"); } }
		/// <summary>
		/// bossHp is an int, while the HP figures in the first set are longs.
		/// </summary>
		public int bossHp { get { return getInt("bossHp"); } }
		public long raidOpenDate { get { return getLong("raidOpenDate"); } }
		public long raidCloseDate { get { return getLong("raidCloseDate"); } }
		public long raidExpiredDate { get { return getLong("raidExpiredDate"); } }
		/// <summary>
		/// raidClear is read as a string, not a number.
		/// </summary>
		public string raidClear { get { return getString("raidClear"); } }
		/// <summary>
		/// hpReachDate0, hpReachDate50 and hpReachDate100 are three separate long keys; the number
		/// in each name is part of the key itself.
		/// </summary>
		public long hpReachDate0 { get { return getLong("hpReachDate0"); } }
		public long hpReachDate50 { get { return getLong("hpReachDate50"); } }
		public long hpReachDate100 { get { return getLong("hpReachDate100"); } }
		public int raidLocationId { get { return getInt("raidLocationId"); } }
		public long raidLocationName { get { return getLong("raidLocationName"); } }
		public long locationExpireDate { get { return getLong("locationExpireDate"); } }
		public int prizeDataId { get { return getInt("prizeDataId"); } }
		public long prizeDataName { get { return getLong("prizeDataName"); } }
		public int rankingStatus { get { return getInt("rankingStatus"); } }
		public int rankingPeriod { get { return getInt("rankingPeriod"); } }
		public int dailyResetStatus { get { return getInt("dailyResetStatus"); } }
		/// <summary>
		/// resetDate and the four count keys after it are read as strings, so callers parse them
		/// before doing arithmetic.
		/// </summary>
		public string resetDate { get { return getString("resetDate"); } }
		public string attackCount { get { return getString("attackCount"); } }
		public string retryCount { get { return getString("retryCount"); } }
		public string resetAttackCount { get { return getString("resetAttackCount"); } }
		public string resetRetryCount { get { return getString("resetRetryCount"); } }
		public int isPendingBossAppeal { get { return getInt("isPendingBossAppeal"); } }
		public int raidBossKillCount { get { return getInt("raidBossKillCount"); } }
	}
}
