/*
 * Confirmation screen for raising the level of a barracks, plant or defense facility. show sets
 * FacType, which fills the title, topic ID and name label, and then opens the screen; showing
 * reloads castle and player data, and updateUi fills every label and decides whether rank or gold
 * falls short. The level-up click handler, added once in Awake, shows an alert for a shortfall and
 * otherwise sends the matching async request, going back on success. Barracks list weapon recipes
 * in a ring scroll view; the other two show a current-to-next value.
 */
using Gui;
using Share;
using System;
using System.Linq;
using System.Text;
using UnityEngine;

[GUI_TownB_Contents("GUI/Contents/FactoryLevelUp")]
public class GUI_TownB_FactoryLevelUp : GUI_TownB_Contents
{
    // 工場名.
    [SerializeField]
    private UILabel baFactoryName;
    // 工場アイコン.
    [SerializeField]
    private UISprite spFactoryIcon;
    // 現在レベル.
    [SerializeField]
    private UILabel lbCurrentLevel;
    // 変わること.
    [SerializeField]
    private UILabel lbWhatDoesChange;
    // 必要なランク:
    [SerializeField]
    private UILabel lbRankExists;
    // 必要なゴールド:
    [SerializeField]
    private UILabel lbGoldExists;
    // 必要な時間:
    [SerializeField]
    private UILabel lbHour;
    // 確認メッセージ.
    [SerializeField]
    private UILabel lbDialog;
    /// <summary>
    /// Shown by updateUi only for barracks and hidden in OnDisable, so it does not stay visible
    /// when a different facility type is opened next.
    /// </summary>
    [SerializeField]
    private UIDragScrollView objNewWeaponLabelDragontrol;
    // 変化情報画像.
    [SerializeField]
    private UISprite obBarracksView;
    // 変化情報テキスト.
    [SerializeField]
    private UILabel lbChangeInfo;
    // レベルアップボタン.
    [SerializeField]
    private UIButton btLevelUpCmd;

    // リストビュー.
    [SerializeField]
    private kgRingScrollView objRingScrollView;

    // 各ボタン画像.
    [SerializeField]
    private UISprite spWhiteLine;
    [SerializeField]
    private UISprite spOrangeDeco;
    [SerializeField]
    private UISprite spButtonFlame;

    // 不足かどうかの判定.
    private bool isRankOver;
    /// <summary>
    /// Both flags are written through IsRankOver and IsShortage in updateUi so their labels get
    /// recoloured; the click handler reads the fields directly.
    /// </summary>
    private bool isShortage;

    // 工場の種類です.
    private FACTORY_TYPE facType;

    /// <summary>
    /// Loaded in showing; updateUi compares their Fame and Gold against the facility's
    /// requirements.
    /// </summary>
    private CastleData castleData;
    private SharePlayerData playerData;
    /// <summary>
    /// Null until updateUi gets data for the current type; while null, clicks on the level-up
    /// button do nothing.
    /// </summary>
    private FactoryBaseData factoryBaseData;
    private string[] textFormat;

    // ボタンの元の色.
    private Color btLevelUpCmdSpriteNomalColor;
    /// <summary>
    /// These colours and the normal colour above are copied from the button in Awake before
    /// enableBtLevelUp overwrites them, so an enabled button can get its original look back.
    /// </summary>
    private Color disableColor;
    private Color btLevelUpCmdSpritePressedColor;
    private Color btLevelUpCmdSpriteHoverColor;

