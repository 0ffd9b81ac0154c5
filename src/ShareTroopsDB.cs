using System;
using System.Collections.Generic;
using System.Linq;
using Share;

/// <summary>
/// The troops data base: the master data of every troop kind (TroopsInfos) and of the level table (LevelInfos),
/// the player's troops (TroopsDataSet), the offense parties and the helpers offered for a quest.
/// GameDataHolder fills it from the master data and the server's answers.
/// </summary>
public partial class ShareTroopsDB
{
	/// <summary>how many offense parties the player has</summary>
	public const int PARTY_NUM = 5;

	static ShareTroopsDB s_instance;

	public static ShareTroopsDB Instance { get { if (s_instance == null) { s_instance = new ShareTroopsDB(); } return s_instance; } }
	public static ShareTroopsDB instance { get { return Instance; } }
	public static ShareTroopsDB GetDB() { return Instance; }
	public static ShareTroopsDB GetInstance() { return Instance; }

	/// <summary>Drops the data base; the next Instance starts empty.</summary>
	public static void RemoveInstance() { s_instance = null; }

	TroopsInformation[] m_infos = new TroopsInformation[0];
	TroopsLevelParameterInformation[] m_levelInfos = new TroopsLevelParameterInformation[0];
	TroopsData[] m_dataSet = new TroopsData[0];
	TroopsPartyInformation[] m_parties;
	HelperTroopsData[] m_helpers = new HelperTroopsData[0];
	Dictionary<int, TroopsInformation> m_infoHash = new Dictionary<int, TroopsInformation>();


	ShareTroopsDB()
	{
		m_parties = Enumerable.Range(0, PARTY_NUM).Select(i => new TroopsPartyInformation(i)).ToArray();
	}

	/// <summary>every troop kind's master data</summary>
	public TroopsInformation[] TroopsInfos { get { return m_infos; } set { m_infos = value ?? new TroopsInformation[0]; m_infoHash.Clear(); } }

	/// <summary>the level table</summary>
	public TroopsLevelParameterInformation[] LevelInfos { get { return m_levelInfos; } set { m_levelInfos = value ?? new TroopsLevelParameterInformation[0]; } }

	/// <summary>the player's troops</summary>
	public TroopsData[] TroopsDataSet { get { return m_dataSet; } set { m_dataSet = value ?? new TroopsData[0]; } }

	/// <summary>Rebuilds the lookup of the kinds by troop number (after the master data is set).</summary>
	public void UpdateInfoHash()
	{
		m_infoHash = new Dictionary<int, TroopsInformation>();
		foreach (TroopsInformation info in m_infos)
		{
			if (info != null && !m_infoHash.ContainsKey(info.TroopsNo))
			{
				m_infoHash.Add(info.TroopsNo, info);
			}
		}
	}

	public TroopsInformation[] GetInfos() { return m_infos; }
	public TroopsData[] GetDataSet() { return m_dataSet; }
	public int GetDataSetNum() { return m_dataSet.Length; }

	public TroopsInformation GetTroopsInfoByNo(int troopsNo)
	{
		TroopsInformation hashed;
		if (m_infoHash.TryGetValue(troopsNo, out hashed))
		{
			return hashed;
		}
		return m_infos.FirstOrDefault(info => info != null && info.PLVMaster.TroopsID == troopsNo);
	}

	public TroopsData GetTroopsDataByUid(int uid)
	{
		return m_dataSet.FirstOrDefault(data => data != null && data.UID == uid);
	}

	public TroopsData FirstTroopsData(Func<TroopsData, bool> predicate)
	{
		return m_dataSet.FirstOrDefault(data => data != null && predicate(data));
	}

	/// <summary>a new level-1 troop of the kind troopsNo, or null for an unknown kind</summary>
	public TroopsData GetTroopsLevel1DataByNo(int troopsNo)
	{
		TroopsInformation info = GetTroopsInfoByNo(troopsNo);
		return (info != null) ? info.GetTroopsLevel1Data() : null;
	}

	/// <summary>the shown name of an element, attack type or troop type (no name table is in the files: the value's own name)</summary>
	public string ElementStr(ELEMENT_TYPE type) { return type.ToString(); }
	public string AttackIconStr(ATTACK_ICON_TYPE type) { return type.ToString(); }
	public string TroopsTypeStr(TROOPS_TYPE type) { return type.ToString(); }

	/// <summary>a random troop kind of rarity minRarity to maxRarity (null when there is none)</summary>
	public TroopsInformation GetAnyRareTroopsInfo(RARITY minRarity, RARITY maxRarity)
	{
		return ShareUtils.GetAny(m_infos.Where(info => info != null && minRarity <= info.PLVMaster.Rarity && info.PLVMaster.Rarity <= maxRarity));
	}

	/// <summary>the kind the kind troopsNo evolves into (null when it does not evolve)</summary>
	public TroopsInformation GetEvolutionTroopsInfo(int troopsNo)
	{
		TroopsInformation info = GetTroopsInfoByNo(troopsNo);
		return (info != null && info.Detail.EvolutionTroopsNo > 0) ? GetTroopsInfoByNo(info.Detail.EvolutionTroopsNo) : null;
	}

