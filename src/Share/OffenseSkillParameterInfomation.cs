using System;

namespace Share
{
	/// <summary>
	/// What the screens show of a offense skill (master data; GameData.OffenseSkillParameter.Info).
	/// </summary>
	[Serializable]
	public class OffenseSkillParameterInfomation : SkillParameterInfomation
	{
	}
}
