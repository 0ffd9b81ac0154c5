/*
 * Confirmation dialog for spending jewels on a battle tactic. Show stores the tactic type through
 * a setter that rebuilds the labels and switches between the affordable and unaffordable buttons,
 * using the costs and jewel count held by GUI_BattleB_Properties.instance. It then activates the
 * object and keeps the yes and no callbacks. The accept and cancel handlers run the matching
 * callback, if one was given, and then hide the window.
 */
using System;
using UnityEngine;

/// <summary>
/// マルチバトルの軍略を使う時のウィンドウ
/// </summary>
public class GUI_BattleB_TacticsConfirmWindow : GUI_BattleB_BaseWindow
{
    [SerializeField]
    private Share.TACTICS_TYPE m_type;

    [SerializeField]
    private UISprite panel_0;

    [SerializeField]
    private UILabel message_0;

    [SerializeField]
    private UILabel message_1;

    [SerializeField]
    private UILabel have_0;

    [SerializeField]
    private UILabel need_0;

    [SerializeField]
    private UIButton enough_0;

    [SerializeField]
    private UIButton enough_1;

    [SerializeField]
    private UIButton notenough_0;

    [SerializeField]
    private UILabel num_0;

    [SerializeField]
    private GUI_BattleB_TacticsTipsWindow tips;

    private Action yesAction;

    private Action noAction;

    /// <summary>
    /// Setting this property both stores the type and refreshes the dialog, so assigning m_type
    /// directly leaves the labels unchanged.
    /// </summary>
    private Share.TACTICS_TYPE tactics_type
    {
        set
        {
            this.m_type = value;
            this.ChangeTacticsType();
        }
        get
        {
            return this.m_type;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Back input sends an OnClick message to the child named "CancelButton", so it takes the
        // same path as pressing that button.
        base.backAction = () =>
        {
            this.transform.FindChild("CancelButton").SendMessage("OnClick");
        };
    }

    public void Show(Share.TACTICS_TYPE type, Action yes = null, Action no = null)
    {
        // The type is assigned before activation so the window appears with labels already
        // matching the tactic.
        tactics_type = type;
        gameObject.SetActive(true);
        yesAction = yes;
        noAction = no;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void ChangeTacticsType()
    {
        int needNum = 0;
        // Without the shared battle properties there are no costs or jewel count, so the method
        // returns and leaves every label as it was.
        if (GUI_BattleB_Properties.instance == null) return;
        int haveNum = GUI_BattleB_Properties.instance.playerData.Jewel;
        switch (m_type)
        {
            case Share.TACTICS_TYPE.ALL:
                needNum = GUI_BattleB_Properties.instance.allTacticsCost;
                message_0.text = this.ConvertDefaultColorTagText("[0066FF]聖霊石" +
                                             needNum.ToString("#,###0") + "個[-]で全ての軍略を発動しますか？");
                message_1.text = this.ConvertDefaultColorTagText("バトル開始までの時間を[0066FF]100[-]秒延長できます。");
                break;

            case Share.TACTICS_TYPE.SCOUT:
                needNum = GUI_BattleB_Properties.instance.scoutCost;
                message_0.text = this.ConvertDefaultColorTagText(
                                        "[0066FF]聖霊石" + needNum.ToString("#,###0") + "個[-]で偵察を発動しますか？");
                message_1.text = this.ConvertDefaultColorTagText("バトル開始までの時間を[0066FF]100[-]秒延長できます。");
                break;

            case Share.TACTICS_TYPE.POWER_UP:
                needNum = GUI_BattleB_Properties.instance.powerUpCost;
                message_0.text = this.ConvertDefaultColorTagText(
                                        "[0066FF]聖霊石" + needNum.ToString("#,###0") + "個[-]で自軍強化を発動しますか？");
                message_1.text = string.Empty;
                break;

            case Share.TACTICS_TYPE.SP_CHARGE:
                needNum = GUI_BattleB_Properties.instance.spChargeCost;
                message_0.text = this.ConvertDefaultColorTagText(
                                        "[0066FF]聖霊石" + needNum.ToString("#,###0") + "個[-]でSPチャージを発動しますか？");
                message_1.text = string.Empty;
                break;
        }

        // This replaces the text set in the switch: the time-extension line is kept only for ALL
        // or a type whose underlying value is 0, and is cleared otherwise.
        this.message_1.text = (this.m_type != Share.TACTICS_TYPE.ALL && (int)this.m_type != 0) ?
                                string.Empty : this.ConvertDefaultColorTagText(
                                        "バトル開始までの時間を[0066FF]100[-]秒延長できます。");

        have_0.text = this.ConvertDefaultColorTagText("聖霊石を[0066FF]" +
                                                haveNum.ToString("#,###0") + "[-]個所持しています。");
        // For example, a cost of 1500 with 1200 jewels gives enough = false, so the shortfall
        // label and the not-enough button show and both enough buttons hide. A type matched by no
        // case leaves needNum at 0, which counts as enough whenever Jewel is non-negative.
        bool enough = needNum <= GUI_BattleB_Properties.instance.playerData.Jewel;
        need_0.gameObject.SetActive(!enough);
        notenough_0.gameObject.SetActive(!enough);

        enough_0.gameObject.SetActive(enough);
        this.enough_1.gameObject.SetActive(enough);

        // The "#,###0" format groups thousands, so 1500 prints as ×1,500 and 0 prints as ×0.
        num_0.text = "×" + needNum.ToString("#,###0");
        panel_0.width = 430;
        this.panel_0.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    public void OnClickCancelButton()
    {
        if (noAction != null)
            noAction();
        this.Close();
    }

    public void OnClickAcceptButton()
    {
        // The callback runs before the window hides, and a null callback is skipped.
        if (yesAction != null)
            yesAction();
        this.Close();
    }

    /// <summary>
    /// Wraps text in the default brown color tag; any inner color pair such as [0066FF]...[-] falls
    /// back to this color when it closes.
    /// </summary>
    private string ConvertDefaultColorTagText(string text)
    {
        return "[504020]" + text + "[-]";
    }

    /// <summary>
    /// Editor hook: reassigning through the setter refreshes the labels when the type is changed in
    /// the inspector.
    /// </summary>
    private void OnValidate()
    {
        tactics_type = m_type;
    }
}
