using System;

namespace Share
{
	/// <summary>
	/// A guardian skill: number, type, name and its text format ({0}, {1} take the values).
	/// </summary>
	[Serializable]
	public partial class GuardianSkillParameterInformation
	{
		[UnityEngine.SerializeField]
		int m_no;

		[UnityEngine.SerializeField]
		GUARDIAN_SKILL_TYPE m_skillType;

		[UnityEngine.SerializeField]
		string m_name;

		[UnityEngine.SerializeField]
		string m_format;

		[UnityEngine.SerializeField]
		int m_rarity = 1;

		public GuardianSkillParameterInformation(int no, GUARDIAN_SKILL_TYPE skillType, string name, string format)
		{
			m_no = no;
			m_skillType = skillType;
			m_name = name;
			m_format = format;
		}

		public int No { get { return m_no; } }
		public GUARDIAN_SKILL_TYPE SkillType { get { return m_skillType; } }
		public string Name { get { return m_name; } }
		/// <summary>a skill of rarity 0 or below is not given to guardians</summary>
		public int Rarity { get { return m_rarity; } set { m_rarity = value; } }
	}
}
