using System.Linq;

namespace Share
{
	/// <summary>
	/// More of the defense walls, parties, weapons and facility level rows, as their callers
	/// read them: further names of their values, and the few values the screens compute from
	/// them.
	/// </summary>
	public partial class CastleWallInformation
	{
		/// <summary>set while the wall is the one being edited (the lists leave its troops usable)</summary>
		public bool isNowDefenseData;

		/// <summary>the leader's special attack gauge the server sent for the wall</summary>
		public int LeaderGauge;

		/// <summary>a guardian wall: its place holds the guardian, not troops</summary>
		public bool StaticWall { get { return IsGuardian; } }
		public bool isCastleWall { get { return IsGuardian; } }
		public int gwmGuardianIndexUniqId { get { return GuardianUid; } }

		/// <summary>how many times the wall's hp was raised</summary>
		public int WallLevel { get { return m_hpLevelUpNum; } }

		/// <summary>the wall holds a guardian or all five troops</summary>
		public bool IsFilled { get { return IsGuardian || GetTroopsUids().All(uid => uid != 0); } }
	}

	public partial class DefenseInformation
	{
		/// <summary>the walls' base durability: the defense facility's at its level</summary>
		public int hp { get { return ShareFactoryDB.Instance.GetDefenseData().DefenseGrade; } }
		public int plq { get { return DefenseCostMax; } }
	}

	public partial class WeaponRecipeParameterInformation
	{
		public WeaponParameterInformation RecipeCore { get { return WeaponInfo; } }
		public WeaponParameterInformation createWeaponStatus { get { return WeaponInfo; } }
	}

	public partial class ItemStoreData
	{
		public int vsMedalTicketNum { get { return Amount; } }
		/// <summary>how many the player holds</summary>
		public int holdingMax { get { return Amount; } }
	}

	public partial class ItemMaterialParameterInformation
	{
		public int kind { get { return materialNo; } }
	}

	public partial class FactoryLevelInformation
	{
		public int grade { get { return Level; } }
	}

	public partial class BarracksLevelInformation
	{
		/// <summary>the weapon recipes this barracks level opens</summary>
		public WeaponRecipeParameterInformation[] availableWeaponRecipe
		{
			get { return ShareItemDB.Instance.GetWeaponRecipeInfosByBarracksLevel(Level); }
		}
	}

	public partial class DefenseData
	{
		/// <summary>the wall durability the facility adds at this level and at the next</summary>
		public int curDeltaDurability { get { return DefenseGrade; } }
		public int nextDeltaDurability { get { return NextDefenseGrade; } }
	}

	public partial class PlantData
	{
		/// <summary>the crystal level the plant can refine at this level and at the next</summary>
		public int curRecipeRank { get { return AvailableCount; } }
		public int nextRecipeRank { get { return NextAvailableCount; } }
	}

	public partial class GuardianParameterInformation
	{
		/// <summary>the individual bonuses on the base hp, attack and speed</summary>
		public int m_HpBonus { get { return AdjustedBaseHp; } }
		public int m_AttackBonus { get { return AdjustedBaseAttack; } }
		public float m_SpeedBonus { get { return AdjustedBaseSkillCoolTime; } }
	}
}
