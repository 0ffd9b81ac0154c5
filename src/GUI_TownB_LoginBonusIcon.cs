/*
 * A login bonus calendar cell whose properties update its widgets directly. Type picks the icon
 * sprite, day writes the count label, and Received shows the back sprite and restyles the label.
 * PlayGetAnim animates the back sprite with iTween, which calls PlayGetAnimUpdate on each step and
 * PlayGetAnimComplete at the end by method name, so those names must stay matched to the strings.
 */
using System;
using UnityEngine;

/// <summary>
/// ログインボーナスアイコンクラス.
/// </summary>
public class GUI_TownB_LoginBonusIcon : MonoBehaviour
{
    #pragma warning disable 0649

    //==============================グローバル変数定義==============================

    [SerializeField] UISprite _back;						//背景
    [SerializeField] UILabel _day;							//日付
    [SerializeField] UISprite _icon;						//ボーナスアイコン

    //==============================プロパティ==============================

    /// <summary>
    /// ログインボーナスタイプ.
    /// </summary>
    public GUI_TownB_AlertLoginBonus.LoginBonusType Type {
        get { return _type; }
        // Types not in the switch set an empty sprite name.
        set {
            _type = value;
            string spriteName = string.Empty;
            switch (_type)
            {
                case GUI_TownB_AlertLoginBonus.LoginBonusType.friendPoint:
                    spriteName = "LoginReward_01";
                    break;
                case GUI_TownB_AlertLoginBonus.LoginBonusType.gold:
                    spriteName = "Gold_01";
                    break;
                case GUI_TownB_AlertLoginBonus.LoginBonusType.jewel:
                    spriteName = "LoginReward_02";
                    break;
                case GUI_TownB_AlertLoginBonus.LoginBonusType.friendPointAndGold:
                    spriteName = "LoginReward_03";
                    break;
            }
            
            _icon.spriteName = spriteName;
        }
    }

	/// <summary>
    /// 獲得済みフラグ.
    /// </summary>
    public bool Received {
        get { return _isReceived; }
        set {
            _isReceived = value;
            _back.gameObject.SetActive( _isReceived );
            Achieved = value;
        }
    }

    /// <summary>
    /// True colours the label yellow with an orange outline and shows the received text. False
    /// restores white and assigns day to itself, which rewrites the "n回目" count text.
    /// </summary>
    private bool Achieved {
        set {
            _day.color = value ? Color.yellow : Color.white;
            _day.effectColor = value ? new Color( 1, 0.5f, 0 ) : Color.white;
            if( value ) _day.text = "獲得済み";
            else day = day;
        }
    }

    /// <summary>
    /// 日付.
    /// </summary>
    public int day {
        get { return _day_count; }
        set {
            _day_count = value;
            _day.text = value.ToString() + "回目";
        }
    }

    //==============================メソッド==============================

    /// <summary>
    /// 獲得演出再生.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void PlayGetAnim(Action callback) {
        Achieved = false;

        _back.transform.localScale = new Vector3(5, 5, 1);
        _back.fillAmount = 0.0f;
        // Tweens val from 0 to 1 over 0.5 s after a 0.3 s delay, with the callback passed on to
        // the completion method. The starting scale of 5 holds during the delay.
        var param = iTween.Hash( "from", 0, "to", 1, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeInCubic, "onupdate", "PlayGetAnimUpdate", "oncompleteparams", callback, "oncomplete", "PlayGetAnimComplete" );
        iTween.ValueTo(this.gameObject, param);
    }

    private void PlayGetAnimUpdate( float val ) {
        // Scale falls from 4 to 1 as val rises, so val 0.5 gives 2.5, while the fill grows at the
        // same rate.
        float scale = 4.0f - 3.0f * val;
        _back.transform.localScale = new Vector3(scale, scale, 1);
        _back.fillAmount = val;
    }

    /// <summary>
    /// Sets the received styling before the callback runs, so the callback sees the finished label.
    /// </summary>
    private void PlayGetAnimComplete( Action callback ) {
        Achieved = true;
        callback();
    }

    //==============================プライベート==============================

    private GUI_TownB_AlertLoginBonus.LoginBonusType _type;	//タイプ
    private bool _isReceived;								//獲得済みフラグ
    private int _day_count;								//日付
}
