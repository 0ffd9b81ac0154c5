/*
 * Describes one quest as loaded from master data: its name, type, number, image, stage numbers,
 * clear bonus, world and an optional day-of-week opening rule. The constructor fills most fields
 * but never the day-of-week rule, which only its setter changes, so the rule stays 0 (no
 * restriction) unless it is set. Stage numbers are kept non-null: the getter swaps a null array
 * for an empty one, so StageNum gives 0 instead of throwing.
 */
using System;
using UnityEngine;

namespace Share
{
	// クエストタイプ
	[Serializable]
	public class QuestInformation
	{
		[SerializeField] private string	questName;				// クエスト名
		[SerializeField] private QUEST_TYPE type;				// クエストタイプ
		[SerializeField] private int questNo;					// クエストNo.
		[SerializeField] private int imageNo;					// 画像No
		[SerializeField] private int[] stagetNoArray = null;	// ステージNo
		[SerializeField] private CLEAR_BONUS_TYPE clearBonus;	// クエストクリアボーナス
		[SerializeField] private int clearBonusValue;			// クエストクリアボーナス増減値
		[SerializeField] private WORLD_TYPE worldType;			// ワールドタイプ
		[SerializeField] private int direction;					// ステージ演出
		[SerializeField] private int conditionDAYOFWEEK;		// 曜日開放制限
		[SerializeField] private int startStageNo;              // 開始ステージ


		/// <summary>
		/// When the caller omits them, world defaults to TUTORIAL, start stage to -1 and direction
		/// to 0.
		/// </summary>
		public QuestInformation(
			string aName
			, QUEST_TYPE aType
			, int aNo
			, int aImageNo
			, int[] stageNoArray
			, CLEAR_BONUS_TYPE cb
			, int cv
			, WORLD_TYPE wt = WORLD_TYPE.TUTORIAL
            , int st = -1
			, int aDirection = 0
			)
		{
			questName = aName;
			type = aType;
			questNo = aNo;
			imageNo = aImageNo;
			// This goes through the property setter, so a null array passed here is replaced by an
			// empty one on first read.
			StageNoArray = stageNoArray;
			clearBonus = cb;
			clearBonusValue = cv;
			worldType = wt;
            startStageNo = st;
			direction = aDirection;
		}

		// クエスト名
		public string Name
		{
			get
			{
				return questName;
			}
		}

		// クエストタイプ
		public QUEST_TYPE Type
		{
			get
			{
				return type;
			}
		}

		// クエストNo.
		public int No
		{
			get
			{
				return questNo;
			}
		}

		// 画像No
		public int ImageNo
		{
			get
			{
				return imageNo;
			}
		}

		// ステージ数
		public int StageNum
		{
			get
			{
				return StageNoArray.Length;
			}
		}

		// ステージ演出
		public int Direction
		{
			get
			{
				return direction;
			}
		}

		// ステージNoリスト
		public int[] StageNoArray
		{
			get
			{
				if ( stagetNoArray == null )
				{
					// The empty array is cached in the field, so later reads return that same
					// instance.
					stagetNoArray = new int[0];
				}
				return stagetNoArray;
			}
			set
			{
				stagetNoArray = value;
			}
		}

		// クリアボーナスタイプ
		public CLEAR_BONUS_TYPE ClearBonus { get { return clearBonus; } }

		/// <summary>The quest's world as a number.</summary>
		public int WorldNo { get { return (int)worldType; } }
		/// <summary>The group of special quests only one of which is offered at a time (-1: none).</summary>
		public int QuestLinkNo { get { return -1; } }

		// クリアボーナス増減値
		public int ClearBonusValue { get { return clearBonusValue; } }

		// ワールドタイプ
		public WORLD_TYPE WorldType { get { return worldType; } }

		// 開始ステージ
		public int StartStageNo
		{
			get { return startStageNo; }
			set { startStageNo = value; }
		}

		// 曜日開放制限
		public int ConditionDAYOFWEEK { 
			get { return conditionDAYOFWEEK; } 
			set { conditionDAYOFWEEK = value; } 
		}

		// 曜日開放制限の有無
		public bool HasConditionDayOfWeek
		{
			get { return ConditionDAYOFWEEK != 0; }
		}

		public bool CheckConditionDayOfWeek(System.DayOfWeek dayOfWeek)
		{
			// Returns false both when there is no restriction and when the day does not match, so
			// use HasConditionDayOfWeek to tell the two apart.
			if (ConditionDAYOFWEEK == 0) { return false; }

			// Codes 1 to 7 stand for Monday to Sunday, and 8 accepts either weekend day. For
			// example, code 8 with Saturday gives true, code 3 with Saturday gives false, and any
			// code outside 0 to 8 gives false.
			switch (ConditionDAYOFWEEK)
			{
				case 1 : // 月
					return dayOfWeek == System.DayOfWeek.Monday;
				case 2 : // 火
					return dayOfWeek == System.DayOfWeek.Tuesday;
				case 3 : // 水
					return dayOfWeek == System.DayOfWeek.Wednesday;
				case 4 : // 木
					return dayOfWeek == System.DayOfWeek.Thursday;
				case 5 : // 金
					return dayOfWeek == System.DayOfWeek.Friday;
				case 6 : // 土
					return dayOfWeek == System.DayOfWeek.Saturday;
				case 7 : // 日
					return dayOfWeek == System.DayOfWeek.Sunday;
				case 8 : // 土日
					return dayOfWeek == System.DayOfWeek.Saturday || dayOfWeek == System.DayOfWeek.Sunday;
				default:
					return false;
			}
		}

	} // end of class QuestInformation
} // end of namespace Share
