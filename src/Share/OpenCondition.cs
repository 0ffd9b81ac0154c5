/*
 * Holds a stage's open conditions in four public serializable fields.
 * StageInformation.SetOpenCondition stores one, and its getters read these fields or fall back
 * when none is set.
 */
using System;
using UnityEngine;

namespace Share
{
	// ステージ開放条件
	// シリアライザ対応
	[Serializable]
	public class OpenCondition
	{
		public int NormalQuestNo;	// 通常クエスト
		public int ClearStageNo;	// ステージクリア
		public int ClearTime;		// クリア時間
		public long ClearPopulation;// 人口

		// コンストラクタ
		public OpenCondition(int normalQuestNo, int clearStageNo, int clearTime, long clearPopulation)
		{
			NormalQuestNo = normalQuestNo;
			ClearStageNo = clearStageNo;
			ClearTime = clearTime;
			ClearPopulation = clearPopulation;
		}
	}
}
