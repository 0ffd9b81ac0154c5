/*
 * Holds the three castle walls of a defense setup, plus a stored sale refund value, and answers
 * queries over them: cost totals, troop UIDs, which wall holds the guardian, and where the leader
 * is. Every query walks the wall array in index order 0 to 2, either directly or through the
 * enumerator, so the first match always comes from the lowest wall index. Values that are not
 * stored here, such as the fallback refund and the cost cap, are read from ShareFactoryDB on each
 * access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// 防衛情報（Serialize指定して管理側で保持するため、端末側で保持する際は注意すべし）
	/// </summary>
	[Serializable]
	public partial class DefenseInformation : IEnumerable<CastleWallInformation>
	{
		public const int WALL_NUM = 3;

		[SerializeField] int mSaleRefund;	//城壁の売却返却率
		[SerializeField] CastleWallInformation[] mWallInfoSet;

		public DefenseInformation(CastleWallInformation wall0, CastleWallInformation wall1, CastleWallInformation wall2, int saleRefund = 0)
		{
			// The walls are stored by reference in argument order, so wall0 ends up at index 0.
			mSaleRefund = saleRefund;
			mWallInfoSet = new CastleWallInformation[WALL_NUM];
			mWallInfoSet[0] = wall0;
			mWallInfoSet[1] = wall1;
			mWallInfoSet[2] = wall2;
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

		/// <summary>
		/// 城壁売却時の返却値
		/// </summary>
		public int SaleRefund
		{
			get
			{
				// A stored refund of zero or less is treated as unset, and the shared DefenseData
				// value is returned instead.
				if (mSaleRefund <= 0)
				{
					DefenseData defenseData = ShareFactoryDB.Instance.GetDefenseData();
					return defenseData.SaleRefund;
				}
				return mSaleRefund;
			}
		}

		/// <summary>
		/// 防衛施設可能コスト
		/// </summary>
		public int DefenseCostMax
		{
			get
			{
				CastleData castleData = ShareFactoryDB.Instance.GetCastleData();
				return castleData.DefenseMaxSpace;
			}
		}

		/// <summary>
		/// 指定した城壁情報を取得
		/// </summary>
		public CastleWallInformation GetCastelWallInfo(int castelWallIndex)
		{
			// An index outside 0 to 2 yields null instead of throwing.
			if (0 <= castelWallIndex && castelWallIndex < WALL_NUM)
			{
				return mWallInfoSet[castelWallIndex];
			}
			return null;
		}

		/// <summary>
		/// 城壁ひとつあたりの「防衛兵増加Hp」(サーバー側の定義値ベース)取得
		/// </summary>
		public int GetCastleWallAdditionHp(int castelWallIndex)
		{
			// Passes this wall and the current SaleRefund value on to ShareDefenseDB.
			return ShareDefenseDB.Instance.GetCastleWallAdditionHp(this.GetCastelWallInfo(castelWallIndex), this.SaleRefund);
		}

		/// <summary>
		/// 現在の防衛状態での防衛施設生成に必要なコストの合計数
		/// 元の部隊を指定すると指定部隊を候補に入れる（候補選択を仮定）
		/// </summary>
		public int GetCost(int castleIndex = -1, int unitNo = -1)
		{
			// With no wall given, the unit is cleared too, so all three walls are summed at their
			// plain cost.
			if (castleIndex == -1) {
				unitNo = -1;
			}
			int totalCost = 0;
			for (int n = 0; n < WALL_NUM; ++n) {
				// A wall given with no unit is left out entirely. For example, castleIndex 1 and
				// unitNo -1 sums only walls 0 and 2, while unitNo 7 sums walls 0 and 2 plus wall 1
				// costed with unit 7.
				if (n == castleIndex && unitNo == -1) {
					continue;
				}
				totalCost += GetCastelWallInfo(n).GetCost(n == castleIndex ? unitNo : -1);
			}
			return totalCost;
		}

		/// <summary>
		/// 城壁を入れ替える
		/// </summary>
		public void SwapWall(int n, int m)
		{
			// Both indexes go straight into the array, so an index outside 0 to 2 throws
			// IndexOutOfRangeException.
			CastleWallInformation.Swap(mWallInfoSet[n], mWallInfoSet[m]);
		}

		/// <summary>
		/// 指定した部隊情報を除外して設定している部隊情報を取得する
		/// </summary>
		public int[] TroopsUids(int checkIndex = -1, int checkTroopsIndex = -1)
		{
			List<int> troopsUidSet = new List<int>();

			//-------------------------------
			//デフォルトで全チェックを外す
			if(checkTroopsIndex < 0 || checkTroopsIndex < 0) {
				checkIndex = -1;
				checkTroopsIndex = -1;
			}
			//-------------------------------

			for (int wallIndex = 0; wallIndex < DefenseInformation.WALL_NUM; wallIndex++)
			{
				var wall = this.GetCastelWallInfo(wallIndex);
				// Guardian walls hold no troops, so they add no UIDs.
				if (wall.IsGuardian)
				{
					// 守護者
					continue;
				}

				// Each wall has five troop slots, and empty slots return null and are skipped.
				for (int troopsIndex = 0; troopsIndex < 5; troopsIndex++)
				{
					if (wallIndex == checkIndex && troopsIndex == checkTroopsIndex)
					{
						continue;
					}
					var trp = wall.GetTroops(troopsIndex);
					if (trp == null)
					{
						continue;
					}
					troopsUidSet.Add(trp.UID);
				}
			}
			return troopsUidSet.ToArray();
		}

		/// <summary>
		/// 現在防衛施設として立てている「守護者」の位置を取得
		/// </summary>
		public int GetGuardianWallIndex()
		{
			var wallInfo = this.FirstOrDefault(w => w.IsGuardian);	//「守護者」が設定されている場所を検索
			// Returns -1 if no wall holds a guardian.
			return (wallInfo != null) ? wallInfo.WallIndex : -1;
		}

		/// <summary>
		/// 現在防衛施設として立てている「守護者」のユニークIDを取得
		/// </summary>
		public int GetGuardianUid()
		{
			var GuardianInfo = this.FirstOrDefault(i => (i != null && i.IsGuardian));	//「守護者」が設定されている場所を検索
			// Returns 0 when no wall holds a guardian.
			return (GuardianInfo != null) ? GuardianInfo.GuardianUid : 0;
		}

		/// <summary>
		/// リーダーの位置を取得
		/// </summary>
		public bool GetLeader(out int wallIndex, out int troopsIndex)
		{
			wallIndex = -1;
			troopsIndex = -1;

			// Only the first wall whose leader slot is not -1 is reported.
			var wallInfo = this.FirstOrDefault(w => (w.SlotLeaderIndex != -1));
			if (wallInfo == null)
			{
				return false;
			}

			wallIndex = wallInfo.WallIndex;
			troopsIndex = wallInfo.SlotLeaderIndex;
			return true;
		}

		/// <summary>
		/// 指定した部隊をリーダーにする
		/// </summary>
		public void SetLeader(int wallIndex, int troopsIndex)
		{
			for (int wall = 0 ; wall < mWallInfoSet.Length ; ++wall) {
				CastleWallInformation wallInfo = mWallInfoSet[wall];
				// Every other wall is reset to -1, so at most one wall keeps a leader slot. A
				// wallIndex outside 0 to 2 clears them all.
				wallInfo.SlotLeaderIndex = (wall == wallIndex) ? troopsIndex : -1;
			}
		}

		/// <summary>
		/// 指定した部隊がリーダーか
		/// </summary>
		public bool IsLeader(TroopsData troopsData)
		{
			var trps = troopsData;
			return this.Any(w => w.IsLeader(trps));
		}

		/// <summary>
		/// 防衛施設情報を順に返すループ
		/// </summary>
		public IEnumerator<CastleWallInformation> GetEnumerator()
		{
			for (int n = 0; n < WALL_NUM; ++n)
			{
				// Null slots are yielded as they are.
				yield return mWallInfoSet[n];
			}
		}
	}
}
