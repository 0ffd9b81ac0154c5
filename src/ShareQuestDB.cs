/*
 * A lazily filled singleton cache that turns static quest parameters into the world map shown to
 * the player. Stage information is loaded from QuestParameterData and turned into StageData for
 * each quest type. Per-stage statuses can then be merged in from a quest-list result map.
 * CreateQuestsByStagetData groups the stages with non-negative status into QuestData lists and
 * derives each quest's status. Each getter fills its cache on first use, so stage infos come
 * before stage data, and stage data comes before the world map. The async methods either start an
 * online coroutine or rebuild the map locally and call back at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Share;

public class ShareQuestDB
{
	/// <summary>
	/// Created on the first access of Instance; after RemoveInstance, the next access builds a
	/// fresh, empty cache.
	/// </summary>
	private static ShareQuestDB instance = null;
    // クライアント側で使用するステージデータ配列
    private StageInformation[] stageInfos = null;
    /// <summary>
    /// Index from stage number to info, rebuilt whenever StageInfos is assigned. While it is null,
    /// GetStageInfoByNo falls back to loading the infos and searching the array.
    /// </summary>
    private Dictionary<int, StageInformation> m_stageInfosMap = null;

    private QuestBonusData[] questBonusDataSet = null;

    private ShareDummyData dummyData = null;
	public ShareDummyData DummyData
	{
		get{ return dummyData; }
		set{ dummyData = value; }
	}

	// クライアント側で使用するクエスト情報配列
	private QuestInformation[] questInfos = null;
	public QuestInformation[] QuestInfos
	{
		get{ return questInfos; }
		set{ questInfos = value; }
	}

    /// <summary>
    /// ステージ配列
    /// </summary>
    public StageInformation[] StageInfos
    {
        get { return stageInfos; }
        set 
        {
            stageInfos = value;
            // ToDictionary throws if two infos share a StageNo. Assigning null leaves an empty
            // map, so GetStageInfoByNo then finds nothing instead of reloading.
            m_stageInfosMap = (stageInfos != null) ? stageInfos.ToDictionary(a => a.StageNo, a => a) : new Dictionary<int, StageInformation>();
        }
    }

    /// <summary>
    /// ステージ配列
    /// </summary>
    private StageData[] Stages { get; set; }

    /// <summary>
    /// ワールドマップ情報
    /// </summary>
    public WorldMapData WorldMap { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	private ShareQuestDB()
	{
		Awake();
	}

	public static ShareQuestDB Instance
	{
		get
		{ 
			if(instance == null) {
				instance = new ShareQuestDB();
			}
			return instance; 
		} 
	}

	public static void RemoveInstance()
	{
		instance = null;
	}

	private void Awake() 
	{
		
	}

    /// <summary>
    /// クエスト情報を取得
    /// </summary>
    public QuestInformation[] GetQuestInfos()
	{
		if (this.QuestInfos != null) {
			return this.QuestInfos;
		}

		// Copies QuestParameterData's list once; later calls return the cached array until
		// QuestInfos is reassigned.
		this.QuestInfos = QuestParameterData.QuestInfos.ToArray();
		return this.QuestInfos;
	}

    /// <summary>
    /// クエスト情報を取得
    /// </summary>
    public QuestInformation GetQuestInfo(QUEST_TYPE type, int questNo)
    {
		// Linear search over every quest info; gives null when the type and number pair is absent.
		return this.GetQuestInfos().FirstOrDefault(a=>{ return a.Type == type && a.No == questNo; });
	}

	/// <summary>
	/// ステージ情報からクエスト情報を取得
	/// </summary>
	public QuestInformation GetQuestInfoByStageNo(int stageNo)
	{
		StageInformation stageInfo = this.GetStageInfoByNo (stageNo);
		return (stageInfo != null) ? this.GetQuestInfo (stageInfo.QuestType, stageInfo.QuestNo) : null;
	}

	/// <summary>
	/// ステージ情報取得
	/// </summary>
	public StageInformation[] GetStageInfos()
	{
		if (this.StageInfos != null) {
			return this.StageInfos;
		}

		// Assigning through the property also builds m_stageInfosMap, so later lookups by number
		// use the dictionary.
		this.StageInfos = QuestParameterData.LoadStageInfos(GetQuestInfos());
		return this.StageInfos;
	}

    /// <summary>
    /// ステージ情報取得
    /// </summary>
	public StageInformation GetStageInfoByNo(int stageNo)
	{
		// Once the map exists, a miss returns null without falling back to the array.
		if (this.m_stageInfosMap != null) {
			StageInformation info = null;
			this.m_stageInfosMap.TryGetValue (stageNo, out info);
			return info;
		}

		StageInformation[] stageInfos = this.GetStageInfos();
		return stageInfos.FirstOrDefault(a=>a.StageNo == stageNo);
	}

	/// <summary>
	/// ステージ情報取得(クリア条件ステージ番号指定)
	/// </summary>
	public StageInformation[] GetStageInfosByClearStageNo(int stageNo)
	{
		StageInformation[] stageInfos = this.GetStageInfos();
		// Returns the stages whose unlock condition is clearing stageNo, or an empty array if
		// there are none.
		return stageInfos.Where(a=>a.ConditionClearStageNo == stageNo).ToArray();
	}

	/// <summary>
	/// ステージ情報配列取得
	/// </summary>
	public StageData[] GetStageDataSet()
	{
		if (this.Stages != null) {
			return this.Stages;
		}

		// Builds the set from stage infos with no server result, so every stage keeps status -1.
		UpdateStageDataSet();
		return this.Stages;
	}
	/// <summary>
	/// ステージ情報配列更新
	/// </summary>
	private void UpdateStageDataSet(StageData[] stages = null)
	{
		if (stages != null) {
			this.Stages = stages;
		} else {
			UpdateStageDataSetByQuestListResult(null);
		}
	}

	/// <summary>
	/// ステージ情報配列更新(取得クエストリスト情報より)
	/// </summary>
	public void UpdateStageDataSetByQuestListResult(Dictionary<int, int> map)
	{
		// サーバステージ情報取得
		StageInformation[] stageInfos = this.GetStageInfos();
		// Fresh StageData with status -1 are built on every call, so statuses set earlier through
		// SetStageDataStatus are replaced.
		StageData[] stages = CreateStageDataSetByInfos(stageInfos);

		// クエスト取得結果情報がある場合は反映
		if(map != null)
		{
			for(int i = 0; i < stages.Length; i++ )
			{
				StageData stageData = stages[i];
				// A stage missing from the map keeps status -1, and the world-map build later
				// leaves it out.
				if(!map.ContainsKey(stageData.stageNo)) continue;

				// ステージステータスを更新
				stageData.status = map[stageData.stageNo];

				if(stageData.status == (int)STAGE_STATUS.CLEAR)
				{
					// ステージクリア条件比較
					StageInformation[] linkStageInfos = stageInfos.Where(a=>a.ConditionClearStageNo == stageData.stageNo).ToArray();
					foreach(StageInformation linkStageInfo in linkStageInfos)
					{
						int linkStageNo = linkStageInfo.StageNo;
						// A linked stage counts only when its mapped status is 0 or more and below
						// NOT_CLEAR; a linked stage missing from the map is skipped.
						if(map.ContainsKey(linkStageNo) && map[linkStageNo] >= 0 && map[linkStageNo] < (int)STAGE_STATUS.NOT_CLEAR)
						{
							// -1 marks a condition as absent. For example, a linked stage with a
							// population condition and ClearTime -1 sets only the population flag.
							if(linkStageInfo.ConditionClearPopulation != -1)
							{
								stageData.isConditionPopulationClear = true;
							}
							if(linkStageInfo.ClearTime != -1)
							{
								stageData.isConditionTimeClear = true;
							}
						}
					}
				}
				else if(stageData.status == (int)STAGE_STATUS.NOT_CLEAR)
				{
					// A stage with NOT_CLEAR status shows a placeholder name instead of its own.
					stageData.name = "？？？？？？";
				}
			}
		}

		this.Stages = stages;
	}

	/// <summary>
	/// ステージ情報配列作成
	/// </summary>
	public static StageData[] CreateStageDataSetByInfos(StageInformation[] stageInfos, int status = -1)
	{
		List<StageData> stageList = new List<StageData> ();
		// Stages are grouped by quest type in enum order, then by quest number, and the result
		// keeps that nesting.
		QUEST_TYPE[] questTypes = ShareUtils.GetEnumValues<QUEST_TYPE>();
		foreach (QUEST_TYPE questType in questTypes) {
			StageData[] typeStages = CreateStages (questType, stageInfos, status);
			if (typeStages != null && typeStages.Length > 0) {
				stageList.AddRange (typeStages);
			}
		}
		return stageList.ToArray();
	}

    /// <summary>
    /// ステージ情報取得
    /// </summary>
    public StageData GetStageDataByStageNo(int stageNo)
    {
        StageData[] stageDataSet = this.GetStageDataSet();
        return stageDataSet.FirstOrDefault(e => e.stageNo == stageNo);
    }

	/// <summary>
	/// ステージステータス取得
	/// </summary>
	public int GetStageDataStatus(int stageNo)
	{
		StageData stageData = this.GetStageDataByStageNo (stageNo);
		return (stageData != null) ? stageData.status : -1;
	}

	/// <summary>
	/// ステージステータス設定
	/// </summary>
	public void SetStageDataStatus(int stageNo, int status)
	{
		StageData stageData = this.GetStageDataByStageNo (stageNo);
		if (stageData != null) {
			stageData.status = status;
		}
	}

	/// <summary>
	/// 自軍最大章数取得
	/// </summary>
	public int GetChapterNumberOpened()
	{
		// The highest WorldNo among the normal quests on the map is taken as the opened chapter
		// count; QuestNo comes from each quest's first stage.
		int max = 0;
		QuestData[] quests = this.GetWorldMapData().GetQuests(QUEST_TYPE.NORMAL);
		foreach (QuestData quest in quests) {
			int chater = this.GetQuestInfo (QUEST_TYPE.NORMAL, quest.QuestNo).WorldNo;
			if (chater > max) {
				max = chater;
			}
		}
		return max;
	}

	/// <summary>
	/// ヘルパー情報取得(非同期)
	/// </summary>
	public void GetHelperAsync(Action<HelperTroopsData[], SERVER_CODE> callback)
	{
		// Goes online only when no login is in progress and online mode is enabled; the coroutine
		// then delivers the callback.
		if (SingletonMonoBehaviour<TelretiaStayProc>.instance.isLoginProc == false && TelretiaOnlineProc.IsEnabled()) {
			SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(TelretiaOnlineProc.Battle_GetQuestAndHelperInfo(callback));
		}
		else {
			// Offline, the map is rebuilt from local stage data, helpers come from ShareTroopsDB,
			// and the callback runs synchronously.
			this.UpdateWorldMapData();
			HelperTroopsData[] helpers = ShareTroopsDB.Instance.GetAnyHelpers(30);
			callback(helpers, SERVER_CODE.OK);
		}
	}

	/// <summary>
	/// ワールドマップデータ取得
	/// </summary>
	public WorldMapData GetWorldMapData()
	{
		if (this.WorldMap != null) {
			return this.WorldMap;
		}

        // With no map yet, the generated data is stored. It sets every negative stage status to
        // NORMAL and gives each quest a random status.
        this.UpdateWorldMapData(GEN_DUMMY_WORLD_MAP_DATA());
        return this.WorldMap;
	}

	/// <summary>
	/// ワールドマップデータ取得
	/// </summary>
	public void GetWorldMapDataAsync(Action<WorldMapData, SERVER_CODE> callback)
	{
		if (TelretiaOnlineProc.IsEnabled()) {
			SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(TelretiaOnlineProc.GetQuestData(callback));
		}
		else {
			// This already sets WorldMap, so GetWorldMapData returns the freshly built map.
			this.UpdateWorldMapData();
			callback(this.GetWorldMapData (), SERVER_CODE.OK);
		}
	}

	/// <summary>
	/// ステージ情報取得
	/// </summary>
	public StageInformation GetStageInfoInWorldMap(QUEST_TYPE questType, int questNo, int stageIndex)
	{
		StageData stageData = this.GetWorldMapData ().GetStageData (questType, questNo, stageIndex);
		return (stageData != null) ? stageData.info : null;
	}

	/// <summary>
	/// ワールドマップデータ更新
	/// </summary>
	public void UpdateWorldMapData()
	{
        // Stage 1 is forced to NORMAL when its status is negative, so it passes the status >= 0
        // filter and its quest appears. If stage 1 does not exist, nothing changes.
        if (GetStageDataStatus(1) < 0)
        {
            SetStageDataStatus(1, (int)STAGE_STATUS.NORMAL);
        }

        // Bonus data is passed so special quests get end times and expired ones drop out.
        this.WorldMap = CreateWorldMapDataByStageData (this.GetStageDataSet(), this.GetQuestInfos(), this.GetQuestBonusDataSet());
	}

	/// <summary>
	/// ワールドマップデータ更新
	/// </summary>
    public void UpdateWorldMapData(WorldMapData worldMapData)
	{
        // A null argument means rebuilding from local stage data.
        if (worldMapData == null)
        {
            UpdateWorldMapData();
            return;
        }

		this.WorldMap = worldMapData;
	}

	/// <summary>
	/// ステージ情報よりワールド情報を取得
	/// </summary>
	public static WorldMapData CreateWorldMapDataByStageData(StageData[] stages, QuestInformation[] questInfos, QuestBonusData[] questBonusDataSet = null)
	{
		QuestData[] normalQuests = CreateQuestsByStagetData (QUEST_TYPE.NORMAL, stages, questInfos, questBonusDataSet);
		QuestData[] technicalQuests = CreateQuestsByStagetData (QUEST_TYPE.TECHNICAL, stages, questInfos, questBonusDataSet);
		QuestData[] specialQuests = CreateQuestsByStagetData (QUEST_TYPE.SPECIAL, stages, questInfos, questBonusDataSet);
		return new WorldMapData (normalQuests, technicalQuests, specialQuests);
	}

	/// <summary>
	/// クエストステージ情報算出
	/// </summary>
	public static QuestData[] CreateQuestsByStagetData(QUEST_TYPE questType, StageData[] stageData, QuestInformation[] questInfos, QuestBonusData[] questBonusInfos = null)
	{
        if (stageData == null || questInfos == null)
        {
			return new QuestData[0];
		}

		// Drops stages that have no info, along with stages of other quest types.
		StageData[] properStages = stageData.Where (a => { return a.info != null && a.info.QuestType == questType; }).ToArray ();
		QuestInformation[] properQuestInfos = questInfos.Where(a => { return a.Type == questType; }).ToArray ();
		if (questBonusInfos == null) {
			questBonusInfos = new QuestBonusData[0];
		}

		QuestBonusData[] properBonusInfos = questBonusInfos.Where(a => { return a.Type == questType; }).ToArray ();
		bool hasBonus = (properBonusInfos != null && properBonusInfos.Length > 0);

		// Collects distinct nonzero quest numbers from stages with status >= 0, then sorts them.
		// For example, visible stages of quests 3, 1 and 3 give {1, 3}.
		int[] questNos = { };
		foreach (StageData stage in properStages.Where(a=> a.status >= 0)) {
			int questNo = stage.info.QuestNo;
			if (questNo == 0) continue;
			if (questNos.Any (id => { return id == questNo; })) continue;
			Array.Resize (ref questNos, questNos.Length + 1);
			questNos [questNos.Length - 1] = questNo;
		}

		if (questNos.Length > 1) {
			Array.Sort (questNos);
		}

		List<QuestData> quests = new List<QuestData>();
        foreach (int questNo in questNos)
        {
			string questName = null;
			// order stays -1 when no info exists, so QuestData's constructor falls back to the
			// quest's index for the map point.
			int order = -1;
			WORLD_TYPE worldType = WORLD_TYPE.TUTORIAL;
			QuestInformation info = properQuestInfos.FirstOrDefault(a => { return a.No == questNo; });
			if (info != null) {
				questName = info.Name;
				order = info.No;
				worldType = info.WorldType;
			} else {
				// For example, a normal quest with no info, added when two quests are already in
				// the list, gets the generated type name followed by 3.
				questName = ShareQuestDB.GetQuestTypeName (questType) + "クエスト " + (quests.Count+1);
			}
			
			// questIndex is the position among the quests kept so far, so it stays contiguous even
			// when special quests are skipped.
			QuestData quest = new QuestData(quests.Count, questName, order, worldType);
			quest.status = (int)QUEST_STATUS.ALL_OPENED;
			quest.bonusInfo = null;

			if(hasBonus)
			{
				QuestBonusData questBonusInfo = properBonusInfos.FirstOrDefault(a => { return a.No == questNo; });
				if(questBonusInfo != null)
				{
					if(questType == QUEST_TYPE.SPECIAL)
					{
						// An expired special quest is left out entirely; a live one gets an end
						// time, which makes it an event.
						if(questBonusInfo.CurrentLeftTime <= TimeSpan.Zero){
							continue;
						}
						else{
							quest.bonusInfo = questBonusInfo;
							quest.SetEndData(questBonusInfo.ReleaseEndTime);
						}
					}
					else
					{
						// For the other types, a bonus is attached only when its type is not NONE.
						if(questBonusInfo.BonusType != QUEST_BONUS_TYPE.NONE){
							quest.bonusInfo = questBonusInfo;
						}
					}
				}
			}

			// stageCount includes stages with status < 0, which are not copied into quest.stages
			// below.
			StageData[] questStageInfos = properStages.Where (sInfo => { return sInfo.info.QuestNo == questNo; }).ToArray ();
			int stageCount = questStageInfos.Length;
			int clearCount = 0, openedCount = 0, closedCount = 0;
			// Clones each stage so the cached stage data is not changed. The lambda runs during
			// ToArray, renumbering stageIndex from 0 over the copied stages and filling the
			// counters before the status check. closedCount counts stages that are neither CLEAR
			// nor NOT_CLEAR.
			quest.stages = questStageInfos.Where(a => a.status >= 0).Select (a => { 
				StageData stage = a.Clone(); 
				stage.stageIndex = openedCount;

				if (stage.status == (int)STAGE_STATUS.CLEAR) {
					clearCount++;
				} else if (stage.status != (int)STAGE_STATUS.NOT_CLEAR) {
					closedCount++;
				}
				openedCount++;
				return stage; 
			}).ToArray ();

			// クエストステータス算出
			if (clearCount >= stageCount) {
				// Every stage of the quest is cleared, counting the ones with negative status.
				quest.status = (int)QUEST_STATUS.ALL_CLEARED;
			} else if (clearCount >= quest.stages.Length) {
				// Every copied stage is cleared, but hidden stages remain. For example, 5 stages
				// with 3 copied and all cleared gives ALL_OPENED.
				quest.status = (int)QUEST_STATUS.ALL_OPENED;
			} else if (questType == QUEST_TYPE.TECHNICAL && closedCount == 0) {
				// A technical quest counts as open when every copied stage is either CLEAR or
				// NOT_CLEAR.
				quest.status = (int)QUEST_STATUS.ALL_OPENED;
			} else {
				// Otherwise at least one copied stage has another status.
				quest.status = (int)QUEST_STATUS.PARTS_CLOSED;
			}
			quests.Add(quest);
        }

		return quests.ToArray ();
	}

	/// <summary>
	/// ステージ情報作成
	/// </summary>
	public static StageData[] CreateStages(QUEST_TYPE questType, StageInformation[] stageInfos, int status = -1)
	{
		if (stageInfos == null) {
			return new StageData[0];
		}

		StageInformation[] qInfos = stageInfos.Where (a=> a.QuestType == questType).ToArray ();
		// Quest numbers come back sorted and distinct with 0 excluded, so stages whose QuestNo is
		// 0 are never created.
		int[] questNos = GetAllQuestNosByQuestType (questType, stageInfos);
		if (questNos.Length == 0) {
			return new StageData[0];
		}

		List<StageData> stages = new List<StageData> ();
		foreach (int questNo in questNos) {
			// stageIndex is captured by the lambda and advances per stage as ToArray runs,
			// numbering each quest's stages from 0 in stage-info order.
			int stageIndex = 0;

			StageData[] questStages = qInfos.Where (a => {
				return a.QuestNo == questNo;
			}).Select (a => {
				StageData stageData = new StageData();
                stageData.status = status;
                stageData.stageIndex = stageIndex;
                stageData.stageNo = a.StageNo;

				string stageName = a.StageName;
				if (string.IsNullOrEmpty(stageName)) {
					// For example, the third stage of a quest with an empty name is named "ステージ
					// 3".
					stageName = "ステージ " + (stageIndex + 1);
				}
				stageData.name = stageName;
				stageData.elementType = a.ElementType;
				stageData.battle = a.BattleCount;
				stageData.population = a.Population;
				stageData.isBoss = a.UseBossIcon;
				stageData.stamina = a.Stamina;
				stageIndex++;
				return stageData;
			}).ToArray ();

			if (questStages.Length > 0) {
				stages.AddRange (questStages);
			}
		}
		return stages.ToArray ();
	}

	/// <summary>
	/// クエストIDを取得
	/// </summary>
	public static int[] GetAllQuestNosByQuestType(QUEST_TYPE questType, StageInformation[] stageInfos)
	{
		// クエストID取得
		if (stageInfos == null) {
			return new int[0];
		}

		List<int> idList = new List<int>();
		IEnumerable<StageInformation> qInfos = stageInfos.Where (a => a.QuestType == questType);
		foreach (StageInformation info in qInfos) {
			int id = info.QuestNo;
			if (id == 0) continue;
			if (idList.Any (i => { return i == id; })) continue;
			idList.Add (id);
		}

		if (idList.Count > 0) {
            idList.Sort();
		}
		return idList.ToArray ();
	}

	public static string GetQuestTypeName(QUEST_TYPE questType)
	{
		switch (questType) {
		case QUEST_TYPE.NORMAL:
			return "ノーマル";
		case QUEST_TYPE.TECHNICAL:
			return "テクニカル";
		case QUEST_TYPE.SPECIAL:
			return "スペシャル";
		}
		return string.Empty;
	}

    public void UpdateQuestBonusDataSet(QuestBonusData[] questBonusDataSet)
    {
        // Only stores the set; the world map picks it up on the next UpdateWorldMapData().
        this.questBonusDataSet = questBonusDataSet;
    }

    public QuestBonusData[] GetQuestBonusDataSet()
    {
		// Never returns null, so callers can filter the result directly.
		if (questBonusDataSet == null) {
			questBonusDataSet = new QuestBonusData[0];
		}
		return questBonusDataSet;
    }

    public QuestBonusData GetQuestBonusData(QUEST_TYPE questType, int questNo)
    {
        QuestBonusData[] QuestBonusDataSet = GetQuestBonusDataSet();
        // Gives null when no bonus matches both type and number.
        return QuestBonusDataSet.FirstOrDefault(e => e.Type == questType && e.No == questNo);
    }

    public WorldMapData GEN_DUMMY_WORLD_MAP_DATA()
    {
        StageData[] stageDataSet = this.GetStageDataSet();
        QuestInformation[] questInfos = this.GetQuestInfos();

        // Changes the cached stage data in place, so the NORMAL statuses stay for later builds.
        foreach (StageData stage in stageDataSet)
        {
            if (stage.status < 0)
            {
                stage.status = (int)STAGE_STATUS.NORMAL;
            }
        }

        WorldMapData worldMap = CreateWorldMapDataByStageData(stageDataSet, questInfos);

        foreach (QUEST_TYPE questType in ShareUtils.GetEnumValues<QUEST_TYPE>())
        {
            QuestData[] quests = worldMap.GetQuests(questType);
            if (quests != null && quests.Length > 0)
            {
                for (int i = 0; i < quests.Length; i++)
                {
                    QuestData quest = quests[i];
                    // Random.Range with int arguments excludes the upper bound, giving 0, 1 or 2.
                    // This overwrites the derived quest status.
                    quest.status = UnityEngine.Random.Range(0, 3);
                }
            }
        }
        return worldMap;
    }
}
