/*
 * Displays one troop's icon, rarity, attack type, element and special attack, with its current
 * gauge beside its maximum cost. Selection here only toggles the icon, and set() never reads it.
 */
using UnityEngine;

namespace Gui.alert
{
  public class SpInfo : MonoBehaviour {
    [HeaderAttribute("武将情報")]
    /// <summary>
    /// 選択状態化しどうか
    /// 一番左に表示する情報を「選択状態」とする
    /// </summary>
    [SerializeField]
    bool isSelected_ = false;

    [SerializeField]
    UISprite icon_;
    [SerializeField]
    GameObject content;
    [SerializeField]
    UISprite rarity_;
    [SerializeField]
    UISprite attack_;
    [SerializeField]
    UISprite element_;

    [HeaderAttribute("SP情報")]
    [SerializeField]
    UILabel name_;
    [SerializeField]
    kgConvertWordWrap detail_;
    [SerializeField]
    UILabel num_;
    [SerializeField]
    UILabel max_;

    UISprite sprite_;
    /// <summary>
    /// Fetched from this object on first use and cached. The troop icon is drawn into it.
    /// </summary>
    public UISprite sprite {
      get {
        if (sprite_ == null) {
          sprite_ = GetComponent<UISprite>();
        }
        return sprite_;
      }
    }

    public bool isSelected {
      get { return this.isSelected_; }
      set 
      {
        this.isSelected_ = value;
        icon_.gameObject.SetActive(isSelected_);
      }
    }
    public void set(Share.TroopsData troops) {
      content.SetActive(troops != null);
      var skill = (Share.SpecialAttackParameterInfomation)null;
      var num_converter = GUI_SpriteName.Instance;
      if (troops != null) {
        GUI_UISpriteExtension.setTroopsIcon(sprite, troops.PLVMaster.TroopsID);
        rarity_.spriteName = num_converter.GetUnitRarityNumber(troops.PLVMaster.Rarity);
        attack_.spriteName = num_converter.GetAttackType(troops.PLVMaster.AttackType);
        element_.spriteName = num_converter.GetElementType(troops.PLVMaster.ElementType);
        skill = troops.SpecialAttackParam;
        // A special attack whose no is 0 counts as none.
        if (skill != null && skill.no == 0) {
          skill = null;
        }
      } else {
        GUI_UISpriteExtension.setTroopsIcon(sprite, 0);
      }
      if (skill != null) {
        name_.text = skill.name;
        detail_.text = skill.ExplainText;
        // The gauge number takes the highlight color when the troop reports a full gauge,
        // otherwise the off color. The maximum always uses the off color.
        num_.color = troops.isSpFullGauge ? Pallet.ソートグラフ表示用時に上に表示する界王星左肩のマーク : Pallet.コンフィグ用OFF;
        num_.text = troops.Gauge.ToString();
        this.max_.color = Pallet.コンフィグ用OFF;
        this.max_.text = troops.max_sp_cost.ToString();
      } else {
        name_.text = "なし";
        detail_.text = string.Empty;
        // With no skill, both number labels show "--" wrapped in the color markup from
        // UILabelColorText and closed by NGUI's "[-]" tag. The dashes therefore appear in the off
        // color.
        var none = string.Format("{0}--{1}",
                                 evrovel.unity.Utils.UILabelColorText(Pallet.コンフィグ用OFF),
                                 "[-]");
        num_.text = none;
        max_.text = none;
      }
    }
  }
}
