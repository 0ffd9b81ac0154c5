using System;

/// <summary>
/// The small holders that GameDataHolder.cs keeps in its fields and that no file declares,
/// written from how GameDataHolder uses them, and the other names its callers use for Instance, GameData and BossData.
/// </summary>
public partial class GameDataHolder
{
	/// <summary>The callers also write Instance as instance.</summary>
	public static GameDataHolder instance { get { return Instance; } }

	/// <summary>TelretiaStayProc reads GameData and BossData under these names.</summary>
	public GameData gameData { get { return GameData; } }
	public BossData bossData { get { return BossData; } }

	/// <summary>TelretiaStayProc asks these before it sets the recovery reminders: stamina is full
	/// (IsStaminaFull), and VS medals are full, at 3 as GetMaxMedalNumRemainingTime counts them.</summary>
	public bool isMaxStamina { get { return IsStaminaFull; } }
	public bool isMaxMedalNum { get { return VsMedal >= 3; } }

	/// <summary>The other GameDataHolder files name the shared DBs of GameDataHolder.cs's CommonData_* so.</summary>
	ShareTroopsDB troopsDB { get { return CommonData_Troops; } }
	ShareItemDB ItemDB { get { return CommonData_Item; } }
	ShareQuestDB shareQuestDB { get { return CommonData_Quest; } }

	/// <summary>The PvP shield: how much vitality it adds and how much time it cuts.</summary>
	[Serializable]
	public class ShieldParameter
	{
		public int VitalityUp;
		public int CutTime;
	}

	/// <summary>Values the player data has changed to since the data was set up.</summary>
	public class ChangedValuesStatus
	{
	}

	/// <summary>The player values GameDataHolder keeps itself (experience). A struct: nothing makes one.</summary>
	struct DummyPlayerDB
	{
		public long Exp;
	}

	/// <summary>Development-mode overrides; 0 or less means none. A struct: nothing makes one.</summary>
	struct DevelopValuesStatus
	{
		public int BarracksMaxSpace;
		public int DefenseMaxSpace;
	}

	/// <summary>The player's own troops and parties, kept while rental troops stand in for them.</summary>
	class BackupTroopsPropeties
	{
		public Share.TroopsData[] m_Propeties;
		public Share.TroopsPartyInformation[] m_Parties;

		public BackupTroopsPropeties(Share.TroopsData[] propeties, Share.TroopsPartyInformation[] parties)
		{
			m_Propeties = propeties;
			m_Parties = parties;
		}
	}
}
