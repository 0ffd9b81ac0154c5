using System;
using System.Collections.Generic;
using System.Linq;
using Share;

/// <summary>
/// The quest master tables that the game reads: quests, stages, quest parameters, each raid
/// event's staging values, the stage message timing, the drop tables and the quest bonus texts.
/// The tables start empty; entries are added to the lists below. A lookup that finds nothing
/// gives null, or for a raid event a blank entry (0 and "").
/// </summary>
public static class QuestParameterData
{
	/// <summary>
	/// One raid event's staging values; one entry for the normal and one for the high level. The
	/// callers name the event by its raid's boss number (RaidInfoData).
	/// </summary>
	public class RaidEventInfo
	{
		public int EventID;
		public bool IsHigh;
		public string Map = string.Empty;
		public string BGM = string.Empty;
		public string MetaTags = string.Empty;
		public string AppearEff = string.Empty;
		public string AppearAnim = string.Empty;
		public string AppearSE = string.Empty;
		public float TimeLimit;
		public float BattleStartWait;
		public float StartCameraTime;
		public float CameraOffsetZ;
		public float BossPosZ;
		public float KingZ;
		public float ForbiddenZ;
		public float ForbiddenNormalZ;
	}

	/// <summary>The story text and scenario shown for a stage (0: none).</summary>
	public class MessegeTimingParam
	{
		public int StageNo;
		public int StageTextNo;
		public int ClearTextNo;
		public int ScenarioNo;

		/// <summary>the text before the stage, or after it is cleared when isClear</summary>
		public int GetStegeTextNo(bool isClear)
		{
			return isClear ? ClearTextNo : StageTextNo;
		}

		public int GetScenarioNo()
		{
			return ScenarioNo;
		}
	}

	/// <summary>What a spawn of one kind in one battle of a drop table can drop.</summary>
	public class DropParam
	{
		public int TableNo;
		public int BattleNo;
		public SwipeSpawnPoint.SPAWN_UNIT_TYPE SpawnType;
		public DropRateParam[] RateParams = new DropRateParam[0];
	}

	public class DropRateParam
	{
		public DropItemData.DROP_TYPE DropType;
		public int DropValue1;
		public int DropValue2;
	}

	public static List<QuestInformation> QuestInfos = new List<QuestInformation>();
	public static List<StageInformation> StageInfos = new List<StageInformation>();
	public static List<QuestParameter> QuestParams = new List<QuestParameter>();
	public static List<RaidEventInfo> RaidEventInfos = new List<RaidEventInfo>();
	public static List<MessegeTimingParam> MessegeTimingParams = new List<MessegeTimingParam>();
	public static List<DropParam> DropParams = new List<DropParam>();
	public static Dictionary<QUEST_BONUS_TYPE, string> QuestBonusTexts = new Dictionary<QUEST_BONUS_TYPE, string>();

	/// <summary>true while the battle being played is a con quest (nothing in this tree starts one)</summary>
	public static bool ConQuest;


	/// <summary>the stages of the given quests</summary>
	public static StageInformation[] LoadStageInfos(QuestInformation[] quests)
	{
		return StageInfos.Where(s => quests.Any(q => q.Type == s.QuestType && q.No == s.QuestNo)).ToArray();
	}

	public static QuestParameter GetQuestParam(int questId)
	{
		return QuestParams.FirstOrDefault(p => p.ID == questId);
	}

	public static bool IsConQuest()
	{
		return ConQuest;
	}

	public static RaidEventInfo GetRaidEventInfo(int eventId, bool isHigh)
	{
		RaidEventInfo info = RaidEventInfos.FirstOrDefault(e => e.EventID == eventId && e.IsHigh == isHigh);
		return info ?? new RaidEventInfo { EventID = eventId, IsHigh = isHigh };
	}

	public static MessegeTimingParam GetMessegeTimingParamByStageNo(int stageNo)
	{
		return MessegeTimingParams.FirstOrDefault(m => m.StageNo == stageNo);
	}

	public static DropParam[] GetDropParamsByTabaleNo(int tableNo, int battleNo, SwipeSpawnPoint.SPAWN_UNIT_TYPE spawnType)
	{
		return DropParams.Where(d => d.TableNo == tableNo && d.BattleNo == battleNo && d.SpawnType == spawnType && d.RateParams.Length > 0).ToArray();
	}

	public static string GetQuestBonusText(QUEST_BONUS_TYPE type)
	{
		string text;
		return QuestBonusTexts.TryGetValue(type, out text) ? text : string.Empty;
	}
}

/// <summary>One quest's parameters: Question is its difficulty (2 or more: hard).</summary>
public class QuestParameter
{
	public int ID;
	public int Question;
}
