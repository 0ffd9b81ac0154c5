// 以下の列挙型は使わないでください。（残骸）
using Share;
/// <summary>
/// Because it is marked obsolete, any use raises a compiler warning that points to
/// Share.QUEST_TYPE, so new code should use that enum.
/// </summary>
[System.ObsoleteAttribute("Use Share.QUEST_TYPE instead")]
public enum GUI_QuestType {
	/// <summary>通常ゲージ</summary>
	Normal		= 0,
	/// <summary>技巧ゲージ</summary>
	Technical	= 1,
	/// <summary>特殊ゲージ</summary>
	Special		= 2
}
