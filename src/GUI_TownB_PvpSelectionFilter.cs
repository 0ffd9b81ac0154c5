/*
 * Runs the filter part of the ranking selection. Up to three filter groups each get a button
 * showing the name of the filter currently chosen in that group. A button opens a shared ring
 * scroll list that shows that group's filters with a check mark on the selected one. A click in
 * the list raises selectedEvt with the group number and the clicked index.
 * updateCheckMarkAndAfterHide then redraws the check mark and closes the overlay after a short
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_TownB_PvpSelectionFilter : MonoBehaviour
{
	[Serializable]
	class FilterUI
	{
		public UISprite			_root;
		public UIButton			_btShowFilterView;
		public UILabel			_filterName;

		public void show(bool flag = true) { _root.gameObject.SetActive(flag); }
		public void hide() { show(false); }
	}

	[SerializeField] FilterUI[] _filterUIs;
	[SerializeField] GUI_TownB_PvpSelection selection;
	[SerializeField] UISprite _bg;
	[SerializeField] kgRingScrollView _scrollView;

	Share.PvpRankingType selectionRankingType;

	int typeIndex;

	Share.PvpFilter[] filters;
	int selectedIndex;

	//=====================================================================================
	//delegate
	//=====================================================================================
	System.Action<int, int> m_OnSelected = (r, i) => { };
	public event System.Action<int, int> selectedEvt { add { m_OnSelected += value; } remove { m_OnSelected -= value; } }

	//=====================================================================================
	//public
	//=====================================================================================
	public float rankingScrollValue		{ get { return _scrollView.ScrollValue; } }

	//=====================================================================================
	//func
	//=====================================================================================
	public void set(Share.PvpRankingType info)
	{
		selectionRankingType = info;
		// The loop is fixed at three, so _filterUIs must hold at least three entries. A group with
		// no filters has its button hidden.
		for (int i = 0; i < 3; i++) {
			Share.PvpFilter[] f = selectionRankingType.GetFilters(i + 1);	//フィルターは1から。
			_filterUIs[i].show((f.Length == 0) ? false : true);
		}

	}

	public void updateFilterName()
	{
		for (int i = 0; i < 3; i++) {
			Share.PvpFilter f = selectionRankingType.GetFilter(i + 1, selectionRankingType.GetSelectedFilterIndex(i + 1));
			// A null filter, meaning nothing is selected in that group, leaves the label empty.
			_filterUIs[i]._filterName.text = ((f == null) ? (string.Empty) : (f.text));
		}
	}


	void Awake()
	{
		// The page threshold is raised by 3 over its configured value.
		_scrollView.centerOnChild.nextPageThreshold = _scrollView.centerOnChild.nextPageThreshold + 3;
		observeEvt();
	}

	void observeEvt()
	{
		for (int i = 0; i < _filterUIs.Length; i++) {
			int index = i;	//clouser
			UIEventListener.Get(_filterUIs[i]._btShowFilterView.gameObject).onClick	+= (obj) => { showFilterScrollView(index + 1); };
		}

		// The ring view passes the data index of its first visible item along with the visible
		// widgets. Widget i therefore shows filters[dataOffsetIndex + i], and it is checked when
		// that index equals selectedIndex.
		_scrollView.updateWidgetsEvt += (int dataOffsetIndex, UIWidget[] activeTriggers) =>
			{
				for (int i = 0; i < activeTriggers.Length; i++) {
					int index				= dataOffsetIndex + i;
					Share.PvpFilter info	= this.filters[index];
					GUI_TownB_PvpFilterItem item	= activeTriggers[i].GetComponent<GUI_TownB_PvpFilterItem>();
					item.set(this.selectedIndex == index, info.text);
				}
			};

		// typeIndex is the group number starting at 1, taken from the last showFilterScrollView
		// call, and index is the clicked position within that group.
		_scrollView.onClickEvt	+= (int index, UIWidget w) => {
			_scrollView.notifyUpdate();

			m_OnSelected(typeIndex, index);
		};
	}

	public void showFilterScrollView(int typeIndex)
	{
		this.typeIndex = typeIndex;
		// filters and selectedIndex are set before the item count changes, so the redraw that the
		// count change triggers reads the new group.
		filters							= selectionRankingType.GetFilters(typeIndex);	//typeの番号からフィルターのセットを取得
		float filterScrollValue			= selectionRankingType.GetFilterScrollValue(typeIndex);
		selectedIndex					= selectionRankingType.GetSelectedFilterIndex(typeIndex);

		selection.show();
		_bg.gameObject.SetActive(true);

		// The count is set before the saved scroll position is applied, so the position is placed
		// within the new list length.
		_scrollView.ItemCount	= filters.Length;
		_scrollView.updatePosition(filterScrollValue);
	}

	/// <summary>
	/// アイテムにチェックマークを付けて、フィルターを閉じる
	/// 一瞬変更後の状態を見せるため
	/// </summary>
	public void updateCheckMarkAndAfterHide()
	{
		GUI_UserActionEventSetting.SetUseAction(false, null);
		// The selected index is read back from the ranking type instead of being taken from the
		// click, so the check mark matches the stored choice.
		selectedIndex = selectionRankingType.GetSelectedFilterIndex(typeIndex);
		_scrollView.notifyUpdate();
		StartCoroutine(hide());
	}

	IEnumerator hide()
	{
		// Input stays disabled for this 0.1 second wait, which stops another tap from landing
		// while the updated check mark is on screen.
		yield return new WaitForSeconds(0.1f);
		selection.hide();
		GUI_UserActionEventSetting.SetUseAction(true, null);
	}
}
