/*
 * Runs the picker for the ranking within the current type. set supplies the list of ranking
 * filters and a saved scroll position. The button opens the overlay and restores that position in
 * a ring scroll list, and a click in the list raises selectedEvt with the clicked index.
 * rankingIndex shows the chosen entry on the button label, and the overlay reads
 * getRankingScrollValue so it can save the position per type.
 */
using System;
using Gui;
using evrovel.unity;
using UnityEngine;

public class GUI_TownB_PvpSelectionRanking : MonoBehaviour
{
	[SerializeField] UIButton _bt;
	[SerializeField] UILabel _rankingLabel;
	[SerializeField] GUI_TownB_PvpSelection selection;
	[SerializeField] UISprite _bg;
	[SerializeField] UIButton _btHideFilterView;

	[SerializeField] kgRingScrollView _scrollView;

	int m_RankingIndex;
	Share.PvpRankingFilter[] rankingFilters;

	float rankingScrollValue;

	//=====================================================================================
	//public
	//=====================================================================================
	public kgRingScrollView scrollView			{ get { return _scrollView; } }
	/// <summary>
	/// set must run first, and the index must lie within the filters passed to it, because the
	/// label text comes from that array.
	/// </summary>
	public int rankingIndex						{ get { return m_RankingIndex; } set { m_RankingIndex = value; _rankingLabel.text = rankingFilters[m_RankingIndex].text; } }
	public float getRankingScrollValue			{ get { return _scrollView.ScrollValue; } }

	//=====================================================================================
	//delegate
	//=====================================================================================
	System.Action<int> m_OnSelected = (i) => { };
	public event System.Action<int> selectedEvt { add { m_OnSelected += value; } remove { m_OnSelected -= value; } }

	//=====================================================================================
	//func
	//=====================================================================================
	public void set(Share.PvpRankingFilter[] filters, float scrollScrollValue)
	{
		rankingFilters					= filters;
		_scrollView.ItemCount			= filters.Length;

		// The scroll position is only stored here. It is applied when the list opens in
		// showSelection.
		rankingScrollValue				= scrollScrollValue;
	}

	void Awake()
	{
		observeEvt();
	}

	void observeEvt()
	{
		UIEventListener.Get(_bt.gameObject).onClick					+= (obj) => { showSelection(); };
		UIEventListener.Get(_btHideFilterView.gameObject).onClick	+= (obj) => { selection.hide(); };

		// Widget i shows rankingFilters[dataOffsetIndex + i], the entry at the ring view's offset
		// of its first visible item plus the widget's position.
		_scrollView.updateWidgetsEvt	+= (int dataOffsetIndex, UIWidget[] activeTriggers) =>
			{
				for (int i = 0; i < activeTriggers.Length; i++) {
					Share.PvpRankingFilter info	= rankingFilters[dataOffsetIndex + i];
					activeTriggers[i].findComponentInChildren<UILabel>(false).text	= info.text;
				}
			};

		// Only the index is raised, and applying it is left to the event's subscribers.
		_scrollView.onClickEvt		+= (int index, UIWidget w) => { m_OnSelected(index); };
	}

	void showSelection()
	{
		selection.show();
		_bg.gameObject.SetActive(true);

		_scrollView.updatePosition(rankingScrollValue);
	}
}
