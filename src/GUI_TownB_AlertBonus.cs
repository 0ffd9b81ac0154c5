/*
 * Shows a bonus-award alert in a fixed 720x450 window. showBonusInfo picks one of the show methods
 * by bonus type. Each of them stores the close callback, fills the shared message label (the gold
 * variants also fill the icon-and-count row), moves the label to a height that fits its layout and
 * opens the window. When the base window closes, closing hides the icon row and runs the stored
 * callback once before clearing it, so a callback never carries over to the next display.
 */
using UnityEngine;

[GUI_TownB_AlertAttribute("GUI/Alert/Bonus")]
public class GUI_TownB_AlertBonus : GUI_TownB_AlertContentBase
{
    #region SerializeField
    [SerializeField]
    GameObject goldObj;
    [SerializeField]
    UISprite goldIcon;
    [SerializeField]
    UILabel goldLabel;
    [SerializeField]
    UILabel goldNumber;
    [SerializeField]
    UIButton btnClose;
    #endregion

    System.Action OnCloseButton;

    /// <summary>
    /// NGUI color markup that tints the whole message, while COUNT_COLOR tints only the number;
    /// each "[-]" pops one color, the first closing the number's and the last the line's.
    /// </summary>
    string LINE_COLOR = evrovel.unity.Utils.UILabelColorText(new Color32(80, 64, 31, 255));
    string COUNT_COLOR = "[0066ff]";

    public const int WIN_WIDTH = 720;
    public const int WIN_HEIGHT = 450;

    private void Awake()
    {
        observeEvt();
    }

    private void observeEvt()
    {

        UIEventListener.Get(btnClose.gameObject).onClick += go => {
            hide();
        };
    }

    protected override void show()
    {
        base.show(WIN_WIDTH, WIN_HEIGHT);

        Title = "ボーナス獲得";
    }

    public override void closing()
    {
        base.closing();

        goldObj.gameObject.SetActive(false);
        if (this.OnCloseButton != null) this.OnCloseButton();
        this.OnCloseButton = null;
    }

    public void showBonusInfo(Share.BonusNpcData data, System.Action onClose = null)
    {
        // Gold and plant-time bonuses read data.value, and the grade bonus reads data.upper as a
        // float; any other type shows nothing and never calls onClose.
        switch (data.type)
        {
        case Share.BONUS_TYPE.GOLD:
            this.showGold(data.value, onClose);
            break;
        case Share.BONUS_TYPE.CUT_PLANT_TIME:
            this.showCutPlantTime(data.value, onClose);
            break;
        case Share.BONUS_TYPE.PRODUCTION_GRADE_RATE_UP:
            this.showProductionGradeRateUp((float)data.upper, onClose);
            break;
        default:
            break;
        }
    }

    public void showGold(int num, System.Action onClose = null)
    {
        this.OnCloseButton = onClose;
        goldObj.gameObject.SetActive(true);
        goldIcon.spriteName = GUI_SpriteName.Instance.GetGoldIcon();
        goldIcon.MakePixelPerfect();
        // The "#,###0" format groups thousands and still prints a lone zero: 1500 becomes "×1,500"
        // and 0 becomes "×0".
        goldNumber.text = string.Format("×{0:#,###0}", num);
        goldLabel.text = string.Format("{0}{1}{2:#,###0}[-]ゴールドを獲得しました。[-]", LINE_COLOR, COUNT_COLOR, num);
        // -30 suits the layout with the icon row shown; the text-only bonuses below use 35
        // instead.
        this.setMsgY(-30);
        this.show();
    }

    [System.Obsolete("Don't Use")]
    public void showJewel(int num, System.Action onClose = null)
    {
        this.OnCloseButton = onClose;
        goldObj.gameObject.SetActive(true);
        goldIcon.spriteName = GUI_SpriteName.Instance.GetJewelIcon();
        goldIcon.MakePixelPerfect();
        goldNumber.text = string.Format("×{0:#,###0}", num);
        goldLabel.text = string.Format("{0}聖霊石{1}{2:#,###0}[-]個を獲得しました。[-]", LINE_COLOR, COUNT_COLOR, num);
        this.setMsgY(-30);
        this.show();
    }

    public void showProductionGradeRateUp(float rate, System.Action onClose = null)
    {
        this.OnCloseButton = onClose;
        goldObj.gameObject.SetActive(false);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendFormat("{0}今から1時間だけ武具を生産したときの\n", this.LINE_COLOR);
        // Format "0.#" keeps at most one decimal and drops a trailing zero: 2.0 shows as 2 and 1.5
        // as 1.5.
        sb.AppendFormat("大成功、超成功の確率が{0}{1:0.#}[-]倍になります。[-]", this.COUNT_COLOR, rate);
        goldLabel.text = sb.ToString();
        this.setMsgY(35);
        this.show();
    }

    public void showCutPlantTime(int percent, System.Action onClose = null)
    {
        this.OnCloseButton = onClose;
        goldObj.gameObject.SetActive(false);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendFormat("{0}今から1時間以内に錬成を開始した結晶の\n", this.LINE_COLOR);
        sb.AppendFormat("錬成時間が{0}{1}[-]％短くなります。[-]", this.COUNT_COLOR, percent);
        goldLabel.text = sb.ToString();
        this.setMsgY(35);
        this.show();
    }

    //INFO 高さが変わるためy軸位置をSC側から調整できるように
    public void setMsgY(float y)
    {
        var pos = goldLabel.transform.localPosition;
        goldLabel.transform.localPosition = new Vector3(pos.x, y, pos.z);
    }
}
