/*
 * Builds and runs the home screen's main menu. Buttons groups the serialized button fields, each
 * tagged with ButtonAttribute. initHash uses reflection to index each tagged field's UIButton, and
 * its HomeBalloon where one exists, by HomeButtonType. Awake builds those indexes, then attaches
 * one click handler per button that dispatches on its type to the sub-menu, shop, gacha, world
 * map, PvP, raid, inbox, notices, movies or explore screens. Other code reaches buttons by type
 * through getButton and its left and right variants, and updates badges, balloons and ribbons the
 * same way.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using Share;
using System.Linq;

namespace Gui
{
    /// <summary>
    /// ホーム画面のUI
    /// </summary>
    public class HomeMainUI : MonoBehaviour
    {
        /// <summary>
        /// Unity does not serialize dictionaries, so only the tagged fields come from the
        /// inspector. The two lookup tables are built at run time by initHash.
        /// </summary>
        [System.Serializable]
        public class Buttons
        {
            /// <summary>
            /// initHash looks only for ButtonAttribute; Header just groups the fields in the
            /// inspector.
            /// </summary>
            [HomeMainUI.Buttons.Button( HomeButtonType.troops )]
            [Header("右側のボタン")]
            [SerializeField] private HomeMainRightButton troops;
            [HomeMainUI.Buttons.Button( HomeButtonType.crystalPlant )]
            [SerializeField] private HomeMainRightButton crystalPlant;
            [HomeMainUI.Buttons.Button( HomeButtonType.gacha )]
            [SerializeField] private HomeMainRightButton gacha;
            [HomeMainUI.Buttons.Button( HomeButtonType.shop )]
            [SerializeField] private HomeMainRightButton shop;

            [HomeMainUI.Buttons.Button( HomeButtonType.quest )]
            [Header("右下のボタン")]
            [SerializeField] private HomeQuestButton quest;
            [HomeMainUI.Buttons.Button( HomeButtonType.versus )]
            [SerializeField] private HomeVersusButton versus;
            [HomeMainUI.Buttons.Button( HomeButtonType.explore )]
            [SerializeField] private HomeExploreButton   explore;
            [HomeMainUI.Buttons.Button( HomeButtonType.raid )]
            [SerializeField] private HomeRaidButton      raid;
            public HomeRaidButton bRaid { get { return raid; } }

            [HomeMainUI.Buttons.Button( HomeButtonType.viewPostedMovies )]
            [Header("左下のボタン")]
            [SerializeField] private HomeMainLeftButton  viewPostedMovies;
            [HomeMainUI.Buttons.Button( HomeButtonType.inbox )]
            [SerializeField] private HomeMainLeftButton  inbox;
            [HomeMainUI.Buttons.Button( HomeButtonType.information )]
            [SerializeField] private HomeMainLeftButton  information;
            [HomeMainUI.Buttons.Button( HomeButtonType.other )]
            [SerializeField] private HomeMainLeftButton  other;

            public Dictionary<HomeButtonType, UIButton> initedButtons { get; private set; }
            public Dictionary<HomeButtonType, HomeBalloon> initedBalloons { get; private set; }

            /// <summary>
            /// Both dictionaries are recreated on every call, so calling it again discards the
            /// earlier entries.
            /// </summary>
            public void initHash()
            {
                this.initedButtons = new Dictionary<HomeButtonType, UIButton>();
                this.initedBalloons = new Dictionary<HomeButtonType, HomeBalloon>();

                BindingFlags flags = BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance;
                // NonPublic with Instance returns the private serialized fields. Untagged private
                // fields, such as the properties' backing fields, fail the attribute check below
                // and are skipped.
                FieldInfo[] fields = base.GetType().GetFields( flags );

                foreach (FieldInfo fInfo in fields)
                {
                    ButtonAttribute attr = System.Attribute.GetCustomAttribute( fInfo, typeof(ButtonAttribute) ) as ButtonAttribute;

                    if ( attr == null )
                        continue;

                    Component c = fInfo.GetValue( this ) as Component;
                    // Assigning through the indexer means a later field tagged with the same type
                    // overwrites an earlier one. A field with no UIButton under it stores null.
                    UIButton butt = Root.FindComponentInChildren<UIButton>( c.transform );
                    this.initedButtons[ attr.buttonType ] = butt;


                    // When the component's own subtree has no balloon, the parent's subtree is
                    // searched. A type with neither gets no entry, so setBalloonText ignores it.
                    HomeBalloon balloonCom = Root.FindComponentInChildren<HomeBalloon>( c.transform );
                    if ( balloonCom == null )
                    {
                        balloonCom = Root.FindComponentInChildren<HomeBalloon>( c.transform.parent );
                    }
                    if ( balloonCom != null )
                    {
                        this.initedBalloons[ attr.buttonType ] = balloonCom;
                    }
                }
            }

            /// <summary>
            /// Marks a field with the HomeButtonType it stands for; the constructor argument
            /// becomes that field's dictionary key.
            /// </summary>
            public class ButtonAttribute : System.Attribute
            {
                public HomeButtonType buttonType { get; private set; }

                public ButtonAttribute( HomeButtonType handle )
                {
                    this.buttonType = handle;
                }
            }
        }
        [SerializeField] Buttons buttons;
        public Buttons baMainButtons { get { return buttons; } }

        [SerializeField] HomeTroopsInfo troopsInfo;
        public HomeTroopsInfo baTroopsInfo { get { return troopsInfo; } }

        [SerializeField] HomeBonus bonus;
        public HomeBonus baBonus { get { return bonus; } }

        // The pop-up the troops and crystal plant buttons open (Home.homeSubMenu).
        public HomeSubMenu iconMenu { get { return SingletonBase<Home>._Sgl.homeSubMenu; } }

        /// <summary>
        /// The bottom-right challenge buttons (quest, versus, explore, raid), which share the quest
        /// button's parent; Home hides them while the world map, explore or PvP covers the screen.
        /// </summary>
        public GameObject challengeCommand { get { return getButton( HomeButtonType.quest ).transform.parent.gameObject; } }

        /// <summary>
        /// Builds the index on first use, so calls made before this component's Awake still
        /// resolve. Returns null for a type with no entry.
        /// </summary>
        public UIButton getButton( HomeButtonType handle )
        {
            var ib = this.baMainButtons.initedButtons;
            if ( ib == null )
                this.baMainButtons.initHash();
            UIButton button;
            if ( this.baMainButtons.initedButtons.TryGetValue( handle, out button ) )
                return button;
            return null;
        }

        public HomeMainLeftButton getLeftButton( HomeButtonType handle )
        {
            var button = getButton( handle );

            if ( button == null )
                return null;

            // Left buttons carry HomeMainLeftButton on the same object as their UIButton.
            return button.GetComponent<HomeMainLeftButton>();
        }
        public HomeMainRightButton getRightButton( HomeButtonType handle )
        {
            var button = getButton( handle );

            if ( button == null )
                return null;

            // Right buttons carry HomeMainRightButton one level up, on the UIButton's parent.
            return button.transform.parent.GetComponent<HomeMainRightButton>();
        }

        /// <summary>
        /// Does nothing when the type has no entry or its button lacks HomeMainLeftButton. Clamping
        /// and hiding at 0 happen in BatchCount.
        /// </summary>
        public void setBatchIcon( HomeButtonType type, int count )
        {
            var button = getLeftButton( type );

            if ( button != null )
            {
                button.BatchCount = count;
            }
        }

        public void setBalloonText( HomeButtonType type, string text )
        {
            HomeBalloon balloon;

            // Unlike getButton, this reads initedBalloons directly, so initHash must already have
            // run, through Awake or an earlier getButton.
            if ( ! this.baMainButtons.initedBalloons.TryGetValue( type, out balloon ) )
                return;

            balloon.text = text;
        }

        public void setRibbonText( HomeButtonType type, string text )
        {
            UIButton button;

            if ( !this.baMainButtons.initedButtons.TryGetValue( type, out button ) )
                return;

            // The ribbon must sit on the same object as the UIButton. Without one, the text is
            // dropped just as it is for an unknown type.
            HomeButtonWithRibbon ribbon = button.GetComponent<HomeButtonWithRibbon>();

            if ( ribbon == null )
                return;

            ribbon.info = text;
        }

        public void showExploreWithCheckProc()
        {
            // && stops at the first failed check, so the storage check and its alerts run only
            // once a free general exists. Each check shows its own alert, so nothing else is
            // reported when explore does not open.
            if ( checkCanShowExplore() && checkStoreOverBeforeShowExplore() )
            {
                Home.Instance.showExplore();
            }
        }
        #region private methods
        void Awake()
        {
            // initHash must come first because observeEvt iterates initedButtons. Building afresh
            // here also replaces any index that an earlier getButton call built.
            buttons.initHash();

            observeEvt();
        }

        void observeEvt()
        {
            var self    = this;
            var homeUI  = Home.Instance;
            // The singletons are fetched once, at Awake, and captured by every handler below.
            var mainContent = GUI_TownB_MainContentController.Instance;

            foreach ( var item in buttons.initedButtons )
            {
                // The per-iteration copy keeps each handler bound to its own key. Compilers before
                // C# 5 share one foreach variable across iterations, and without the copy every
                // handler would then see the last button.
                var kv = item;
                kgUIEventListener.Get( kv.Value.gameObject ).onClick += go =>
                {
                    // Every type tagged in Buttons has a case here.
                    switch ( kv.Key )
                    {
                    case HomeButtonType.troops:
                        homeUI.homeSubMenu.showTroops();
                        break;
                    case HomeButtonType.crystalPlant:
                        homeUI.homeSubMenu.showCrystalPlant();
                        break;
                    case HomeButtonType.shop:
                        mainContent.Open<GUI_TownB_Shop>();
                        break;
                    case HomeButtonType.gacha:
                        mainContent.getContents<GUI_TownB_Gacha>().showGacha();
                        break;
                    case HomeButtonType.other:
                        homeUI.homeOtherMenu.show();
                        break;


                    case HomeButtonType.quest:
                        homeUI.showWorldMap();
                        break;
                    case HomeButtonType.versus:
                        homeUI.showPvp();
                        break;
                    case HomeButtonType.explore:
                        self.showExploreWithCheckProc();
                        break;
                    case HomeButtonType.raid:
                        homeUI.showRaid();
                        break;

                    case HomeButtonType.inbox:
                        mainContent.getContents<GUI_TownB_Inbox>().showInbox();
                        break;
                    case HomeButtonType.information:
                        // The notices page address comes from Home for this button type and opens
                        // in the full-screen HTML window titled "おしらせ".
                        string url = Home.Instance.GetUrl( type: HomeButtonType.information );
                        GUI_TownB_FullHtmlWindow.Instance.show( "おしらせ", url );
                        break;
                    case HomeButtonType.viewPostedMovies:
                        GUI_TownB_Proxy.Instance.notifyViewPostedMoviesEvt();
                        break;
                    }
                };
            }
        }

        bool checkCanShowExplore()
        {
            var pty = ShareExploreDB.Instance.GetPartyByIndex( 0 );
            // A general already in the first slot of the first explore party is enough, and the
            // full scan is skipped.
            if ( pty.GetTroopsData( 0 ) != null )
            {
                return true;
            }

            var tds = ShareTroopsDB.Instance.GetDataSet();

            var troopsUIdsFromPtys = ShareTroopsDB.Instance.GetParties().SelectMany( pa => pa.GetTroopsUids() );
            // Guardian defense entries are excluded, so generals placed only there still count as
            // free. Null entries are skipped.
            var troopsUIdsFromDfns = ShareDefenseDB.Instance.GetDefenseInfo().Where( inf => inf != null && !inf.IsGuardian ).SelectMany( o => o.GetTroopsUids() );
            var troopsUIdsFromExploreParties = ShareExploreDB.Instance.GetParties().SelectMany( o => o.GetTroopsUids() );
            // Distinct removes generals listed in more than one party, and UID 0 is dropped from
            // the in-use list.
            var troopsUIds = troopsUIdsFromPtys.Concat( troopsUIdsFromDfns ).Concat( troopsUIdsFromExploreParties ).Distinct().Where( id => id != 0 ).ToArray();

            // True when any owned general's UID is missing from the in-use list. With owned UIDs 5
            // and 7 and {5} in use, 7 is free. With {5, 7} in use, or no generals owned, the
            // result is false and the alert says every general is busy.
            var result  = System.Array.Exists( tds, td => !System.Array.Exists( troopsUIds, ui => ui == td.UID ) );

            if ( result == false )
            {
                var alert   = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                alert.show( "全ての武将が使用中です", "全ての武将が使用中のため\n探索を行うことができません。" );
            }

            return result;
        }

        bool checkStoreOverBeforeShowExplore()
        {
            // Troop storage is checked before item storage, so when both are over, only the troops
            // alert shows; either one blocks explore.
            if ( ShareTroopsDB.Instance.IsStoreOverTroopsData() == true )
            {
                var alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertTroopsDataOver;
                alert.showAlert( IsDrawBackground:true );
                return false;
            }
            if ( ShareItemDB.Instance.IsStoreOverItemData() == true )
            {
                var alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertItemDataOver;
                alert.showAlert( flashing:true );
                return false;
            }

            return true;

        }
        #endregion
    }
}
