namespace Share
{
	/// <summary>
	/// More of a troop kind's master data, as its callers read it: its skills, its evolution,
	/// the owned troop a screen shows with it, and the further names of its parts.
	/// </summary>
	public partial class TroopsInformation
	{
		TroopsData m_troops;

		/// <summary>
		/// the owned troop a status screen shows with this kind (set by the screen); a TroopsData
		/// is its own
		/// </summary>
		public TroopsData troops
		{
			get { return m_troops ?? (this as TroopsData); }
			set { m_troops = value; }
		}
		public TroopsData ࣉ { get { return troops; } }

		/// <summary>the player's first owned troop of this kind (null when none)</summary>
		public TroopsData ࠉ
		{
			get { return ShareTroopsDB.Instance.FirstTroopsData(data => data.TroopsNo == TroopsNo); }
		}

		/// <summary>the kind this kind evolves into (null when it does not evolve)</summary>
		public TroopsInformation EvolveTroops { get { return ShareTroopsDB.Instance.GetEvolutionTroopsInfo(TroopsNo); } }

		/// <summary>a training (empty) troop gains no exp: 0, else 1</summary>
		public int ExpRate { get { return (m_parameter.Training == 1) ? 0 : 1; } }

		/// <summary>the level a kind starts at</summary>
		public int base_lv { get { return 1; } }

		/// <summary>the name of the kind's picture</summary>
		public string imageName { get { return TroopsNo.ToString("D4"); } }

		// the special attack under more names
		public SpecialAttackParameterInfomation skill { get { return m_specialAttack; } }
		public SpecialAttackParameterInfomation skillData { get { return m_specialAttack; } }
		public SpecialAttackParameterInfomation SkillInfo { get { return m_specialAttack; } }
		public SpecialAttackParameterInfomation Skill { get { return m_specialAttack; } }
		public SpecialAttackParameterInfomation spSkillInfo { get { return m_specialAttack; } }
		public SpecialAttackParameterInfomation special { get { return m_specialAttack; } }
		public SpecialAttackParameterInfomation AssignParameter { get { return m_specialAttack; } }

		// the fixed parameters under more names
		public TroopsParameterInformation unit { get { return m_parameter; } }
		public TroopsParameterInformation m { get { return m_parameter; } }
		public TroopsParameterInformation unitParameter { get { return m_parameter; } }
		public TroopsParameterInformation skillParam { get { return m_parameter; } }

		// the descriptive data under more names
		public TroopsDetailParameterInformation troopsX { get { return m_detail; } }
		public TroopsDetailParameterInformation tribeType { get { return m_detail; } }
		public TroopsDetailParameterInformation introduce { get { return m_detail; } }
		public TroopsDetailParameterInformation _itemInfo { get { return m_detail; } }
		public TroopsDetailParameterInformation gachaCardInfo { get { return m_detail; } }

		// the kind itself under more names
		public TroopsInformation troopsInfo { get { return this; } }
		public TroopsInformation leader { get { return this; } }
		public TroopsInformation Leader { get { return this; } }
		public int troopsId { get { return TroopsNo; } }
		public int charaID { get { return TroopsNo; } }
		public ATTACK_ICON_TYPE type { get { return m_parameter.AttackType; } }
		public ELEMENT_TYPE element { get { return m_parameter.ElementType; } }
	}
}
