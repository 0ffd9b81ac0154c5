/*
 * Drives one right-side home button: a speech balloon with information, a row of notify and
 * level-up icons laid out by a grid, and a time-limit label. Callers switch icons through showIcon
 * or its level-up shortcuts and set the balloon text. They also pass a remaining TimeSpan, which
 * either hides the limit or is formatted with the patterns held here.
 */
using System;
using UnityEngine;
using Share;

namespace Gui
{
    public class HomeMainRightButton :
        MonoBehaviour, Gui.home.IHomeInformation, Gui.home.IHasLvUpIcon
    {
        public enum IconType
        {
            notify,
            lvup,
        }

        [SerializeField] HomeButtonType buttonType;
        [SerializeField] UIButton button;
        [SerializeField] UILabel labelTitle;
        [SerializeField] UILabel labelLimit;
        [SerializeField] UILabel labelLimitTime;
        [SerializeField] HomeBalloon balloon;
        [SerializeField] UIGrid grid;
        [SerializeField] UISprite iconNotify;
        [SerializeField] UISprite iconLvUp;

        public UIButton buttonTarget { get { return button; } }

        /// <summary>
        /// Four patterns for ShareUtils.ToTimeString. Going by their unit words, the placeholders
        /// stand for days {0}, hours {1}, minutes {2} and seconds {3}. Each pattern uses two
        /// adjacent units, except the last, which shows seconds alone.
        /// </summary>
        private static string[] LIMIT_STR =
        {
            "{0} 日 {1} 時間",
            "{1} 時間 {2} 分",
            "{2} 分 {3} 秒",
            "{3} 秒",
        };

        public HomeButtonType HomeButtonType
        {
            get
            {
                return buttonType;
            }
            set
            {
                buttonType = value;
            }
        }

        public HomeBalloon baloon { get { return balloon; } }
        /// <summary>
        /// 情報表示できる状態か調べます
        /// </summary>
        public bool akTest { get { return true; } }

        /// <summary>
        /// アイコンを表示します
        /// </summary>
        /// <param name="type">アイコンのタイプ</param>
        /// <param name="isShow">true で表示、false で非表示</param>
        public void showIcon( IconType type, bool isShow = true )
        {
            UISprite icon = null;

            // Maps each enum value to its sprite; both values have a sprite field.
            switch ( type )
            {
            case IconType.notify:   icon = iconNotify;  break;
            case IconType.lvup:     icon = iconLvUp;    break;
            }

            icon.gameObject.SetActive( isShow );
            // Repositioning after every change closes the gap left by a hidden icon and makes room
            // for a shown one.
            grid.Reposition();
        }

        /// <summary>
        /// アイコンを非表示にします
        /// </summary>
        /// <param name="type">アイコンのタイプ</param>
        public void hideIcon( IconType type )
        {
            showIcon( type, false );
        }

        /// <summary>
        /// 強化アイコンを表示します
        /// </summary>
        /// <param name="isShow">true で表示、false で非表示</param>
        public void showLvUpIcon( bool isShow = true )
        {
            showIcon( IconType.lvup, isShow );
        }

        /// <summary>
        /// 強化アイコンを非表示にします
        /// </summary>
        public void hideLvUpIcon()
        {
            showLvUpIcon( false );
        }

        /// <summary>
        /// 情報を設定します
        /// </summary>
        public void setInfoLabel( string balloonInfo )
        {
            balloon.text = balloonInfo;
        }

        /// <summary>
        /// タイムリミットの設定
        /// </summary>
        public void setTimeLeft( TimeSpan timeLeft )
        {
            // Zero or negative time hides the limit label and returns early, leaving the previous
            // text in labelLimitTime untouched.
            if ( timeLeft <= TimeSpan.Zero )
            {
                labelLimit.gameObject.SetActive( false );
                return;
            }

            labelLimit.gameObject.SetActive( true );
            labelLimitTime.text = ShareUtils.ToTimeString( timeLeft, LIMIT_STR );
        }

        public bool isShowTimeLeft { get { return true; } }
    }
}
