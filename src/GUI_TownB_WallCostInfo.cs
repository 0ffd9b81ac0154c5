/*
 * Shows each castle wall's level cost, or a guardian label, and the total defense cost against the
 * castle's DefenseMaxSpace. The total turns red when it exceeds that space, and the slot being
 * edited is underlined.
 */
using UnityEngine;

using evrovel.unity;
using Share;

[GUI_TownB_SideContensAttribute("GUI/SideContents/WallCostInfo", 75.0F, -145.0F)]
public class GUI_TownB_WallCostInfo : GUI_TownB_SideContents
{
	[SerializeField]
	private UILabel[] costLabel;
	[SerializeField]
	private UILabel[] lvLabel;
	[SerializeField]
	private UISprite[] underLine;
	[SerializeField]
	private UILabel totalLabel;


	private Color totalColor;
	private bool over;

	public bool isOver
	{
		private set
		{
			over = value;
		}

		get
		{
			return over;
		}
	}

	public override void setupLayout(GUI_TownB_ContentsLayout layout)
	{
		var thisWidget = GetComponent<UIWidget>();
		thisWidget.leftAnchor.target = layout.SideFrame;
		thisWidget.rightAnchor.target = layout.SideFrame;
	}

	public void Awake()
	{
		// Keeps the Inspector colour for the colour prefix and makes the label white, so that
		// prefix decides the colour shown.
		totalColor = totalLabel.color;
		totalLabel.color = Color.white;
	}

	/// <summary>
	/// -1 means no slot is being edited: every wall shows GetCost(-1), and no underline is shown.
	/// </summary>
	public void updateUi(int currentLvSlot = -1, int modifyingLv = -1)
	{
		var def = ShareDefenseDB.Instance.GetDefenseInfo();

		foreach (CastleWallInformation wall in def)
		{
			// The wall's index indexes lvLabel directly, so every wall needs a matching label.
			UILabel label = lvLabel[wall.WallIndex];
			if (wall.IsGuardian)
			{
				label.text = "ガーディアン";
			}
			else
			{
				if (wall.WallIndex == currentLvSlot)
				{
					label.text = wall.GetCost(modifyingLv).ToString();
				}
				else
				{
					label.text = wall.GetCost(-1).ToString();
				}
			}
		}


		var cost = def.GetCost(currentLvSlot, modifyingLv);


		var playerCastle = ShareFactoryDB.INSTANCE.GetCastleData();
		var hold = playerCastle.DefenseMaxSpace;

		// Over when the cost exceeds the space; for example, cost 120 against 100 shows a red 120
		// / 100.
		isOver = hold < cost;

		string text = cost.ToString();

		if (isOver)
		{
			text = string.Format("{0}{1}[-]", Utils.UILabelColorText(Color.red), cost);
		}

		totalLabel.text = string.Format("{0}{1} / {2}[-]", Utils.UILabelColorText(totalColor), text, hold);

		showUnderLine(currentLvSlot);
	}

	public void showUnderLine(int num)
	{
		// Expects at least three underline sprites; only the one at num is made active.
		for (int i = 0; i < 3; i++)
		{
			underLine[i].gameObject.SetActive(i == num);
		}
	}
}
