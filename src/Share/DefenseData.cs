/*
 * Keeps the holy wall facility's state: alongside the shared level data, it holds the defense
 * value of the current level and of the next. setData takes the current row, and the
 * setNextLevelData override adds the next row's defense on top of the base requirements.
 * CompleteLevelUp reloads both rows for the new level.
 */
using UnityEngine;

using System;

namespace Share
{
	/// <summary>
	/// 聖壁情報
	/// </summary>
	[Serializable]
	public partial class DefenseData : FactoryBaseData
	{
		/// <summary>
		/// 現在の難攻不落
		/// </summary>
		[SerializeField]
		private int m_DefenseGrade;

		/// <summary>
		/// 次の難攻不落
		/// </summary>
		[SerializeField]
		private int m_NextDefenseGrade;

		/// <summary>
		/// The implicit base constructor runs first and creates the time holders that
		/// setNextLevelData copies into.
		/// </summary>
		public DefenseData(int currentLevel)
		{
			DefenseLevelInformation currentInfo = ShareFactoryDB.Instance.GetDefenseLevelInfoByLevel(currentLevel);
			this.setData(currentInfo);
		}

		[System.ObsoleteAttribute("Use DefenseData(int) instead.")]
		public DefenseData(int currentLevel, int currentDensenseGrade, int requiredFameForNextLevel, int requiredExpForNextLevel, TimeSpan defaultTime, int nextDefenseGrade) : base( currentLevel, requiredFameForNextLevel, requiredExpForNextLevel, defaultTime)
		{
			this.m_DefenseGrade			= currentDensenseGrade;
			this.m_NextDefenseGrade	= nextDefenseGrade;
		}

		/// <summary>
		/// 施設の現在の防御力を取得する
		/// </summary>
		public int DefenseGrade
		{
			get { return m_DefenseGrade; }
		}

		/// <summary>
		/// 施設の次のレベルのときの防御力を取得する
		/// </summary>
		public int NextDefenseGrade
		{
			get { return m_NextDefenseGrade; }
		}
	
		/// <summary>
		/// 聖壁工場の施設データ情報を更新して設定する
		/// </summary>
		public override void setData(FactoryLevelInformation levelInfo)
		{
			DefenseLevelInformation currentInfo = levelInfo as DefenseLevelInformation;
			// Any other row type, or null, is rejected with ArgumentException before any field
			// changes.
			if (currentInfo == null)
			{
				throw new System.ArgumentException("Type must be DefenseLevelInformation.", "levelInfo");
			}

			base.setData(currentInfo);
			
			m_DefenseGrade = currentInfo.Defense;

			DefenseLevelInformation nextInfo = ShareFactoryDB.Instance.GetDefenseLevelInfoByLevel(CurrentLevel + 1);
			this.setNextLevelData(nextInfo);
		}

		protected override void setNextLevelData(FactoryLevelInformation levelInfo)
		{
			base.setNextLevelData(levelInfo);

			// At maximum level the next row is null, so NextDefenseGrade keeps its previous value.
			if (levelInfo != null)
			{
				this.m_NextDefenseGrade = (levelInfo as DefenseLevelInformation).Defense;
			}
		}

		/// <summary>
		/// レベルアップ処理完了（複数個の設定用）
		/// </summary>
		public override void CompleteLevelUp(int nextLevel)
		{
			// The base call only clears the level-up flag; the level itself comes from the row
			// reloaded below.
			base.CompleteLevelUp(nextLevel);

			DefenseLevelInformation currentInfo = ShareFactoryDB.Instance.GetDefenseLevelInfoByLevel(nextLevel);
			this.setData(currentInfo);

			DefenseLevelInformation nextInfo = ShareFactoryDB.Instance.GetDefenseLevelInfoByLevel(CurrentLevel + 1);
			this.setNextLevelData(nextInfo);
		}

        /// <summary>
        /// レベルアップ処理完了（複数個の設定用）
        /// </summary>
        [System.ObsoleteAttribute("Use CompleteLevelUp(int) instead.")]
		public override void CompleteLevelUp(FactoryBaseData facility)
		{
            base.CompleteLevelUp(facility);

			// Copies only the current defense from the other instance and leaves the next defense
			// as it was; an argument that is not a DefenseData throws InvalidCastException.
			DefenseData defeseData = (DefenseData)facility;
			this.m_DefenseGrade			= defeseData.DefenseGrade;
		}
	}
}
