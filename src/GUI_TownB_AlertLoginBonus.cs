/*
 * Shows the login bonus calendar, one serialized slot per day. show turns off the evolution effect
 * flag and works out today's slot from LastReceivableDay modulo the slot count. It fills each slot
 * that has a bonus item and marks it as past or current. Today's slot sets the bonus label and
 * re-enables the flag when its tween completes; if no slot is current, the flag is re-enabled at
 * once. The receive button hides the window, and closing runs the stored callback.
 */
using UnityEngine;
using Gui;
using Share;
using System;

/// <summary>
/// ログインボーナス
/// </summary>
[GUI_TownB_AlertAttribute("GUI/Alert/LoginBonus")]
public class GUI_TownB_AlertLoginBonus : GUI_TownB_AlertContentBase {
    private const int windowSizeW = 880;
    private const int windowSizeH = 750;

    #region - SerializeField -

    [SerializeField]
    private GUI_TownB_LoginBonusIcon icon;

    [SerializeField]
    private Gui.alert.LoginRewardItem typicalItem;

    [SerializeField]
    private UIGrid bonusGrid;

    [SerializeField]
    private Gui.alert.LoginRewardItem[] bonusItems;

    [SerializeField]
    private UILabel lbBonusLabel;

    /// <summary> 受け取りボタン </summary>
    [SerializeField]
    private UIButton btnReceive = null;

    #endregion

    #region - private -

    /// <summary>
    /// ウィンドウを閉じた後に実行されるイベント
    /// </summary>
    private System.Action onClosed;

    #endregion

    #region - Public -

    public void show( LoginBonusInformation bonusInfo, System.Action onClosed = null) {
        Title = "ログインボーナス";
        this.onClosed = onClosed;

        var exists = false;

        // 今日、初めてTOWN画面を開いたか(=60度回すアニメーションがあるか)
        Gui.Root.Instance.configurationCommand.isEnableEvolutionEffect = false;

        // For example, LastReceivableDay 9 with 7 slots gives 8 % 7 = 1, the second slot.
        // LastReceivableDay 0 gives -1, because C# keeps the sign, so no slot is past or current.
        var todaysIndex = ( bonusInfo.LastReceivableDay - 1 ) % bonusItems.Length;

        // 初期化 ( 更新しない場合があるので表示)
        for( var i = 0; i < bonusItems.Length; ++i ) {
            var item = bonusItems[ i ];
            // Slots beyond the number of items are hidden. Items beyond the number of slots are
            // never shown.
            if( bonusInfo.Items.Length <= i ) {
                item.gameObject.SetActive( false );
                continue;
            }
            item.gameObject.SetActive( true );

            // isPast includes today's slot, while itemValue below treats only earlier slots as
            // past.
            var isPast = i <= todaysIndex;
            var isCurrent = i == todaysIndex;

            // Set only when today's index falls inside both the slot and item ranges.
            exists |= isCurrent;

            int itemValue;
            // With todaysIndex 2, slots 0 and 1 get -1, slot 2 gets 3 and slot 3 gets 4, a 1-based
            // day number.
            if( i < todaysIndex ) {
                itemValue = -1;
            } else {
                itemValue = i + 1;
            }

            item.setItem( bonusInfo.Items[ i ], itemValue, isPast, isCurrent );
            if( isCurrent ) {
                // The flag stays off until today's slot finishes its tween.
                item.tweenCompleteEvtAtOnce += () => {
                    Gui.Root.Instance.configurationCommand.isEnableEvolutionEffect = true;
                };

                this.lbBonusLabel.text = this.GetBonusLabel( bonusInfo.Items[ i ] );
            }
        }


        // Without a current slot, no tween would turn the flag back on, so it is restored here.
        if( !exists ) {
            // 該当日時が存在しない場合60度回転指せます
            Gui.Root.Instance.configurationCommand.isEnableEvolutionEffect = true;
        }

        // この画面を表示
        show( new Rect( 0, 0, windowSizeW, windowSizeH ) );
    }

