using System.Collections.Generic;

namespace SELDANOR
{
	public class QuestList : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestList(Dictionary<string, object> jsonData){
			// Holds three separate quest lists, each with its own count key.
			dictionary = jsonData;
		}

		/// <summary>
		/// 要素数
		/// </summary>
		public int normalQuestListCnt
		{
			get{ return getInt("normalQuestListCnt"); }
		}

		/// <summary>
		/// normalQuestList
		/// </summary>
		public QuestListItem normalQuestList(int idx)
		{
			// Normal, special and technical lists all yield QuestListItem, so items share one
			// shape regardless of list.
			return new QuestListItem(getListItem("normalQuestList", idx));
		}

		/// <summary>
		/// 要素数
		/// </summary>
		public int specialQuestListCnt
		{
			get{ return getInt("specialQuestListCnt"); }
		}

		/// <summary>
		/// specialQuestList
		/// </summary>
		public QuestListItem specialQuestList(int idx)
		{
			return new QuestListItem(getListItem("specialQuestList", idx));
		}

		/// <summary>
		/// 要素数
		/// </summary>
		public int technicalQuestListCnt
		{
			get{ return getInt("technicalQuestListCnt"); }
		}

		/// <summary>
		/// technicalQuestList
		/// </summary>
		public QuestListItem technicalQuestList(int idx)
		{
			return new QuestListItem(getListItem("technicalQuestList", idx));
		}
	}

	public class QuestListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestListItem(Dictionary<string, object> jsonData){
			dictionary = jsonData;
		}

		/// <summary>
		/// クエストNO（ナンバー）
		/// </summary>
		public int questNo
		{
			get{ return getInt("questNo"); }
		}

		/// <summary>
		/// クエストクリアフラグ
		/// </summary>
		public int isClear
		{
			get{ return getInt("isClear"); }
		}

		/// <summary>
		/// クエスト 新しいフラグ 1:NEW 2:EVENT
		/// </summary>
		public int isNew
		{
			// Can be 2 as well as 1, so a nonzero test does not distinguish NEW from EVENT.
			get{ return getInt("isNew"); }
		}

		/// <summary>
		/// ボーナスフラグ 1:あり 0:なし
		/// </summary>
		public int isBonus
		{
			get{ return getInt("isBonus"); }
		}

		/// <summary>
		/// ボーナスタイプ
		/// </summary>
		public int bonusType
		{
			get{ return getInt("bonusType"); }
		}

		/// <summary>
		/// クエスト開催終了日時
		/// </summary>
		public long questEndDate
		{
			get{ return getLong("questEndDate"); }
		}

		/// <summary>
		/// ボーナス率
		/// </summary>
		public double bonusRate
		{
			// The only double field here; read with getDouble so a fractional rate is kept.
			get{ return getDouble("bonusRate"); }
		}

		/// <summary>
		/// ボーナス開催終了日時
		/// </summary>
		public long bonusEndDate
		{
			get{ return getLong("bonusEndDate"); }
		}

		/// <summary>
		/// 要素数
		/// </summary>
		public int stageListCnt
		{
			get{ return getInt("stageListCnt"); }
		}

		/// <summary>
		/// stageList
		/// </summary>
		public QuestStageListItem stageList(int idx)
		{
			// Stages are nested inside each quest, bounded by this quest's stageListCnt.
			return new QuestStageListItem(getListItem("stageList", idx));
		}

		/// <summary>
		/// クエスト章（チャプター）
		/// </summary>
		public int chapter
		{
			get{ return getInt("chapter"); }
		}
	}

	public class QuestStageListItem : JSONSupport
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestStageListItem(Dictionary<string, object> jsonData){
			dictionary = jsonData;
		}

		/// <summary>
		/// ステージNO（ナンバー）
		/// </summary>
		public int stageNo
		{
			get{ return getInt("stageNo"); }
		}

		/// <summary>
		/// クエストクリアフラグ
		/// </summary>
		public int isClear
		{
			get{ return getInt("isClear"); }
		}

		/// <summary>
		/// ステージ 新しいフラグ 1:NEW 2:EVENT
		/// </summary>
		public int isNew
		{
			get{ return getInt("isNew"); }
		}

		/// <summary>
		/// ウェーブ数
		/// </summary>
		public int waveCnt
		{
			get{ return getInt("waveCnt"); }
		}

		/// <summary>
		/// プレイに必要な人口
		/// </summary>
		public long population
		{
			// Population values are read as long while most other fields are int.
			get{ return getLong("population"); }
		}

		/// <summary>
		/// 制限時間付きプレイに必要な人口
		/// </summary>
		public long restrictPopulation
		{
			// Applies to the time-limited mode, separate from the normal population cost.
			get{ return getLong("restrictPopulation"); }
		}

		/// <summary>
		/// 制限時間付きの制限時間
		/// </summary>
		public int restrictTimeLimit
		{
			get{ return getInt("restrictTimeLimit"); }
		}

		/// <summary>
		/// ステージ解放フラグ 0: ロック 1: 解放
		/// </summary>
		public int isOpen
		{
			// 0 means locked and 1 means open; check this before letting a stage be played.
			get{ return getInt("isOpen"); }
		}

		/// <summary>
		/// 体力
		/// </summary>
		public int stamina
		{
			get{ return getInt("stamina"); }
		}

	}
}
