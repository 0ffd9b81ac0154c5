/*
 * A side panel showing the count and gold cost of combining the assigned troops, as reported by
 * ShareCombine. It refreshes on every enable, so troops should be set before activation or refresh
 * called afterwards. The cost turns red when the player's gold is below it. The back button sends
 * a back action and asks the main content controller to go back.
 */
using System;
using UnityEngine;
using Gui;

[GUI_TownB_SideContensAttribute("GUI/SideContents/CombineInfo", 105f, -400f)]
public class GUI_TownB_SideCombineInfo : GUI_TownB_SideContents
{
	[SerializeField]
	private UISprite backgroundSprite;

	[SerializeField]
	private UIWidget contentWidget;

	[SerializeField]
	private UIButtonScale backButton;

	[SerializeField]
	private UILabel countLabel;

	[SerializeField]
	private UILabel costLabel;

	/// <summary>
	/// Captured in Awake so the original label color can be restored when the player can afford the
	/// cost again.
	/// </summary>
	private Color defaultCostColor;

	private Share.TroopsData troopsData;

	public UIButtonScale backButtonScale
	{
		get
		{
			return this.backButton;
		}
	}

	public Share.TroopsData troops
	{
		get
		{
			return this.troopsData;
		}
		set
		{
			this.troopsData = value;
		}
	}

	public void refresh()
	{
		int count;
		int cost;
		ShareCombine.Instance.GetCombineInfo(this.troops, out count, out cost);
		this.setParam(count, cost);
	}

	/// <summary>
	/// Stretches the background horizontally and the content on all four sides to the layout's main
	/// frame.
	/// </summary>
	public override void setupLayout(GUI_TownB_ContentsLayout layout)
	{
		this.backgroundSprite.leftAnchor.target = layout.MainFrame;
		this.backgroundSprite.rightAnchor.target = layout.MainFrame;
		this.contentWidget.leftAnchor.target = layout.MainFrame;
		this.contentWidget.rightAnchor.target = layout.MainFrame;
		this.contentWidget.bottomAnchor.target = layout.MainFrame;
		this.contentWidget.topAnchor.target = layout.MainFrame;
	}

	private void Awake()
	{
		this.defaultCostColor = this.costLabel.color;
		UIEventListener listener = UIEventListener.Get(this.backButton.gameObject);
		listener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
		{
			ShareAction.Instance.GameAction(Share.ACTION.BACK, null);
			SingletonBase<GUI_TownB_MainContentController>.Instance.Back(true);
		}));
	}

	private void OnEnable()
	{
		this.refresh();
	}

	private void setParam(int count, int cost)
	{
		// The format groups thousands, so 12345 shows as 12,345 under a culture that uses commas,
		// and 0 shows as 0.
		this.countLabel.text = count.ToString("#,###0");
		this.costLabel.text = cost.ToString("#,###0");
		Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
		Color color;
		// Gold exactly equal to the cost counts as affordable and keeps the default color.
		if (playerData.Gold < cost)
		{
			color = Color.red;
		}
		else
		{
			color = this.defaultCostColor;
		}
		Color labelColor = color;
		this.costLabel.color = labelColor;
	}
}