	/// <summary>the rarity of the last kind in the evolution line of the kind troopsNo</summary>
	public RARITY GetEvolutionTroopsFinalRarity(int troopsNo)
	{
		TroopsInformation info = GetTroopsInfoByNo(troopsNo);
		if (info == null)
		{
			return default(RARITY);
		}
		List<int> seen = new List<int> { troopsNo };
		TroopsInformation next = GetEvolutionTroopsInfo(troopsNo);
		while (next != null && !seen.Contains(next.TroopsNo))
		{
			info = next;
			seen.Add(info.TroopsNo);
			next = GetEvolutionTroopsInfo(info.TroopsNo);
		}
		return info.PLVMaster.Rarity;
	}

	/// <summary>set by the party screen when a random line-up may be offered</summary>
	public bool enableRandomFormation;

	/// <summary>how many troops of the kind troopsNo the player has</summary>
	public int GetStoreNumOfTroops(int troopsNo)
	{
		return m_dataSet.Count(data => data != null && data.TroopsNo == troopsNo);
	}

	/// <summary>the troop numbers of the kinds that pass filter (all kinds for a null filter)</summary>
	public int[] GetExistTroopsNos(Func<TroopsInformation, bool> filter)
	{
		return m_infos.Where(info => info != null && (filter == null || filter(info))).Select(info => info.PLVMaster.TroopsID).ToArray();
	}

	/// <summary>Takes the troop uid out of the player's troops and out of every party.</summary>
	public void DeleteTroopsData(int uid)
	{
		m_dataSet = m_dataSet.Where(data => data == null || data.UID != uid).ToArray();
		foreach (TroopsPartyInformation party in m_parties)
		{
			int slot = party.FindSlotIndex(uid);
			if (slot >= 0)
			{
				party.SetTroopsUid(slot, 0);
			}
		}
	}

	public void DeleteTroopsData(TroopsData[] troops)
	{
		if (troops == null)
		{
			return;
		}
		foreach (TroopsData data in troops)
		{
			if (data != null)
			{
				DeleteTroopsData(data.UID);
			}
		}
	}

	/// <summary>
	/// The exp needed to go from level fromLevel to level toLevel: the Exp of each level row
	/// above fromLevel up to toLevel of the troop kind's level type. The limit exceeds done
	/// do not change the table.
	/// </summary>
	public long SumTotalExpRequireLevelUp(TroopsInformation info, int limitExceedCount, int toLevel, int fromLevel)
	{
		if (info == null)
		{
			return 0;
		}
		TroopsParameterInformation param = info.PLVMaster;
		return m_levelInfos
			.Where(row => row != null && row.LevelType == param.LevelType && row.LvTypeSubIndex == param.LvTypeSubIndex && fromLevel < row.Level && row.Level <= toLevel)
			.Sum(row => (long)row.Exp);
	}

	public long SumTotalExpRequireLevelUp(int troopsNo, int limitExceedCount, int toLevel, int fromLevel)
	{
		return SumTotalExpRequireLevelUp(GetTroopsInfoByNo(troopsNo), limitExceedCount, toLevel, fromLevel);
	}

	// parties

	public TroopsPartyInformation[] GetParties() { return m_parties; }

	public TroopsPartyInformation GetPartyByIndex(int partyIndex)
	{
		return (0 <= partyIndex && partyIndex < m_parties.Length) ? m_parties[partyIndex] : null;
	}

	/// <summary>Puts uid into slot of the party partyIndex (slot 0: leader).</summary>
	public void ExchangeTroopsInParty(int partyIndex, int slot, int uid)
	{
		TroopsPartyInformation party = GetPartyByIndex(partyIndex);
		if (party != null)
		{
			party.SetTroopsUid(slot, uid);
		}
	}

	/// <summary>The party's leader and its four sub troops (null for empty slots).</summary>
	public void GetTroopsDataInParty(int partyIndex, out TroopsData leader, out TroopsData[] subTroops)
	{
		TroopsPartyInformation party = GetPartyByIndex(partyIndex);
		if (party == null)
		{
			leader = null;
			subTroops = new TroopsData[TroopsPartyInformation.SUB_TROOPS_NUM];
			return;
		}
		TroopsData[] set = party.GetTroopsDataSet();
		leader = set[0];
		subTroops = set.Skip(1).ToArray();
	}

	/// <summary>true when the party holds a troop whose battles are not recorded</summary>
	public bool CheckNoRecordingTroopsInParty(int partyIndex)
	{
		TroopsPartyInformation party = GetPartyByIndex(partyIndex);
		return party != null && party.GetTroopsDataSet().Any(data => data != null && data.Detail.NoRecording);
	}

	// helpers

	public HelperTroopsData[] Helpers { get { return m_helpers; } set { m_helpers = value ?? new HelperTroopsData[0]; } }

	public HelperTroopsData[] GetHelpers() { return m_helpers; }

	/// <summary>up to count helpers picked at random, each at most once</summary>
	public HelperTroopsData[] GetAnyHelpers(int count)
	{
		return ShareUtils.GetAnyRandom(m_helpers, count, false).ToArray();
	}
}
