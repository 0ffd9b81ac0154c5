// 以下の列挙型は使わないでください。（残骸）
using Share;

/// <summary>
/// Because it is marked obsolete, any use raises a compiler warning that points to
/// Share.FACTORY_TYPE.
/// </summary>
[System.ObsoleteAttribute("Use Share.FACTORY_TYPE instead")]
public enum GUI_FactoryType {
	KingCastle	= 0,
	Barracks	= 1,
	Plant		= 2,
	Defense		= 3
}
