using System;

namespace Share
{
	/// <summary>
	/// クエスト情報
	/// </summary>
	[Serializable]
	public class QuestData
	{
		/// <summary>
		/// クエストステータス
		/// </summary>
		public int status;

		/// <summary>
		/// ステージ配列
		/// </summary>
		public StageData[] stages;

		/// <summary>
		/// クエストの番号
		/// </summary>
		public int questIndex;

		/// <summary>
		/// クエスト名
		/// </summary>
		public string name;

		/// <summary>
		/// ワールドタイプ
		/// </summary>
		public WORLD_TYPE worldType;

        /// <summary>
        /// マップピンの番号
        /// </summary>
        public int mapPointNo = 0;

        public QuestData(int questIndex = 0, string name = "noname", int mapPointNo = -1, WORLD_TYPE worldType = WORLD_TYPE.JAPAN)
		{
			this.questIndex = questIndex;
			this.name = name;
			if (mapPointNo < 0) {
				mapPointNo = this.questIndex;
			}
			// MapPointIndex stores its value plus one, so mapPointNo 0 means unset and the getter
			// then falls back to questIndex.
			this.MapPointIndex = mapPointNo;
			this.worldType = worldType;
			this.endTime = null;
		}

		public QuestBonusData bonusInfo
		{
			get { return this._bonusInfo; }
			set { this._bonusInfo = value; }
		}
		public int MapPointIndex
		{
			// An example: setting index 4 stores 5, and reading it gives 4 again. A stored 0
			// returns questIndex instead.
			get { return (this.mapPointNo > 0) ? this.mapPointNo - 1 : questIndex; }
			set{
				this.mapPointNo = value + 1;
			}
		}

		/// <summary>
		/// クエスト番号
		/// </summary>
		public int QuestNo
		{
			get {
				if (this.stages != null && this.stages.Length > 0) {
					// The quest number is looked up through the first stage in the singleton's
					// catalogue. It is 0 when the quest has no stages or the stage is unknown.
					StageInformation info = ShareQuestDB.Instance.GetStageInfoByNo (this.stages[0].stageNo);
					return (info != null) ? info.QuestNo : 0;
				}
				return 0;
			}
		}

		/// <summary>
		/// 終了時間を持つかどうか
		/// </summary>
		public bool IsEvent
		{
			get {
				return this.endTime != null;
			}
		}


		/// <summary>
		/// 終了時間
		/// </summary>
		public ShareTime endTime {
			get { return this._endTime; }
			set { this._endTime = value; }
		}
		private ShareTime _endTime;

		/// <summary>
		/// 終了までの時間
		/// </summary>
		public TimeSpan TimeRemains
		{
			get{
				TimeSpan timeRemains = TimeSpan.Zero;
				if (this.endTime != null) {
					// The remaining time is clamped at zero, so an expired event never reports
					// negative time.
					timeRemains = this.endTime.ToDateTime() - ShareTime.Now;
					if (timeRemains < TimeSpan.Zero) {
						timeRemains = TimeSpan.Zero;
					}
				}
				return timeRemains;
			}
		}

		/// <summary>
		/// 終了までの残り日数
		/// </summary>
		public string TimeRemainingString
		{
			get{
				if (this.TimeRemains <= TimeSpan.Zero) {
					return "あと 0 分";
				}

				// The formats are chosen inside ShareUtils.ToTimeString, which is passed days,
				// hours and minutes as arguments 0 to 2.
				string[] formatParam = { "{0} 日", "{1} 時間 {2} 分", "{2} 分", "1 分" };
				return "あと " + ShareUtils.ToTimeString(this.TimeRemains, formatParam);
			}
		}
		private QuestBonusData _bonusInfo;

		// The quest button's names (GUI_TownB_QuestButton): a quest with no end time is always
		// open, and then shows the free text (null until set) in place of a time limit.
		public bool isAlwaysOpen { get { return !IsEvent; } }
		public string freeText;
		public TimeSpan timeLeft { get { return IsEvent ? TimeRemains : TimeSpan.MaxValue; } }

		/// <summary>
		/// 終了時間設定
		/// </summary>
		public void SetEndData(DateTime date)
		{
			this.endTime = new ShareTime(date);
		}

        public bool IsTimeOver()
        {
            // A quest with no end time is never over.
            return IsEvent && TimeRemains <= TimeSpan.Zero;
        }
    }
}
