/*
 * Shows a facility submenu for one FACTORY_TYPE (castle, barracks, plant or defense), filling its
 * title, level and icon from ShareFactoryDB and keeping its level-up controls in step with that
 * data. Awake binds the four progress buttons to their facility data and subscribes to the DB's
 * level-up start and completion events, and OnDestroy removes the same handlers. Show records the
 * chosen type, and UpdateIcon checks it so that an event for another facility leaves the header
 * alone. While a facility's data reports IsLevelUp, its level-up button is swapped for a progress
 * button. On completion the button comes back, and the header and max-level state are refreshed.
 */
using UnityEngine;
using Share;

/// <summary>
/// つくる施設のサブメニュー
/// </summary>
public class GUI_TownB_FactorySubMenu : GUI_TownB_SubMenu {

    [SerializeField]
    private UILabel _titleLabel;

    [SerializeField]
    private UILabel _levelLabel;

    [SerializeField]
    private UISprite _factoryIconSprite;

    [SerializeField]
    private GameObject _kingCastleSubMenuContent;

    [SerializeField]
    private GameObject _barracksSubMenuContent;

    [SerializeField]
    private GameObject _plantSubMenuContent;

    [SerializeField]
    private GameObject _defenseSubMenuContent;

    [SerializeField]
    private GUI_TownB_ContentEventCount _barracksEventCount;

    [SerializeField]
    private GUI_TownB_ContentEventCount _plantEventCount;

    [SerializeField]
    private UIButton _barracksLevelUpButton;

    [SerializeField]
    private UIButton _barracksFYAAFormationButton;

    [SerializeField]
    private UIButton _barracksEquipmentManufactureButton;

    [SerializeField]
    private UIButton _plantManufactureButton;

    [SerializeField]
    private UIButton _plantLevelUpButton;

    [SerializeField]
    private UIButton _plantDispatchButton;

    [SerializeField]
    private UIButton _plantExploreResearchButton;

    [SerializeField]
    private UIButton _plantRakkyoCommandButton;

    [SerializeField]
    private UIButton _defenseDispatchButton;

    [SerializeField]
    private UIButton _defenseLevelUpButton;

    [SerializeField]
    private UIButton _plantDismantleButton;

    [SerializeField]
    private UIButton _barracksSTFormationButton;

    [SerializeField]
    private GUI_TownB_ProgressButton _orderProgressButton;

    [SerializeField]
    private GUI_TownB_ProgressButton _manufactureProgressButton;

    [SerializeField]
    private GUI_TownB_ProgressButton _defenseProgressButton;

    [SerializeField]
    private GUI_TownB_ProgressButton _plantResearchProgressButton;

    [SerializeField]
    private GUI_TownB_ResearchCompletion _researchCompletion;

    [SerializeField]
    private UILabel _barracksMaxLevelLabel;

    [SerializeField]
    private UILabel _plantMaxLevelLabel;

    [SerializeField]
    private UILabel _defenseMaxLevelLabel;

    /// <summary>
    /// Set by Show before UpdateIcon runs. Until the first Show it holds the enum's default value,
    /// so completion events for other facilities are ignored.
    /// </summary>
    private FACTORY_TYPE _shownFactoryType;

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake() {
        // Runs the base submenu setup before this class binds data and subscribes to events.
        base.Awake();

        var db = ShareFactoryDB.INSTANCE;

        // Plant data is bound twice: to _manufactureProgressButton, which shows plant level-up
        // progress, and to _plantResearchProgressButton, which is used for research completion.
        _orderProgressButton.init(db.GetBarracksData());
        _manufactureProgressButton.init(db.GetPlantData());
        _defenseProgressButton.init(db.GetDefenseData());
        _plantResearchProgressButton.init(db.GetPlantData());

        // The subscriptions last until OnDestroy, so the handlers also run while the menu's
        // GameObject is inactive.
        ObserveEvt();
    }

    /// <summary>
    /// Some property names differ from their fields. barracksResearchButton returns
    /// _barracksFYAAFormationButton, and plantResearchButton returns _plantExploreResearchButton.
    /// </summary>
    public UIButton barracksResearchButton {
        get { return _barracksFYAAFormationButton; }
    }

    public UIButton barracksManufactureButton {
        get { return _barracksEquipmentManufactureButton; }
    }

    public UIButton plantManufactureButton {
        get { return _plantManufactureButton; }
    }

    public UIButton plantLevelUpButton {
        get { return _plantLevelUpButton; }
    }

    public UIButton plantDispatchButton {
        get { return _plantDispatchButton; }
    }

    public UIButton plantResearchButton {
        get { return _plantExploreResearchButton; }
    }

    public UIButton plantRakkyoCommandeButton {
        get { return _plantRakkyoCommandButton; }
    }

    public UIButton defenseDispatchButton {
        get { return _defenseDispatchButton; }
    }

    public UIButton plantDismantleButton {
        get { return _plantDismantleButton; }
    }

