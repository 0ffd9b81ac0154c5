/*
 * Holds one stage's master data as public fields, plus its open condition. The constructor leaves
 * Condition null; SetOpenCondition stores one and substitutes an OpenCondition of zeros for null.
 * Until a condition is set, the getters fall back: the lowercase conditionTime and
 * conditionPopulation give -1, while the others give 0.
 */
using System;
using UnityEngine;

namespace Share
{
	// ステージ情報
	// シリアライザ対応
	[Serializable]
	public class StageInformation
	{
		public string StageName;        // ステージ名
		public int StageNo;             // ステージNo.
		public QUEST_TYPE QuestType;    // クエストタイプ
		public int QuestNo;             // クエストNo.
		public int InitialFlag;         // プレイヤーが最初に遊べるかどうか
		public bool UseBossIcon;        // ボスかどうか
		public ELEMENT_TYPE ElementType;        // 属性
		public int NextStageNo;         // 次のステージNo
		public OpenCondition Condition; // 開放条件
		public int StageDataNo;         // 敵編成Data
		public int BattleCount;         // バトルカウント数
		public long Population;         // 開始人口
		public int LimitTime;           // 制限時間
		public long LimitPopulation;    // 制限人口
		public int TargetTime;          // 目標人口到達時間
		public StageClearReward ClearReward;    // ステージクリア報酬
		public int Stamina;             // スタミナ消費量
		public int DirectionTroopsNo;   //　演出用部隊ID
		public bool NoContinue;        // コンティニュー不可
		public bool NoRecording;       // 記録が更新されない

        public string MetaTag;

		// コンストラクタ
		public StageInformation(
			int no
			, QUEST_TYPE qt
			, int questNo
			, int initFlag
			, bool useBossIcon
			, ELEMENT_TYPE elementType
			, string name
			, int next
			, int dataNo
			, int battle
			, long pop
			, int lmtTime
			, long lmtPop
			, int tgtTime
			, StageClearReward reward
			, int stamina
			, int dirTroopsNo
			, bool noContinue
			, bool noRecording
            , string metaTag = ""
		)
		{
			StageName = name;
			StageNo = no;
			QuestType = qt;
			QuestNo = questNo;
			InitialFlag = initFlag;
			UseBossIcon = useBossIcon;
			ElementType = elementType;
			NextStageNo = next;
			StageDataNo = dataNo;
			BattleCount = battle;
			Population = pop;
			LimitTime = lmtTime;
			LimitPopulation = lmtPop;
			TargetTime = tgtTime;
			ClearReward = reward;
			Stamina = stamina;
			DirectionTroopsNo = dirTroopsNo;
			NoContinue = noContinue;
			NoRecording = noRecording;
		    MetaTag = metaTag;
		}

		// The open conditions' time and population (-1 where the stage has no open condition).
		public int conditionTime { get { return Condition != null ? Condition.ClearTime : -1; } }
		/// <summary>
		/// Reads through ConditionClearPopulation, whose own null fallback never applies here
		/// because Condition is checked first.
		/// </summary>
		public long conditionPopulation { get { return Condition != null ? ConditionClearPopulation : -1L; } }

		// 開放条件ｰ通常クエスト
		public int ConditionNormalQuestNo
		{
			get
			{
				int result;
				if (Condition != null)
				{
					result = Condition.NormalQuestNo;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		// 開放条件ｰステージクリア
		public int ConditionClearStageNo
		{
			get
			{
				int result;
				if (Condition != null)
				{
					result = Condition.ClearStageNo;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		// 開放条件ｰ人口
		public long ConditionClearPopulation
		{
			get
			{
				long result;
				if (Condition != null)
				{
					result = Condition.ClearPopulation;
				}
				else
				{
					result = 0L;
				}
				return result;
			}
		}

		// 開放条件ｰクリア時間
		public int ClearTime
		{
			get
			{
				int result;
				if (Condition != null)
				{
					result = Condition.ClearTime;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		// 開放条件
		public void SetOpenCondition(OpenCondition condition)
		{
			// Replacing null with zero values means Condition is never null after this call, so
			// every getter above reads from it instead of falling back.
			if (condition == null)
			{
				condition = new OpenCondition(0, 0, 0, 0L);
			}
			// Stores the reference, so later changes to the passed object show through here.
			Condition = condition;
		}
	}
}
