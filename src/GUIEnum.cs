// Enumerations shared by the GUI scripts (button look, main contents, unit cell layout).
namespace GUIEnum
{
	/// <summary>ボタンの色.</summary>
	public enum ButtonColor
	{
		blue,
		red,
		yellow,
		green,
		deepRed,
	}

	/// <summary>ボタンの大きさ.</summary>
	public enum ButtonSize
	{
		L,
		M,
		S,
	}

	/// <summary>メインコンテンツ.</summary>
	public enum MainContents
	{
		None,
		Option,
		JewelCheck,
		Inbox,
	}

	/// <summary>部隊アイコンの表示タイプ.</summary>
	public enum UnitSimpleViewType
	{
		NONE,
		normal,
		lvOnly,
		helper,
		withWeapon,
		party,
		defense,
		pvpAttack,
		pvpDefense,
	}
}
