using System;

namespace Share
{
	/// <summary>
	/// What the screens show of a skill (master data): its number (SkillNo), name and texts. The
	/// offense and defense skills (GameData.OffenseSkillParameter.Info, DefenseSkillParameter.Info)
	/// each are one.
	/// </summary>
	[Serializable]
	public class SkillParameterInfomation
	{
		public int SkillNo;
		public string name = string.Empty;
		public string sentence = string.Empty;
		public string leaderSentence = string.Empty;
		public string specialTitle = string.Empty;
		public string selectecHelp = string.Empty;
		public string unselectedHelp = string.Empty;
	}
}
