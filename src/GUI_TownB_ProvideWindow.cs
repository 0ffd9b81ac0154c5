/*
 * A gacha detail window: show sets a header text for the gacha type, opens the side panel and dark
 * mask, and pushes a back-key handler. When the panel's GUI_TownB_ShowBounding completes, the HTML
 * view is shown with the gacha's atSceneName. The close button, a tap on the mask and the back key
 * all send the CLOSE action and call hide, which pops the handler and hides everything.
 */
using UnityEngine;

/// <summary>
/// GUI_TownB_ProvideWindow.
/// </summary>
public class GUI_TownB_ProvideWindow : MonoBehaviour {
    
    //==============================================.
    #region private member

    //----------------------------------------------.
    /// <summary>
    /// Close ボタン.
    /// </summary>
    [SerializeField]
    private UIButton m_closeButton;

    [SerializeField]
    private UISprite m_side;

    [SerializeField]
    private UILabel m_boxMSG;

    [SerializeField]
    private UISprite m_blackMask;

    [SerializeField]
    private kgHtmlView m_html;

    string m_gachaDetailStr;

    BackNotifier m_backNotifier;

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region public method

    //----------------------------------------------.

    void Awake()
    {
        this.observeEvt();
    }

    //----------------------------------------------.

    public void show(Share.GachaData data)
    {
        // Kept for the onComplete handler, which shows the HTML only after the panel has finished
        // opening.
        m_gachaDetailStr = data.atSceneName;
        // A gacha type not listed here keeps whatever header text was shown before.
        switch(data.gachaType)
        {
            case Share.GACHA_TYPE.RARE:
                {
                    m_boxMSG.text = "レアガチャの内容";
                }
                break;

            case Share.GACHA_TYPE.EVENT:
                {
                    m_boxMSG.text = "イベントガチャの内容";
                }
                break;

            case Share.GACHA_TYPE.TICKET:
                {
                    m_boxMSG.text = "チケットガチャの内容";
                }
                break;

            case Share.GACHA_TYPE.FRIEND:
                {
                    m_boxMSG.text = "フレンドガチャの内容";
                }
                break;
        }
        m_side.gameObject.SetActive(true);
        m_blackMask.gameObject.SetActive(true);

        // Each show pushes one handler and hide pops one, so the two calls must come in pairs to
        // keep the back-key stack balanced.
        BackObserver.config.Push(m_backNotifier);
    }

    //----------------------------------------------.
	
    private void hide()
    {
            BackObserver.config.Pop();
            m_html.hide();

            m_side.gameObject.SetActive(false);
            m_blackMask.gameObject.SetActive(false);
    }

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region private method

    //----------------------------------------------.

    /// <summary>
    /// イベント監視.
    /// </summary>
    private void observeEvt()
    {
        // The back key does the same as the close button: it sends the CLOSE action and hides the
        // window.
        m_backNotifier = new BackNotifier(
            () => {

                    ShareAction.Instance.GameAction(Share.ACTION.CLOSE);
	                this.hide();
            },
            false, 0.5f);
	
        // windowShow 完了イベント.
        {
            var windowShow = m_side.GetComponent<GUI_TownB_ShowBounding>();
            windowShow.onComplete +=
		        () => { m_html.show(m_gachaDetailStr); };
        }
	
        // 閉じるボタン.
        var targets = new GameObject[]{
	        m_closeButton.gameObject,
	        m_blackMask.gameObject,};
        foreach (var go in targets)
        {
	        UIEventListener.Get(go).onClick += 
		        (GameObject obj) =>
		        {
		            ShareAction.Instance.GameAction(Share.ACTION.CLOSE);
		            this.hide();
		        };
        }
    }
    //----------------------------------------------.
    #endregion
}
