/*
 * Keeps the home screen header in step with player and castle data: gold, medal count, castle
 * points with their bar, and the castle rank with its fame gauge. OnEnable subscribes to the
 * player update event and redraws at once, and OnDisable unsubscribes, so the labels refresh only
 * while the header is active. Awake wires default handlers that open the jewel or stamina shop and
 * show the fame panel while the rank frame is pressed. interruptEvt swaps the two shop handlers
 * for ones the caller supplies, and restoreEvt clears them all and wires the defaults again.
 */
using System;
using UnityEngine;
using Share;
using evrovel.unity;

namespace Gui
{
    public class HomeHeaderUI : MonoBehaviour
    {
        [SerializeField] UIWidget widgetTop;
        [SerializeField] Rank rank;
        [SerializeField] UILabel labelZeny;
        [SerializeField] UILabel labelMedal;
        [SerializeField] UIButton buttonShowJewel;
        [SerializeField] UILabel labelCastleName;
        [SerializeField] UILabel labelCastlePoint;
        [SerializeField] UIProgressBar progressBarCastlePoint;
        [SerializeField] UIButton buttonCharge;
        [SerializeField] GUI_TownB_VSMedal vsMedal;
        [SerializeField] HomeSystemInformation systemInfo;
        [SerializeField] GameObject headerBackground;   // shown behind the header while PvP is open
        [SerializeField] GameObject menuButton;         // the home menu button, hidden while PvP is open

        public UILabel labelCastleState { get { return labelCastlePoint; } }
        public UILabel labelMedalState { get { return labelMedal; } }
        public HomeSystemInformation labelSystemInformation { get { return systemInfo; } }
        public string castleName
        {
            get
            {
                return labelCastleName.text;
            }
            set
            {
                labelCastleName.text = value;
            }
        }

        public Rank rankLevel { get { return rank; } }

        public bool interrupting { get; private set; }

        public GUI_TownB_VSMedal vsMedalUI { get { return vsMedal; } }
        // CityMain's tutorial pointer: the gold label and the jewel button.
        public UILabel mGold { get { return labelZeny; } }
        public UIButton mJewel { get { return buttonShowJewel; } }
        // PvP.show swaps these two.
        public GameObject headerBg { get { return headerBackground; } }
        public GameObject menuButtonObj { get { return menuButton; } }
        // The home's main menu, hidden while the raid screen shows.
        public HomeMainUI menuView { get { return SingletonBase<Home>._Sgl.homeMainUI; } }
        // The main menu's pop-up of troops or crystal plant buttons, hidden while the raid screen shows.
        public HomeSubMenu ctaView { get { return SingletonBase<Home>._Sgl.homeSubMenu; } }

        #region interfaces
        /// <summary>
        /// Assigns with = rather than +=, so while interrupted the shop handlers added by
        /// observeEvt no longer fire. The rank frame's press handler is left alone. Call restoreEvt
        /// to go back.
        /// </summary>
        public void interruptEvt( UIEventListener.VoidDelegate onClickJewel, UIEventListener.VoidDelegate onClickCharge )
        {
            UIEventListener.Get( buttonShowJewel.gameObject ).onClick = onClickJewel;
            UIEventListener.Get( buttonCharge.gameObject ).onClick = onClickCharge;
        }

        /// <summary>
        /// The three listeners are nulled before observeEvt runs because observeEvt adds with +=.
        /// Without the reset, each default handler would be registered a second time and run twice
        /// per event.
        /// </summary>
        public void restoreEvt()
        {
            UIEventListener.Get( rank.frameTarget.gameObject ).onPress = null;
            UIEventListener.Get( buttonShowJewel.gameObject ).onClick = null;
            UIEventListener.Get( buttonCharge.gameObject ).onClick = null;

            observeEvt();
        }
        #endregion
        #region private methods
        void Awake()
        {
            observeEvt();
        }

        void OnEnable()
        {
            // Paired with the removal in OnDisable so that enable and disable cycles keep a single
            // subscription. The direct call that follows draws current values without waiting for
            // the next update.
            SharePlayerDB.Instance.PlayerUpdateEvt += updatePlayerData;
            updatePlayerData();

            rank.updateRank();
        }

