/*
 * Combine menu whose two buttons open the troops list in power-up or evolution source-select mode.
 * The mode is set on the list before it opens.
 */
using UnityEngine;

[GUI_TownB_Contents("GUI/Contents/TroopsCombine")]
public class GUI_TownB_TroopsCombine : GUI_TownB_Contents
{
	[SerializeField]
	UIButton	powerUpButton;

	[SerializeField]
	UIButton	evolutionButton;

	public UIButton PowerUpButton{ get{ return this.powerUpButton; } }

	private void Awake()
	{
		// The list is fetched once here and shared by both click handlers.
		var troopsList = controller.getContents<GUI_TownB_TroopsList>();

		UIEventListener.Get(this.powerUpButton.gameObject).onClick += delegate {
			troopsList._mType2 = GUI_TownB_TroopsList.ListType.powerUpSrcSelect;
			controller.Open<GUI_TownB_TroopsList>();
		};

		UIEventListener.Get(this.evolutionButton.gameObject).onClick += delegate {
			troopsList._mType2 = GUI_TownB_TroopsList.ListType.evolutionSrcSelect;
			controller.Open<GUI_TownB_TroopsList>();
		};
	}

	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
	{
		// The top edge is anchored to the main frame, and the sides are anchored to the given
		// panel.
		var widget = GetComponent<UIWidget>();
		widget.topAnchor.target = layout.MainFrame;
		widget.leftAnchor.target = panel.transform;
		widget.rightAnchor.target = panel.transform;
	}
}
