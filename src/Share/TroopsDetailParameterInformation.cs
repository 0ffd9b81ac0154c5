using System;

namespace Share
{
	/// <summary>
	/// A troop's fixed descriptive master data: names, evolution, price, skills, texts; filled
	/// by GameDataHolder.CreateTroopsInfos under short names (qcv, ࣃ...).
	/// </summary>
	[Serializable]
	public class TroopsDetailParameterInformation
	{
		public string Name;
		public string NickName;
		public TROOPS_TYPE TroopsType;
		/// <summary>troop number after evolution (0: none)</summary>
		public int EvolutionTroopsNo;
		/// <summary>material numbers needed to evolve</summary>
		public int[] EvolutionMaterials = new int[0];
		public int EvolutionCost;
		public int SellPrice;
		public bool NoRecording;
		public int SpecialAttackNo;
		public int OffenseSkillNo;
		public int DefenseSkillNo;
		public string Description = string.Empty;

		string[] m_vsMessages = new string[0];

		/// <summary>the lines the troop says in PvP</summary>
		public string[] VSMessages { get { return m_vsMessages; } }

		public void SetVSMessages(string[] messages)
		{
			m_vsMessages = messages ?? new string[0];
		}

		public string qcv { get { return Name; } set { Name = value; } }
		public string ࣃ { get { return NickName; } set { NickName = value; } }
		public TROOPS_TYPE ࢋ { get { return TroopsType; } set { TroopsType = value; } }
		public int ࢡ { get { return EvolutionTroopsNo; } set { EvolutionTroopsNo = value; } }
		public int[] ࢃ { get { return EvolutionMaterials; } set { EvolutionMaterials = value; } }
		public int qcy { get { return EvolutionCost; } set { EvolutionCost = value; } }
		public int ࢼ { get { return SellPrice; } set { SellPrice = value; } }
		public bool qcw { get { return NoRecording; } set { NoRecording = value; } }
		public int qcx { get { return SpecialAttackNo; } set { SpecialAttackNo = value; } }
		public int ࡨ { get { return OffenseSkillNo; } set { OffenseSkillNo = value; } }
		public int ࡘ { get { return DefenseSkillNo; } set { DefenseSkillNo = value; } }
		public string qcz { get { return Description; } set { Description = value; } }

		/// <summary>how the troop is come by, as the status screen shows it</summary>
		public string possessionWay = string.Empty;
	}
}