    public FACTORY_TYPE FacType
    {
        get
        {
            return this.facType;
        }
        set
        {
            this.facType = value;
            // Title and topic ID are set only for the three known types; any other value leaves
            // them as they were.
            switch (this.facType)
            {
                case FACTORY_TYPE.BARRACKS:
                    this.contentsTitle = "兵舎レベルアップ";
                    this.topicID = "levelUpBarracks";
                    break;
                case FACTORY_TYPE.DEFENSE:
                    this.contentsTitle = "防衛施設レベルアップ";
                    this.topicID = "levelUpDefense";
                    break;
                case FACTORY_TYPE.PLANT:
                    this.contentsTitle = "研究所レベルアップ";
                    this.topicID = "levelUpPlant";
                    break;
            }
            // 設定
            this.baFactoryName.text = this.FacName;
        }
    }
    public string FacName
    {
        get
        {
            // A type outside the three gives an empty name, which then appears in the name label,
            // the dialog and the gold alert title.
            switch (this.FacType)
            {
                case FACTORY_TYPE.BARRACKS:
                    return "兵舎";
                case FACTORY_TYPE.PLANT:
                    return "研究所";
                case FACTORY_TYPE.DEFENSE:
                    return "防衛施設";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// 画面タイプを設定します.
    /// </summary>
    public void show(FACTORY_TYPE type)
    {
        // The type is set before Open because updateUi and the click handler both switch on it.
        this.FacType = type;
    
        this.controller.Open<GUI_TownB_FactoryLevelUp>();
    }

    /// <summary>
    /// Only the left, right and top anchors follow the main frame; the bottom anchor keeps whatever
    /// the widget was configured with.
    /// </summary>
    public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel scrollView) 
    {
        var panel = this.GetComponent <UIWidget> ();

        panel.leftAnchor.target = layout.MainFrame;
        panel.rightAnchor.target = layout.MainFrame;
        panel.topAnchor.target = layout.MainFrame;
    }

    /// <summary>
    /// Runs once per instance, so the click handler is added only once. The ring list's panel gets
    /// one depth above sortingOrder so it draws above this screen, and the button colours are saved
    /// before anything recolours the button.
    /// </summary>
    void Awake()
    {
        // ListViewの位置調整.
        objRingScrollView.Panel.depth = this.sortingOrder + 1;

        btLevelUpCmdSpriteNomalColor = btLevelUpCmd.defaultColor;
        disableColor = btLevelUpCmd.disabledColor;
        btLevelUpCmdSpritePressedColor = btLevelUpCmd.pressed;
        btLevelUpCmdSpriteHoverColor = btLevelUpCmd.hover;

        // Given to ShareUtils.ToTimeString for the required time; by their text, arguments 0 to 3
        // are days, hours, minutes and seconds, and ToTimeString chooses which entry to use.
        textFormat = new string[]
        {
            "{0} 日 {1} 時間",
            "{1} 時間 {2:d2} 分",
            "{2} 分",
            "{3} 秒",
        };

        observeEvt();
    }

    void OnEnable()
    {
        // The side panel shows only gold, moved to y 120; OnDisable restores the position and
        // hides the panel again.
        _side.playerDataInfo.show(true);
        _side.setY(_side.playerDataInfo, 120);
        _side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.gold);
    }

    void OnDisable()
    {
        _side.restoreY(_side.playerDataInfo);
        _side.hide();
        // Both per-type views are hidden so that the next updateUi turns on only the one for the
        // new type.
        objNewWeaponLabelDragontrol.gameObject.SetActive(false);
        obBarracksView.gameObject.SetActive(false);
    }

    protected override void showing()
    {
        // Runs each time the screen is shown, so the rank and gold checks use current castle and
        // player data.
        castleData = ShareFactoryDB.Instance.GetCastleData();
        playerData = SharePlayerDB.Instance.GetPlayerData();

        updateUi();
    }

    // Logics.
    private void observeEvt()
    {
        UIEventListener.Get(this.btLevelUpCmd.gameObject).onClick += (go) =>
        {
            // Null means updateUi found no data for this type, so the click is ignored.
            if (null == this.factoryBaseData)
            {
                return;
            }
            // Rank is checked before gold, so when both fall short only the rank alert appears.
            if (this.isRankOver)
            {
                ShareAction.Instance.GameAction(
                    Share.ACTION.TAP
                );

                var genericAlert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                var title = "国家ランクが足りません";
                var sb = new StringBuilder();
                sb.AppendLine("まだレベルアップできる");
                sb.AppendLine("国家ランクに達していません。");
                sb.Append("先に国家ランクを上げてください。");
                genericAlert.show(title, sb.ToString(), null);
                return;
            }
            if (this.isShortage)
            {
                ShareAction.Instance.GameAction(
                    Share.ACTION.TAP
                );

                var genericAlert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                genericAlert.showLackGold(
                    this.FacName + "のレベルアップ",
                    "レベルアップすることができません。"
                );

                return;
            }
            this.startLevelUp();
        };
    }

    private void startLevelUp()
    {
        // The communicating indicator stays up until the server callback hides it.
        GUI_ServerCommunicate.Instance.show = true;

        this.startLevelUpCommonProc((responceNum, code) =>
        {
            GUI_ServerCommunicate.Instance.show = false;

            // Failure is any nonzero response number or any code other than SUCCESS; response 0
            // with SUCCESS is the only path that continues.
            if ((responceNum != 0) ||
                (code != SERVER_CODE.SUCCESS))
            {
                ShareAction.Instance.GameAction(
                    Share.ACTION.TAP
                );

                var genericAlert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                genericAlert.showServerCommonError(responceNum, code, null);
                return;
            }

            // On success the START action is recorded with "LevelUp", and the controller goes
            // back, leaving this screen.
            ShareAction.Instance.GameAction(
                Share.ACTION.START,
                "LevelUp"
            );

            //--------------------------
            // 各工場画面に移行.
            //--------------------------
            GUI_TownB_MainContentController.Instance.Back();
        });
    }

    /// <summary>
    /// Sends the async level-up request for the current type and passes the first callback value on
    /// as an int. For a type outside the three, no request is sent and action is never called, so
    /// the indicator is hidden here instead.
    /// </summary>
    private void startLevelUpCommonProc(
        Action<int, SERVER_CODE> action)
    {
        Action<int, SERVER_CODE> proc = action;

        var instShareFactoryDB = ShareFactoryDB.Instance;
        switch (this.FacType)
        {
            case FACTORY_TYPE.BARRACKS:
                instShareFactoryDB.StartLevelUpBarracksAsync(
                    (code, retCode) =>
                    {
                        proc((int)code, retCode);
                    });
                break;
            case FACTORY_TYPE.PLANT:
                instShareFactoryDB.LevelUpPlantAsync(
                    (code, retCode) =>
                    {
                        proc((int)code, retCode);
                    });
                break;
            case FACTORY_TYPE.DEFENSE:
                instShareFactoryDB.LevelUpDefenseAsync(
                    (code, retCode) =>
                    {
                        proc((int)code, retCode);
                    });
                break;
            default:
                GUI_ServerCommunicate.Instance.show = false;
                break;
        }
    }

    private void updateUi()
    {
        ShareFactoryDB instFactoryDB = ShareFactoryDB.Instance;
        switch (this.FacType)
        {
            // Each type loads its own data and sets the text describing what the level-up changes.
            case FACTORY_TYPE.BARRACKS:
                this.factoryBaseData = instFactoryDB.GetBarracksData();
                this.lbWhatDoesChange.text =
                    "新しい武具が" +
                    "\n" +
                    "生産できるようになります。";
                break;
            case FACTORY_TYPE.PLANT:
                this.factoryBaseData = instFactoryDB.GetPlantData();
                this.lbWhatDoesChange.text =
                    "よりレベルの高い結晶を" +
                    "\n" +
                    "練成できるようになります。";
                break;
            case FACTORY_TYPE.DEFENSE:
                this.factoryBaseData = instFactoryDB.GetDefenseData();
                this.lbWhatDoesChange.text =
                    "城壁の耐久力が上昇します。";
                break;
        }

        // Without data, the labels keep their previous text and the button keeps its previous
        // colours.
        if (null == this.factoryBaseData)
        {
            return;
        }

        // The dialog asks about the next level: a current level of 3 produces レベル4.
        this.lbDialog.text =
            String.Format(
                "{0}を " +
                "レベル{1} " +
                "にしますか？",
                this.FacName,
                this.factoryBaseData.level + 1
            );
        this.spFactoryIcon.spriteName =
            GUI_SpriteName.Instance.GetFactoryIcon(
                this.FacType,
                this.factoryBaseData.level);
        this.lbCurrentLevel.text =
            "レベル:" + this.factoryBaseData.level;
        this.lbRankExists.text =
            this.factoryBaseData.RequiredFame.ToString();
        // "#,###0" groups thousands: 12345 shows as 12,345 and 0 shows as 0.
        this.lbGoldExists.text =
            this.factoryBaseData.NeedGold.ToString(
                "#,###0");
        lbHour.text = ShareUtils.ToTimeString(
            this.factoryBaseData.DefaultTime,
            this.textFormat);

        // Equal values count as enough: Fame 10 against RequiredFame 10 is not a shortfall, and
        // the same goes for gold.
        this.IsRankOver = (this.castleData.Fame < this.factoryBaseData.RequiredFame);
        this.IsShortage = (this.playerData.Gold < this.factoryBaseData.NeedGold);

        // Only the colours change; the button still receives clicks, and the click handler then
        // shows the alert for whichever requirement fails.
        this.enableBtLevelUp(!this.isShortage && !this.isRankOver);

        // バラックの場合.
        if (this.FacType == FACTORY_TYPE.BARRACKS)
        {
            this.objNewWeaponLabelDragontrol.gameObject.SetActive(true);
            var barracksData = this.factoryBaseData as BarracksData;

            // 作業場リストが０だったら階層チェックしない.
            if (barracksData.WeaponRecipeInfos.Length == 0)
            {
                // With no recipes, the list is emptied and updateUi stops here without positioning
                // the ring view.
                this.objRingScrollView.ItemCount = 0;
                return;
            }

            // Recipes are sorted by rarity, highest first.
            var workshopList = barracksData.WeaponRecipeInfos
                .OrderByDescending(x => x.WeaponInfo.Rarity)
                .ToArray();
            this.objRingScrollView.ItemCount =
                workshopList.Length;

            var currentVisibleItemIndex = 0;
            UIWidget[] availableWidget = null;
            // Gives the widgets currently laid out and the recipe index of the first one; widget i
            // shows recipe i plus that index, so with a first index of 2, widget 0 shows recipe 2.
            this.objRingScrollView.getAvailableWidget(
                out currentVisibleItemIndex, out availableWidget);

            for (var i = 0; i < availableWidget.Length; ++i)
            {
                var availableWidgetInfo = availableWidget[i];
                var itemIndex = i + currentVisibleItemIndex;
                var itemInfo =
                    availableWidgetInfo
                    .GetComponentInChildren
                    <GUI_TownB_ItemInfoViewS>();

                itemInfo.setRecipe(workshopList[itemIndex], false);
            }

            this.objRingScrollView.updatePosition(0);
        }
        else
        {
            // Plant and defense show the name, a newline, then the current and next values;
            // DefenseGrade 5 with NextDefenseGrade 6 shows 5 → 6.
            this.obBarracksView.gameObject.SetActive(true);

            // テキストを切り替えて表示する.
            string name = string.Empty;
            int nowValue = 0;
            int nextValue = 0;
            switch (this.FacType)
            {
                case FACTORY_TYPE.PLANT:
                    name = "錬成できる結晶のレベル";
                    var plantData = this.factoryBaseData as PlantData;
                    nowValue = plantData.AvailableCount;
                    nextValue = plantData.NextAvailableCount;
                    break;
                case FACTORY_TYPE.DEFENSE:
                    name = "城壁の耐久力";
                    var defenseData = this.factoryBaseData as DefenseData;
                    nowValue = defenseData.DefenseGrade;
                    nextValue = defenseData.NextDefenseGrade;
                    break;
            }
            this.lbChangeInfo.text =
                String.Format(
                    "{0}\n{1} → {2}",
                    name,
                    nowValue,
                    nextValue
                );
        }
    }

    /// <summary>
    /// Sets the normal, pressed and hover colours either to the saved originals or all to the
    /// disabled colour. UpdateColor(true) applies them immediately, and the inner label follows the
    /// normal or disabled colour. CacheColor on the animation component runs last, after the new
    /// colours are in place.
    /// </summary>
    private void enableBtLevelUp(
        bool isEnable = true)
    {
        // ボタンを押せるようにする.
        btLevelUpCmd.defaultColor = isEnable ?
            this.btLevelUpCmdSpriteNomalColor : this.disableColor;
        btLevelUpCmd.pressed = isEnable ?
            this.btLevelUpCmdSpritePressedColor : this.disableColor;
        btLevelUpCmd.hover = isEnable ?
            this.btLevelUpCmdSpriteHoverColor : this.disableColor;
        btLevelUpCmd.UpdateColor(true);

        // 内部テキストの色の変更.
        var lbBtLevelUpCmd =
            btLevelUpCmd.GetComponentInChildren<UILabel>();
        lbBtLevelUpCmd.color = isEnable ?
            this.btLevelUpCmdSpriteNomalColor :
            this.disableColor;

        var animationBtn =
            this.btLevelUpCmd.GetComponent<GUI_BasicButtonAnimation>();
        animationBtn.CacheColor();
    }

    private void disableBtLevelUp()
    {
        this.enableBtLevelUp(false);
    }

    /// <summary>
    /// A shortfall turns the label red; otherwise it gets the fixed colour 80, 64, 31, converted
    /// from bytes to a Color.
    /// </summary>
    private void toLackTextColor(UILabel label, bool isLack)
    {
        var resultColor = isLack ? Color.red :
            (Color)new Color32(80, 64, 31, 255);
        label.color = resultColor;
    }

    // Properties.
    private bool IsRankOver
    {
        get
        {
            return this.isRankOver;
        }
        set
        {
            // Setting either flag through these properties also recolours its requirement label,
            // so updateUi assigns through the properties rather than the fields.
            this.isRankOver = value;
            this.toLackTextColor(this.lbRankExists, this.isRankOver);
        }
    }

    private bool IsShortage
    {
        get
        {
            return this.isShortage;
        }
        set
        {
            this.isShortage = value;
            this.toLackTextColor(this.lbGoldExists, this.isShortage);
        }
    }

    // Accessors.
    public UISprite OrangeDeco
    {
        get
        {
            return this.spOrangeDeco;
        }
    }

    /// <summary>
    /// Returns the same sprite as OrangeDeco.
    /// </summary>
    public UISprite OrangeDecoSprite
    {
        get
        {
            return this.spOrangeDeco;
        }
    }

    public UISprite ButtonFlame
    {
        get
        {
            return this.spButtonFlame;
        }
    }

    public UISprite BarracksView
    {
        get
        {
            return this.obBarracksView;
        }
    }

    public UIButton BtLevelUpCmd
    {
        get
        {
            return this.btLevelUpCmd;
        }
    }
}
