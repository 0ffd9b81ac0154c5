using System.Linq;

namespace Share
{
	/// <summary>
	/// More of the defense walls, the defense and the barracks level rows: the values the screens
	/// set on a wall and the ones they compute.
	/// </summary>
	public partial class CastleWallInformation
	{
		/// <summary>the leader's special attack gauge the server sent for the wall</summary>
		public int LeaderGauge;

		/// <summary>how many times the wall's hp was raised</summary>
		public int WallLevel { get { return m_hpLevelUpNum; } }

		/// <summary>the wall holds a guardian or all five troops</summary>
		public bool IsFilled { get { return IsGuardian || GetTroopsUids().All(uid => uid != 0); } }
	}

	public partial class DefenseInformation
	{
		/// <summary>the walls' base durability: the defense facility's at its level</summary>
		public int hp { get { return ShareFactoryDB.INSTANCE.GetDefenseData().DefenseGrade; } }
	}

	public partial class BarracksLevelInformation
	{
		/// <summary>the weapon recipes this barracks level opens</summary>
		public WeaponRecipeParameterInformation[] availableWeaponRecipe
		{
			get { return ShareItemDB.Instance.GetWeaponRecipeInfosByBarracksLevel(Level); }
		}
	}
}
