/*
 * A dropdown of ranking filters. set supplies the entries and a saved scroll position. The
 * selection button opens the list and scrolls to that position, each row displays its filter's
 * Label, and clicking a row raises selectedEvt with the row's index. selectingIndex writes the
 * chosen entry's label onto the button.
 */
using System;
using UnityEngine;
using evrovel.unity;

namespace Gui
{
	/// <summary>
	/// レイド検索結果
	/// </summary>
	public class RaidSearchRanking : MonoBehaviour
	{
		[SerializeField]
		UIButton btn_selection;

		[SerializeField]
		UILabel label;

		[SerializeField]
		RaidRankingSelection selection;

		[SerializeField]
		UISprite selection_bg;

		[SerializeField]
		UIButton btn_hideRecipe;

		[SerializeField]
		kgRingScrollView scrollRanking;

		/// <summary>
		/// 現在選択中の位置
		/// </summary>
		int currentIndex;

		/// <summary>
		/// 選択肢内容
		/// </summary>
		Share.RaidRankingFilter[] content;

		/// <summary>
		/// スクロール位置
		/// </summary>
		float selectionScrollPoint;

		/// <summary>
		/// セレクトイベント
		/// </summary>
		public event Action<int> selectedEvt
		{
			add { selectedEventReal += value; }
			remove { selectedEventReal -= value; }
		}

		/// <summary>
		/// Starts as an empty delegate, so invoking it needs no null check even when nothing is
		/// subscribed.
		/// </summary>
		Action<int> selectedEventReal = delegate (int i){};


		/// <summary>
		/// 一覧UI
		/// </summary>
		public kgRingScrollView dataList
		{
			get { return scrollRanking; }
		}

		/// <summary>
		/// 現在選択中のインデックス
		/// </summary>
		public int selectingIndex
		{
			get { return currentIndex; }
			set
			{
				currentIndex = value;
				// Needs set to have been called first, and the value must be a valid index into
				// content.
				label.text = content[currentIndex].Label;
			}
		}

		/// <summary>
		/// 現在の選択肢スクロール位置
		/// </summary>
		public float selectionPercent
		{
			get { return scrollRanking.ScrollValue; }
		}

		public void set(Share.RaidRankingFilter[] select, float scrollPer)
		{
			content = select;

			scrollRanking.ItemCount = select.Length;
			selectionScrollPoint = scrollPer;
		}

		void Awake()
		{
			observeEvt();
		}

		void observeEvt()
		{
			UIEventListener.Get(btn_selection.gameObject).onClick += delegate(GameObject go)
			{
				showSelection();
			};

			UIEventListener.Get(btn_hideRecipe.gameObject).onClick += delegate (GameObject go)
			{
				selection.hide();
			};

			scrollRanking.updateWidgetsEvt += delegate (int startIndex, UIWidget[] ui){

				for (int i = 0; i < ui.Length; ++i)
				{
					// startIndex + i indexes content directly.
					var info = content[startIndex + i];

					// 選択肢更新
					var win = ui[i].findComponentInChildren<UILabel>();
					win.text = info.Label;
				}
			};

			// 選肢肢を押したイベント
			scrollRanking.onClickEvt += delegate (int index, UIWidget widget) {
				
				selectedEventReal(index);
			};
		}

		/// <summary>
		/// 選択肢表示
		/// </summary>
		void showSelection()
		{
			selection.show(true);
			selection_bg.gameObject.SetActive(true);
			// Restores the position passed to set; a caller can read selectionPercent beforehand
			// to save it for the next set.
			scrollRanking.updatePosition(selectionScrollPoint);
		}
	}
}
