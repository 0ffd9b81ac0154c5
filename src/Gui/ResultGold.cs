using UnityEngine;

namespace Gui
{
	/// <summary>
	/// 戦利品画面の、ゴールドUIを管理するスクリプト
	/// </summary>
	public class ResultGold : MonoBehaviour
	{
		// ■参照モノ

		/// <summary>
		/// そのバトルで得たゴールドのラベル。
		/// </summary>
		[SerializeField]
		private UILabel _There;

		/// <summary>
		/// その時点でのゴールド所持量。
		/// </summary>
		[SerializeField]
		private UILabel _Here;

		/// <summary>
		/// ゴールドを設定する
		/// </summary>
		/// <param name="shareBattleResult">Share バトルした結果</param>
		public void Set(ShareBattleResult shareBattleResult)
		{
			// Same "#,###0" format as the fame labels: 1500 shows as "1,500", 0 shows as "0".
			_There.text = shareBattleResult.goldGet.ToString("#,###0");
			_Here.text = shareBattleResult.goldNow.ToString("#,###0");
		}
	}
}
