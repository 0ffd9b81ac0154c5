using System;

namespace Share
{
	/// <summary>
	/// What the screens show of a special attack (master data; GameData.SpecialAttackParameter.Info).
	/// Its number is read as no, SpecialAttackNo, SpecialAttackID, specialAttackParameterId;
	/// its max skill level as SkillMaxLevel.
	/// </summary>
	[Serializable]
	public class SpecialAttackParameterInfomation
	{
		public int no;
		public string name;
		public int iconIndex;
		public float attackTime;
		public int consumeCount;
		/// <summary>the first effect's type, a GameData.SPECIAL_ATTACK_TYPE (kept as Enum so this
		/// class does not need the battle's master data types)</summary>
		public Enum type;
		public int levelUpID;
		public int SkillMaxLevel;
		public string ExplainText = string.Empty;

		public SpecialAttackParameterInfomation()
		{
		}

		public SpecialAttackParameterInfomation(int no, string name, int iconIndex, float attackTime, int consumeCount, Enum type, int levelUpID)
		{
			this.no = no;
			this.name = name;
			this.iconIndex = iconIndex;
			this.attackTime = attackTime;
			this.consumeCount = consumeCount;
			this.type = type;
			this.levelUpID = levelUpID;
		}

	}
}
