using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// 控え兵情報一覧
	//  Node名：troopsListItem
	///////////////////////////////////////////////////////////////////////
	public class PvPTroopsListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPTroopsListItem(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// One reserve unit. The id stays long; the other fields are widened to long to match the
		/// rest of the node.
		/// </summary>
		public PvPTroopsListItem(						long					uTroopsIdx,					// ユーザー部隊ID
												int					troopsNo,					// 部隊No
												int					troopsLvl,					// 部隊レベル
												int					troopsSpAttackLvl,					// 部隊スペシャルスキルレベル
												int					troopsWeaponNo,					// 部隊武器No
												int					troopsLimitBreakCnt					// 限界突破回数
												)
		{
			node = new Dictionary<string, object> () {
				// ユーザー部隊ID
				{ "uTroopsIdx",					uTroopsIdx								},
				
				// 部隊No
				{ "troopsNo",					(long)troopsNo								},
				
				// 部隊レベル
				{ "troopsLvl",					(long)troopsLvl								},
				
				// 部隊スペシャルスキルレベル
				{ "troopsSpAttackLvl",					(long)troopsSpAttackLvl								},
				
				// 部隊武器No
				{ "troopsWeaponNo",					(long)troopsWeaponNo								},
				
				// 限界突破回数
				{ "troopsLimitBreakCnt",					(long)troopsLimitBreakCnt								}			};
		}

		/// <summary>
		/// One troop's record of a wave as the PvP end sends it (TelretiaOnlineProc.Proc_SetPvpResult):
		/// its place in the wave and its attack, defense, damage and loss counts.
		/// </summary>
		public PvPTroopsListItem(int index, int attackedNum, int defenseNum, int specialAttackedNum, int specialDefenseNum,
		                         int maxContinuousAttack, int inflictedDamage, int receivedDamage, int armyDeath, int armyWiped)
		{
			node = new Dictionary<string, object> () {
				{ "index",					(long)index					},
				{ "attackedNum",			(long)attackedNum			},
				{ "defenseNum",				(long)defenseNum			},
				{ "specialAttackedNum",		(long)specialAttackedNum	},
				{ "specialDefenseNum",		(long)specialDefenseNum		},
				{ "maxContinuousAttack",	(long)maxContinuousAttack	},
				{ "inflictedDamage",		(long)inflictedDamage		},
				{ "receivedDamage",			(long)receivedDamage		},
				{ "armyDeath",				(long)armyDeath				},
				{ "armyWiped",				(long)armyWiped				},
			};
		}
	}
}
