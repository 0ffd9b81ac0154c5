/*
 * Shop menu screen that stretches over the main frame and turns four category buttons into shop
 * openings. Awake wires each category's click to the controller with its matching shop type.
 * Enabling the screen moves the side player-data panel into its shop layout, and disabling it
 * restores that panel's position and hides it.
 */
using Gui;
using Share;
using UnityEngine;

[GUI_TownB_Contents("GUI/Contents/Shop")]
public class GUI_TownB_Shop : GUI_TownB_Contents {
    [SerializeField] ShopCategory _jewel;
    [SerializeField] ShopCategory _stamina;
    [SerializeField] ShopCategory _vs;
    [SerializeField] ShopCategory _frame;

    [SerializeField] UILabel _timeLabel;

    /// <summary>
    /// Anchoring all four edges to the same target makes this widget stretch to cover MainFrame.
    /// </summary>
    public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel) {
        var widget = GetComponent<UIWidget>();
        widget.leftAnchor.target = layout.MainFrame;
        widget.rightAnchor.target = layout.MainFrame;
        widget.bottomAnchor.target = layout.MainFrame;
        widget.topAnchor.target = layout.MainFrame;
    }

    private void Awake() {
        btClickListener(_jewel, Share.SHOP_TYPE.JEWEL);
        btClickListener(_stamina, Share.SHOP_TYPE.STAMINA);
        btClickListener(_vs, Share.SHOP_TYPE.VS_MEDAL);
        btClickListener(_frame, Share.SHOP_TYPE.EXPANSION_STORE_FRAME);
    }

    private void btClickListener(ShopCategory obj, SHOP_TYPE shopType) {
        UIEventListener.Get(obj.gameObject).onClick += (go) => {
            controller.OpenShop(shopType);
        };
    }

    private void OnEnable() {
        _side.setY(_side.playerDataInfo, 0f);
        _side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.shop);
    }

    private void OnDisable() {
        _side.restoreY(_side.playerDataInfo);
        _side.hide();
    }
}
