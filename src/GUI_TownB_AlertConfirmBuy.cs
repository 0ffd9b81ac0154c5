/*
 * Builds and runs the town confirmation alert for paying jewels or tickets. Each show overload
 * fills the title, message, held-amount line, cost count and cost icon, stores a confirm callback
 * and an optional cancel callback, then opens the window at ConfirmWidth by ConfirmHeight. A Yes
 * or No click hides the window, takes the stored callback, calls reset to restore the default
 * width, label, height and jewel icon, and only then runs that callback. showLackJewelMsg chooses
 * between the Yes button and a go-to-shop button and sets the height that show reads, so it has to
 * run before show.
 */
using System;
using System.Text;
using UnityEngine;
using Share;
using evrovel.unity;

[GUI_TownB_Alert(@"GUI/Alert/ConfirmBuy")]
public class GUI_TownB_AlertConfirmBuy : GUI_TownB_AlertContentBase
{
    public const string Name = @"購入";
    public const int NormalWidth = 200;
    /// <summary>
    /// ConfirmWidth and StandardHeight set the window size that show() passes on; when the lack
    /// message is shown, 30 is added to the height, giving 720 by 480.
    /// </summary>
    public const int ConfirmWidth = 720;
    public const int StandardHeight = 450;

    [SerializeField]   UIButton NoButton;
    [SerializeField]   UIButton YesButton;
    [SerializeField]   UIButton GoShopButton;
    [SerializeField]   UILabel MessageLabel; 
    [SerializeField]   UILabel JewelMessageLabel;
    [SerializeField]   UILabel LackJewelLabel;
    [SerializeField]   UILabel BuyCountLabel;
    [SerializeField]   UILabel YesButtonBuyCountLabel;
    [SerializeField]   UISprite CostIcon;
    [SerializeField]   UILabel GoShopLabel;
    [SerializeField]   GameObject ShopMessageBgGameObject;

    /// <summary>
    /// HidedCallback runs after Yes and NoCallback runs after No. reset clears both, so every show
    /// overload has to set them again.
    /// </summary>
    Action HidedCallback;
    Action NoCallback;
    /// <summary>
    /// ft and pt record which building and progress kind the last factory alert was for; hide(ft,
    /// pt) compares against them.
    /// </summary>
    private FACTORY_TYPE ft;
    private GUI_TownB_ProgressButton.ProgressType pt;

    //? ラベルのメッセージの色
    string colorWord = Utils.UILabelColorText( new Color32(80, 64, 31, 255));

    //? 所持聖霊石のメッセージの色
    string colorJeweWord = Utils.UILabelColorText( new Color32(0, 102, 255, 255));

    /// <summary>
    /// Height read by show(). showLackJewelMsg sets it to StandardHeight or StandardHeight + 30,
    /// and reset puts it back to StandardHeight.
    /// </summary>
    int ConfirmHeight = StandardHeight;

    /// <summary>
    /// The confirm (Yes) button, which the town tutorial points at.
    /// </summary>
    public UIButton ConfirmButton
    {
        get
        {
            return YesButton;
        }
    }

    protected override void show()
    {
        show(ConfirmWidth, ConfirmHeight);
    }

    public string ButtonLabelWord{
        set{
            YesButtonBuyCountLabel.text = value;
            // xMinus is set to 15 for a two-character label and to 0 otherwise. For example, the
            // default purchase label has two characters and gets 15, while the three-character
            // unequip label gets 0.
            YesButtonBuyCountLabel.xMinus = ( 2 == value.Length ) ? 15 : 0 ;
        }
    }

