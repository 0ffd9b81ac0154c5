/*
 * Shows a titled full-screen HTML page as a singleton window. show stores the link and close
 * callback, activates the panel and pushes a back-key handler; the page itself loads only when
 * m_bounding raises onComplete, which passes m_linkedHtml to m_htmlView. Closing by the button, or
 * by a back press at the top URL, goes through hide, which deactivates the panel, hides the view
 * and pops that handler. GUI_TownB_Properties.isVisibleAtEventIconMessage is set false in show and
 * back to true when the view reports a message or the window hides.
 */
using Gui;
using UnityEngine;
using System;

[Gui.PrefabPath("GUI/FullHtmlWindow")]
public class GUI_TownB_FullHtmlWindow : SingletonBase<GUI_TownB_FullHtmlWindow>
{
    [SerializeField]
    GUI_TownB_ShowBounding m_bounding;

    [SerializeField]
    UILabel m_htmlTitle;

    [SerializeField]
    UIButton m_closeButton;

    [SerializeField]
    kgHtmlView m_htmlView;

    string m_linkedHtml;

    Action m_onClose;

    BackNotifier m_backNotifier;

    UIPanel m_panel;

    public UIPanel panel
    {
        get
        {
            if (m_panel != null)
            {
                return this.m_panel;
            }
            return this.m_panel = this.GetComponent<UIPanel>();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        this.observeEvt();
    }

    void observeEvt()
    {
        // A back press first steps the web view back to its top URL; it closes the window, after
        // sending the CLOSE share action, only when there is no web view or it already shows the
        // top URL.
        this.m_backNotifier = new BackNotifier(delegate
        {
            if (m_htmlView.m_kgWebView == null || m_htmlView.m_kgWebView.GetTopURL() == m_htmlView.m_kgWebView.GetCurrentURL())
            {
                ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
                this.hide();
            }
            else
            {
                m_htmlView.m_kgWebView.LoadURL(m_htmlView.m_kgWebView.GetTopURL());
            }
        }, false, 0.5f);
        this.m_bounding.onComplete += delegate
        {
            this.m_htmlView.show(this.m_linkedHtml, delegate(string message)
            {
                if (GUI_TownB_Properties.instance != null)
                {
                   GUI_TownB_Properties.instance.isVisibleAtEventIconMessage = true;
                }
            });
        };
        UIEventListener.Get(this.m_closeButton.gameObject).onClick += delegate(GameObject gobj)
        {
            this.hide();
            // Only the close button runs m_onClose; the back-key path calls hide without it.
            if (this.m_onClose != null)
            {
                this.m_onClose();
            }
        };
    }

    public void show(string htmlTitle ,string linkedHtml, Action callBack = null)
    {
        if (GUI_TownB_Properties.instance != null)
        {
            GUI_TownB_Properties.instance.isVisibleAtEventIconMessage = false;
        }
        this.m_onClose = callBack;
        this.m_linkedHtml = linkedHtml;
        this.m_htmlTitle.text = htmlTitle;
        this.panel.gameObject.SetActive(true);
        // Pushed here and popped in hide, so each show pairs with one hide to keep the
        // back-observer stack balanced.
        BackObserver.config.Push(this.m_backNotifier);
    }

    public void hide()
    {
        this.panel.gameObject.SetActive(false);
        this.m_htmlView.hide();
        BackObserver.config.Pop();
        if (GUI_TownB_Properties.instance != null)
        {
            GUI_TownB_Properties.instance.isVisibleAtEventIconMessage = true;
        }
    }
}
