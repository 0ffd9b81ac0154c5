/*
 * A gacha execute button that shows the pull count as its name and the cost as "×amount" followed
 * by a unit, with the currency or ticket icon set to its atlas sprite's size and anchored so that
 * it ends where the cost text begins. The pull count is clamped to 1..11 both in num and in
 * setValue, and the widget and button components are looked up once and then cached.
 */
using UnityEngine;

public class GUI_TownB_GachaButton : MonoBehaviour
{
    //==============================================.
    #region public constant

    //----------------------------------------------.

    /// <summary>
    /// ガチャ回数最大値.
    /// </summary>
    public const int GACHA_NUM_MAX = 11;

    //----------------------------------------------.
    #endregion

    //==============================================.
    #region public member

    //----------------------------------------------.

    /// <summary>
    /// ガチャ名.
    /// </summary>
    [SerializeField]
    UILabel m_lbName;

    /// <summary>
    /// コストアイコン.
    /// </summary>
    [SerializeField]
    UISprite m_spCostIcon;

    /// <summary>
    /// コスト数.
    /// </summary>
    [SerializeField]
    UILabel m_lbCost;

    //----------------------------------------------.

    /// <summary>
    /// タブ Widget.
    /// </summary>
    private UIWidget m_thisWidget;

    /// <summary>
    /// Widget.
    /// </summary>
    public UIWidget thisWidget
    {
        get
        {
            // The UIWidget on the same GameObject is looked up on first use and cached; the view
            // positions the button through it.
            if (m_thisWidget == null)
            {
                m_thisWidget = this.GetComponent<UIWidget>();
            }
            return m_thisWidget;
        }
    }

    private UIButton m_atThisButton;

    /// <summary>
    /// Button.
    /// </summary>
    public UIButton atThisButton
    {
        get
        {
            if (m_atThisButton == null)
            {
                m_atThisButton = this.GetComponent<UIButton>();
            }
            return m_atThisButton;
        }
    }


    /// <summary>
    /// 回数.
    /// </summary>
    private int m_num;

    /// <summary>
    /// 回数.
    /// </summary>
    public int num
    {
        get { return m_num; }
        set
        {
            // Values outside 1..GACHA_NUM_MAX are clamped: 0 becomes 1 and shows the single-pull
            // name, and 15 becomes 11 and shows "11連ガチャ".
            value = Mathf.Clamp(value, 1, GACHA_NUM_MAX);

            m_num = value;

            if (m_num == 1)
            {
                m_lbName.text = "シングルガチャ";
            }
            else
            {
                m_lbName.text = string.Format("{0}連ガチャ", m_num);
            }
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void setValue(int pRoopNum, int pCost, Share.GACHA_CONSUME_PT_TYPE pType, int tktId=0)
    {
        // 回数.
        pRoopNum = Mathf.Clamp(pRoopNum, 1, GACHA_NUM_MAX);

        if (pRoopNum == 1)
        {
            m_lbName.text = "シングルガチャ";
        }
        else
        {
            m_lbName.text = string.Format("{0}連ガチャ", pRoopNum);
        }

        string p_scriptRear;

        // コスト.
        switch (pType)
        {
            default:
                {
                    p_scriptRear = "個";
                } break;
            case Share.GACHA_CONSUME_PT_TYPE.FRIEND_POINT:
                {
                    p_scriptRear = string.Empty;
                } break;
            case Share.GACHA_CONSUME_PT_TYPE.TICKET:
                {
                    p_scriptRear = "枚";
                } break;
        }

        // For example 1500 tickets gives "×1,500枚" and 200 friend points gives "×200".
        m_lbCost.text = string.Format("×{0:#,0}{1}", pCost, p_scriptRear) ;

        // 右揃え出来るように.
        m_spCostIcon.spriteName = GUI_SpriteName.Instance.GetGachaIcon(pType , tktId);

        var p_data = m_spCostIcon.GetAtlasSprite();
        int p_iconSize = p_data.width + p_data.paddingLeft + p_data.paddingRight;
        int p_boxSize = p_data.height + p_data.paddingBottom + p_data.paddingTop;

        // The icon spans from -(width+padding) to 0 against its anchors, so its right edge sits at
        // the anchor; a 30-pixel sprite with 2 pixels of padding on each side gives a left anchor
        // of -34.
        m_spCostIcon.leftAnchor.absolute = -p_iconSize;
        m_spCostIcon.height = p_boxSize;
        m_spCostIcon.rightAnchor.absolute = 0;
    }

    //----------------------------------------------.
    #endregion
}
