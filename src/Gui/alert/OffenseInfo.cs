/*
 * Displays one troop in an offense slot: its icon, rarity, attack type, element, and offense skill
 * name and help. A serialized selection flag also drives the icon, the dummy background and the
 * help text color.
 */
using UnityEngine;

namespace Gui.alert
{
  /// <summary>
  /// 攻撃武将情報
  /// </summary>
  public class OffenseInfo : MonoBehaviour {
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

    [HeaderAttribute("攻撃特性情報")]
    [SerializeField]
    UILabel name_;
    [SerializeField]
    kgConvertWordWrap detail_;

    /// <summary>選択済みの場合に背景を光らせるための背景変わり身スプライト</summary>
    [SerializeField]
    GameObject dummy_background_;

    UISprite sprite_;

    /// <summary>
    /// Fetched from this object's UISprite on first use and cached. set() draws the troop icon into
    /// it, or icon ID 0 when there is no troop.
    /// </summary>
    public UISprite sprite {
      get {
        if (this.sprite_ == null) {
          this.sprite_ = this.GetComponent<UISprite>();
        }
        return this.sprite_;
      }
    }

    public bool isSelected {
      get { return this.isSelected_; }
      // Changing selection only updates visibility and color. Name and help text stay as they are
      // until set() runs again.
      set {
        this.isSelected_ = value;
        this.icon_.gameObject.SetActive(this.isSelected_);
        this.dummy_background_.SetActive(this.isSelected_);
        this.detail_.color = this.isSelected_ ? Pallet.コンフィグ用ON : Pallet.コンフィグ用OFF;
      }
    }

    public void set(Share.TroopsData troops) {
      content.SetActive(troops != null);
      var skill = (Share.OffenseSkillParameterInfomation)null;
      var num_converter = GUI_SpriteName.Instance;
      if (troops != null) {
        GUI_UISpriteExtension.setTroopsIcon(sprite, troops.PLVMaster.TroopsID);
        rarity_.spriteName = num_converter.GetUnitRarityNumber(troops.PLVMaster.Rarity);
        attack_.spriteName = num_converter.GetAttackType(troops.PLVMaster.AttackType);
        element_.spriteName = num_converter.GetElementType(troops.PLVMaster.ElementType);
        // The skill looked up depends on the entry's current isSelected, which the confirm
        // dialog sets before calling set.
        skill = troops.GetOffenseSkill(this.isSelected);
        // SkillNo 0 counts as no skill. It gets the same "なし" name and empty help as a null troop.
        if (skill != null && skill.SkillNo == 0) {
          skill = null;
        }
      } else {
        GUI_UISpriteExtension.setTroopsIcon(sprite, 0);
      }
      if (skill != null) {
        name_.text = skill.specialTitle;
        // Selected slots show selectecHelp and the others show unselectedHelp, so the text must be
        // reset after selection changes.
        this.detail_.text = this.isSelected ? skill.selectecHelp : skill.unselectedHelp;
      } else {
        name_.text = "なし";
        this.detail_.text = string.Empty;
      }
    }
  }
}
