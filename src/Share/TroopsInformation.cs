using System;

namespace Share
{
	/// <summary>
	/// A troop kind's master data: its fixed parameters (PLVMaster), its
	/// descriptive data (Detail) and its special attack (SpecialAttackParam). One per troop number,
	/// built by GameDataHolder.CreateTroopsInfos; TroopsData extends it with one owned troop.
	/// </summary>
	[Serializable]
	public partial class TroopsInformation
	{
		[UnityEngine.SerializeField]
		TroopsParameterInformation m_parameter = new TroopsParameterInformation();

		[UnityEngine.SerializeField]
		TroopsDetailParameterInformation m_detail = new TroopsDetailParameterInformation();

		[UnityEngine.SerializeField]
		SpecialAttackParameterInfomation m_specialAttack;

		public TroopsInformation()
		{
		}

		/// <summary>Shares info's master data (not a copy); a null info gives blank data.</summary>
		public TroopsInformation(TroopsInformation info)
		{
			if (info != null)
			{
				m_parameter = info.m_parameter;
				m_detail = info.m_detail;
				m_specialAttack = info.m_specialAttack;
			}
		}

		public TroopsParameterInformation PLVMaster { get { return m_parameter; } set { m_parameter = value; } }

		public TroopsDetailParameterInformation Detail { get { return m_detail; } set { m_detail = value; } }

		/// <summary>the troop's special attack, when it has one</summary>
		public SpecialAttackParameterInfomation SpecialAttackParam { get { return m_specialAttack; } set { m_specialAttack = value; } }

		/// <summary>the special attack's number (0: none)</summary>
		public int SpecialAttackNo { get { return m_detail.SpecialAttackNo; } }

		public int TroopsNo { get { return m_parameter.TroopsID; } }
		public RARITY rarity { get { return m_parameter.Rarity; } }

		/// <summary>A new owned troop of this kind at level 1.</summary>
		public TroopsData GetTroopsLevel1Data()
		{
			TroopsData data = new TroopsData(this);
			data.Level = 1;
			return data;
		}
	}
}
