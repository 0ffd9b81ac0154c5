/*
 * Runs a yes/no confirm dialog. show fills the title, message and both button captions, stores an
 * OK callback for the right button and an NG callback for the left, and opens the window if it
 * isn't already up. Each button click drops the other side's callback, may report a game action,
 * optionally hides the window, then runs its own callback after clearing the field so it fires at
 * most once. OnDisable puts colors, button positions and flags back to their defaults and runs the
 * NG callback if it is still pending, so closing the dialog without choosing counts as declining.
 */
using UnityEngine;

[GUI_TownB_AlertAttribute("GUI/Alert/ConfirmBasic")]
public class GUI_TownB_AlertConfirmBasic : GUI_TownB_AlertContentBase
{

#region SerializeField
    [SerializeField]
    protected UIButton btnLeft;

    [SerializeField]
    protected UIButton btnRight;

    [SerializeField]
    protected UILabel labelMessage;

    [SerializeField]
    UILabel labelLeft;

    [SerializeField]
    UILabel labelRight;

    /// <summary>
    /// The letter spacing setSpacingX gives a caption of exactly two characters; other captions get
    /// 0.
    /// </summary>
    [SerializeField]
    protected int label2DigitSpacing = 15;    //2桁ラベルの時に使用
#endregion

    bool isCloseWhenButtonDown = true;
    bool isCloseWhenRightButtonDown = true;

    public bool IsCloseWhenButtonDown { get { return isCloseWhenButtonDown; } set { isCloseWhenButtonDown = value; } }
    public bool IsCloseWhenRightButtonDown { get { return isCloseWhenRightButtonDown; } set { isCloseWhenRightButtonDown = value; } }

    GUIEnum.ButtonColor rightButtonColor;
    public GUIEnum.ButtonColor TYPE_RIGHTBUTTON
    {
        get { return rightButtonColor; }
        set 
        {
            rightButtonColor = value;
            btnRight.normalSprite = GUI_SpriteName.Instance.GetButtonIcon(GUIEnum.ButtonSize.M, rightButtonColor);
        }
    }

    GUIEnum.ButtonColor leftButtonColor;
    public GUIEnum.ButtonColor TYPE_LEFTBUTTON
    {
        get { return leftButtonColor; }
        set 
        {
            leftButtonColor = value;
            btnLeft.normalSprite = GUI_SpriteName.Instance.GetButtonIcon(GUIEnum.ButtonSize.M, leftButtonColor);
        }
    }

    Color msgColor;
    public Color COLOR_MESSAGE
    {
        get { return msgColor; }
        set 
        {
            msgColor = value;
            labelMessage.color = value;
        }
    }

    public const int WIN_WIDTH = 720;
    public const int WIN_HEIGHT = 450;

    System.Action mDoOk;
    System.Action mDoNg;

    bool IsCancelButtonPosition = false;
    bool IsCancelButtonPositionCross = false;

    public bool IS_CANCELBTN_POSCHANGE
    {
        get { return IsCancelButtonPosition; }
        set { IsCancelButtonPosition = value; }
    }
    public bool IS_CANCELBTN_POSCHANGE_CROSS
    {
        get { return IsCancelButtonPositionCross; }
        set { IsCancelButtonPositionCross = value; }
    }

    /// <summary>The OK (right) button, which the tutorial points at.</summary>
    public UIButton execButton { get { return btnRight; } }

    /// <summary>The tint of the yes (right) button.</summary>
    public Color yesButtonColor
    {
        get { return btnRight.defaultColor; }
        set { btnRight.defaultColor = value; }
    }

    // Set before show, back to their defaults when the dialog closes: with the back key doing
    // nothing, the close button hidden, or no cancel (close) button, the window's back button is
    // hidden, and the back key with it.
    public bool cancelButtonFlag { get; set; } = true;
    public bool IsHideCloseButton { get; set; }
    public bool IsNoActionAtBack { get; set; }
    // Set by the properties screen's HTML alert; nothing reads it.
    public bool isSimplifyHideAawayOnTouched { get; set; }

    protected override void show()
    {
        show(WIN_WIDTH, WIN_HEIGHT);
    }

    public void show(string title, string msg, System.Action ok = null, System.Action ng = null)
    {
        this.show(title, msg, "はい", "いいえ", ok, ng);
    }

    /// <summary>
    /// 左、右ボタンの名前を指定してアラートを表示する
    /// </summary>
    public void show(string title, string msg, string labelOk, string labelNg, System.Action ok = null, System.Action ng = null)
    {
        Title = title;
		labelMessage.text = msg;
        labelLeft.text = labelNg;
        setSpacingX(labelLeft);
        labelRight.text = labelOk;
        setSpacingX(labelRight);
        mDoOk = ok;
        mDoNg = ng;
        basicWindow.isActiveBackButton = !( IsNoActionAtBack || IsHideCloseButton || !cancelButtonFlag );

        // If the dialog is already visible, its contents and callbacks are replaced in place
        // without reopening the window.
        if (!gameObject.activeInHierarchy)
        {
            this.show();
        }
    }