    public int ButtonWidth {
        set {
            // The No button keeps its right edge and grows leftward, while Yes and go-shop keep
            // their left edge and grow rightward. For example, a value of 220 with the Yes left
            // anchor at 10 puts its right anchor at 230.
            UIButton[] buttons = { YesButton, NoButton, GoShopButton };

            foreach (UIButton button in buttons) {
                UISprite sprite = button.GetComponent<UISprite>();

                if( button == NoButton ) sprite.leftAnchor .absolute = sprite.rightAnchor.absolute - value;
                else                     sprite.rightAnchor.absolute = sprite.leftAnchor .absolute + value;

                sprite.UpdateAnchors();

                // The collider width and the animation's originalSize are given the new width, so
                // the tap area matches the resized sprite.
                var coll = button.GetComponent<BoxCollider>();
                var colSize = coll.size;
                colSize.x    = value;
                coll.size    = colSize;

                var bba        =  sprite.GetComponent<GUI_BasicButtonAnimation>();
                bba.originalSize = colSize;
            }
        }
    }


    /// <summary>
    /// 武将・アイテムショップ・ジェムショップ用
    /// </summary>
    public void show(ShopItemData data, SHOP_TYPE type, Action buyCallback, Action cancelCallback = null)
    {
        Title = "購入の確認";
        ButtonLabelWord = "購入";
        GoShopLabel.text = "やめる";
        var strBuilder = new System.Text.StringBuilder();
        TicketInformation ticketInfo = null;

        // A ticket description is fetched only for ticket prices, and the non-jewel branches below
        // read it.
        if (data.costSatus == BUY_TYPE.TICKET) ticketInfo = ShareItemDB.Instance.GetTicketInfoByNo(data.ticketNo);

        string word, unit;
        // word and unit stay empty for every shop type except VS medal and stamina.
        getWords( type,out word, out unit);
        var jewelCost     = data.Cost;

        strBuilder.Append(colorWord);

        if( BUY_TYPE.JEWEL == data.costSatus ) strBuilder.AppendLine( getRequireJwewlMsg( jewelCost ) );
        else                                   strBuilder.AppendLine( getRequireTicketMsg( ticketInfo, data.ticketCost ) );

        var itemNum = data.itemNum;
        if (type == SHOP_TYPE.STAMINA) {
            // For stamina, the amount shown comes from GetStaminaNumByRate on iNum, formatted with
            // thousands separators, and the unit is dropped.
            itemNum = ShareShop.Instance.GetStaminaNumByRate(data.iNum).ToString("#,###0");
            unit = string.Empty;
        }

        // colorJeweWord colours the amount and the first [-] ends that colour. The [-] appended on
        // the next line closes colorWord, which was opened at the start.
        strBuilder.AppendFormat("{0}を{1}{2}[-]{3}購入しますか？", word, colorJeweWord, itemNum, unit);
        strBuilder.Append("[-]");
        MessageLabel.text = strBuilder.ToString();

        if (data.costSatus == BUY_TYPE.JEWEL) {
            var plData = SharePlayerDB.Instance.GetPlayerData();
            JewelMessageLabel.text  = getHasJewelMsg( plData.Jewel );
            BuyCountLabel.text      = "×" + jewelCost.ToString("#,###0");

            updateBuyIcon();
        } else {
            JewelMessageLabel.text  = getHasTicketMsg( ticketInfo );
            BuyCountLabel.text      = "×" + data.ticketCost;

            updateBuyIcon(ticketInfo);
        }

        // On this path the lack state is always cleared, without comparing the cost to what the
        // player holds.
        showLackJewelMsg(false);
        HidedCallback = buyCallback;
        NoCallback    = cancelCallback;

        show();
    }

    /// <summary>
    /// ストア所持枠拡大用
    /// </summary>
    public void show(ShopStoreFrameData data, Action callback, Action cancelCallback = null)
    {
        // Store frame expansion always shows the jewel icon.
        updateBuyIcon();

        Title = "購入の確認";
        ButtonLabelWord = "購入";
        GoShopLabel.text = "やめる";
        var strBuilder = new System.Text.StringBuilder();
        strBuilder.Append(colorWord);

        //? 拡張に必要な聖霊石数
        strBuilder.AppendLine( getRequireJwewlMsg( data.Cost ) );
        //? メッセージ
        strBuilder.AppendFormat( "{0}の所持枠を{1}{2}[-]個拡張しますか？", getWord( data ), colorJeweWord, data.getNum );
        strBuilder.Append("[-]");
        

        var plData = SharePlayerDB.Instance.GetPlayerData();

        JewelMessageLabel.       text = getHasJewelMsg( plData.Jewel );
        MessageLabel.            text = strBuilder.ToString();
        BuyCountLabel.           text = "×" + data.jewelCost;
        showLackJewelMsg(false);

        HidedCallback = callback;
        NoCallback    = cancelCallback;

        show();
    }

