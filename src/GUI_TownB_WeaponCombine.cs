/*
 * Two buttons: development opens equipment selection on the troops list content, and the list
 * button opens recipe selection on the item list content.
 */
using UnityEngine;

[GUI_TownB_ContentsAttribute("GUI/Contents/WeaponCombine")]
public class GUI_TownB_WeaponCombine : GUI_TownB_Contents
{
	[SerializeField]
	private UIButton development;
	[SerializeField]
	private UIButton listBtn;


	//==================================================
	// property
	// ==================================================

	/// <summary>
	/// 開発ボタン
	/// </summary>
	public UIButton DevelopmentButton
	{
		get { return development; }
	}

	/// <summary>
	/// レシピボタン
	/// </summary>
	public UIButton ListButton
	{
		get { return listBtn; }
	}

	//==================================================
	// unity event
	// ==================================================

	private void Awake()
	{
		// Each handler fetches its target content from controller at click time, not during Awake.
		UIEventListener.Get(development.gameObject).onClick +=
			delegate(GameObject obj)
			{
				var manager = controller.getContents<GUI_TownB_TroopsList>();
				manager.showEquipmentSelect();
			};

		UIEventListener.Get(listBtn.gameObject).onClick +=
			delegate(GameObject obj)
			{
				var manager = controller.getContents<GUI_TownB_ItemList>();
				manager.showSelectRecipe();
			};
	}

	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel controlPanel)
	{
		var thisWidget = GetComponent<UIWidget>();
		// The top edge follows the main frame, and both sides follow the control panel.
		thisWidget.topAnchor.target = layout.MainFrame;
		thisWidget.leftAnchor.target = controlPanel.transform;
		thisWidget.rightAnchor.target = controlPanel.transform;
	}
}
