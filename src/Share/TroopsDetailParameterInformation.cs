using System;

namespace Share
{
	/// <summary>
	/// A troop's fixed descriptive master data: names, evolution, price, skills, texts; filled
	/// by GameDataHolder.CreateTroopsInfos.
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

		public void SetVSMessages(string[] messages)
		{
			m_vsMessages = messages ?? new string[0];
		}


		/// <summary>how the troop is come by, as the status screen shows it</summary>
		public string possessionWay = string.Empty;
	}
}
