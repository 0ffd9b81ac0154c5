/*
 * A side panel that shows the castle rank, read again each time it is enabled. It is white below
 * the maximum rank and red once that maximum is reached.
 */
using UnityEngine;

[GUI_TownB_SideContensAttribute("GUI/SideContents/KingdomInfo", 0f, -72f)]
public class GUI_TownB_SideKingdomInfo : GUI_TownB_SideContents
{
	[SerializeField]
	private UILabel rankLabel;

	private void OnEnable()
	{
		Share.CastleData castleData = ShareFactoryDB.INSTANCE.GetCastleData();
		int rank = castleData.rank;
		this.rankLabel.text = rank.ToString();
		UILabel label = this.rankLabel;
		Color color;
		if (rank < ShareFactoryDB.INSTANCE.GetMaxCastleRank())
		{
			color = Color.white;
		}
		else
		{
			color = Color.red;
		}
		label.color = color;
	}

	/// <summary>
	/// Anchors all four sides of this panel's widget to the layout's main frame.
	/// </summary>
	public override void setupLayout(GUI_TownB_ContentsLayout layout)
	{
		UIWidget component = base.GetComponent<UIWidget>();
		component.leftAnchor.target = layout.MainFrame;
		component.rightAnchor.target = layout.MainFrame;
		component.bottomAnchor.target = layout.MainFrame;
		component.topAnchor.target = layout.MainFrame;
	}
}