    public void showGoldOverConfirmWhenSell(System.Action ok, System.Action ng = null)
    {
        // Wrapping the callbacks in lambdas that null-check lets ng be omitted; the yellow right
        // button lasts until OnDisable restores green.
        System.Action am = ok;
        System.Action an = ng;
        TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.yellow;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("ゴールドの最大所持数を超えてしまいます。");
        sb.AppendLine("超えた分は失われますが");
        sb.Append("本当に売却しますか？");
        show("所持数が限界です", sb.ToString(), "売却", "やめる",
        () => { if (am != null) am(); },
        () => { if (an != null) an(); }
        );
    }

    /// <summary>
    /// Offsets add to the current positions, so repeated calls accumulate until OnDisable resets
    /// both buttons.
    /// </summary>
    public void setTranslateButtonPositionY(float value)
    {
        // 両方ともUP
        this.btnLeft.transform.localPosition += Vector3.up * value;
        this.btnRight.transform.localPosition += Vector3.up * value;
    }

    /// <summary>
    /// いいえ
    /// </summary>
    public void execNo()
    {
        // Invokes the left button's click handler directly, so it reports the action, hides the
        // window and runs the NG callback just as a real click would.
        UIEventListener.Get(btnLeft.gameObject).onClick(btnLeft.gameObject);
    }

    private void Awake()
    {
        observeEvt();
    }

    protected virtual void OnDisable()
    {
        // プロパティ群初期化
        TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.green;
        TYPE_LEFTBUTTON = GUIEnum.ButtonColor.red;
        COLOR_MESSAGE = new Color32(80, 64, 31, 255);

        btnLeft.transform.localPosition = new Vector3(-110, -130, 0);
        btnRight.transform.localPosition = new Vector3(110, -130, 0);

        isCloseWhenButtonDown = true;
        isCloseWhenRightButtonDown = true;

        IS_CANCELBTN_POSCHANGE = false;
        IS_CANCELBTN_POSCHANGE_CROSS = false;
        cancelButtonFlag = true;
        IsHideCloseButton = false;
        IsNoActionAtBack = false;

        // The field is cleared before the call so that a callback which closes or reopens the
        // dialog can't run it a second time.
        if (mDoNg != null)
        {
            var backup = mDoNg;
            mDoNg = null;
            backup();
        }
    }

    private void observeEvt()
    {

        //左ボタン
        UIEventListener.Get(btnLeft.gameObject).onClick += go => {
            // Left button action: with IS_CANCELBTN_POSCHANGE off it reports CANCEL; with it on it
            // reports OK, unless IS_CANCELBTN_POSCHANGE_CROSS is also on, in which case nothing is
            // reported.
            if (IS_CANCELBTN_POSCHANGE == false)
            {
                ShareAction.Instance.GameAction(Share.ACTION.CANCEL);
            }
            else if (IS_CANCELBTN_POSCHANGE_CROSS == false)
            {
                ShareAction.Instance.GameAction(Share.ACTION.OK);
            }
            // Dropping the OK callback keeps a later click on the right button, while the window
            // stays open, from accepting after a decline.
            mDoOk = null;

            if (isCloseWhenButtonDown)
                hide();

            // If OnDisable already ran and cleared mDoNg, this check skips it, so the callback
            // fires only once.
            if (mDoNg != null)
            {
                var backup = mDoNg;
                mDoNg = null;
                backup();
            }
        };

        //右ボタン
        UIEventListener.Get(btnRight.gameObject).onClick += go => {
            // IsCloseWhenRightButtonDown only gates the action report here, while hiding still
            // follows isCloseWhenButtonDown. With the report on, IS_CANCELBTN_POSCHANGE gives
            // CANCEL; otherwise the button reports OK unless IS_CANCELBTN_POSCHANGE_CROSS is set.
            if (isCloseWhenRightButtonDown)
            {
                if (IS_CANCELBTN_POSCHANGE == true)
                {
                    ShareAction.Instance.GameAction(Share.ACTION.CANCEL);
                }
                else if (IS_CANCELBTN_POSCHANGE_CROSS == false)
                {
                    ShareAction.Instance.GameAction(Share.ACTION.OK);
                }
            }
            // Clearing the NG callback before hiding keeps OnDisable from reporting a decline
            // after the user accepted.
            mDoNg = null;

            if (isCloseWhenButtonDown)
                hide();

            if (mDoOk != null)
            {
                System.Action backup = mDoOk;
                mDoOk = null;
                backup();
            }
        };
    }

    /// <summary>
    /// 2文字の場合、文字間隔を変更
    /// </summary>
    void setSpacingX(UILabel label)
    {
        // Length counts UTF-16 characters: a two-character caption gets label2DigitSpacing (15 by
        // default), and a three-character one gets 0.
        label.spacingX = (label.text.Length == 2) ? label2DigitSpacing : 0;
    }
}
