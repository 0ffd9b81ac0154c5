/*
 * Shows a facility's level window for barracks, plant or defense. Setting FactoryType replaces the
 * level-up check component on the level-up button. That component then pushes data back through
 * setFactory, setFactoryInfos and setLvEffectInfos. setFactory caches the data and refreshes the
 * level labels, CanLvUp, the max-level layout, the requirement texts and the sprite visibility, in
 * that order. startLvUp turns a server result into either closing the window or an error alert.
 * showCantLvUpMsg explains a refusal. OnEnable and OnDisable show the side player-data panel with
 * gold and then restore it.
 */
using Share;
using System.Text;
using UnityEngine;

namespace Gui
{
    [GUI_TownB_Contents("GUI/Contents/FactoryLvInfo")]
    public class FactoryLvInfo : GUI_TownB_Contents
    {
        public const int FixedHeightForNormalColor = 10;

        public const int FixedHeightForRedColor = 5;

        [Header("施設情報")]
        [SerializeField]
        private UISprite spriteFactory;
        [SerializeField]
        private UILabel labelWindowTitle;
        [SerializeField]
        private UILabel labelLevel;
        [SerializeField]
        private GameObject goMaximumLvMarker;
        [SerializeField]
        private UILabel[] infoTexts;

        [Header("レベルアップ効果")]
        [SerializeField]
        private UISprite spriteBoundaryLvEffect;
        [SerializeField]
        private UILabel labelNextLevel;
        [SerializeField]
        private UIGrid gdNextLvEffectText;
        [SerializeField]
        private UILabel[] lvEffectTexts;

        [Header("レベルアップ条件")]
        [SerializeField]
        private UISprite spriteBoundaryLvUpNeed;
        [SerializeField]
        private UILabel labelCastleRank;
        [SerializeField]
        private UILabel labelLvUpGold;
        [SerializeField]
        private UILabel labelRequireTime;
        [SerializeField]
        private HomeBtSubWithTimeProc btLvUp;
        [SerializeField]
        private UISprite[] mogList;

        /// <summary>
        /// Remembers the check component that was added, so that a type change can remove it before
        /// adding the next one.
        /// </summary>
        private MonoBehaviour checkLvUp;

        private FactoryBaseData factoryBaseData;

        private FACTORY_TYPE factoryType;

        public UISprite LvUpConditionWindowFrame { get { return this.spriteBoundaryLvUpNeed; } }
        public UILabel LvUpCostText { get { return this.labelLvUpGold; } }
        public UILabel RequireTimeText { get { return this.labelRequireTime; } }
        // The names CityMain's tutorial pointer asks for (level-up button, required rank, gold, time).
        public HomeBtSubWithTimeProc levelUpBtn { get { return this.btLvUp; } }
        public UILabel requiredAcademyLvSprite { get { return this.labelCastleRank; } }
        public UILabel requiredGoldLabel { get { return this.labelLvUpGold; } }
        public UILabel requiredTimeLabel { get { return this.labelRequireTime; } }

