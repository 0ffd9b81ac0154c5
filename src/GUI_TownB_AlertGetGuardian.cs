/*
 * Shows a single guardian obtained from research, with a fixed title and message. When OK is
 * tapped, it plays the close sound, runs the caller's callback once, and hides.
 */
#pragma warning disable 1591
using UnityEngine;
using Share;

public class GUI_TownB_AlertGetGuardian : GUI_TownB_AlertContentBase {
    #region Private

    [SerializeField]
    private UIButtonScale m_buttonScale;

    [SerializeField]
    private UILabel m_nameLabel;

    [SerializeField]
    private GUI_TownB_GuardianSimpleView m_guardianView;

    /// <summary>
    /// ウィンドウを閉じた後に実行されるイベント
    /// </summary>
    private System.Action m_evtEachClose = () => { return; };

    /// <summary>
    /// No shown code reads or writes this static field.
    /// </summary>
    private static System.Action m_evtCloseWindowExceptClose;

    #endregion

    # region UnityEvent

    void Start()
    {
        observeEvt();
    }

    #endregion


    #region Public

    /// <summary>
    /// This overload fills the guardian view, stores the callback, and then opens the window
    /// through the parameterless base show.
    /// </summary>
    public void show( GuardianData guardianData, System.Action eventEachClose )
    {
        Title       = "研究結果";
        m_nameLabel.text        = "を獲得しました。";

        m_guardianView.setDataFromGuardianData( guardianData );

        // A null argument here means the OK handler below neither calls anything nor hides.
        m_evtEachClose = eventEachClose;

        show();
    }

    #endregion

    #region Private

    /// <summary>
    /// イベント処理付与
    /// </summary>
    private void observeEvt()
    {
        // OK
        UIEventListener.Get( m_buttonScale.gameObject ).onClick += (obj) =>
        {
            ShareAction.Instance.GameAction( ACTION.CLOSE );
            // The callback is cleared after it runs. A second tap before the next show only plays
            // the sound and does not hide again.
            if( this.m_evtEachClose != null )
            {
                m_evtEachClose();
                m_evtEachClose = null;

                hide();
            }
        };
    }

    #endregion
}
