/*
 * Carries one time-limited quest bonus: which quest it applies to, the kind and size of the bonus,
 * and when it ends. The end time is stored as a ShareTime and converted back on every read. The
 * remaining time and the "あと …" text are both measured against ShareTime.minimumTime and clamped
 * so they never go negative.
 */
using System;

using UnityEngine;

namespace Share
{
	// シリアライザ対応
	[Serializable]
	public class QuestBonusData
	{
		[SerializeField] private QUEST_TYPE questType;
		[SerializeField] private int questNo;
		[SerializeField] private QUEST_BONUS_TYPE bonusType;
		[SerializeField] private float bonusValue;
		[SerializeField] private ShareTime time;

		public QuestBonusData(QUEST_TYPE aType, int aNo, QUEST_BONUS_TYPE aBonusType, float aBonusValue, DateTime aTime)
		{
			this.questType = aType;
			this.questNo = aNo;
			this.bonusType = aBonusType;
			this.bonusValue = aBonusValue;
			this.time = new ShareTime(aTime);
		}

		// クエストID
		public QUEST_TYPE Type { get { return this.questType; } }

		// クエストNo
		public int No { get { return this.questNo; } }

		// クエスト効果補正タイプ
		public QUEST_BONUS_TYPE BonusType { get { return this.bonusType; } }

		// クエスト報酬補正効果
		public float Value { get { return this.bonusValue; } }
		
		// 適用可能クエストの終了期限
		public DateTime ReleaseEndTime
		{
			// A missing time reads as ShareTime.minimumTime, so callers always get a DateTime.
			get { return this.time != null ? this.time.ToDateTime() : ShareTime.minimumTime; }
		}

		// 残り時間
		public TimeSpan CurrentLeftTime
		{
			get
			{
				TimeSpan ts = TimeSpan.Zero;
				if (this.time != null)
				{
					ts = this.time.ToDateTime() - ShareTime.minimumTime;
					if (ts < TimeSpan.Zero)
					{
						ts = TimeSpan.Zero;
					}
				}
				return ts;
			}
		}

		// クエスト補正文
		public string TypeStr
		{
			get { return QuestParameterData.GetQuestBonusText(BonusType); }
		}
		public string TypeStrWithValue
		{
			get
			{
				// Value is inserted into the bonus template from QuestParameterData with one
				// decimal place, so 1.5 becomes "1.5".
				return string.Format(TypeStr, Value.ToString("F1"));
			}
		}

		// 有効期限文
		public string TimeLimitStr
		{
			get
			{
				if (this.CurrentLeftTime <= TimeSpan.Zero)
				{
					return "あと 0 分";
				}

				string[] tsLabel = { "{0} 日", "{1} 時間 {2} 分", "{2} 分", "1 分" };
				return "あと " + ShareUtils.ToTimeString(CurrentLeftTime, tsLabel);
			}
		}

		/// <summary>
		/// Because this passes ReleaseEndTime, a bonus whose time is null clones with a non-null
		/// time set to ShareTime.minimumTime.
		/// </summary>
		public QuestBonusData Clone()
		{
			return new QuestBonusData(questType, questNo, bonusType, bonusValue, ReleaseEndTime);
		}

	}
}