        void OnDisable()
        {
            SharePlayerDB.Instance.PlayerUpdateEvt -= updatePlayerData;
        }

        void updatePlayerData()
        {
            SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();
            CastleData castle = ShareFactoryDB.Instance.GetCastleData();

            // "#,###0" groups thousands, so 1234567 shows as "1,234,567" and 0 as "0". Red marks a
            // value at or above the cap checked here: 999999999 gold or 999999 medals.
            labelZeny.text   = player.Gold.ToString( "#,###0" );
            labelZeny.color  = player.Gold < 999999999 ? Color.white : Color.red;
            labelMedal.text  = player.VsMedal.ToString( "#,###0" );
            labelMedal.color = player.VsMedal < 999999 ? Color.white : Color.red;

            // Points above MaxWspirit are allowed and shown in cyan. The colour prefix is closed
            // by NGUI's "[-]", so only the current value is tinted: 120 of 100 gives a cyan "120"
            // followed by "/100".
            Color colorPoint = player.Stamina <= castle.MaxWspirit ? Color.white : Color.cyan;
            labelCastlePoint.text = string.Format( "{0}{1}[-]/{2}", Utils.UILabelColorText( colorPoint ), player.Stamina, castle.MaxWspirit );
            // Clamped so that an overfull value fills the bar without overshooting: 120/100 gives
            // 1.2, which is drawn as 1.0.
            progressBarCastlePoint.value = Mathf.Clamp( (float)player.Stamina / castle.MaxWspirit, 0.0f, 1.0f );
        }

        void observeEvt()
        {
            // isPress is true on press and false on release, so the fame panel stays visible only
            // while the frame is held.
            UIEventListener.Get( rank.frameTarget.gameObject ).onPress += ( go, isPress ) =>
            {
                rank.showFameInfo( isPress );
            };

            UIEventListener.Get( buttonShowJewel.gameObject ).onClick += (go) => {
                // The content controller is looked up on each click rather than when the handler
                // is wired.
                var mainContent = GUI_TownB_MainContentController.Instance;

                mainContent.OpenShop( SHOP_TYPE.JEWEL );
            };

            UIEventListener.Get( buttonCharge.gameObject ).onClick += (go) => {
                var mainContent = GUI_TownB_MainContentController.Instance;

                mainContent.OpenShop( SHOP_TYPE.STAMINA );
            };
        }
        #endregion
        #region inner class
        /// <summary>
        /// Serializable so its references are set in the inspector as part of the header. OnEnable
        /// refreshes it each time the header is enabled.
        /// </summary>
        [System.Serializable]
        public class Rank
        {
            public UISprite frameTarget { get { return frame; } }

            [SerializeField] UILabel label;
            [SerializeField] UISprite frame;
            [SerializeField] GameObject frameInfo;
            [SerializeField] UILabel nextInfo;

            public void updateRank()
            {
                CastleData castle = ShareFactoryDB.Instance.GetCastleData();
                // At or beyond the last castle rank, the gauge is drawn full, the rank turns red
                // and the next-fame text becomes "0/0".
                bool isMaxLevel = ShareFactoryDB.INSTANCE.GetMaxCastleRank() <= castle.Rank;

                label.text  = castle.Rank.ToString();
                label.color = isMaxLevel ? Color.red : Color.white;
                frame.fillAmount = isMaxLevel ? 1.0f : castle.FameRate;

                if ( isMaxLevel == false )
                {
                    // Current fame against the amount needed for the next rank, with thousands
                    // grouped, for example "1,200/5,000".
                    nextInfo.text = string.Format( "{0:#,###0}/{1:#,###0}", castle.Fame, castle.NextFame );
                }
                else
                {
                    nextInfo.text = "0/0";
                }
            }

            public void showFameInfo( bool isShow = true )
            {
                frameInfo.SetActive( isShow );
            }
            public void hideFrameInfo()
            {
                showFameInfo( false );
            }
        }
        #endregion
    }
}
