namespace Share
{
	/// <summary>
	/// One general of the sortie (or a helper's) as the battle start request sends it: its number
	/// and level. A struct, so a new array holds empty entries for the slots without a general.
	/// </summary>
	public struct BATTLE_GENERAL_INFO
	{
		public int generalNo;
		public int level;
	}

	/// <summary>
	/// What the battle start request sends (SwipeBattleScript fills it, TelretiaOnlineProc.BattleStart
	/// sends it): the quest, its level (0 normal, 1 soft), the generals and helpers, the battle's
	/// instance id (the server's answer sets it), the raid's state in a raid battle, the invasion mode
	/// and the commander's number as sent.
	/// </summary>
	public class Battle_StartBattle_SendData
	{
		/// <summary>The raid's state at the start of a raid battle (hp and gauges as sent).</summary>
		public struct FestivalInfo
		{
			public int raidId;
			public int participantCount;
			public RAID_MODE raidType;
			public long raidHp;
			public int powerLevel;
			public int spGaugeMax;
			public int spGaugeCurrent;
			public int spPhaseCurrent;
			public int spPhaseMax;
			public long bossCurrentHp;
		}

		public int questId;
		public int conQuestId;
		public int questLevel;
		public BATTLE_GENERAL_INFO[] generalInfos;
		public BATTLE_GENERAL_INFO[] helperInfos;
		public long instanceID;
		public int evilStatus;
		public FestivalInfo festivalInfo;
		public int invasionMode;
		public int encodedCommander;
	}

	/// <summary>
	/// What the battle start answer changes in the battle's settings (BattleSettingScript): the
	/// invasion kind, the boss, and the AI table (0: unchanged).
	/// </summary>
	public class Battle_StartBattle_RecvData
	{
		public INVASION_MODE ChangedType;
		public int BossID;
		public int ChangedAITableID;
	}
}
