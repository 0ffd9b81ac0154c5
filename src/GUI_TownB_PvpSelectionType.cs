/*
 * Runs the picker for the ranking type. set stores the available types, selects the first one and
 * builds one button per type under a grid from a template button. A click on a type raises
 * selectedEvt with its index, and selectionData gives the overlay the chosen type's data. Opening
 * the picker shows the overlay and its background and lays out the grid again.
 */
using System;
using System.Linq;
using evrovel.unity;
using UnityEngine;

public class GUI_TownB_PvpSelectionType : MonoBehaviour
{
	[SerializeField] UIButton _bt;
	[SerializeField] UILabel  _typeLabel;
	[SerializeField] GUI_TownB_PvpSelection selection;
	[SerializeField] UISprite _bg;
	[SerializeField] UIButton _btHideFilterView;

	[SerializeField] UIGrid _grid;
	[SerializeField] UIButton _btRankingSelect;

	int m_TypeIndex;
	Share.PvpRankingType[] selectionRankingTypeArray;

	//=====================================================================================
	//public
	//=====================================================================================
	public int selectionIndex					{ get { return m_TypeIndex; } set { m_TypeIndex = value; _typeLabel.text = selectionRankingTypeArray[m_TypeIndex].text; } }
	/// <summary>
	/// The type is read through selectionIndex each time, so it follows the latest index.
	/// </summary>
	public Share.PvpRankingType selectionData	{ get { return selectionRankingTypeArray[selectionIndex]; } }

	//=====================================================================================
	//delegate
	//=====================================================================================
	System.Action<int> m_OnSelected = (i) => { };
	public event System.Action<int> selectedEvt { add { m_OnSelected += value; } remove { m_OnSelected -= value; } }

	//=====================================================================================
	//func
	//=====================================================================================
	public void set(Share.PvpRankingType[] info)
	{
		selectionRankingTypeArray		= info;
		// Resetting the index to 0 also updates the label to the first type.
		this.selectionIndex				= 0;
		// The open button is enabled only with two or more types. With a single type there is
		// nothing to switch to.
		_bt.GetComponent<GUI_BasicButtonAnimation>().isEnabled = (1 < info.Length) ? true : false;
		setTextSet(selectionRankingTypeArray.Select(r=>r.text).ToArray());
	}

	void Awake()
	{
		observeEvt();
	}

	void Start()
	{
	}

	void Update()
	{
	}

	//=====================================================================================
	//observer
	//=====================================================================================
	void observeEvt()
	{
		UIEventListener.Get(_btHideFilterView.gameObject).onClick	+= (obj) => { selection.hide(); };
		UIEventListener.Get(_bt.gameObject).onClick					+= (obj) => { showSelection(); };
	}

	//=====================================================================================
	//void func
	//=====================================================================================
	void showSelection()
	{
		selection.show();
		_bg.gameObject.SetActive(true);
		_grid.Reposition();
	}

	void setTextSet(string[] info)
	{
		// Buttons from an earlier set are removed before new ones are built, so the list never
		// holds duplicates.
		Utils.DestroyAllChildren(_grid);

		for (int i = 0; i < info.Length; i++) {
			UIButton addObj			= NGUITools.AddChild(_grid.gameObject, _btRankingSelect.gameObject).GetComponent<UIButton>();
			// Each clone's name is its index followed by the template name, so the third clone
			// becomes "2" plus the template's name.
			addObj.name				= i.ToString() + _btRankingSelect.name;
			addObj.GetComponent<UISprite>().depth = 5;
			addObj.findComponentInChildren<UILabel>(false).text = info[i];

			// A per-iteration copy of i is needed, because a lambda capturing i itself would see
			// the value left when the loop ends.
			int index				= i;
			UIEventListener.Get(addObj.gameObject).onClick		+= (obj) => { m_OnSelected(index); };
		}
		_grid.Reposition();
		// The background's bottom edge is moved below the last row. Example: cellHeight 60, four
		// types and grid y -20 give -(240 + 20) = -260. The int cast truncates any fraction.
		_bg.bottomAnchor.absolute = -(int)(_grid.cellHeight * info.Length + Mathf.Abs(_grid.transform.localPosition.y));
	}
}
