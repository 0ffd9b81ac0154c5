using System;

namespace Share
{
	/// <summary>
	/// What the screens show of a offense skill (master data; GameData.OffenseSkillParameter.Info).
	/// Its number is read as SkillNo, No, offenseSkillParameterId and qbi.
	/// </summary>
	[Serializable]
	public class OffenseSkillParameterInfomation
	{
		public int SkillNo;
		public string name = string.Empty;
		public string sentence = string.Empty;
		public string leaderSentence = string.Empty;
		public string specialTitle = string.Empty;
		public string selectecHelp = string.Empty;
		public string unselectedHelp = string.Empty;

		public int No { get { return SkillNo; } }
		public int offenseSkillParameterId { get { return SkillNo; } }
		public int qbi { get { return SkillNo; } }
	}
}
