/*
 * Side panel of vertical tabs built at run time. setTabText clones a button template once per name
 * under a grid, after clearing any earlier tabs, and sets an optional right-hand note on each. It
 * sizes the panel sprite to the tab count and selects the starting tab. A tap marks that tab
 * active and raises onSelected with its index.
 */
using UnityEngine;
using System.Linq;
using evrovel.unity;

[GUI_TownB_SideContensAttribute("GUI/SideContents/TabInfo", 77, -30)]
public class GUI_TownB_TabInfo : GUI_TownB_SideContents
{
	[SerializeField]
	UIButton		tabButtonSource;
	[SerializeField]
	UIGrid			tabLayoutGrid;
	
	BtTab[]			tabButtons;
	string[]		tabTexts;
	string[]		tabTexts2;
	int				selectedIndex;
	/// <summary>
	/// The empty default handler lets onSelected be raised without a null check.
	/// </summary>
	public event System.Action<int> onSelected = (int i) => {};

	/// <summary>
	/// タブ名の文字列から自動でタブボタンを生成する
	/// </summary>
	public void setTabText(string[] tabNameArray, int selecetdIndex = 0)
	{
		setTabText(tabNameArray, null, selecetdIndex);
	}

	public void setTabText(string[] tabNameArray, string[] tabNoteArray, int selecetdIndex = 0)
	{
		// The names are copied, so later changes to the caller's array do not affect the tabs.
		tabTexts = tabNameArray.Select(s => s).ToArray();
		this.tabTexts2 = new string[tabTexts.Length];
		for(int i = 0; i < tabTexts.Length; i++)
		{
			// Missing notes become empty strings. For example, 3 names with 1 note give notes
			// ["n0", "", ""], and a null note array gives all empty.
			int tabNoteLength = tabNoteArray == null ? 0 : tabNoteArray.Length;
			this.tabTexts2[i] = (i < tabNoteLength) ? tabNoteArray[i] : string.Empty;
		}

		evrovel.unity.Utils.DestroyAllChildren(tabLayoutGrid, true);

		tabButtons = new BtTab[tabTexts.Length];

		for(int i = 0; i < tabTexts.Length; ++i)
		{
			var text = tabTexts[i];
			var button = NGUITools.AddChild(tabLayoutGrid.gameObject, tabButtonSource.gameObject);
			button.name = "TabButton" + i;
			button.transform.findComponentInChildren<UILabel>(false).text = text;
			tabButtons[i] = new BtTab(button.GetComponent<UIButton>());
			tabButtons[i].setText(tabTexts[i], this.tabTexts2[i]);

			// Click handlers are attached only in play mode. Each closure copies the loop index so
			// it keeps its own tab number.
			if(Application.isPlaying)
			{
				int switchTo = i;
				UIEventListener.Get(button).onClick += delegate(GameObject obj)
				{
					this.setActive(switchTo);
					this.onSelected(switchTo);
				};
			}
		}

		// A single tab has its collider turned off, so it cannot be tapped.
		if(tabTexts.Length == 1){
			tabButtons[0].button.collider.enabled = false;
		}

		// For example, with cellHeight 80, a grid y of 10 and 3 tabs, space = 10 + 20 = 30 and
		// height = 240 − 30 = 210.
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
		// After a rebuild with fewer tabs, the old index can be out of range, so only an in-range
		// previous tab is cleared. The new index must lie within the current tabs.
		if(selectedIndex < tabButtons.Length){
			tabButtons[selectedIndex].isActive = false;
		}

		selectedIndex = index;
		tabButtons[selectedIndex].isActive = true;
	}

	private class BtTab
	{
		public UIButton button;
		public UISprite	backGraound;
		public UILabel nameLabel;
		public UILabel contentsLabel;
		private bool _isActive;
		public BtTab(UIButton button)
		{
			this.button = button;
			this.backGraound = button.GetComponent<UISprite>();
			// The two labels are found by the child names LeftAlignLabel and RightAlignLabel.
			this.nameLabel = button.findComponentInChildren<UILabel>("LeftAlignLabel", false);
			this.contentsLabel = button.findComponentInChildren<UILabel>("RightAlignLabel", false);
		}

		public bool isActive{
			get{ return _isActive; }
			set{
				_isActive = value;
				// The active marker is the UISprite of the button's first direct child that has one;
				// hidden children count too, and deeper children are not searched.
				button.findComponentInChildren<UISprite>(false).gameObject.SetActive(_isActive);
			}
		}

		public void setText(string name, string contents="")
		{
			this.nameLabel.text = name;
			this.contentsLabel.text = contents;
		}
	}
}
