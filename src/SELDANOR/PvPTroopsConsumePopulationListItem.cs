using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// 部隊ダメージ結果・消費人口一覧
	//  Node名：troopsConsumePopulationListItem
	///////////////////////////////////////////////////////////////////////
	public class PvPTroopsConsumePopulationListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPTroopsConsumePopulationListItem(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// One unit's population use and damage in a wave. The ids and population stay long; damage
		/// and special-attack count are widened from int.
		/// </summary>
		public PvPTroopsConsumePopulationListItem(						long					uTroopsIdx,					// ユーザー部隊ID
												long					troopsConsumePopulation,					// 部隊の消費人口
												int					troopsDamage,					// 部隊の与ダメージ
												int					troopsSpSkillCnt					// 部隊のスペシャル攻撃回数
												)
		{
			node = new Dictionary<string, object> () {
				// ユーザー部隊ID
				{ "uTroopsIdx",					uTroopsIdx								},
				
				// 部隊の消費人口
				{ "troopsConsumePopulation",					troopsConsumePopulation								},
				
				// 部隊の与ダメージ
				{ "troopsDamage",					(long)troopsDamage								},
				
				// 部隊のスペシャル攻撃回数
				{ "troopsSpSkillCnt",					(long)troopsSpSkillCnt								}			};
		}

		/// <summary>A unit's population use alone (the PvP end of Proc_SetPvpResult records no damage): damage and count 0.</summary>
		public PvPTroopsConsumePopulationListItem(long uTroopsIdx, long troopsConsumePopulation)
			: this(uTroopsIdx, troopsConsumePopulation, 0, 0)
		{
		}
	}
}
