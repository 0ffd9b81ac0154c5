using System.Linq;

namespace Share
{
	/// <summary>
	/// The troop kind's evolution materials and skills, read from the item and skill data bases
	/// (kept apart so the rest of TroopsInformation builds without them).
	/// </summary>
	public partial class TroopsInformation
	{
		/// <summary>the evolution materials of the kind (unknown numbers left out)</summary>
		public ItemMaterialParameterInformation[] GetEvolutionMaterials()
		{
			return m_detail.EvolutionMaterials
				.Select(no => ShareItemDB.Instance.GetEvolutionMaterialInfoByNo(no))
				.Where(info => info != null)
				.ToArray();
		}

		/// <summary>the offense skill (read as leader or not; the skill is the same)</summary>
		public OffenseSkillParameterInfomation GetOffenseSkill(bool isLeader)
		{
			return ShareSkillDB.Instance.GetOffenseParamInfoByNo(m_detail.OffenseSkillNo);
		}

		/// <summary>the defense skill (read as leader or not; the skill is the same)</summary>
		public DefenseSkillParameterInfomation GetDefenseSkill(bool isLeader)
		{
			return ShareSkillDB.Instance.GetDefenseParamInfoByNo(m_detail.DefenseSkillNo);
		}
	}
}
