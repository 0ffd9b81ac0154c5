/*
 * Help popup that explains a single tactic. Show rejects ALL, stores the type through a setter
 * that rewrites the title, description and panel width, then activates the object; Close only
 * deactivates it.
 */
using UnityEngine;

/// <summary>
/// 軍略の補助ウィンドウ
/// </summary>
public class GUI_BattleB_TacticsTipsWindow : GUI_BattleB_BaseWindow
{
    [SerializeField]
    private UISprite panel_0;

    [SerializeField]
    private UILabel title_0;

    [SerializeField]
    private UILabel desc_0;

    [SerializeField]
    private Share.TACTICS_TYPE m_tacticsType;

    private Share.TACTICS_TYPE tacticsType
    {
        set
        {
            this.m_tacticsType = value;
            this.ChangeTipsType();
        }
        get
        {
            return this.m_tacticsType;
        }
    }

    public void Show(Share.TACTICS_TYPE type)
    {
        // ALL has no tip text, so the call returns without changing or showing the window.
        if (type == Share.TACTICS_TYPE.ALL) return;
        tacticsType = type;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void ChangeTipsType()
    {
        // The color tag opened here is closed after the switch, so each case's text sits inside
        // one tag; a type with no case gets only the empty tag pair and keeps the previous title.
        desc_0.text = "[504020]";
        switch (m_tacticsType)
        {
            case Share.TACTICS_TYPE.SCOUT:
                title_0.text = "偵察とは？";
                desc_0.text += "偵察を行うと[FF0000]『城壁を守る武将やガーディアンを見ることができます。』[-]\n相手の兵士の配置や属性を確認して[FF0000]『有利なパーティーでバトルに挑みましょう。』[-]";
                break;

            case Share.TACTICS_TYPE.POWER_UP:
                title_0.text = "自軍強化とは？";
                desc_0.text += "自軍強化を行うと[FF0000]『自軍の攻撃力を強化できます。』[-]\nあとちょっと攻撃力が足りないという時にオススメです。";
                break;

            case Share.TACTICS_TYPE.SP_CHARGE:
                title_0.text = "SPチャージとは？";
                desc_0.text += "SPチャージを行うと\n" +
                                "[FF0000]『最初からSPスキルゲージが最大の状態』[-]でバトルを始める事ができます。\n" +
                                "バトル開始直後に強力なSPスキルを発動してバトルを有利に進めましょう。";
                break;

            default:
                break;
        }
        desc_0.text += "[-]";
        // SP_CHARGE has the longest text and gets a panel width of 210, against 170 for the other
        // types.
        panel_0.width = (m_tacticsType == Share.TACTICS_TYPE.SP_CHARGE) ? 210 : 170;
    }

    private void OnValidate()
    {
        // Editor hook: reassigning through the setter rebuilds the tip text when the type is
        // changed in the inspector.
        this.tacticsType = this.m_tacticsType;
    }
}
