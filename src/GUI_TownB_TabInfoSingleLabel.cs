/*
 * Side panel of tabs that each carry a single label. setTabText clears the grid, clones one
 * template per name, sizes the panel sprite to the tab count and selects the starting tab. A tap
 * reports a select action, marks the tab active and raises onSelected with its index. The active
 * tab shows its background and label in white, and the other tabs show them in gray.
 */
using UnityEngine;
using System.Linq;
using evrovel.unity;

[GUI_TownB_SideContensAttribute("GUI/SideContents/TabInfoSingleLabel", 80, 0)]
public class GUI_TownB_TabInfoSingleLabel : GUI_TownB_SideContents
{
	[SerializeField]
	UIButtonScale	tabButtonSource;
	[SerializeField]
	UIGrid			tabLayoutGrid;
	
	BtTab[]			tabs;
	string[]		tabTexts;
	int				selectedIndex;
	public event System.Action<int> onSelected = (i) => {};

	public void setTabText(string[] tabNameArray, int selecetdIndex = 0)
	{
		tabTexts = tabNameArray.Select(s => s).ToArray();
		
		evrovel.unity.Utils.DestroyAllChildren(tabLayoutGrid, true);
		
		tabs = new BtTab[tabTexts.Length];
		
		for(int i = 0; i < tabTexts.Length; ++i)
		{
			var text = tabTexts[i];
			var tabObject = NGUITools.AddChild(tabLayoutGrid.gameObject, tabButtonSource.gameObject);
			tabObject.name = "TabButton" + i;
			tabObject.transform.findComponentInChildren<UILabel>(false).text = text;
			tabs[i] = new BtTab(tabObject.GetComponent<UIButtonScale>());
			tabs[i].label.text = tabTexts[i];
			
			if(Application.isPlaying)
			{
				// The loop index is copied so each click handler keeps its own tab number.
				// Handlers are attached only in play mode.
				int switchTo = i;
				UIEventListener.Get(tabObject).onClick += delegate(GameObject obj)
				{
					ShareAction.Instance.GameAction(Share.ACTION.SELECT);
					this.setActive(switchTo);
					this.onSelected(switchTo); 
				};
			}
		}

		// This uses the same sizing as the other tab panel: cellHeight times the tab count, minus
		// the grid's y offset plus a quarter cell.
		float space = this.tabLayoutGrid.transform.localPosition.y + tabLayoutGrid.cellHeight/4;
		float size = tabLayoutGrid.cellHeight * tabTexts.Length - space;
		GetComponent<UISprite>().height = (int)size;

		this.setActive(selecetdIndex);
		this.tabLayoutGrid.Reposition();
	}
	
	public override void setupLayout(GUI_TownB_ContentsLayout layout)
	{
		var sprite = GetComponent<UISprite>();
		sprite.leftAnchor.target = layout.MainFrame;
		sprite.rightAnchor.target = layout.MainFrame;
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	void OnEnable()
	{
		tabLayoutGrid.Reposition();
	}
	
	public void setActive(int index)
	{
		// Only an in-range previous tab is cleared, because a rebuild can leave the stored index
		// past the new array's end.
		if(selectedIndex < tabs.Length){
			tabs[selectedIndex].isActive = false;
		}
		selectedIndex = index;
		tabs[selectedIndex].isActive = true;
	}
	
	private class BtTab
	{
		public UIButtonScale button;
		public UISprite	backGraound;
		public UILabel label;
		private bool _isActive;
		public BtTab(UIButtonScale button)
		{
			this.button = button;
			this.backGraound = button.GetComponent<UISprite>();
			// The text label is the child named Label.
			this.label = button.findComponentInChildren<UILabel>("Label", false);
		}
		
		public bool isActive{
			get{ return _isActive; }
			set{
				_isActive = value;
				var color = _isActive ? Color.white : Color.gray;
				this.backGraound.color = color;
				this.label.color = color;
			}
		}
	}
}
