/*
 * Holds a world map's three quest lists, one per quest type, and looks up a quest and then a stage
 * within it. Each lookup narrows the one before it: GetStageData calls GetStages, GetStages calls
 * GetQuestData, and GetQuestData calls GetQuests. A null at any step makes the whole lookup return
 * null.
 */
using System;
using System.Linq;

namespace Share
{
	/// <summary>
	/// ワールドマップ情報
	/// </summary>
	[Serializable]
	public class WorldMapData
	{
		/// <summary>
		/// ノーマルクエスト配列
		/// </summary>
		public QuestData[] normalQuests;

		/// <summary>
		/// テクニカルクエスト配列
		/// </summary>
		public QuestData[] technicalQuests;

		/// <summary>
		/// スペシャルクエスト配列
		/// </summary>
		public QuestData[] specialQuests;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WorldMapData(QuestData[] normal, QuestData[] technical, QuestData[] special)
		{
			this.normalQuests = normal;
			this.technicalQuests = technical;
			this.specialQuests = special;
		}

		/// <summary>
		/// クエスト情報取得
		/// </summary>
		public QuestData[] GetQuests(QUEST_TYPE type)
		{
			switch (type) {
			case QUEST_TYPE.NORMAL:
				return this.normalQuests;
			case QUEST_TYPE.TECHNICAL:
				return this.technicalQuests;
			case QUEST_TYPE.SPECIAL:
				return this.specialQuests;
			}
			// Any other quest type has no list here, so the result is null.
			return null;
		}

		/// <summary>
		/// クエスト情報取得
		/// </summary>
		public QuestData GetQuestData(QUEST_TYPE type, int questNo)
		{
			QuestData[] quests = this.GetQuests(type);
			// Compares against questIndex, which CreateQuestsByStagetData sets to the quest's
			// position in its list. FirstOrDefault gives null when nothing matches.
			return (quests != null) ? quests.FirstOrDefault(a=>{ return a.questIndex == questNo; }) : null;
		}

		/// <summary>
		/// ステージ情報取得
		/// </summary>
		public StageData[] GetStages(QUEST_TYPE type, int questNo)
		{
			QuestData quest = this.GetQuestData(type, questNo);
			return (quest != null) ? quest.stages : null;
		}

		/// <summary>
		/// ステージ情報取得
		/// </summary>
		public StageData GetStageData(QUEST_TYPE type, int questNo, int stageIndex)
		{
			StageData[] stages = this.GetStages (type, questNo);
			// Matches stageIndex, which the world-map build renumbers from 0 within each quest.
			return (stages != null) ? stages.FirstOrDefault(a=>{ return a.stageIndex == stageIndex; }) : null;
		}
	}
}
