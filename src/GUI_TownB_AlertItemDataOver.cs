/*
 * Warns that item storage is full and offers two routes: open the storage-expansion shop, or open
 * the item list in release-selection mode. showAlert stores a close callback, sets the title and
 * effect flags, and shows the alert. Each button defers its hide to the main content controller's
 * fade-out, and closing runs the callback.
 */
#pragma warning disable 1591
using UnityEngine;
using System;

using Share;

/// <summary>
/// アイテム所持枠超過アラート
/// </summary>
[GUI_TownB_Alert( "GUI/Alert/ItemDataOver" )]
public class GUI_TownB_AlertItemDataOver : GUI_TownB_AlertContentBase {

    [SerializeField]
    private GUI_BasicButtonAnimation shopButton;

    [SerializeField]
    private GUI_BasicButtonAnimation releaseButton;

    private System.Action m_onClosed;

    public GUI_TownB_AlertItemDataOver() {
    }

    public void showAlert( bool flashing = false, System.Action onClosed = null ) {
        m_onClosed = onClosed;

        Title = "アイテムの所持枠がいっぱいです";

        // The flashing flag sets both the sound and the flash effect.
        contentArg.soundEffect = flashing;
        contentArg.flashEffect = flashing;

        show();
    }

    void Awake() {
        this.observeEvt();
    }

    void OnEnable() {
        // Recomputed on each enable, so the shop button's state follows the current item capacity.
        this.shopButton.isEnabled = !this.isLimitTroopsFrame();
    }

    public override void closing() {
        base.closing();

        // Stays set after running, so each close calls it until the next showAlert.
        if( m_onClosed != null ) {
            m_onClosed();
        }
    }

	private void observeEvt() {
        UIEventListener.Get( this.shopButton.gameObject ).onClick += ( go ) => {
            ShareAction.Instance.GameAction( ACTION.TAP );

            GUI_TownB_MainContentController mainContentController 
                = GUI_TownB_MainContentController.Instance;
            // Requests the expansion shop before queuing the hide.
            mainContentController.OpenShop( Share.SHOP_TYPE.EXPANSION_STORE_FRAME );

            this.willHide();
        };
        UIEventListener.Get( this.releaseButton.gameObject ).onClick += ( go ) => {
			ShareAction.Instance.GameAction( ACTION.TAP );

            GUI_TownB_MainContentController mainContentController 
                = GUI_TownB_MainContentController.Instance;
            var itemList 
                = mainContentController.getContents<GUI_TownB_ItemList>();
            // Switches to the item list's release-selection mode.
            itemList.showSelectCashOut();

            this.willHide();
        };
    }

    private bool isLimitTroopsFrame() 
    {
        var playerData 
            = SharePlayerDB.Instance.GetPlayerData();
        // True once MaxItemStoreNum is at or above itemBoxFrameNum. For example, a frame count of
        // 500 and a capacity of 500 disable the shop button.
        return ShareItemDB.Instance.itemBoxFrameNum <= playerData.MaxItemStoreNum;
    }

    private void willHide()
    {
        var instance = GUI_TownB_MainContentController.Instance;
        // Hide runs only when the controller's fade raises fadeoutEvtAtOnce.
        instance.fade.fadeoutEvtAtOnce += () => {
            hide();
        };
    }
}

#pragma warning restore 1591