    /// <summary>
    /// 鉱石購入用の確認ウィンドウ
    /// </summary>
    /// <param name="materialParam"></param>
    /// <param name="NUM"></param>
    /// <param name="COST"></param>
    /// <param name="buyCallback"></param>
    /// <param name="cancelCallback"></param>
    public void show(
        ItemMaterialParameterInformation materialParam,
        int                              NUM,
        int                              COST,
        Action                           buyCallback,
        Action                           cancelCallback = null)
    {
        updateBuyIcon();

        Title = "購入の確認";
        ButtonLabelWord = "購入";
        GoShopLabel.text = "やめる";
        var strBuilder = new System.Text.StringBuilder();
        strBuilder.Append(colorWord);
        
        strBuilder.AppendLine( getRequireJwewlMsg( COST ) );
        strBuilder.AppendFormat("{0} {1}{2}[-]個を購入しますか？", 
            materialParam.Name,
            colorJeweWord, 
            NUM
        );
        strBuilder.Append("[-]");

        var plData = SharePlayerDB.Instance.GetPlayerData();

        JewelMessageLabel.text = getHasJewelMsg( plData.Jewel );
        MessageLabel.text      = strBuilder.ToString();
        BuyCountLabel.text     = "×" + COST.ToString("#,###0");

        // A balance equal to the cost counts as enough. With 500 held and COST 500, the Yes button
        // stays and the go-shop button stays hidden.
        if( plData.Jewel < COST ) showLackJewelMsg(true);
        else                      showLackJewelMsg(false);

        HidedCallback = buyCallback;
        NoCallback    = cancelCallback;

        show();
    }

    /// <summary>
    /// 建設物 レベルアップ・研究・錬成 完了ボタンを押した時のウィンドウ
    /// </summary>
    /// <param name="ft"></param>
    /// <param name="pt"></param>
    /// <param name="COST"></param>
    /// <param name="callback"></param>
    /// <param name="cancelCallback"></param>
    public void show(FACTORY_TYPE ft, GUI_TownB_ProgressButton.ProgressType pt, int COST, Action callback, Action cancelCallback = null){
        // Forwards with ProductType.NONE, which matches neither research case below, so a research
        // progress gets an empty prompt line.
        show ( ft, pt, ProductType.NONE, COST, callback, cancelCallback ); 
    }

