/*
 * Side panel that shows one party's number and two cost values as text, anchored horizontally to
 * the main frame.
 */
using UnityEngine;

/// <summary>
/// パーティ別のコスト情報.
/// </summary>
[GUI_TownB_SideContensAttribute("GUI/SideContents/PartyCostInfo", 75f, -145f)]
public class GUI_TownB_PartyCostInfo : GUI_TownB_SideContents
{
	[SerializeField]
	public UILabel comment;

	[SerializeField]
	UILabel cost;

    [SerializeField]
    UILabel battleCost;

    public void set(int _indexPt, int _cost, int playerBattleCost)
	{
		// The index is 0-based, so _indexPt 0 is shown as party 1.
		comment.display_text = "パーティー" + (_indexPt + 1);
		cost.display_text = _cost.ToString();
        battleCost.display_text = playerBattleCost.ToString(); 

	}

    //　レイアウト設定.
    public override void setupLayout( GUI_TownB_ContentsLayout _param )
    {
        UISprite ui_sprite = this.GetComponent<UISprite>();
        // Left and right anchors follow the main frame, so the sprite's width stretches with it.
        ui_sprite.leftAnchor.target = _param.MainFrame;
        ui_sprite.rightAnchor.target = _param.MainFrame;
    }


}
