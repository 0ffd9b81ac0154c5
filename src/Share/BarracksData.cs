/*
 * Keeps the barracks facility's state, built from the shared level table. The int constructor
 * fetches the row for its level and setData stores it. setData then loads the row for the level
 * above as the next-level requirements. CompleteLevelUp clears the level-up flag in the base and
 * reloads both rows for the new level.
 */
using UnityEngine;

using System;

namespace Share
{
	/// <summary>
	/// 兵舎情報
	/// </summary>
	[Serializable]
	public class BarracksData : FactoryBaseData
	{
		public BarracksData(int currentLevel)
		{
			BarracksLevelInformation currentInfo = ShareFactoryDB.Instance.GetBarracksLevelInfoByLevel(currentLevel);
			this.setData(currentInfo);
		}

		[System.ObsoleteAttribute("Use BarracksData(int) instead.")]
		public BarracksData(int currentLevel, int requiredFameForNextLevel, int requiredExpForNextLevel, TimeSpan defaultTime) : base(currentLevel, requiredFameForNextLevel, requiredExpForNextLevel, defaultTime)
		{
		}

		/// <summary>
		/// 現在の兵舎でレシピに登録済みの武器レシピ一覧を取得する
		/// </summary>
		public WeaponRecipeParameterInformation[] WeaponRecipeInfos
		{
			// Queries recipes by CurrentLevel + 1, so a level 2 barracks asks for the level 3
			// list.
			get { return ShareItemDB.Instance.GetWeaponRecipeInfosByBarracksLevel(CurrentLevel + 1); }
		}

		/// <summary>
		/// 兵舎工場の施設データ情報を更新して設定する
		/// </summary>
		public override void setData(FactoryLevelInformation levelInfo)
		{
        	base.setData(levelInfo);
			// A null row here marks the facility as at its maximum level.
			BarracksLevelInformation nextInfo = ShareFactoryDB.Instance.GetBarracksLevelInfoByLevel(CurrentLevel + 1);
			this.setNextLevelData(nextInfo);
		}

		/// <summary>
		/// レベルアップ処理完了（複数個の設定用）
		/// </summary>
		public override void CompleteLevelUp(int nextLevel)
		{
			base.CompleteLevelUp(nextLevel);

			BarracksLevelInformation currentInfo = ShareFactoryDB.Instance.GetBarracksLevelInfoByLevel(nextLevel);
			this.setData(currentInfo);
			BarracksLevelInformation nextInfo = ShareFactoryDB.Instance.GetBarracksLevelInfoByLevel(CurrentLevel + 1);
			this.setNextLevelData(nextInfo);
		}
	}
}
