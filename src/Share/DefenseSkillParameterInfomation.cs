using System;

namespace Share
{
	/// <summary>
	/// What the screens show of a defense skill (master data; GameData.DefenseSkillParameter.Info).
	/// Its number is read as SkillNo, No, defenseSkillParameterId and ࢌ.
	/// </summary>
	[Serializable]
	public class DefenseSkillParameterInfomation
	{
		public int SkillNo;
		public string name = string.Empty;
		public string sentence = string.Empty;
		public string leaderSentence = string.Empty;
		public string specialTitle = string.Empty;
		public string selectecHelp = string.Empty;
		public string unselectedHelp = string.Empty;

		public int No { get { return SkillNo; } }
		public int defenseSkillParameterId { get { return SkillNo; } }
		public int ࢌ { get { return SkillNo; } }

		/// <summary>the skill number GameData.GetDefenseSkillParameter looks up</summary>
		public int Type { get { return SkillNo; } }
	}
}
