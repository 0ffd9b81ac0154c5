/*
 * Tells the player they lack jewels and offers to open the jewel shop. show stores the accept and
 * cancel callbacks and opens a fixed 720×450 window. Cancel plays the cancel sound, hides, then
 * calls its callback. Accept plays the OK sound, queues the hide on the controller's fade-out,
 * opens the jewel shop, and calls its callback immediately.
 */
using UnityEngine;
using Share;

/// <summary>
/// 概要：聖霊石が足りない時に発動するアラート
/// </summary>
[GUI_TownB_AlertAttribute("GUI/Alert/LackJewel")]
public class GUI_TownB_AlertLackJewel : GUI_TownB_AlertContentBase
{
    /// <summary>ウィンドウサイズ</summary>
    public const int windowSizeW = 720;
    /// <summary>ウィンドウサイズ</summary>
    public const int windowSizeH = 450;

    #region SerializeField
    /// <summary>肯定ボタン</summary>
    [SerializeField]
    UIButton btnAccept = null;
    /// <summary>否定ボタン</summary>
    [SerializeField]
    UIButton btnCancel = null;
    #endregion

    #region メンバ

    /// <summary>
    /// Both callbacks are optional, and each handler checks for null before calling.
    /// </summary>
    System.Action evtOnCancelCallback = null;
    System.Action evtOnResponseCallback = null;

    #endregion

    public void show(System.Action evtOnResponse = null, System.Action evtOnCancel = null)
    {
        this.Title = "聖霊石が足りません";

        this.evtOnCancelCallback = evtOnCancel;
        this.evtOnResponseCallback = evtOnResponse;

        // base is required because this class's own show takes two Actions, not the two
        // window-size ints.
        base.show(windowSizeW, windowSizeH);
    }

    void Start()
    {
        var as_ = ShareAction.Instance;
        // Handlers are attached in Start, once per instance.
        UIEventListener.Get(this.btnCancel.gameObject).onClick += delegate(GameObject go)
        {
            as_.GameAction(ACTION.CANCEL);

            this.hide();

            if (this.evtOnCancelCallback != null) this.evtOnCancelCallback();
        };
        UIEventListener.Get(this.btnAccept.gameObject).onClick += delegate(GameObject go)
        {
            as_.GameAction(ACTION.OK);
            var mainContentController = GUI_TownB_MainContentController.Instance;
            // The hide is registered before OpenShop is called, then runs when the fade-out fires.
            mainContentController.fade.fadeoutEvtAtOnce += () =>
            {
                this.hide();
            };
            mainContentController.OpenShop(SHOP_TYPE.JEWEL);

            if (this.evtOnResponseCallback != null)
            {
                // Runs right after OpenShop, before the deferred hide has happened.
                this.evtOnResponseCallback();
            }
        };
    }
}
