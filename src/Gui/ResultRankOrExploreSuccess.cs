using UnityEngine;

namespace Gui
{
	/// <summary>
	/// ランク／探索成功の表示を管理するスクリプト
	/// </summary>
	public class ResultRankOrExploreSuccess : MonoBehaviour
	{
		// ■参照モノ
		
		/// <summary>
		/// タイトルラベル
		/// </summary>
		[SerializeField]
		private UILabel _titleLabel;
		
		/// <summary>
		/// ランク表示用
		/// </summary>
		[SerializeField]
		private Transform _rankObject;
		
		/// <summary>
		/// 探索結果
		/// </summary>
		[SerializeField]
		private Transform _successGradeObject;
		
		/// <summary>
		/// 名声獲得用
		/// </summary>
		[SerializeField]
		private UILabel _get;
		
		/// <summary>
		/// 次のランクまで
		/// </summary>
		[SerializeField]
		private UILabel _next;
		
		/// <summary>
		/// バーのプログレスバー
		/// </summary>
		[SerializeField]
		private UIProgressBar _bar;
		
		/// <summary>
		/// 現在のランク
		/// </summary>
		[SerializeField]
		private UILabel _rank;
		
		/// <summary>
		/// ランクアップ
		/// </summary>
		[SerializeField]
		private UISprite _levelUp;
		
		/// <summary>
		/// 探索結果のオブジェクト
		/// </summary>
		[SerializeField]
		private Transform[] _successGradeNoneObjects;
		
		/// <summary>
		/// 探索結果のオブジェクト
		/// </summary>
		[SerializeField]
		private Transform[] _successGradeMinorObjects;
		
		/// <summary>
		/// 探索結果のオブジェクト
		/// </summary>
		[SerializeField]
		private Transform[] _successGradeMajorObjects;
		
		/// <summary>
		/// 探索結果のオブジェクト
		/// </summary>
		private Transform[][] _successGradeObjectsManager;
		
		void Awake()
		{
			// The order here must match the SUCCESS_GRADE values, because Set indexes this array
			// with (int)grade; reordering either side shows the wrong grade's objects.
			_successGradeObjectsManager = new Transform[][] {
				_successGradeNoneObjects,
				_successGradeMinorObjects,
				_successGradeMajorObjects
			};
		}
		
		/// <summary>
		/// セットする
		/// </summary>
		/// <param name="shareBattleResult">Share バトルした結果</param>
		/// <param name="isExplore">Is explore.</param>
		/// <param name="grade">Grade.</param>
		public void Set(ShareBattleResult shareBattleResult, bool isExplore = false, Share.SUCCESS_GRADE grade = Share.SUCCESS_GRADE.NORMAL)
		{
			_rankObject.gameObject.SetActive(!isExplore);
			_successGradeObject.gameObject.SetActive(isExplore);
			
			_titleLabel.text = isExplore ? "結果" : "名声の獲得";
			
			// Only the branch for the current mode is filled, so the other mode's labels keep
			// whatever the previous call left; the parent object is hidden instead.
			if (isExplore) {
				// 探索ランクの表示
				HideAllSuccessGrade();
				// A grade whose int value is outside 0..2 throws IndexOutOfRangeException here;
				// all grade objects are already hidden by then.
				foreach (Transform set in _successGradeObjectsManager[(int)grade]) {
					set.gameObject.SetActive(true);
				}
			} else {
				// "#,###0" puts group separators and still prints 0 for zero, e.g. 12345 becomes
				// "12,345".
				_get.text = shareBattleResult.fameGet.ToString("#,###0");
				_next.text = shareBattleResult.fameNext.ToString("#,###0");
				_bar.value = shareBattleResult.fameProgress;
				_rank.text = shareBattleResult.rankNow.ToString();
				// The rank-up badge shows only when the result carries a kingdom rank-up record;
				// Result also runs the rank-up animation on that same condition.
				_levelUp.enabled = shareBattleResult.levelUpKingdomRank != null;
			}
		}
		
		private void HideAllSuccessGrade()
		{
			foreach (Transform[] objects in _successGradeObjectsManager) {
				foreach (Transform obj in objects) {
					obj.gameObject.SetActive(false);
				}
			}
		}
	}
}