    /// <summary>
    /// Ignores every argument except onClosed, which it calls immediately without showing anything.
    /// </summary>
    [System.Obsolete("Use show( LoginBonusInformation, System.Action ) instead.")]
    public void show( GUI_TownB_AlertLoginBonus.LoginBonusType[] typs
                        , int val
                        , int chk
                        , int year
                        , int month
                        , System.Action onClosed = null) {
        if( onClosed != null ) {
            onClosed();
        }
    }

    #endregion

    #region - Override -

    public override void closing() {

        base.closing();

        // The callback is kept after running, so a later close calls it again unless show replaces
        // it.
        if( onClosed != null ) {
            onClosed();
        }
    }

    #endregion

    #region - Function -

    void Awake() {
        this.observeEvt();
    }

    private void observeEvt() {
        // 受け取りボタン
        UIEventListener.Get( this.btnReceive.gameObject ).onClick += ( go ) => {

            // Plays the close sound, then hides. The onClosed callback runs from closing, not from
            // here.
            ShareAction.Instance.GameAction( ACTION.CLOSE );

            this.hide();
        };
    }

    /// <summary>
    /// アイテムのインフォから具体テキストを取得
    /// </summary>
    private string GetBonusLabel( LoginBonusItemInformation item ) {
        switch( item.Kind ) {
            case RECEIVED_ITEM_TYPE.TROOPS:
                var troopsInfo = ShareTroopsDB.Instance.GetTroopsInfoByNo( item.ItemNo );
                // For example, 1500 units render as "name 1,500体".
                return string.Format( "{0} {1:#,###0}体", troopsInfo.Detail.Name, item.ItemCnt );

            case RECEIVED_ITEM_TYPE.TICKET:
                var ticketInfo = ShareItemDB.Instance.GetTicketInfoByNo( item.ItemNo );
                return string.Format( "{0} {1:#,###0}枚", ticketInfo.Name, item.ItemCnt );

            case RECEIVED_ITEM_TYPE.WEAPON:
                var weaponParameterInfo = ShareItemDB.Instance.GetWeaponParamInfoByNo( item.ItemNo );
                return string.Format( "{0} {1:#,###0}個", weaponParameterInfo.weaponName, item.ItemCnt );

            case RECEIVED_ITEM_TYPE.CRYSTAL:
                var guardianInfo = ShareDefenseDB.Instance.GetGuardianInfoByNo( item.ItemNo );
                // For crystals, TotalItemCnt is shown as the level and ItemCnt as the count, for
                // example "name Lv.5 2体".
                return string.Format( "{0} Lv.{1} {2:#,###0}体", guardianInfo.guardianName, item.TotalItemCnt, item.ItemCnt );

            case RECEIVED_ITEM_TYPE.WEAPON_MATERIAL:
                var weaponMatiInfo = ShareItemDB.Instance.GetWeaponMaterialInfoByNo( item.ItemNo );
                return string.Format( "{0} {1:#,###0}個", weaponMatiInfo.name, item.ItemCnt );

            case RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL:
                var evoMatiInfo = ShareItemDB.Instance.GetEvolutionMaterialInfoByNo( item.ItemNo );
                return string.Format( "{0} {1:#,###0}個", evoMatiInfo.name, item.ItemCnt );

            case RECEIVED_ITEM_TYPE.JEWEL:
                return string.Format( "聖霊石 {0:#,###0}個", item.ItemCnt );

            case RECEIVED_ITEM_TYPE.GOLD:
                return string.Format( "ゴールド {0:#,###0}", item.ItemCnt );

            case RECEIVED_ITEM_TYPE.FRIEND_POINT:
                return string.Format( "フレンドポイント {0:#,###0}", item.ItemCnt );

            default:
                // An unhandled kind leaves the bonus label blank.
                return string.Empty;
        }
    }

    #endregion

    #region - Class -

    /// <summary>
    /// Parameter type of the obsolete overload, which ignores its values.
    /// </summary>
    public enum LoginBonusType {
        friendPoint = 0,
        gold,
        jewel,
        friendPointAndGold
    }

    #endregion
}
