/*
 * Shows the gacha confirmation alert. showConfirmGacha hides every button, builds the title and
 * cost text for a single or multi draw, and compares the cost with the player's jewels, friend
 * points or gacha tickets. It then turns on only the buttons that fit that case. When the player
 * can pay, Yes runs the stored callback. When they cannot, jewel draws offer cancel and
 * go-to-shop, while the other currencies offer only OK.
 */
using System;
using System.Text;
using UnityEngine;
using Share;
using evrovel.unity;


[GUI_TownB_Alert(@"GUI/Alert/ConfirmGacha")]
public class GUI_TownB_AlertConfirmGacha : GUI_TownB_AlertContentBase
{
    /// <summary>
    /// These are copied into width and height, which show() reads.
    /// </summary>
    public const int ConfirmWidth = 720;
    public const int ConfirmHeight = 450;
    [SerializeField] UILabel messageLabel;
    [SerializeField] UILabel jewelMessageLabel;
    [SerializeField] UIButton noButton;
    [SerializeField] UILabel noButtonLabel;
    [SerializeField] UIButton yesButton;
    [SerializeField] UIButton ok_button;
    [SerializeField] UIButton goshopButton;

    /// <summary>
    /// Set only when the player can afford the draw. The Yes handler clears it after running it.
    /// </summary>
    Action HidedCallback;
    /// <summary>
    /// Kept in fields because the parameterless show() override takes its size from here.
    /// </summary>
    int width;
    int height;

    //? ラベルのメッセージの色
    string colorWord = Utils.UILabelColorText(new Color32(80, 64, 31, 255));

    //? 所持聖霊石のメッセージの色
    string colorGemWord = Utils.UILabelColorText(new Color32(0, 102, 255, 255));

    /// <summary>
    /// The confirm (Yes) button, as in the buy alert.
    /// </summary>
    public UIButton ConfirmButton {
        get {
            return yesButton;
        }
    }

    protected override void show() {
        show(width, height);
    }

