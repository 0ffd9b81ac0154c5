/*
 * Builds one wave's dictionary for the wave lists of EndPvPBattleParam, in two layouts. The long
 * constructor writes wave time, enemy special attacks, king HP, type, five troop slots of five
 * fields each, the summoned guardian, the wall, the wave result and leader position, then the
 * population list and guardian skill list with their counts. The short constructor writes the wall
 * number, five troop numbers, the guardian, a troop list and the guardian skills instead. Both
 * convert child items through getDictionary in list order and write each list beside a count taken
 * from the converted list. A third constructor adopts a dictionary as is.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// ウェーブ戦闘結果一覧
	//  Node名：wavePlayDataListItem
	///////////////////////////////////////////////////////////////////////
	public class PvPWavePlayDataListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPWavePlayDataListItem(Dictionary<string, object> dic) { node = dic; }


		/// <summary>
		/// Takes 39 arguments; the troop fields run slot 1 to 5, each slot as number, level, skill
		/// level, weapon, limit break. They are all int, so swapping two still compiles and
		/// silently stores the wrong key, so keep callers in this order. Both lists must be
		/// non-null, since their Count is read before node is assigned.
		/// </summary>
		public PvPWavePlayDataListItem(	int												waveTime,								// ウェーブ単位のバトル時間
										int												spAttackCnt,							// 敵スペシャル攻撃回数
										int												kingHp,									// 国王HP
										int												type,									// 種別
										int												troopsNo1,								// 部隊No1
										int												troopsLvl1,								// 部隊Lv1
										int												troopsSpSkillLvl1,						// 部隊スキルLv1
										int												troopsWeaponNo1,						// 部隊武器No1
										int												troopsLimitBreakCnt1,					// 部隊限界突破回数1
										int												troopsNo2,								// 部隊No2
										int												troopsLvl2,								// 部隊Lv2
										int												troopsSpSkillLvl2,						// 部隊スキルLv2
										int												troopsWeaponNo2,						// 部隊武器No2
										int												troopsLimitBreakCnt2,					// 部隊限界突破回数2
										int												troopsNo3,								// 部隊No3
										int												troopsLvl3,								// 部隊Lv3
										int												troopsSpSkillLvl3,						// 部隊スキルLv3
										int												troopsWeaponNo3,						// 部隊武器No3
										int												troopsLimitBreakCnt3,					// 部隊限界突破回数3
										int												troopsNo4,								// 部隊No4
										int												troopsLvl4,								// 部隊Lv4
										int												troopsSpSkillLvl4,						// 部隊スキルLv4
										int												troopsWeaponNo4,						// 部隊武器No4
										int												troopsLimitBreakCnt4,					// 部隊限界突破回数4
										int												troopsNo5,								// 部隊No5
										int												troopsLvl5,								// 部隊Lv5
										int												troopsSpSkillLvl5,						// 部隊スキルLv5
										int												troopsWeaponNo5,						// 部隊武器No5
										int												troopsLimitBreakCnt5,					// 部隊限界突破回数5
										int												guardianBossNo,							// 召喚守護獣No
										int												guardianAttack,							// 召喚守護獣攻撃力
										int												guardianHp,								// 召喚守護獣HP
										float											guardianSpeed,							// 召喚守護獣移動速度
										int												wallHp,									// 城壁HP
										int												wallSkillHp,							// 城壁残り使用可能人口
										int												waveResult,								// ウェーブ結果
										int												leaderPos,								// リーダーポジション
										List<PvPTroopsConsumePopulationListItem>		troopsConsumePopulationList,			// 部隊ダメージ結果・消費人口一覧
										List<PvPGuardianSkillListItem>		guardianSkillList						// ガーディアンスキル一覧
										)
		{
			// 部隊ダメージ結果・消費人口一覧
			List<object> troopsConsumePopulationListList = new List<object>();
			// Each population record becomes its dictionary; an empty list gives
			// troopsConsumePopulationListCnt 0.
			for( int i = 0; i < troopsConsumePopulationList.Count; i++ ) {
				// The index runs over the source list, so entry order and count both follow the
				// caller.
				troopsConsumePopulationListList.Add( troopsConsumePopulationList[i].getDictionary() );
			}

			// ガーディアンスキル一覧
			List<object> guardianSkillListList = new List<object>();
			// Guardian skills are converted the same way; the list may be empty but not null.
			for( int i = 0; i < guardianSkillList.Count; i++ ) {
				guardianSkillListList.Add( guardianSkillList[i].getDictionary() );
			}

			// Every int goes in as a boxed long. guardianSpeed alone is stored as text, formatted
			// with the invariant culture so the decimal point is always a period: 1.5f becomes
			// "1.5" even where the current culture would write "1,5". Keys must be unique, since a
			// repeated key makes the initializer throw ArgumentException.
			node = new Dictionary<string, object> () {
				// ウェーブ単位のバトル時間
				{ "waveTime",							(long)waveTime								},
				
				// 敵スペシャル攻撃回数
				{ "spAttackCnt",							(long)spAttackCnt								},
				
				// 国王HP
				{ "kingHp",							(long)kingHp								},
				
				// 種別
				{ "type",							(long)type								},
				
				// 部隊No1
				{ "troopsNo1",							(long)troopsNo1								},
				
				// 部隊Lv1
				{ "troopsLvl1",							(long)troopsLvl1								},
				
				// 部隊スキルLv1
				{ "troopsSpSkillLvl1",							(long)troopsSpSkillLvl1								},
				
				// 部隊武器No1
				{ "troopsWeaponNo1",							(long)troopsWeaponNo1								},
				
				// 部隊限界突破回数1
				{ "troopsLimitBreakCnt1",							(long)troopsLimitBreakCnt1								},
				
				// 部隊No2
				{ "troopsNo2",							(long)troopsNo2								},
				
				// 部隊Lv2
				{ "troopsLvl2",							(long)troopsLvl2								},
				
				// 部隊スキルLv2
				{ "troopsSpSkillLvl2",							(long)troopsSpSkillLvl2								},
				
				// 部隊武器No2
				{ "troopsWeaponNo2",							(long)troopsWeaponNo2								},
				
				// 部隊限界突破回数2
				{ "troopsLimitBreakCnt2",							(long)troopsLimitBreakCnt2								},
				
				// 部隊No3
				{ "troopsNo3",							(long)troopsNo3								},
				
				// 部隊Lv3
				{ "troopsLvl3",							(long)troopsLvl3								},
				
				// 部隊スキルLv3
				{ "troopsSpSkillLvl3",							(long)troopsSpSkillLvl3								},
				
				// 部隊武器No3
				{ "troopsWeaponNo3",							(long)troopsWeaponNo3								},
				
				// 部隊限界突破回数3
				{ "troopsLimitBreakCnt3",							(long)troopsLimitBreakCnt3								},
				
				// 部隊No4
				{ "troopsNo4",							(long)troopsNo4								},
				
				// 部隊Lv4
				{ "troopsLvl4",							(long)troopsLvl4								},
				
				// 部隊スキルLv4
				{ "troopsSpSkillLvl4",							(long)troopsSpSkillLvl4								},
				
				// 部隊武器No4
				{ "troopsWeaponNo4",							(long)troopsWeaponNo4								},
				
				// 部隊限界突破回数4
				{ "troopsLimitBreakCnt4",							(long)troopsLimitBreakCnt4								},
				
				// 部隊No5
				{ "troopsNo5",							(long)troopsNo5								},
				
				// 部隊Lv5
				{ "troopsLvl5",							(long)troopsLvl5								},
				
				// 部隊スキルLv5
				{ "troopsSpSkillLvl5",							(long)troopsSpSkillLvl5								},
				
				// 部隊武器No5
				{ "troopsWeaponNo5",							(long)troopsWeaponNo5								},
				
				// 部隊限界突破回数5
				{ "troopsLimitBreakCnt5",							(long)troopsLimitBreakCnt5								},
				
				// 召喚守護獣No
				{ "guardianBossNo",							(long)guardianBossNo								},
				
				// 召喚守護獣攻撃力
				{ "guardianAttack",							(long)guardianAttack								},
				
				// 召喚守護獣HP
				{ "guardianHp",							(long)guardianHp								},
				
				// 召喚守護獣移動速度
				{ "guardianSpeed",							guardianSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture)								},
				
				// 城壁HP
				{ "wallHp",							(long)wallHp								},
				
				// 城壁残り使用可能人口
				{ "wallSkillHp",							(long)wallSkillHp								},
				
				// ウェーブ結果
				{ "waveResult",							(long)waveResult								},
				
				// リーダーポジション
				{ "leaderPos",							(long)leaderPos								},
				
				// 部隊ダメージ結果・消費人口一覧数
				{ "troopsConsumePopulationListCnt",							(long)troopsConsumePopulationListList.Count								},
				
				// 部隊ダメージ結果・消費人口一覧
				{ "troopsConsumePopulationList",							troopsConsumePopulationListList								},
				
				// ガーディアンスキル一覧数
				{ "guardianSkillListCnt",							(long)guardianSkillListList.Count								},
				
				// ガーディアンスキル一覧
				{ "guardianSkillList",							guardianSkillListList								}			};
		}

		/// <summary>
		/// One wave as the PvP end of Proc_SetPvpResult sends it: the wall, the troop numbers of
		/// its five slots (0 for a slot not sent), the defending guardian, the troops' records and
		/// the guardian skills used.
		/// </summary>
		public PvPWavePlayDataListItem(int wallNo, int troopsNo1, int troopsNo2, int troopsNo3, int troopsNo4, int troopsNo5, int guardianBossNo,
		                               List<PvPTroopsListItem> troopsList, List<PvPGuardianSkillListItem> guardianSkillList)
		{
			// The two layouts share only troopsNo1 to troopsNo5, guardianBossNo and the guardian
			// skill list keys; this one adds wallNo and a troopsList that the long layout lacks.
			List<object> troopsListList = new List<object>();
			// troopsList and guardianSkillList must be non-null; their Count is read before node
			// is assigned.
			for( int i = 0; i < troopsList.Count; i++ ) {
				troopsListList.Add( troopsList[i].getDictionary() );
			}
			List<object> guardianSkillListList = new List<object>();
			for( int i = 0; i < guardianSkillList.Count; i++ ) {
				guardianSkillListList.Add( guardianSkillList[i].getDictionary() );
			}
			// troopsListCnt and guardianSkillListCnt come from the converted lists: four troop
			// entries and no skills used give 4 and 0. Each int is cast to long, so wallNo 3 goes
			// in as 3L.
			node = new Dictionary<string, object> () {
				{ "wallNo",					(long)wallNo						},
				{ "troopsNo1",				(long)troopsNo1						},
				{ "troopsNo2",				(long)troopsNo2						},
				{ "troopsNo3",				(long)troopsNo3						},
				{ "troopsNo4",				(long)troopsNo4						},
				{ "troopsNo5",				(long)troopsNo5						},
				{ "guardianBossNo",			(long)guardianBossNo				},
				{ "troopsListCnt",			(long)troopsListList.Count			},
				{ "troopsList",				troopsListList						},
				{ "guardianSkillListCnt",	(long)guardianSkillListList.Count	},
				{ "guardianSkillList",		guardianSkillListList				},
			};
		}
	}
}
