/*
 * Side panel that shows one resource line as "name： value / total". The value turns powerLessColor
 * when it exceeds the total, and the panel stretches horizontally to the main frame.
 */
using UnityEngine;
using evrovel.unity;

/**
 * テストネタ
 **/
[GUI_TownB_SideContensAttribute("GUI/SideContents/StoreInfo", 0, 0)]
public class GUI_TownB_StoreInfo : GUI_TownB_SideContents
{
	[SerializeField]UILabel nameLabel;
	[SerializeField]UILabel symbolLabel;
	[SerializeField]UILabel stoneLabel;
	[SerializeField]UILabel populationLabel;
	[SerializeField]Color	powerLessColor = Color.red;
	
	public void set(string name, int val, int total)
	{
		// The value is coloured only when it is strictly above the total. For example, val 12 with
		// total 10 is coloured, while 10 / 10 stays white.
		var color = (total < val) ? powerLessColor : Color.white;
		populationLabel.text =
		    string.Format("{0}： {1}{2}[-] / {3}", name, evrovel.unity.Utils.UILabelColorText(color), val, total);
	}
	
	public override void setupLayout(GUI_TownB_ContentsLayout layout)
	{
		var widget = GetComponent<UIWidget>();
		widget.leftAnchor.target = layout.MainFrame;
		widget.rightAnchor.target = layout.MainFrame;
	}
}
