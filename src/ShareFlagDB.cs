using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The "new" marks: which troops, guardians, weapons, materials, crystals, tickets and recipes
/// the player has not looked at yet. Save keeps them in PlayerPrefs; a new instance reads them
/// back.
/// </summary>
public partial class ShareFlagDB
{
	const string KEY_PREFIX = "ShareFlagDB.";

	static ShareFlagDB s_instance;

	public static ShareFlagDB Instance { get { if (s_instance == null) { s_instance = new ShareFlagDB(); } return s_instance; } }
	public static ShareFlagDB instance { get { return Instance; } }

	/// <summary>Drops the instance; the next one reads the saved marks.</summary>
	public static void RemoveInstance() { s_instance = null; }

	/// <summary>the new marks of each kind; the Get...List methods hand out the live lists, so a caller's Remove drops a mark</summary>
	readonly Dictionary<string, List<int>> m_sets = new Dictionary<string, List<int>>();

	static readonly string[] KINDS = { "Troops", "Guardian", "Weapon", "WeaponMaterial", "EvolutionMaterial", "Crystal", "Ticket", "Recipe" };

	ShareFlagDB()
	{
		foreach (string kind in KINDS)
		{
			string saved = PlayerPrefs.GetString(KEY_PREFIX + kind, string.Empty);
			m_sets[kind] = saved.Split(',').Where(s => s.Length > 0).Select(int.Parse).ToList();
		}
	}

	void Add(string kind, int id)
	{
		if (!m_sets[kind].Contains(id))
		{
			m_sets[kind].Add(id);
		}
	}

	/// <summary>Writes every mark to PlayerPrefs.</summary>
	public void Save()
	{
		foreach (KeyValuePair<string, List<int>> set in m_sets)
		{
			PlayerPrefs.SetString(KEY_PREFIX + set.Key, string.Join(",", set.Value.Select(v => v.ToString()).ToArray()));
		}
		PlayerPrefs.Save();
	}

	// troops
	public void AddNewTroopsData(int uid) { Add("Troops", uid); }
	public bool IsNewTroopsData(int uid) { return m_sets["Troops"].Contains(uid); }
	public void RemoveTroosDataNewFlag(int uid) { m_sets["Troops"].Remove(uid); }
	public void AllRemoveTroopsDataNewFlag() { m_sets["Troops"].Clear(); }
	public int GetTroopsNewCount() { return m_sets["Troops"].Count; }
	/// <summary>true when a troop of the kind troopsNo is marked new</summary>
	public bool IsNewTroopsInfo(int troopsNo)
	{
		return m_sets["Troops"].Any(uid => { Share.TroopsData data = ShareTroopsDB.Instance.GetTroopsDataByUid(uid); return data != null && data.TroopsNo == troopsNo; });
	}

	// guardians
	public void AddNewGuardianData(int uid) { Add("Guardian", uid); }
	public bool IsNewGuardianData(int uid) { return m_sets["Guardian"].Contains(uid); }
	public void RemoveGuardianDataNewFlag(int uid) { m_sets["Guardian"].Remove(uid); }
	public void RemoveGuardianDataNewFlag(Share.GuardianData[] dataSet) { foreach (Share.GuardianData data in dataSet) { RemoveGuardianDataNewFlag(data.Uid); } }
	public int GetGuardianNewCount() { return m_sets["Guardian"].Count; }

	// weapons
	public void AddNewWeaponNo(int no) { Add("Weapon", no); }
	public bool IsNewWeapon(int no) { return m_sets["Weapon"].Contains(no); }
	public List<int> GetNewWeaponNoList() { return m_sets["Weapon"]; }
	public void AllRemoveWeaponNewFlag() { m_sets["Weapon"].Clear(); }
	public int GetWeaponNewCount() { return m_sets["Weapon"].Count; }

	// weapon materials
	public void AddNewWeaponMaterialNo(int no) { Add("WeaponMaterial", no); }
	public bool IsNewWeaponMaterial(int no) { return m_sets["WeaponMaterial"].Contains(no); }
	public List<int> GetNewWeaponMaterialNoList() { return m_sets["WeaponMaterial"]; }
	public void AllRemoveWeaponMaterialNewFlag() { m_sets["WeaponMaterial"].Clear(); }
	public int GetWeaponMaterialNewCount() { return m_sets["WeaponMaterial"].Count; }

	// evolution materials
	public void AddNewEvolutionMaterialNo(int no) { Add("EvolutionMaterial", no); }
	public bool IsNewEvolutionMaterial(int no) { return m_sets["EvolutionMaterial"].Contains(no); }
	public List<int> GetNewEvolutionMaterialNoList() { return m_sets["EvolutionMaterial"]; }
	public void AllRemoveEvolutionMaterialNewFlag() { m_sets["EvolutionMaterial"].Clear(); }
	public int GetEvolutionMaterialNewCount() { return m_sets["EvolutionMaterial"].Count; }

	// crystals
	public void AddNewCrystalUid(int uid) { Add("Crystal", uid); }
	public bool IsNewCrystal(int uid) { return m_sets["Crystal"].Contains(uid); }
	public List<int> GetNewCrystalUidList() { return m_sets["Crystal"]; }
	public void AllRemoveCrystalNewFlag() { m_sets["Crystal"].Clear(); }
	public int GetCrystalNewCount() { return m_sets["Crystal"].Count; }

	// tickets
	public void AddNewTicketNo(int no) { Add("Ticket", no); }
	public bool IsNewTicket(int no) { return m_sets["Ticket"].Contains(no); }
	public List<int> GetNewTicketNoList() { return m_sets["Ticket"]; }
	public void AllRemoveTicketNewFlag() { m_sets["Ticket"].Clear(); }
	public int GetNewTicketCount() { return m_sets["Ticket"].Count; }

	// recipes: new until their detail has been shown
	public bool IsNewRecipe(int recipeNo) { return !m_sets["Recipe"].Contains(recipeNo); }
	public void SetShowDetailRecipe(int recipeNo) { Add("Recipe", recipeNo); }
}
