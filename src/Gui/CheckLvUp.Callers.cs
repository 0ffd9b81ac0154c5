using Share;

namespace Gui
{
	/// <summary>The level rows the facility level-up windows show the next level's effects from.</summary>
	public partial class CheckBarracksLvUp
	{
		/// <summary>the barracks' next level row</summary>
		BarracksLevelInformation NextBarracksLevelInfo
		{
			get { return ShareFactoryDB.INSTANCE.GetBarracksLevelInfoByLevel(ShareFactoryDB.INSTANCE.GetBarracksData().CurrentLevel + 1); }
		}
	}

	public partial class CheckDefenseLvUp
	{
		/// <summary>the defense facility (its durability now and at the next level)</summary>
		DefenseData BarrierLevelInfo { get { return ShareFactoryDB.INSTANCE.GetDefenseData(); } }
	}

	public partial class CheckPlantLvUp
	{
		/// <summary>the plant (the crystal level it refines now and at the next level)</summary>
		PlantData PlantLevelInfo { get { return ShareFactoryDB.INSTANCE.GetPlantData(); } }
	}
}