        public FACTORY_TYPE FactoryType {
            get { 
                return this.factoryType;
            }
            set {
                this.factoryType = value;
                if (this.checkLvUp != null)
                {
                    // Unity destroys the old component at the end of the frame, so the old and new
                    // components briefly coexist.
                    Destroy(this.checkLvUp);
                }
                // Each case sets the title, topic id and window label, then adds the matching
                // check component. AddComponent runs that component's Awake, which calls back into
                // setFactory and the info setters.
                switch (this.factoryType)
                {
                    case FACTORY_TYPE.BARRACKS: {
                        this.contentsTitle = "生産レベル情報";
                        this.topicID = "barracksLvInfo";

                        this.checkLvUp = this.btLvUp.gameObject.AddComponent<CheckBarracksLvUp>();

                        this.labelWindowTitle.text = "生産情報";
                        break;
                    }
                    case FACTORY_TYPE.PLANT: {
                        this.contentsTitle = "研究レベル情報";
                        this.topicID = "plantLvInfo";

                        this.checkLvUp = this.btLvUp.gameObject.AddComponent<CheckPlantLvUp>();

                        this.labelWindowTitle.text = "研究情報";
                        break;
                    }
                    case FACTORY_TYPE.DEFENSE: {
                        this.contentsTitle = "防衛レベル情報";
                        this.topicID = "defenseLvInfo";

                        this.checkLvUp = this.btLvUp.gameObject.AddComponent<CheckDefenseLvUp>();

                        this.labelWindowTitle.text = "防衛情報";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used as the prefix of the lack-of-gold alert title. Unknown types give an empty string.
        /// </summary>
        public string FactoryTypeText {
            get {
                switch (this.factoryType)
                {
                    case FACTORY_TYPE.BARRACKS:
                        return "生産";
                    case FACTORY_TYPE.PLANT:
                        return "研究";
                    case FACTORY_TYPE.DEFENSE:
                        return "防衛";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Set from the factory data in setFactory. The check components read it to choose between
        /// starting a level-up and showing showCantLvUpMsg.
        /// </summary>
        public bool CanLvUp { get; private set; }
        public HomeBtSubWithTimeProc BtLvUp { get { return this.btLvUp; } }

        /// <summary>
        /// The type is set before opening, so the check component has already filled the window
        /// when it appears.
        /// </summary>
        public void show(FACTORY_TYPE type)
        {
            this.FactoryType = type;
            this.controller.Open<FactoryLvInfo>();
        }

        public void setFactoryInfos(string[] texts)
        {
            this.setInfos(this.infoTexts, texts);
        }

        public void setLvEffectInfos(string[] texts)
        {
            this.setInfos(this.lvEffectTexts, texts);
        }

        /// <summary>
        /// CanLvUp is assigned before the sprites are refreshed. updateCondition reads the current
        /// castle rank and gold each time it is called.
        /// </summary>
        public void setFactory(FactoryBaseData f)
        {
            this.factoryBaseData = f;
            this.updateLvInfo();
            this.CanLvUp = f.CanLevelUp;
            this.updateMaxLvState();
            this.updateCondition();
            this.updateLvUpState();
        }

        public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
        {
            base.setupLayout(layout, panel);
            this.spriteFactory.leftAnchor.target = layout.MainFrame;
            this.spriteFactory.rightAnchor.target = layout.MainFrame;
            this.spriteFactory.bottomAnchor.target = layout.MainFrame;
            this.spriteFactory.topAnchor.target = layout.MainFrame;
            this.spriteBoundaryLvEffect.rightAnchor.target = layout.MainFrame;
        }

        public void startLvUp(int result, SERVER_CODE serverCode)
        {
            // Success requires both a zero result, which is the callers' result enum cast to int,
            // and an OK server code. Anything else shows the server error alert.
            if (result == 0 && serverCode == SERVER_CODE.OK)
            {
                ShareAction.Instance.GameAction(ACTION.START, "LevelUp");

                // A successful start closes this window.
                GUI_TownB_MainContentController.Instance.Back(false);
            }
            else
            {
                ShareAction.Instance.GameAction(ACTION.TAP);

                // サーバーの結果を表示
                GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                alert.showServerCommonError(
                    result,
                    serverCode
                );
            }
        }

        public void showCantLvUpMsg()
        {
            if (this.CanLvUp)
            {
                return;
            }

            GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;

            int castleRank = ShareFactoryDB.Instance.GetCastleData().rank;
            // The rank shortfall is reported first. Gold is checked only when the rank is high
            // enough. If neither falls short, no message is shown.
            if (castleRank < this.factoryBaseData.RequiredFame)
            {
                string timeHeader = "国家ランクが足りません";

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("まだレベルアップできる");
                sb.AppendLine("国家ランクに達していません。");
                sb.Append("先に国家ランクを上げてください。");

                alert.show(
                    timeHeader,
                    sb.ToString(),
                    null
                );
            }
            else 
            {
                int gold = SharePlayerDB.Instance.GetPlayerData().gold;
                if (gold < this.factoryBaseData.NeedGold)
                {
                    alert.showLackGold(
                        this.FactoryTypeText + "のレベルアップ",
                        "レベルアップすることができません。"
                    );
                }
            }
        }

        void OnEnable()
        {
            this._side.playerDataInfo.show(true);
            this._side.setY(this._side.playerDataInfo, 120.0f);
            this._side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.gold);
        }

        void OnDisable()
        {
            this._side.restoreY(this._side.playerDataInfo);
            this._side.hide();
        }

        /// <summary>
        /// Pairs labels with texts by position. Labels beyond the text count are hidden, and texts
        /// beyond the label count are dropped. For example, 3 labels with 1 text show the first
        /// label and hide the other two.
        /// </summary>
        private void setInfos(UILabel[] texts, string[] infos)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                UILabel label = texts[i];

                if ( infos.Length <= i)
                {
                    label.gameObject.SetActive(false);
                }
                else
                {
                    label.gameObject.SetActive(true);
                    label.text = infos[i];
                }
            }
        }
        
        private void updateLvInfo()
        {
            // 建物情報
            this.labelLevel.text = "レベル:" + this.factoryBaseData.level;
            // Shows the step to the next level, for example level 4 gives "レベル:4→5".
            this.labelNextLevel.text = string.Format("レベル:{0}→{1}", this.factoryBaseData.level, this.factoryBaseData.level + 1);
        }

        private void updateMaxLvState()
        {
            bool isMaxLv = this.factoryBaseData.IsMaximumLevel;

            // レベル表示切り替え
            this.goMaximumLvMarker.SetActive(isMaxLv);
            // At maximum level the next-level label, effect grid and requirement labels are
            // hidden, the max marker is shown, and the button animation is disabled.
            this.labelNextLevel.gameObject.SetActive(!isMaxLv);

            // LvUp効果
            this.gdNextLvEffectText.gameObject.SetActive(!isMaxLv);
            
            // LvUp条件
            this.labelCastleRank.gameObject.SetActive(!isMaxLv);
            this.LvUpCostText.gameObject.SetActive(!isMaxLv);
            this.labelRequireTime.gameObject.SetActive(!isMaxLv);
            this.btLvUp.GetComponent<GUI_BasicButtonAnimation>().isEnabled = !isMaxLv;
        }

        private void updateCondition()
        {
            if (this.factoryBaseData.IsMaximumLevel)
            {
                return;
            }
            
            // Requirements are wrapped in an NGUI color tag, and [-] closes it. Each value is red
            // when the player falls short and brown otherwise. For example, rank 3 against a
            // required 5 shows the 5 in red.
            string levelColor = evrovel.unity.Utils.UILabelColorText(new Color32(80, 64, 31, 255));
            string requireColor = evrovel.unity.Utils.UILabelColorText(Color.red);
            string format = "{0}{1}[-]";

            int castleLevel = ShareFactoryDB.Instance.GetCastleData().rank;
            int gold = SharePlayerDB.Instance.GetPlayerData().gold;

            this.labelCastleRank.text = string.Format(format, ((castleLevel < this.factoryBaseData.RequiredFame) ? requireColor : levelColor), this.factoryBaseData.RequiredFame);

            this.LvUpCostText.text = string.Format(format, ((gold < this.factoryBaseData.NeedGold) ? requireColor : levelColor), this.factoryBaseData.NeedGold);

            // The required time is the factory's default level-up duration, formatted by
            // ShareUtils.
            this.labelRequireTime.text = ShareUtils.ToTimeString(this.factoryBaseData.DefaultTime, null);
        }

        private void updateLvUpState()
        {
            foreach (UISprite mog in this.mogList)
            {
                // Every sprite in the list is shown when the factory can level up or when it has
                // no next level.
                mog.gameObject.SetActive(this.factoryBaseData.CanLevelUp || this.factoryBaseData.IsNextLevelNone);
            }
        }
    }
}