    public void show(FACTORY_TYPE ft, GUI_TownB_ProgressButton.ProgressType pt, ProductType productType, int COST, Action callback, Action cancelCallback = null)
    {
        updateBuyIcon();

        // Remembered so that hide(ft, pt) can later close only this alert.
        this.ft = ft;
        this.pt = pt;

        GoShopLabel.      text = "やめる";

        var buildingName = string.Empty;
        // buildingName stays empty for any other factory type.
        switch( ft )
        {
            case FACTORY_TYPE.BARRACKS : buildingName = "生産"; break;
            case FACTORY_TYPE.PLANT    : buildingName = "研究"; break;
            case FACTORY_TYPE.DEFENSE  : buildingName = "防衛"; break;
        }

        var complateWord = string.Empty;
        Title    = "今すぐ完了させる";
        LackJewelLabel.text = "完了";

        // Only levelUp and research produce a prompt. For research, the text depends on
        // productType, and any other combination leaves complateWord empty.
        switch( pt )
        {
            case GUI_TownB_ProgressButton.ProgressType.levelUp  : complateWord = buildingName + "のレベルアップを\n今すぐ終わらせますか？"      ; break;
            case GUI_TownB_ProgressButton.ProgressType.research : 
            switch (productType) {
                case ProductType.WEAPON_MATERIAL: complateWord = "武具素材の錬成を\n今すぐ終わらせますか？"; break;
                case ProductType.GURDIAN: complateWord = "ガーディアンの錬成を\n今すぐ終わらせますか？"; break;
            }
            
            break;
        }


        var plData = SharePlayerDB.Instance.GetPlayerData();

        var strBuilder = new System.Text.StringBuilder();
        strBuilder.Append(colorWord);
        
        strBuilder.AppendLine( getRequireJwewlMsg( COST ) );
        strBuilder.Append( complateWord );
        strBuilder.Append("[-]");
        
        MessageLabel.     text = strBuilder.ToString();

        JewelMessageLabel.text = getHasJewelMsg( plData.Jewel );
        BuyCountLabel.    text = "×" + COST.ToString("#,###0");

        if( plData.Jewel < COST ) showLackJewelMsg(true);
        else                      showLackJewelMsg(false);

        HidedCallback = callback;
        NoCallback    = cancelCallback;

        show();
    }

    public override void hide()
    {
        base.hide();
        // Shows the message label again and hides the shop message background, so the next show
        // starts from this layout.
        MessageLabel    .gameObject.SetActive(true);
        ShopMessageBgGameObject.SetActive(false);
    }

    public void hide( FACTORY_TYPE ft, GUI_TownB_ProgressButton.ProgressType pt )
    {
        // Closes only when both values match the last factory show. For example, a finished PLANT
        // research does not close an open BARRACKS level-up alert.
        if( ft == this.ft && pt == this.pt ) hide();
    }

    /// <summary>
    /// Both outputs start empty, so unlisted shop types give an empty word and an empty unit.
    /// </summary>
    public void getWords( SHOP_TYPE rewardType, out string  word, out string unit )
    {
        word = string.Empty;
        unit = string.Empty;

        switch ( rewardType )
        {
            case SHOP_TYPE.VS_MEDAL         : word = "VSメダル"; unit = "枚"; break;
            case SHOP_TYPE.STAMINA          : word = "スタミナ"; unit = "%"; break;
        }
    }

    public string getWord( ShopStoreFrameData data )
    {
        switch ( data.frameType )
        {
            case ShopStoreFrameData.FRAME_TYPE.TROOPS   : return "武将";
            case ShopStoreFrameData.FRAME_TYPE.ITEM     : return "アイテム";
            case ShopStoreFrameData.FRAME_TYPE.GUARDIAN : return "ガーディアン";
            default:
            return string.Empty;
        }
    }

    public void showConofirmUnEquipWeapon(int JEWEL, Action unEquipCallback)
    {
        GoShopLabel.text = "やめる";
        ButtonLabelWord = "はずす";
        // Widens the buttons to 220 for this alert. reset after the click returns them to
        // NormalWidth.
        ButtonWidth = 220;

        var sData = SharePlayerDB.Instance.GetPlayerData();
        Title = "装備解除の確認";
        var strBuilder = new System.Text.StringBuilder();
        strBuilder.Append(colorWord);
        
        strBuilder.AppendLine( getRequireJwewlMsg( JEWEL ) );
        strBuilder.AppendLine( "装備している武具をはずしますか？" );
        strBuilder.Append("はずした武具は再び装備することができます。[-]");

        JewelMessageLabel.text = getHasJewelMsg( sData.Jewel );

        if( sData.Jewel < JEWEL ) showLackJewelMsg(true);
        else                      showLackJewelMsg(false);

        MessageLabel     .text = strBuilder  .ToString();
        BuyCountLabel    .text = "×" + JEWEL.ToString("#,###0");
        HidedCallback          = unEquipCallback;
        NoCallback             = null;

        show();
    }