    public void showConfirmGacha(GachaData data, int gacha_type, Action callback)
    {
        // Every button starts hidden, and each branch below turns on just the ones it needs.
        hideButton();

        var messageBuilder = new System.Text.StringBuilder();
        var lackMsgBuilder = new System.Text.StringBuilder();
        bool isLack   = false;
        string r_color = Utils.UILabelColorText((Color32)Color.red);
        string word = getWord(data.gachaType);
        // A gacha_type of 1 means a single draw. Any other value is used as the number of draws in
        // the title and message, for example 10 for a ten-draw.
        if( gacha_type == 1 ) {
            Title = string.Format( "{0}の確認", word );
            messageBuilder.AppendFormat( "{0}シングルガチャをまわしますか？\n", colorWord );
        } else {
            Title = string.Format( "{0}連{1}の確認", gacha_type, word );
            messageBuilder.AppendFormat( "{0}{1}連ガチャをまわしますか？\n", colorWord, gacha_type );
        }

        var plData = SharePlayerDB.Instance.GetPlayerData();

        // Any gacha_type other than 1 uses tenExecConsumeNum, so a value of 5 would still charge
        // that amount.
        var cost = ( 1 == gacha_type ) ? data.oneExecConsumeNum : data.tenExecConsumeNum;

        width     = ConfirmWidth;
        height    = ConfirmHeight;

        ok_button.gameObject.SetActive( false );
        if( GACHA_CONSUME_PT_TYPE.JEWEL == data.consumePointType )
        {
            
            messageBuilder.AppendFormat ( "１回：{0}聖霊石 {1:#,###0}個[-]",  colorGemWord, cost );
            lackMsgBuilder.AppendFormat( "{0}所持聖霊石 {1}{2:#,###0}[-]個\n", colorWord, colorGemWord, plData.Jewel );

            // Equal amounts are enough. With 300 jewels held and a cost of 300, Yes and No are
            // shown.
            if( cost <= plData.Jewel )
            {
                yesButton    .gameObject.SetActive(true);
                noButtonLabel.              text = "いいえ";
                noButton     .gameObject.SetActive(true);
                HidedCallback = callback;
            }
            else
            {
                isLack = true;

                // The red lack line is appended under the held-amount line.
                lackMsgBuilder.AppendFormat( "{0}聖霊石が足りません。[-]",  r_color );
                noButton     .gameObject.SetActive(true);
                noButtonLabel.              text = "やめる";
                // For a jewel shortfall, No gets the cancel label and go-shop appears. Yes stays
                // hidden from hideButton.
                goshopButton .gameObject.SetActive(true);
            }

        }
        else if( GACHA_CONSUME_PT_TYPE.FRIEND_POINT == data.consumePointType )
        {
            messageBuilder.AppendFormat ( "１回：{0}フレンドポイント {1:#,###0}[-]", colorGemWord, cost );
            lackMsgBuilder.AppendFormat( "{0}所持フレンドポイント {1}{2:#,###0}[-]\n", colorWord, colorGemWord, plData.FriendPoint );

            if( cost <= plData.FriendPoint )
            {
                yesButton    .gameObject.SetActive(true);
                noButtonLabel.              text = "いいえ";
                noButton     .gameObject.SetActive(true);
                HidedCallback = callback;
            }
            else
            {
                isLack = true;
                lackMsgBuilder.AppendFormat( "{0}フレンドポイントが足りません。[-]",  r_color );
                yesButton    .gameObject.SetActive(false);
                noButton     .gameObject.SetActive(false);
                // For a friend-point shortfall, only the OK button is offered.
                ok_button    .gameObject.SetActive(true);
            }
        }
        else
        {
            // The ticket's name and the held count are both looked up by data.ticketNum.
            var item = ShareItemDB  .Instance.GetTicketInfoByGachaNo( data.ticketNum );
            var iData  = ShareItemDB.Instance.GetTicketStoreByGachaNo(data.ticketNum);
            messageBuilder.AppendFormat ( "１回：{0}{1} {2:#,###0}枚[-]", colorGemWord, item.Name, cost );
            lackMsgBuilder.AppendFormat( "{0}所持{1} {2}{3:#,###0}[-]枚\n", colorWord, item.Name, colorGemWord, iData.Count);

            if( cost <= iData.Count )
            {
                yesButton    .gameObject.SetActive(true);
                noButtonLabel.              text = "いいえ";
                noButton     .gameObject.SetActive(true);
                HidedCallback = callback;
            }
            else
            {
                isLack = true;
                lackMsgBuilder.AppendFormat( "{0}{1}が足りません。[-]",  r_color, item.Name );
                yesButton    .gameObject.SetActive(false);
                noButton     .gameObject.SetActive(false);
                ok_button    .gameObject.SetActive(true);
            }
        }

        messageLabel    .text = messageBuilder.ToString();
        jewelMessageLabel.text = lackMsgBuilder.ToString();

        var pos                   = messageLabel.transform.localPosition;
        // The message moves to y 88 when the lack line is present and sits at y 66 otherwise.
        pos.y                     = isLack ? 88 : 66;
        messageLabel.transform.localPosition = pos;

        show();
    }

    public string getWord(GACHA_TYPE type)
    {
        switch (type) {
        case GACHA_TYPE.FRIEND: return "フレンドガチャ";
        case GACHA_TYPE.RARE: return "レアガチャ";
        case GACHA_TYPE.EVENT: return "イベントガチャ";
        case GACHA_TYPE.TICKET: return "チケットガチャ";
        }
        // Unlisted gacha types give an empty word in the title.
        return string.Empty;
    }
    void Awake()
    {
        observeEvt();
    }

    void observeEvt()
    {
        UIEventListener.Get(yesButton.gameObject).onClick += delegate (GameObject Object) {
            // When a callback is stored it runs and is then cleared, and the alert is not hidden
            // here. Without a callback, Yes simply hides the alert.
            if( null != HidedCallback ) {
                HidedCallback();
                HidedCallback = null;
            } else {
                hide();
            }
        };

        UIEventListener.Get(goshopButton.gameObject).onClick += delegate (GameObject i) {
            ShareAction.Instance.GameAction( ACTION.OK, null );
            GUI_TownB_MainContentController basic = GUI_TownB_MainContentController.Instance;
            basic.OpenShop(SHOP_TYPE.JEWEL);
            // Hiding waits for the shop's fade-out event.
            basic.fade.fadeoutEvtAtOnce += () => { hide(); };
        };

        UIEventListener.Get( noButton.gameObject).onClick += delegate (GameObject Object) {
            ShareAction.Instance.GameAction( ACTION.CANCEL, null );
            hide();
        };

        UIEventListener.Get(ok_button.gameObject).onClick += delegate (GameObject Object) {
            ShareAction.Instance.GameAction( ACTION.CLOSE, null );
            hide();
        };
    }

    void hideButton()
    {
        noButton    .gameObject.SetActive(false);
        yesButton   .gameObject.SetActive(false);
        ok_button   .gameObject.SetActive(false);
        goshopButton.gameObject.SetActive(false);
    }
}
