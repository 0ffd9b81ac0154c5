/*
 * Shows a shop icon and its Japanese caption for a SHOP_TYPE. showIcon makes the panel visible and
 * then picks the caption and sprite name in a switch. setupLayout anchors the icon's horizontal
 * edges to the side frame.
 */
using evrovel.unity;
using Share;
using UnityEngine;

/// <summary>
/// ショップのアイコン
/// </summary>
[GUI_TownB_SideContensAttribute("GUI/SideContents/ShopIcon", 74f, -70f)]
public class GUI_TownB_SideShopIcon : GUI_TownB_SideContents
{
	//--------------------------------------
	//! @brief Inspectorでアタッチするもの
	//--------------------------------------

	[SerializeField] UISprite m_icon;
	[SerializeField] UILabel m_label;

	public void showIcon ( SHOP_TYPE type )
	{
		show (true);

		string name = string.Empty;
		string spriteName = string.Empty;
		// A type with no case leaves both strings empty, which clears the label and the sprite.
		switch (type) {

		case SHOP_TYPE.JEWEL:
			name = "聖霊石";
			spriteName = "Shop_Jewel_01";
			break;

		case SHOP_TYPE.VS_MEDAL:
			name = "VSメダル";
			spriteName = "Shop_VSMedal_01";
			break;

		case SHOP_TYPE.EXPANSION_STORE_FRAME:
			name = "所持枠拡張";
			spriteName = "Shop_TroopsSlot_01";
			break;

		case SHOP_TYPE.STAMINA:
			name = "スタミナ";
			spriteName = "Shop_Population_01";
			break;
		}

		m_label.text = name;
		m_icon.spriteName = spriteName;
	}

	public override void setupLayout(GUI_TownB_ContentsLayout contents)
	{
		// Only the left and right anchors are set, so the width follows the frame and the vertical
		// placement is left as it was.
		m_icon.leftAnchor.target = contents.SideFrame;
		m_icon.rightAnchor.target = contents.SideFrame;
	}
}