    public void showRecoverStamina(Action okCallback)
    {
        GoShopLabel.text = "やめる";
        ButtonLabelWord = "回復";
        ButtonWidth = 220;

        var sData = SharePlayerDB.Instance.GetPlayerData();
        Title = "スタミナが足りません";

        var iData        = ShareItemDB.Instance.GetStaminaTicketStore( );
        // Tickets come first: if any stamina ticket is in store, the cost is one ticket; otherwise
        // it is jewels at the max-stamina price.
        var paychargeMode  = ( 0 == iData.Count ) ? BUY_TYPE.JEWEL : BUY_TYPE.TICKET;

        //? コストチケットのアイテム
        var itemInfo = default( TicketInformation );
        if( BUY_TYPE.TICKET == paychargeMode )
            itemInfo =  ShareItemDB.Instance.GetTicketInfoByNo( iData.ItemNo );
        updateBuyIcon( itemInfo );

        //? 回復に必要な聖霊石
        var jewelCost   = ShareShop.Instance.GetMaxStaminaPrice();
        // The castle's maximum stamina is shown as the amount that will be recovered.
        var subTitle  = ShareFactoryDB.INSTANCE.GetCastleData().MaxStamina;

        var strBuilder = new System.Text.StringBuilder();
        strBuilder.Append(colorWord);
        
        if( BUY_TYPE.JEWEL == paychargeMode ) strBuilder.AppendFormat( "{0}聖霊石{1:#,###0}個[-]で\n"    , colorJeweWord, jewelCost );
        else                                  strBuilder.AppendFormat( "{0}{1}1枚[-]で\n", colorJeweWord, itemInfo.Name );
        strBuilder.AppendFormat("スタミナを{0}回復しますか？", subTitle);
        strBuilder.Append("[-]");
        MessageLabel.text  = strBuilder.ToString();

        // The lack check applies only to jewel payment. In ticket mode, the lack state left by the
        // last reset stays as it is.
        if( BUY_TYPE.JEWEL == paychargeMode )
        {
            JewelMessageLabel.text  = getHasJewelMsg( sData.Jewel );
            if( sData.Jewel < jewelCost ) showLackJewelMsg(true);
            else                          showLackJewelMsg(false);
            BuyCountLabel.text    = "×" + jewelCost.ToString("#,###0");
        }
        else
        {
            JewelMessageLabel.text = getHasTicketMsg( itemInfo );
            BuyCountLabel.text     = "×" + 1;
        }

        // The Yes handler hides and resets the window before running this. The communication
        // indicator then stays on until the server answers.
        HidedCallback = () => {
            GUI_ServerCommunicate.Instance.show = true;
            ShareShop.Instance.BuyStaminaMaxAsync(paychargeMode, delegate (SERVER_SHOP_CODE shopCode, SERVER_CODE serverCode) {
                GUI_ServerCommunicate.Instance.show = false;

                // reset runs again inside the reply, so the callbacks and layout are cleared
                // whether the purchase worked or not.
                reset();

                // ショップ通信中にエラー発生
                if( shopCode != SERVER_SHOP_CODE.SUCCESS || serverCode != SERVER_CODE.SUCCESS ) {
                    ShareAction.Instance.GameAction( ACTION.TAP, null );
                    HidedCallback = null;
                    // Server errors are shown through the basic alert held by this content's
                    // window.
                    GUI_TownB_AlertBasic alert = basicWindow.realContents.alertBasicC;
                    alert.showServerCommonError( (int)shopCode, serverCode, null );
                    return;
                }

                ShareAction.Instance.GameAction( ACTION.BUY, null );

                // On success the alert is hidden before okCallback runs. A null okCallback is
                // allowed.
                hide();
                if( okCallback != null ) okCallback();
            } );
        };

        NoCallback = null;
        
        show();
    }

