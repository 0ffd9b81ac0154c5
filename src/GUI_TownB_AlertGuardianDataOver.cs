/*
 * Warns that guardian storage is full and offers two routes: open the storage-expansion shop, or
 * open the guardian list to release guardians. showAlert stores a close callback, sets the title,
 * toggles the sound and flash effects, and shows the alert. Each button opens its screen through
 * the main content controller and defers hiding to that controller's fade-out event. closing runs
 * the stored callback.
 */
#pragma warning disable 1591
using UnityEngine;
using System;

using Share;

/// <summary>
/// ガーディアン所持枠超過アラート
/// </summary>
[GUI_TownB_Alert( "GUI/Alert/GuardianDataOver" )]
public class GUI_TownB_AlertGuardianDataOver : GUI_TownB_AlertContentBase {

    [SerializeField]
    private GUI_BasicButtonAnimation shopButton;

    [SerializeField]
    private GUI_BasicButtonAnimation releaseButton;

    private System.Action m_onClosed;

    public GUI_TownB_AlertGuardianDataOver() {
    }

    public void showAlert( bool flashing = false, System.Action onClosed = null ) {
        m_onClosed = onClosed;

        Title = "ガーディアンの所持枠がいっぱいです";

        // One flag drives both the sound and the flash effect.
        contentArg.soundEffect = flashing;
        contentArg.flashEffect = flashing;

        show();
    }

    void Awake() {
        this.observeEvt();
    }

    void OnEnable() {
        // Checked on each enable, so the shop button reflects the current expansion limit whenever
        // the alert becomes active.
        this.shopButton.isEnabled = !this.isLimitTroopsFrame();
    }

    public override void closing() {
        base.closing();

        // The callback is not cleared, so it runs on every later close until showAlert replaces
        // it.
        if( m_onClosed != null ) {
            m_onClosed();
        }
    }

	private void observeEvt() {
        UIEventListener.Get( this.shopButton.gameObject ).onClick += ( go ) => {
            ShareAction.Instance.GameAction( ACTION.TAP );

            GUI_TownB_MainContentController mainContentController 
                = GUI_TownB_MainContentController.Instance;
            // Opens the storage-expansion shop, then schedules this alert to hide.
            mainContentController.OpenShop( Share.SHOP_TYPE.EXPANSION_STORE_FRAME );

            this.willHide();
        };
        UIEventListener.Get( this.releaseButton.gameObject ).onClick += ( go ) => {
			ShareAction.Instance.GameAction( ACTION.TAP );

            GUI_TownB_MainContentController mainContentController 
                = GUI_TownB_MainContentController.Instance;
            var itemList 
                = mainContentController.getContents<GUI_TownB_GuardianList>();
            // Opens the guardian list in its release-selection mode.
            itemList.showSelectCashOut();

            this.willHide();
        };
    }

    private bool isLimitTroopsFrame() 
    {
        var playerData 
            = SharePlayerDB.Instance.GetPlayerData();
        // True when the player's guardian capacity has reached StoreNumMax. For example, a max of
        // 300 and a capacity of 300 give true, which disables the shop button.
        return ShareDefenseDB.Instance.StoreNumMax <= playerData.MaxGuardianStoreNum;
    }

    private void willHide()
    {
        var instance = GUI_TownB_MainContentController.Instance;
        // Hide is registered on the fade's fadeoutEvtAtOnce instead of being called directly, so
        // the alert stays visible until that event fires.
        instance.fade.fadeoutEvtAtOnce += () => {
            hide();
        };
    }
}

#pragma warning restore 1591