    public UIButton barracksSTFormationButton {
        get { return _barracksSTFormationButton; }
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy() {
        // Without this, the ShareFactoryDB singleton would keep delegates to this destroyed
        // component and call them on later level-up events.
        RemoveEvt();
    }

    public void Show(FACTORY_TYPE factoryType, GUI_FactoryProperties factoryProperties) {
        // All four panels are turned off first, so only the one chosen below stays active. A type
        // with no matching case leaves all four hidden.
        _kingCastleSubMenuContent.SetActive(false);
        _barracksSubMenuContent.SetActive(false);
        _plantSubMenuContent.SetActive(false);
        _defenseSubMenuContent.SetActive(false);

        // This must be set before UpdateIcon is called below, or UpdateIcon's guard would return
        // early and leave a stale header.
        _shownFactoryType = factoryType;

        switch (factoryType) {
            case FACTORY_TYPE.KING_CASTLE:
                _kingCastleSubMenuContent.SetActive(true);
                break;
            case FACTORY_TYPE.BARRACKS:
                _barracksSubMenuContent.SetActive(true);
                ShowBarracksLevelUpProgress();
                ShowBarracksMaxLevelLabel();
                break;
            case FACTORY_TYPE.PLANT:
                _plantSubMenuContent.SetActive(true);
                ShowPlantLevelUpProgress();
                ShowPlantDismantleProgress();
                ShowPlantDismantleCompletion();
                ShowPlantMaxLevelLabel();
                break;
            case FACTORY_TYPE.DEFENSE:
                _defenseSubMenuContent.SetActive(true);
                ShowDefenseLevelUpProgress();
                ShowDefenceMaxLevelLabel();
                break;
        }

        // For a type with no matching case, the title becomes empty and the level shows 0, but the
        // menu is still activated.
        UpdateIcon(factoryType);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the header from the facility's current data. For example, barracks at level 3 gets
    /// its fixed Japanese name, the level prefix followed by "3", and the sprite that
    /// GUI_SpriteName returns for (BARRACKS, 3).
    /// </summary>
    private void UpdateIcon(FACTORY_TYPE factoryType) {
        // Completion handlers call this for their own facility. The header is only rewritten when
        // that facility is the one on screen.
        if(factoryType != _shownFactoryType) {
            return;
        }

        string name = string.Empty;
        int level = 0;
        var db = ShareFactoryDB.INSTANCE;
        switch (factoryType) {
            case FACTORY_TYPE.KING_CASTLE: {
                    var d = db.GetCastleData();
                    name = "王城";
                    level = d.Level;
                }
                break;
            case FACTORY_TYPE.BARRACKS: {
                    var d = db.GetBarracksData();
                    name = "兵舎";
                    level = d.level;
                }
                break;
            case FACTORY_TYPE.PLANT: {
                    var d = db.GetPlantData();
                    name = "研究所";
                    level = d.level;
                }
                break;
            case FACTORY_TYPE.DEFENSE: {
                    var d = db.GetDefenseData();
                    name = "防衛施設";
                    level = d.level;
                }
                break;
        }

        _titleLabel.text = name;
        _levelLabel.text = "レベル:" + level;
        _factoryIconSprite.spriteName = GUI_SpriteName.Instance.GetFactoryIcon(factoryType, level);
    }

    /// <summary>
    /// 監視
    /// </summary>
    private void ObserveEvt() {
        AddEvt();
    }

    /// <summary>
    /// The three start events each route to a ShowXLevelUpProgress handler. The three completion
    /// events each route to a CompleteXLevelUp handler.
    /// </summary>
    private void AddEvt() {
        var db = ShareFactoryDB.INSTANCE;

        db.StartLevelUpBarracksEvt += ShowBarracksLevelUpProgress;
        db.StartLevelUpPlantEvt += ShowPlantLevelUpProgress;
        db.StartLevelUpDefenseEvt += ShowDefenseLevelUpProgress;
        db.LevelUpBarracksEvt += CompleteBarracksLevelUp;
        db.LevelUpPlantEvt += CompletePlantLevelUp;
        db.LevelUpDefenseEvt += CompleteDefenseLevelUp;
    }

    /// <summary>
    /// This must mirror AddEvt handler for handler, because any handler left subscribed stays
    /// attached to the singleton.
    /// </summary>
    private void RemoveEvt() {
        var db = ShareFactoryDB.INSTANCE;

        db.StartLevelUpBarracksEvt -= ShowBarracksLevelUpProgress;
        db.StartLevelUpPlantEvt -= ShowPlantLevelUpProgress;
        db.StartLevelUpDefenseEvt -= ShowDefenseLevelUpProgress;
        db.LevelUpBarracksEvt -= CompleteBarracksLevelUp;
        db.LevelUpPlantEvt -= CompletePlantLevelUp;
        db.LevelUpDefenseEvt -= CompleteDefenseLevelUp;

    }

    /// <summary>
    /// Called from Show and from StartLevelUpBarracksEvt. When IsLevelUp is true, the level-up
    /// button is hidden and the progress button shown; when it is false, the reverse happens. The
    /// same pattern repeats for the plant and defense.
    /// </summary>
    private void ShowBarracksLevelUpProgress() {
        var barracksData = ShareFactoryDB.INSTANCE.GetBarracksData();

        if(barracksData.IsLevelUp) {
            ShowProgressButton(_barracksLevelUpButton, _orderProgressButton);
        } else {
            HideProgressButton(_barracksLevelUpButton, _orderProgressButton);
        }

    }

    private void ShowPlantLevelUpProgress() {
        var plantData = ShareFactoryDB.INSTANCE.GetPlantData();

        if (plantData.IsLevelUp) {
            ShowProgressButton(_plantLevelUpButton, _manufactureProgressButton);
        } else {
            HideProgressButton(_plantLevelUpButton, _manufactureProgressButton);
        }

    }

    private void ShowDefenseLevelUpProgress() {
        var defenseData = ShareFactoryDB.INSTANCE.GetDefenseData();

        if (defenseData.IsLevelUp) {
            ShowProgressButton(_defenseLevelUpButton, _defenseProgressButton);
        } else {
            HideProgressButton(_defenseLevelUpButton, _defenseProgressButton);
        }

    }

    private void ShowPlantDismantleProgress() {}

    private void ShowPlantDismantleCompletion() {}

    private void ShowProgressButton(UIButton button, GUI_TownB_ProgressButton progressButton) {
        // A null button returns before the progress button is shown.
        if(button == null) { return; }
        button.gameObject.SetActive(false);
        progressButton.show();
    }

    private void HideProgressButton(UIButton button, GUI_TownB_ProgressButton progressButton) {
        button.gameObject.SetActive(true);
        // The progress button is hidden by deactivating its GameObject directly, while showing it
        // goes through its own show method.
        progressButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes completion to the progress button with the BARRACKS type and the levelUp progress
    /// type, then restores the level-up button. The header and max-level state are refreshed
    /// because the level has changed and may now be at the cap.
    /// </summary>
    private void CompleteBarracksLevelUp() {
        _orderProgressButton.afterCompleteProc(FACTORY_TYPE.BARRACKS, GUI_TownB_ProgressButton.ProgressType.levelUp);

        _barracksLevelUpButton.gameObject.SetActive(true);

        UpdateIcon(FACTORY_TYPE.BARRACKS);
        ShowBarracksMaxLevelLabel();
    }

    private void CompletePlantLevelUp() {
        _manufactureProgressButton.afterCompleteProc(FACTORY_TYPE.PLANT, GUI_TownB_ProgressButton.ProgressType.levelUp);

        _plantLevelUpButton.gameObject.SetActive(true);

        UpdateIcon(FACTORY_TYPE.PLANT);
        ShowPlantMaxLevelLabel();
    }

    private void CompleteDefenseLevelUp() {
        _defenseProgressButton.afterCompleteProc(FACTORY_TYPE.DEFENSE, GUI_TownB_ProgressButton.ProgressType.levelUp);

        _defenseLevelUpButton.gameObject.SetActive(true);

        UpdateIcon(FACTORY_TYPE.DEFENSE);
        ShowDefenceMaxLevelLabel();
    }

    private void CompleteResearch() {
        _plantResearchProgressButton.afterCompleteProc(FACTORY_TYPE.PLANT, GUI_TownB_ProgressButton.ProgressType.research);
        // The explore-research button stays hidden until the callback given to
        // _researchCompletion.show runs. That callback tells the DB the findings were closed
        // (true), shows the button again and hides the completion panel.
        _plantExploreResearchButton.gameObject.SetActive(false);

        _researchCompletion.show(() => {
            var shareDB = ShareFactoryDB.INSTANCE;
            shareDB.NotifyClosePlantResearchFindings(true);

            _plantExploreResearchButton.gameObject.SetActive(true);

            _researchCompletion.hide();
        });
    }

    /// <summary>
    /// 兵舎の最大レベルラベルを表示
    /// </summary>
    private void ShowBarracksMaxLevelLabel() {
        var data = ShareFactoryDB.INSTANCE.GetBarracksData();

        // When IsNextLevelNone is true, the max-level label appears and the level-up button's
        // animation component is disabled. When it is false, the label hides and the animation is
        // enabled.
        _barracksMaxLevelLabel.gameObject.SetActive(data.IsNextLevelNone);
        _barracksLevelUpButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = !data.IsNextLevelNone;
    }

    /// <summary>
    /// 研究所の最大レベルラベルを表示
    /// </summary>
    private void ShowPlantMaxLevelLabel() {
        var data = ShareFactoryDB.INSTANCE.GetPlantData();

        _plantMaxLevelLabel.gameObject.SetActive(data.IsNextLevelNone);
        _plantLevelUpButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = !data.IsNextLevelNone;
    }

    /// <summary>
    /// 防衛設備の最大レベルラベルを表示
    /// </summary>
    private void ShowDefenceMaxLevelLabel() {
        var data = ShareFactoryDB.INSTANCE.GetDefenseData();

        _defenseMaxLevelLabel.gameObject.SetActive(data.IsNextLevelNone);
        _defenseLevelUpButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = !data.IsNextLevelNone;
    }

}
