/*
 * Factory level-up window: Show sets the inherited title label to a level-up title chosen by
 * factory type, then activates the window.
 */
using UnityEngine;
using Share;

public class GUI_TownB_FactoryLevelUpWindow : GUI_TownB_BaseWindow {

    /// <summary>規画像</summary>
    public UISprite SheetImage;
    /// <summary>画線</summary>
    public UILabel SheetPlan;
    /// <summary>面積</summary>
    public UILabel GroundArea;
    /// <summary>構造</summary>
    public UILabel Structure;
    public UILabel Detail;

    public void Show(FACTORY_TYPE type)
    {
        string txt = string.Empty;
        // Types other than these three leave the title as an empty string.
        switch (type)
        {
            case FACTORY_TYPE.BARRACKS:
                txt = "兵舎レベルアップ";
                break;
            case FACTORY_TYPE.PLANT:
                txt = "解体場レベルアップ";
                break;
            case FACTORY_TYPE.DEFENSE:
                txt = "防衛施設レベルアップ";
                break;
        }

        m_TitleLabel.text = txt;

        this.gameObject.SetActive(true);
    }

    public void OnClickLevelUpButton()
    {

    }
}