    public void showRecoverVsMedal(TicketInformation       iInfo,
                                   Action                  okCallback)
    {
        var item              = iInfo;
        GoShopLabel.text = "やめる";
        ButtonLabelWord = "回復";
        ButtonWidth = 220;
        Title = "VSメダルが足りません";

        //? コストチケットのアイテム
        updateBuyIcon( item );

        var strBuilder = new System.Text.StringBuilder();
        strBuilder.Append(colorWord);
        
        strBuilder.AppendFormat( "{0}{1}1枚[-]で\n"         , colorJeweWord, item.Name );
        strBuilder.AppendFormat( "VSメダルを{0}3[-]枚回復しますか？", colorJeweWord );
        strBuilder.Append("[-]");

        MessageLabel.text  = strBuilder.ToString();

        JewelMessageLabel.text = getHasTicketMsg( item );
        BuyCountLabel.text     = "×" + 1;

        Action callback = new Action(() =>
            {
                // Builds the purchase by hand, paid with one ticket of item.NoTicket under cost
                // status TICKET.
                var itemSD = new ShopItemData("0", string.Empty, 3, 0, item.NoTicket, 1);
                itemSD.costSatus = BUY_TYPE.TICKET;
                GUI_ServerCommunicate.Instance.show = true;
                ShareShop.Instance.BuyVsMedalAsync(itemSD, delegate (SERVER_SHOP_CODE shopCode, SERVER_CODE serverCode) {
                    GUI_ServerCommunicate.Instance.show = false;
                    // ショップ通信中にエラー発生
                    if (shopCode != SERVER_SHOP_CODE.SUCCESS || serverCode != SERVER_CODE.SUCCESS) {
                        // Errors here go through the shared window instance, and the function
                        // returns without calling okCallback.
                        GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                        alert.showServerCommonError((int)shopCode, serverCode, null);
                        return;
                    }

                    // okCallback is called without a null check, so callers must pass one.
                    okCallback();
                });
        });

        HidedCallback = callback;
        NoCallback    = null;
        
        show();
    }

   public void showExploreForceComplete ( int jewel, Action callback, Action cancelCallback = null)
    {
        // Uses the same layout as the factory completion alert, always priced in jewels.
        updateBuyIcon();

        GoShopLabel.      text = "やめる";

        var complateWord = "探索を今すぐ終わらせますか？";
        Title    = "今すぐ完了させる";
        LackJewelLabel.text = "完了";

        var plData = SharePlayerDB.Instance.GetPlayerData();

            var strBuilder = new System.Text.StringBuilder();
            strBuilder.Append(colorWord);
            
            strBuilder.AppendLine( getRequireJwewlMsg( jewel ) );
            strBuilder.Append( complateWord );
            strBuilder.Append("[-]");
            
        MessageLabel.     text = strBuilder.ToString();

        JewelMessageLabel.text = getHasJewelMsg( plData.Jewel );
        BuyCountLabel.    text = "×" + jewel.ToString("#,###0");

            if( plData.Jewel < jewel ) showLackJewelMsg(true);
        else                      showLackJewelMsg(false);

        HidedCallback = callback;
        NoCallback    = cancelCallback;

        show();
    }


    void Awake()
    {
        // The click handlers are registered once, when the component wakes.
        observeEvt();
    }

    /// <summary>
    /// Puts the alert back to its default state: no callbacks, NormalWidth buttons, the default
    /// label, standard height, no lack message and the jewel icon.
    /// </summary>
    void reset()
    {
        NoCallback = null;
        HidedCallback = null;
        ButtonWidth = NormalWidth;
        ButtonLabelWord = "購入";
        ConfirmHeight = StandardHeight;
        showLackJewelMsg( false );
        updateBuyIcon();
    }

