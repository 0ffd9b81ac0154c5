namespace Share
{
	/// <summary>
	/// More of the parties, weapons and weapon conditions, as their callers read them: further
	/// names of their values.
	/// </summary>
	public partial class TroopsPartyInformation
	{
		public int _mPartyData { get { return PartyNo; } }
		/// <summary>the leader's uid</summary>
		public int LeaderPlayerId { get { return LeaderTroopsUid; } }
		public int mainTroopsUid { get { return LeaderTroopsUid; } }
	}

	public partial class WeaponEquipmentCondition
	{
		public WEAPON_CONDITION_TYPE conditionType { get { return TypeEnum; } }
		public int value { get { return Condition; } }
	}

	public partial class WeaponParameterInformation
	{
		public int uid { get { return this._noWeapon; } }
		public WEAPON_TYPE EquipType { get { return this._type; } }
		public int LV { get { return weaponRank; } }
		/// <summary>the grade a weapon drops at: its own</summary>
		public SUCCESS_GRADE powerBase { get { return this._grade; } }
	}
}
