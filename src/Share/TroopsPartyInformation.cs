using System;
using System.Linq;

namespace Share
{
	/// <summary>
	/// One offense party: its index and the uids of its troops, slot 0 the leader and slots 1-4
	/// the four sub troops (sub index i is slot i + 1). A uid of 0 is an empty slot.
	/// The troops themselves are looked up in ShareTroopsDB.
	/// </summary>
	[Serializable]
	public class TroopsPartyInformation
	{
		public const int MAX_TROOPS_NUM = 5;
		public const int SUB_TROOPS_NUM = MAX_TROOPS_NUM - 1;

		[UnityEngine.SerializeField]
		int m_partyIndex;

		[UnityEngine.SerializeField]
		int[] m_troopsUids = new int[MAX_TROOPS_NUM];

		public TroopsPartyInformation(int partyIndex)
		{
			m_partyIndex = partyIndex;
		}

		public int PartyNo { get { return m_partyIndex; } }

		public int LeaderTroopsUid { get { return m_troopsUids[0]; } }

		public void SetLeaderTroopsUid(int uid)
		{
			m_troopsUids[0] = uid;
		}

		public int GetSubTroopsUid(int subIndex)
		{
			return GetTroopsUid(subIndex + 1);
		}

		public void SetSubTroopsUid(int subIndex, int uid)
		{
			if (subIndex < 0 || SUB_TROOPS_NUM <= subIndex)
			{
				return;
			}
			m_troopsUids[subIndex + 1] = uid;
		}

		/// <summary>a copy of the five slots' uids</summary>
		public int[] GetTroopsUids()
		{
			return m_troopsUids.ToArray();
		}

		public int GetTroopsUid(int slot)
		{
			if (slot < 0 || MAX_TROOPS_NUM <= slot)
			{
				return 0;
			}
			return m_troopsUids[slot];
		}

		/// <summary>the slot holding uid, or -1</summary>
		public int FindSlotIndex(int uid)
		{
			if (uid <= 0)
			{
				return -1;
			}
			return Array.IndexOf(m_troopsUids, uid);
		}

		/// <summary>
		/// Puts uid into slot. A troop already in another slot changes places with the slot's
		/// old troop, and that other slot is returned; otherwise -1.
		/// </summary>
		public int SetTroopsUid(int slot, int uid)
		{
			if (slot < 0 || MAX_TROOPS_NUM <= slot)
			{
				return -1;
			}
			int other = FindSlotIndex(uid);
			if (other == slot)
			{
				return -1;
			}
			if (other < 0)
			{
				m_troopsUids[slot] = uid;
				return -1;
			}
			m_troopsUids[other] = m_troopsUids[slot];
			m_troopsUids[slot] = uid;
			return other;
		}

		/// <summary>the troop in slot, or null for an empty slot</summary>
		public TroopsData GetTroopsData(int slot)
		{
			int uid = GetTroopsUid(slot);
			return (uid > 0) ? ShareTroopsDB.Instance.GetTroopsDataByUid(uid) : null;
		}

		/// <summary>the five slots' troops, null for empty ones</summary>
		public TroopsData[] GetTroopsDataSet()
		{
			return Enumerable.Range(0, MAX_TROOPS_NUM).Select(slot => GetTroopsData(slot)).ToArray();
		}

		/// <summary>the party's total cost</summary>
		public int GetCost()
		{
			return GetTroopsDataSet().Where(t => t != null).Sum(t => t.PLVMaster.Cost);
		}

		/// <summary>the party's total cost without the troop in slot skipSlot (the one being replaced)</summary>
		public int GetCost(int skipSlot)
		{
			TroopsData[] set = GetTroopsDataSet();
			return Enumerable.Range(0, set.Length).Where(slot => slot != skipSlot && set[slot] != null).Sum(slot => set[slot].PLVMaster.Cost);
		}

		/// <summary>the population the party's troops add (no headquarters bonus is in the master data: checkHQ gives the same sum)</summary>
		public int GetBasePopulation(bool checkHQ = true)
		{
			return GetTroopsDataSet().Where(t => t != null).Sum(t => t.PLVMaster.BasePopulation);
		}

		/// <summary>
		/// the party's sortie gauge: its troops' sortie gauges summed (the flag, the battle
		/// deck's or the plain value, gives the same sum here)
		/// </summary>
		public int GetSortieGauge(bool battleDeck)
		{
			return GetTroopsDataSet().Where(t => t != null).Sum(t => t.PLVMaster.SortieGauge);
		}
	}
}
