/*
 * Holds one castle wall's setup: either a guardian or up to five troop slots identified by troop
 * uid, plus an optional leader slot. A wall counts as a guardian wall when its guardian number is
 * positive. While that holds, every troop accessor returns null, 0 or -1, and no slot can be set.
 * The troop data and guardian data are looked up on demand from the shared troop and defense
 * databases rather than stored. The leader slot is stored one higher than its 0-based index, so
 * the raw and the index-style properties differ by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Share
{
	/// <summary>アプリ内で使用する城壁の状態を示すクラス</summary>
	[Serializable]
	public partial class CastleWallInformation
	{
		/// <summary>
		/// Fixed number of troop slots per wall; the slot array is always allocated at this length.
		/// </summary>
		public const int MAX_TROOPS_NUM = 5; ///<兵種数

		[SerializeField] private int	m_castleWallNo;	//!< 城壁番号
		[SerializeField] private int	m_guardianNo;	//!< 守護神の番号
		[SerializeField] private int[] m_troopsUids;	//!< 各スロットの兵種
		[SerializeField] private int	m_hpLevelUpNum;	//!< hpを増やした回数
		/// <summary>
		/// -1 means no leader; otherwise the stored value is the 0-based slot plus one.
		/// </summary>
		[SerializeField] private int	m_slotLeaderIndex = -1;	//!< 隊長スロット

		public CastleWallInformation(int castleWallNo, int guardianNo, int[] troopsUids, int slotLeaderIndex = -1)
		{
			m_castleWallNo = castleWallNo;
			m_guardianNo = guardianNo;
			m_slotLeaderIndex = slotLeaderIndex;

			// Copies at most MAX_TROOPS_NUM uids; a shorter array leaves the remaining slots at 0,
			// which every reader treats as empty. A longer array is truncated. troopsUids must not
			// be null.
			m_troopsUids = new int[MAX_TROOPS_NUM];
			for (int index = 0; index < MAX_TROOPS_NUM && index < troopsUids.Length; ++index)
			{
				m_troopsUids[index] = troopsUids[index];
			}
		}

		public int	No				{ get { return m_castleWallNo; } }
		/// <summary>
		/// 1-based number for display, e.g. internal wall 0 shows as 1.
		/// </summary>
		public int	VisibleNo		{ get { return m_castleWallNo + 1; } }
		public int	GuardianNo		{ get { return m_guardianNo; } set { m_guardianNo = value; } }
		// The callers read the wall's index, guardian and leader slot under these names too.
		public int	WallIndex		{ get { return m_castleWallNo; } }
		public int	GuardianUid		{ get { return m_guardianNo; } set { m_guardianNo = value; } }
		/// <summary>
		/// A positive guardian number switches the wall to guardian mode; 0 or negative means a
		/// troop wall.
		/// </summary>
		public bool	IsGuardian		{ get { return (0 < m_guardianNo);	} }
		/// <summary>
		/// Raw stored value, still shifted by one; use SlotLeaderIndex for the 0-based slot.
		/// </summary>
		public int	SlotLeader		{	get { 
				return m_slotLeaderIndex;
			} set {
				m_slotLeaderIndex = value;
			} 
		}//!< 隊長スロット
		/// <summary>
		/// Converts between the 0-based slot and the shifted storage. A stored 3 reads as slot 2,
		/// and setting 2 stores 3. -1 passes through unchanged both ways. A stored 0 reads back as
		/// -1.
		/// </summary>
		public int	SlotLeaderIndex	{
			get { 
				// 配列抜け番対応で-1付与
				if (m_slotLeaderIndex == -1)
				{
					return -1;
				}
				return (m_slotLeaderIndex - 1);
			}
			set { 
				// 配列抜け番対応で+1付与
				if (0 <= value)
				{
					++value;
				}
				m_slotLeaderIndex = value;
			}
		}
		public int	leader			{ get { return SlotLeaderIndex; } set { SlotLeaderIndex = value; } }
		public int GetLeaderPos() { return SlotLeaderIndex; }
		[System.Obsolete( "Use DefenseInformation.GetCastleWallAdditionHp instead." )]
		public int	HpLevelUpNum	{ get { return m_hpLevelUpNum; } }

		/// <summary>保持している兵種Uidの配列取得</summary>
		public int[] GetTroopsUids()
		{
			// The LINQ Select/ToArray returns a new array, so callers cannot change the slots
			// through it.
			if (IsGuardian) return null;
			
			int[] uids = m_troopsUids;
			return uids.Select(v => v).ToArray();
		}

		/// <summary>
		/// 保持している兵種Uidの取得
		/// </summary>
		public int GetTroopsUid(int index)
		{
			if (IsGuardian) return 0;
			// Out-of-range slots read as empty (0) instead of throwing.
			if (index < 0 || MAX_TROOPS_NUM <= index) return 0;

			return m_troopsUids[index];
		}

		/// <summary>
		/// 保持している兵種データの取得
		/// </summary>
		/// <param name="slot">スロット番号</param>
		public TroopsData GetTroops(int slot)
		{
			var uid = GetTroopsUid(slot);
			// A uid of 0 or below marks an empty slot, so no database lookup is made.
			if (uid <= 0) return null;

			var troopsDB = ShareTroopsDB.GetDB();
			return troopsDB.GetTroopsDataByUid(uid);
		}

		/// <summary>保持している兵種データの配列取得 </summary>
		public TroopsData[] GetTroops()
		{
			// Always five entries, with null for empty slots or for a guardian wall.
			return Enumerable.Range(0, MAX_TROOPS_NUM).Select(v => GetTroops(v)).ToArray();
		}

		/// <summary>兵種データの設定</summary>
		/// <returns>入れ替わったスロットIndex</returns>
		public int SetTroopsData(int index, TroopsData data)
		{
			// data must not be null; its UID goes through the same swap logic as SetTroopsUid.
			return SetTroopsUid(index, data.UID);
		}

		/// <summary>兵種Indexの設定</summary>
		/// <returns>入れ替わったスロットIndex</returns>
		public int SetTroopsUid(int index, int troopsUid)
		{
			if (IsGuardian) return -1;
			if (index < 0 || MAX_TROOPS_NUM <= index) return -1;

			// 同じ番ならなにもしない
			int slotIndex = this.FindSlotIndex(troopsUid);
			// The uid is already in the target slot, so nothing changes and no swap is reported.
			if (slotIndex == index)
			{
				return -1;
			}

			// 編成していない兵種ならスロットを上書き
			if (slotIndex == -1)
			{
				m_troopsUids[index] = troopsUid;
				return -1;
			}

			// 編成している兵種なら入れ替え
			m_troopsUids[slotIndex] = m_troopsUids[index];
			m_troopsUids[index] = troopsUid;

			return slotIndex;
		}

		/// <summary>指定したUIDを探し、スロット番号を返す</summary>
		public int FindSlotIndex(int troopsUid)
		{
			if (IsGuardian) return -1;
			// Non-positive uids are never searched, so empty slots are never reported as a match.
			if (troopsUid <= 0) return -1;

			for (int i = 0; i < MAX_TROOPS_NUM; i++)
			{
				if (troopsUid == m_troopsUids[i]) return i;
			}

			return -1;
		}

		/// <summary>指定したCastleTroopsを探し、スロット番号を返す</summary>
		public int FindSlotIndex(TroopsData data)
		{
			// data must not be null.
			return FindSlotIndex(data.UID);
		}

		public bool IsLeader(TroopsData data)
		{
			// Without this check, a troop not found (-1) would match a missing leader (-1).
			if (this.SlotLeaderIndex == -1) return false;

			return this.FindSlotIndex(data) == this.SlotLeaderIndex;
		}

		/// <summary>守護神番号のから守護神データの取得</summary>
		public GuardianData getGuardianData()
		{
			// Looks up the guardian by this wall's guardian number; on a troop wall this is the
			// non-positive number.
			return ShareDefenseDB.GetDB().GetGuardianDataByUid(GuardianNo);
		}
		
		//!< コストすべて足してみる
		/// <param name="skipIndex">除外するインデックス</param>
		public int GetCost(int skipIndex = -1)
		{
			// Guardian walls have no troop cost.
			if (IsGuardian) return 0;

			int cost = 0;

			for (int i = 0; i < MAX_TROOPS_NUM; i++)
			{
				// skipIndex lets a caller total the other slots, e.g. before placing a troop in
				// that slot; -1 skips nothing.
				if (i == skipIndex) continue;
				TroopsData data = GetTroops(i);
				if (data == null) continue;				
				cost += data.PLVMaster.Cost;
			}

			return cost;	
		}

		//!< 配置された兵種の番号を全て
		/// <param name="skipIndex">除外するインデックス</param>
		public int[] BaseNos(int skipIndex = -1)
		{
			// Guardian walls yield an empty array, never null.
			if (IsGuardian) return new int[0];

			var nos = new List<int>();

			for (int i = 0; i < MAX_TROOPS_NUM; i++)
			{
				if (i == skipIndex) continue;
				TroopsData data = GetTroops(i);
				if (data == null) continue;
				// Collects the master TroopsID of each filled slot in slot order, so duplicates of
				// one troop type appear once per slot.
				nos.Add(data.PLVMaster.TroopsID);
			}

			return nos.ToArray();
		}
		//!< 交換
		public static void Swap(CastleWallInformation dataA, CastleWallInformation dataB)
		{
			// Exchanges guardian, troop array reference and raw leader value between the two
			// walls. Wall numbers and HP level-up counts stay with their original objects.
			int guardianNo = dataA.m_guardianNo;
			dataA.m_guardianNo = dataB.m_guardianNo;
			dataB.m_guardianNo = guardianNo;

			int[] nos = dataA.m_troopsUids;
			dataA.m_troopsUids = dataB.m_troopsUids;
			dataB.m_troopsUids = nos;

			int leader = dataA.m_slotLeaderIndex;
			dataA.m_slotLeaderIndex = dataB.m_slotLeaderIndex;
			dataB.m_slotLeaderIndex = leader;
		}
	}
} // Share
