/*
 * A shared base for plant production screens that show a chosen crystal, its estimated production
 * time and a button that starts production. Awake builds the small crystal view from its template
 * and wires the back and product buttons. A subclass's show sets targetCrystal before opening the
 * screen, and showing then fills the view and the time label from the subclass's productTime.
 * OnEnable puts the crystal count in the side tab, and OnDisable hides the side panel.
 */
using Share;
using UnityEngine;

public abstract class GUI_TownB_PlantProductBase : GUI_TownB_Contents
{
	[SerializeField]
	private UILabel m_estimatedCompletionDateLabel;

	[SerializeField]
	private UIButton m_backButton;

	[SerializeField]
	private UIButton m_productButton;

	[SerializeField]
	private UISprite m_simpleCrystalViewParent;

	[SerializeField]
	private UISprite m_simpleInfoViewParent;

	[SerializeField]
	private UISprite m_simpleCrystalView;

	private GUI_TownB_ItemInfoViewS m_simpleCrystal;

	private CrystalParameterInformation m_targetCrystal;

	/// <summary>The completion time label (the tutorial points at it).</summary>
	public UILabel mTimer { get { return m_estimatedCompletionDateLabel; } }

	public CrystalParameterInformation targetCrystal
	{
		get
		{
			return m_targetCrystal;
		}
		protected set
		{
			m_targetCrystal = value;
		}
	}

	/// <summary>
	/// Each subclass picks which of the crystal's time pairs is shown.
	/// </summary>
	protected abstract Share.CrystalParameterInformation.ProductTime productTime { get; }

	public UIButton productButton
	{
		get
		{
			return m_productButton;
		}
	}

	public UISprite simpleInfoViewParent
	{
		get
		{
			return m_simpleInfoViewParent;
		}
	}

	public abstract void show(CrystalParameterInformation crystal);

	protected abstract void onProduct();

	protected virtual void Awake()
	{
		setupSimpleView();
		observeEvt();
	}

	protected virtual void OnEnable()
	{
		_side.tabInfo.show();
		// The side tab gets a single entry labeled 結晶 with the number of crystals in the list as
		// its count.
		System.Collections.Generic.List<CrystalParameterInformation> crystalList = ShareItemDB.instance.GetCrystalList();
		_side.tabInfo.setTabText(new string[1] { "結晶" }, new string[1] { crystalList.Count.ToString() });
		_side.tabInfo.show();
	}

	protected virtual void OnDisable()
	{
		_side.hide();
	}

	protected virtual void observeEvt()
	{
		UIEventListener.Get(m_backButton.gameObject).onClick += delegate
		{
			controller.Back();
		};
		UIEventListener.Get(m_productButton.gameObject).onClick += delegate(GameObject _)
		{
			onProduct();
		};
	}

	protected override void showing()
	{
		m_simpleCrystal.setCrystal(targetCrystal);
		// The label reads as a range from Time to HelpTime, with both formatted by the crystal
		// time formats and joined by " ~ ".
		string arg = ShareUtils.ToTimeString(productTime.Time, Share.CrystalParameterInformation.TIME_SPAN_FORMATS);
		string arg2 = ShareUtils.ToTimeString(productTime.HelpTime, Share.CrystalParameterInformation.TIME_SPAN_FORMATS);
		m_estimatedCompletionDateLabel.text = string.Format("{0} ~ {1}", arg, arg2);
	}

	protected virtual void setupSimpleView()
	{
		// The template is copied under its parent, and the item view is looked up in the copy's
		// children.
		GameObject gameObject = NGUITools.AddChild(m_simpleCrystalViewParent.gameObject, m_simpleCrystalView.gameObject);
		m_simpleCrystal = gameObject.GetComponentInChildren<GUI_TownB_ItemInfoViewS>();
	}

	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel parentPanel)
	{
		UIWidget component = GetComponent<UIWidget>();
		// Only the top, left and right anchors follow the main frame; the bottom anchor stays as
		// set.
		component.topAnchor.target = layout.MainFrame;
		component.leftAnchor.target = layout.MainFrame;
		component.rightAnchor.target = layout.MainFrame;
	}
}
