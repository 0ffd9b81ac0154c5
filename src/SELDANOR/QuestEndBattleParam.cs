/*
 * Builds the request dictionary for ending a battle from typed values. EndBattleParam nests lists
 * of WavePlayDataListItem, TroopsListItem and breakDropItemListItem. Each of those lists is turned
 * into a list of the items' dictionaries through getDictionary. A WavePlayDataListItem in turn
 * nests its own TroopsConsumePopulationListItem list. The result is a tree of dictionaries and
 * lists, with every integer widened to long and every list stored next to a matching "...Cnt"
 * entry. Each type also has a constructor that wraps an existing dictionary as it is.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>
	/// EndBattleメソッドのパラメータセットを構築する型を定義するファイル
	/// </summary>
	public class EndBattleParam : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EndBattleParam(Dictionary<string, object> jsonData){
			// Wraps an already-built dictionary without adding Cnt keys or converting types.
			dictionary = jsonData;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EndBattleParam(
			long consumePopulation,
			long consumePopulationContinued,
			int clearTime,
			int endType,
			int helperPublicUserId,
			long helperTroopsIdx,
			int helperTroopsNo,
			int helperTroopsLvl,
			int helperTroopsSpSkillLvl,
			int helperTroopsWeaponNo,
			int helperTroopsLimitBreakCnt,
			List<WavePlayDataListItem> wavePlayDataList,
			List<TroopsListItem> troopsList,
			List<breakDropItemListItem> breakDropItemList,
			long totalPopulation,
			long totalPopulationContinued
        )
		{
			// WavePlayDataListItem配列を実体化する
			List<object> tmpWavePlayDataList = new List<object>();
			// A null list throws here at Count. An empty list is fine and yields an empty list
			// with a count of 0.
			for(int i = 0; i < wavePlayDataList.Count; i++){
				tmpWavePlayDataList.Add(wavePlayDataList[i].getDictionary());
			}

			// TroopsList配列を実体化する
			List<object> tmpTroopsList = new List<object>();
			// Only each item's dictionary is kept, not the wrapper objects, so the final structure
			// holds plain dictionaries and lists.
			for(int i = 0; i < troopsList.Count; i++){
				tmpTroopsList.Add(troopsList[i].getDictionary());
			}

			// breakDropItemListItem配列を実体化する
			List<object> tmpBreakDropItemList = new List<object>();
			for(int i = 0; i < breakDropItemList.Count; i++){
				tmpBreakDropItemList.Add(breakDropItemList[i].getDictionary());
			}

			// Every integer is cast to long, so all numeric values share one type. Example: two
			// waves and three troops give wavePlayDataListCnt 2L and troopsListCnt 3L, each next
			// to its list.
			dictionary = new Dictionary<string, object>{
				{"consumePopulation", consumePopulation},
				{"consumePopulationContinued", consumePopulationContinued},
				{"clearTime", (long)clearTime},
				{"endType", (long)endType},
				{"helperPublicUserId", (long)helperPublicUserId},
				{"helperTroopsIdx", helperTroopsIdx},
				{"helperTroopsNo", (long)helperTroopsNo},
				{"helperTroopsLvl", (long)helperTroopsLvl},
				{"helperTroopsSpSkillLvl", (long)helperTroopsSpSkillLvl},
				{"helperTroopsWeaponNo", (long)helperTroopsWeaponNo},
				{"helperTroopsLimitBreakCnt", (long)helperTroopsLimitBreakCnt},
				{"wavePlayDataListCnt", (long)tmpWavePlayDataList.Count},
				{"wavePlayDataList", tmpWavePlayDataList},
				{"troopsListCnt", (long)tmpTroopsList.Count},
				{"troopsList", tmpTroopsList},
				{"breakDropItemListCnt", (long)tmpBreakDropItemList.Count},
				{"breakDropItemList", tmpBreakDropItemList},
				{"totalPopulation", totalPopulation},
				{"totalPopulationContinued", totalPopulationContinued}
			};
		}
	}

	/// <summary>
	/// One wave's record. The constructor that takes values builds the dictionary that
	/// EndBattleParam later collects through getDictionary.
	/// </summary>
	public class WavePlayDataListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WavePlayDataListItem(Dictionary<string, object> jsonData){
			dictionary = jsonData;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WavePlayDataListItem(
			int wave,
			int waveTime,
			int spSkillCnt,
			int friendSpSkillCnt,
			int kingHp,
			List<TroopsConsumePopulationListItem> troopsConsumePopulationList
        )
		{
			// troopsConsumePopulationList配列を実体化する
			List<object> tmpTroopsConsumePopulationList = new List<object>();
			// Flattens the per-troop consumption items into their dictionaries, the same way
			// EndBattleParam flattens the wave list.
			for(int i = 0; i < troopsConsumePopulationList.Count; i++){
				tmpTroopsConsumePopulationList.Add(troopsConsumePopulationList[i].getDictionary());
			}

			// troopsConsumePopulationListCnt is taken from the flattened list, so it always
			// matches the list stored beside it.
			dictionary = new Dictionary<string, object>{
				{"wave", (long)wave},
				{"waveTime", (long)waveTime},
				{"spSkillCnt", (long)spSkillCnt},
				{"friendSpSkillCnt", (long)friendSpSkillCnt},
				{"kingHp", (long)kingHp},
				{"troopsConsumePopulationListCnt", (long)tmpTroopsConsumePopulationList.Count},
				{"troopsConsumePopulationList", tmpTroopsConsumePopulationList}
			};
		}
	}

	/// <summary>
	/// The smallest unit in the tree: one troop's population consumption and special-skill count
	/// within a wave.
	/// </summary>
	public class TroopsConsumePopulationListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TroopsConsumePopulationListItem(Dictionary<string, object> jsonData){
			dictionary = jsonData;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TroopsConsumePopulationListItem(
			long uTroopsIdx,
			long troopsConsumePopulation,
			int troopsSpSkillCnt
		)
		{
			// The two values already passed as long are stored directly; only troopsSpSkillCnt
			// needs widening.
			dictionary = new Dictionary<string, object>{
				{"uTroopsIdx", uTroopsIdx},
				{"troopsConsumePopulation", troopsConsumePopulation},
				{"troopsSpSkillCnt", (long)troopsSpSkillCnt}
			};
		}
	}


	/// <summary>
	/// One participating troop's stats, collected into EndBattleParam's troopsList.
	/// </summary>
	public class TroopsListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TroopsListItem(Dictionary<string, object> jsonData){
			dictionary = jsonData;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TroopsListItem(
			long uTroopsIdx,
			int troopsNo,
			int troopsLvl,
			int troopsSpSkillLvl,
			int troopsWeaponNo,
			int troopsLimitBreakCnt
		)
		{
			// The keys follow the helper fields of EndBattleParam without the helper prefix.
			dictionary = new Dictionary<string, object>{
				{"uTroopsIdx", uTroopsIdx},
				{"troopsNo", (long)troopsNo},
				{"troopsLvl", (long)troopsLvl},
				{"troopsSpSkillLvl", (long)troopsSpSkillLvl},
				{"troopsWeaponNo", (long)troopsWeaponNo},
				{"troopsLimitBreakCnt", (long)troopsLimitBreakCnt}
			};
		}
	}
}
