/*
 * Hosts the ranking selection overlay and coordinates its three pickers: ranking type, ranking
 * within the type, and filters. set loads the ranking information and switches to its default
 * type. changeType then passes the chosen type's data down to the ranking and filter pickers.
 * While the overlay is enabled, a back notifier sits on BackObserver's stack, and it closes the
 * overlay the same way a click on the backdrop collider does.
 */
using evrovel.unity;
using UnityEngine;

public class GUI_TownB_PvpSelection : MonoBehaviour
{
	[SerializeField] BoxCollider _back;
	[SerializeField] GUI_TownB_PvpSelectionType _typeSelect;
	[SerializeField] GUI_TownB_PvpSelectionRanking _rankingSelect;
	[SerializeField] GUI_TownB_PvpSelectionFilter _filterSelect;
	UIPanel m_UIPanel;
	public UIPanel mainPanel { get { if (m_UIPanel == null) { m_UIPanel = GetComponent<UIPanel>(); } return m_UIPanel; } }

	public GUI_TownB_PvpSelectionType selectionType { get { return _typeSelect; } }
	public GUI_TownB_PvpSelectionRanking selectionRank { get { return _rankingSelect; } }
	public GUI_TownB_PvpSelectionFilter selectionFilter { get { return _filterSelect; } }

	Share.PvpRankingInformation m_Info;
	BackNotifier hideNotifier;

	public void show(bool show = true)
	{
		if (show == true) {
			gameObject.SetActive(true);
		} else {
			hide();
		}
	}

	public void hide()
	{
		// Every direct child except the backdrop is deactivated. show only re-activates this
		// object, so the children stay hidden until a picker turns its own background back on.
		for (int i = 0, max = transform.childCount; i < max; i++) {
			Transform target = transform.GetChild(i);
			GameObject go = target.gameObject;
			if (go == _back.gameObject)	{ continue; }
			go.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	public void set(Share.PvpRankingInformation info)
	{
		m_Info = info;

		_typeSelect.set(m_Info.RankingTypes);

		int index = m_Info.GetDefaultRankingTypeIndex();
		changeType(index);
	}

	public void changeType(int index)
	{
		// The current scroll position is stored in the still-selected type before the index
		// changes. Reversing these steps would save it under the new type instead.
		_typeSelect.selectionData.pvpRankingScrollValue	= _rankingSelect.getRankingScrollValue;
		
		this.selectionType.selectionIndex						= index;
		// The ranking list is rebuilt from the new type's filters and gets that type's saved
		// scroll position.
		_rankingSelect.set(_typeSelect.selectionData.rankingFilters, _typeSelect.selectionData.pvpRankingScrollValue);
		_filterSelect.set(_typeSelect.selectionData);

		changeRanking();
		changeFilter();
	}
	
	public void changeRanking()
	{
		_rankingSelect.rankingIndex = selectionType.selectionData.selectionRankingIndex;
	}

	public void changeFilter()
	{
		_filterSelect.updateFilterName();
	}

	void Awake()
	{
		observeEvt();
	}

	void OnEnable()
	{
		// The back action fakes an OnClick on the backdrop, so it runs the same close path as the
		// click handler below.
		hideNotifier = new BackNotifier(() => { _back.gameObject.SendMessage("OnClick"); }, false, 0.5f);
		BackObserver.config.Push(hideNotifier);
	}

	void OnDisable()
	{
		// Each enable pushes a notifier and each disable pops one, which keeps BackObserver's
		// stack balanced.
		BackObserver.config.Pop();
	}

	void observeEvt()
	{
		UIEventListener.Get(_back.gameObject).onClick			+= (obj) => { ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null); hide(); };
	}
}