    void observeEvt()
    {
        // The sequence is hide, play the cancel action, capture NoCallback, reset, then run the
        // captured callback.
        UIEventListener.Get(NoButton.gameObject).onClick += delegate (GameObject Object) {
            hide();

            ShareAction.Instance.GameAction( ACTION.CANCEL, null );

            // The callback is captured before reset because reset nulls both fields. Running it
            // last means any show it starts is not undone by reset.
            Action cancel = NoCallback;
            reset();
            if( cancel != null ) cancel();
        };

        UIEventListener.Get(YesButton.gameObject).onClick += delegate (GameObject Object) {
            hide();

            Action callback = HidedCallback;
            reset();
            if( callback != null ) callback();
        };

        UIEventListener.Get(GoShopButton.gameObject).onClick += delegate (GameObject Object) {
            ShareAction.Instance.GameAction( ACTION.OK, null );
            GUI_TownB_MainContentController basic = GUI_TownB_MainContentController.Instance;
            basic.OpenShop(SHOP_TYPE.JEWEL);
            // Hide and reset wait for the shop's fade-out event, so the alert stays visible during
            // the transition.
            basic.fade.fadeoutEvtAtOnce += () => {
                hide();
                reset();
            };
        };
    }

    /// <summary>
    /// Formats the cost with thousands separators. For example, 1234 reads 1,234 and 0 reads 0.
    /// </summary>
    string getRequireJwewlMsg ( int jewelHave )
    {
        return string.Format( "{0}聖霊石{1:#,###0}個[-]で", this.colorJeweWord, jewelHave );
    }
    /// <summary>
    /// ticketHave is the number of tickets to pay, written without separators.
    /// </summary>
    string getRequireTicketMsg ( TicketInformation itemInfo, int ticketHave )
    {
        return string.Format( "{0}{1}{2}枚[-]で", this.colorJeweWord, itemInfo.Name, ticketHave );
    }

    string getHasJewelMsg      ( int jewelNum )
    {
        return string.Format( "{0}聖霊石を{1}{2:#,###0}[-]個所持しています。[-]", this.colorWord, this.colorJeweWord, jewelNum );
    }

    string getHasTicketMsg( TicketInformation itemInfo )
    {
        // The held count is the Count of the store entry looked up by the ticket's number.
        var iData = ShareItemDB.Instance.GetTicketStoreByTicketNo( itemInfo.NoTicket );

        return string.Format( "{0}{1}を{2}{3}[-]枚所持しています。[-]", 
            this.colorWord, itemInfo.Name, this.colorJeweWord, iData.Count
        );
    }

    void showLackJewelMsg( bool isLack )
    {
        // The height restarts from StandardHeight on every call, so repeated lack calls never add
        // 30 twice.
        ConfirmHeight = StandardHeight;

        if( isLack ) ConfirmHeight += 30;

        LackJewelLabel  .gameObject.SetActive(isLack);
        GoShopButton    .gameObject.SetActive(isLack);
        YesButton       .gameObject.SetActive(!isLack);

        var pos                   = MessageLabel.transform.localPosition;
        // The message sits at y 100 when the lack line is shown and at y 70 otherwise.
        pos.y                     = isLack ? 100 : 70;
        MessageLabel.transform.localPosition = pos;
    }

    void updateBuyIcon( TicketInformation iInfo = null )
    {
        // A null ticket means a jewel price, which uses the fixed jewel sprite.
        if( null == iInfo ) CostIcon.spriteName = "Jewel_01";
        else                CostIcon.spriteName = GUI_SpriteName.Instance.GetTicketIcon( iInfo.IconNo );

        var aSd       = CostIcon.GetAtlasSprite();
        // The icon extends left by its padded width and is centred vertically. For example, a
        // sprite 40 wide with padding 2 and 2 gets a left anchor of -44, and a padded height of 37
        // gives ceil(18.5) = 19, so the anchors are -19 and 19.
        var adjSize   = ( aSd.width + aSd.paddingLeft + aSd.paddingRight );
        var halfHSize = Mathf.CeilToInt( ( aSd.height + aSd.paddingBottom + aSd.paddingTop ) / 2f );
        var uiWgt     = CostIcon.GetComponent<UIWidget>();
        uiWgt.leftAnchor.  absolute = -adjSize;
        uiWgt.bottomAnchor.absolute = -halfHSize;
        uiWgt.topAnchor.   absolute = halfHSize;
    }
}
