using UnityEngine;

namespace Gui
{
	/// <summary>
	/// レベルアップした部隊の表示を管理するスクリプト
	/// </summary>
	public class ResultLevelUp : MonoBehaviour
	{
		/// <summary>
		/// レベル
		/// </summary>
		[SerializeField]
		private UILabel _level;
		
		/// <summary>
		/// スキルレベル
		/// </summary>
		[SerializeField]
		private UILabel _skillLevel;
		
		/// <summary>
		/// 攻撃力
		/// </summary>
		[SerializeField]
		private UILabel _attack;
		
		/// <summary>
		/// 人口
		/// </summary>
		[SerializeField]
		private UILabel _population;

		/// <summary>
		/// 失われた人口
		/// </summary>
		[SerializeField]
		private UILabel _populationOmit;

		/// <summary>
		/// 出撃回数
		/// </summary>
		[SerializeField]
		private UILabel _sally;

		/// <summary>
		/// 次のレベルまでの経験値
		/// </summary>
		[SerializeField]
		private UILabel _nextLevelExp;

		/// <summary>
		/// 次のレベルまでの経験値バーのプログレスバー
		/// </summary>
		[SerializeField]
		private UIProgressBar _nextLevelExpBar;

		/// <summary>
		/// スロット
		/// </summary>
		[SerializeField]
		private GUI_BattleB_TroopsExpSlot _slot;
		
		/// <summary>
		/// セットする
		/// </summary>
		/// <param name="troopsResult">Troops result.</param>
		/// <param name="index">Index.</param>
		public void Set(ShareBattleResult.TroopsResult troopsResult, int index = 0)
		{
			// levelUpInfo must not be null; Result only calls this for troops whose levelUpInfo is
			// set.
			ShareBattleResult.LevelUpTroopsInfo levelUpInfo = troopsResult.levelUpInfo;
			// "[504020]...[-]" is NGUI colour markup: it tints the text with that hex colour and
			// [-] ends the tint.
			_level.text = "[504020]" + levelUpInfo.levelText + "[-]";
			_skillLevel.text = "[504020]" + levelUpInfo.skillLevelText + "[-]";
			_attack.text = "[504020]" + levelUpInfo.attackText + "[-]";
			_population.text = "[504020]" + levelUpInfo.basePopukation + "[-]";
			_populationOmit.text = "[504020]" + levelUpInfo.populationLost + "[-]";
			_sally.text = "[504020]" + levelUpInfo.sortieText + "[-]";
			_nextLevelExp.text = "[504020]" + levelUpInfo.nextExpText + "[-]";
			_nextLevelExpBar.value = levelUpInfo.nextExpProgress;
			// The slot gets the troop's index in troopsResult so it shows the same unit as the
			// experience row.
			_slot.slotIndex = index;
			_slot.troopsResult = troopsResult;
		}
	}
}
