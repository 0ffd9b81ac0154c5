using System;

namespace Share
{
	/// <summary>
	/// What the screens show of a defense skill (master data; GameData.DefenseSkillParameter.Info).
	/// </summary>
	[Serializable]
	public class DefenseSkillParameterInfomation : SkillParameterInfomation
	{
	}
}
