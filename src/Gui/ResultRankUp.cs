/*
 * Fills the kingdom rank-up panel with the before/after level text and one coloured label per info
 * line, and does nothing when no rank-up took place.
 */
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// 戦利品画面の、ランクアップ表示を行うスクリプト
	/// </summary>
	public class ResultRankUp : MonoBehaviour
	{
		/// <summary>
		/// 戦利品画面の、ランクアップ画面の、主君のレベルの現在と変化後ラベル。
		/// </summary>
		[SerializeField]
		private UILabel _BeforeAfter;

		/// <summary>
		/// 戦利品画面の、ランクアップ画面の、最大開放兵数等、ステータスの変化を示すラベル。
		/// </summary>
		[SerializeField]
		private UILabel[] _Labels;

		/// <summary>
		/// セットする
		/// </summary>
		/// <param name="levelUpKingdomRank">レベルアップした王国ランク</param>
		public void Set(ShareBattleResult.LevelUpKingdomRank levelUpKingdomRank)
		{
			// Null means there was no rank-up, so the labels keep their previous contents.
			if (levelUpKingdomRank == null) {
				return;
			}
			_BeforeAfter.text = levelUpKingdomRank.beforAfterLevelText;

			// Labels beyond the number of info texts are hidden, and texts beyond the number of
			// labels are dropped. For example, 3 labels and 2 texts leave the third label hidden.
			for (int i = 0; i < _Labels.Length; i++) {
				if (levelUpKingdomRank.infoTexts.Length > i) {
					_Labels[i].gameObject.SetActive(true);
					_Labels[i].text = "[504020]" + levelUpKingdomRank.infoTexts[i] + "[-]";
				} else {
					_Labels[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
