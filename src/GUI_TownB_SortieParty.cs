/*
 * Displays one party slot of the sortie screen: six unit views created in Awake, one leader, four
 * subs and one helper, plus the party's population and sortie gauge and the helper's special
 * skill. SetPartyData fills indexes 0 to 4 from a party and SetHelperData fills index 5. Both
 * record the troops in _helpers, so a long press can open the status view for that slot. The edit
 * and special skill buttons forward to callbacks set by the owning screen.
 */
using Share;
using UnityEngine;
using System;

public class GUI_TownB_SortieParty : MonoBehaviour
{
  [SerializeField]
  private GameObject _unitFormerPrefab; // 武将アイコンの生成時に使用する

  [SerializeField]
  private UnityEngine.Transform _topUnitTrans; // リーダーのアイコンを配置する親

  [SerializeField]
  private UnityEngine.Transform _bottomUnitTrans; // サブのアイコンを配置する親

  [SerializeField]
  private UnityEngine.Transform _hlepUnitTrans; // 助っ人のアイコンを配置する親

  [SerializeField]
  private UILabel _heartTitle; // パーティースロット開始時「パーティーX」と表示する

  [SerializeField]
  private UILabel _spSkillName; // 特殊スキル名

  [SerializeField]
  private kgConvertWordWrap _spEffectText; // 特殊スキルの説明

  [SerializeField]
  private UILabel _activeComboCountText; // 発動コンボ数

  [SerializeField]
  private UILabel _heartCount; // パーティーの人数

  [SerializeField]
  private UILabel _sortieGauge; // 出撃ゲージ

  /// <summary>
  /// The sortie screen fades and moves this slot through widget and trans.
  /// </summary>
  public UIWidget widget;
  public UnityEngine.Transform trans;
  public System.Action onClickEditButton;
  public System.Action onClickSpSkillButton;

  /// <summary>
  /// Index 0 is the leader, 1 to 4 the subs and 5 the helper, matching _helpers.
  /// </summary>
  GUI_TownB_UnitSimpleView[] _unitFormers;

  // 表示するパーティーのデータ
  Share.TroopsData[] _helpers = new Share.TroopsData[ 6 ];

  GUI_TownB_MainContentController _contentsController;

  void Awake()
  {
    _contentsController = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;

    _unitFormers = new GUI_TownB_UnitSimpleView[6];
    _unitFormers [0] = NGUITools.AddChild( this._topUnitTrans.gameObject, _unitFormerPrefab ).GetComponent<GUI_TownB_UnitSimpleView>();
    _unitFormers [1] = NGUITools.AddChild( this._bottomUnitTrans.gameObject, _unitFormerPrefab ).GetComponent<GUI_TownB_UnitSimpleView>();
    _unitFormers [2] = NGUITools.AddChild( this._bottomUnitTrans.gameObject, _unitFormerPrefab ).GetComponent<GUI_TownB_UnitSimpleView>();
    _unitFormers [3] = NGUITools.AddChild( this._bottomUnitTrans.gameObject, _unitFormerPrefab ).GetComponent<GUI_TownB_UnitSimpleView>();
    _unitFormers [4] = NGUITools.AddChild( this._bottomUnitTrans.gameObject, _unitFormerPrefab ).GetComponent<GUI_TownB_UnitSimpleView>();
    _unitFormers [5] = NGUITools.AddChild( this._hlepUnitTrans.gameObject, _unitFormerPrefab ).GetComponent<GUI_TownB_UnitSimpleView>();

    // Sub icons are spaced 124 units apart, symmetric about the centre at ±62 and ±186.
    _unitFormers[1].transform.localPosition = Vector3.right * -186;
    _unitFormers[2].transform.localPosition = Vector3.right * -62;
    _unitFormers[3].transform.localPosition = Vector3.right * 62;
    _unitFormers[4].transform.localPosition = Vector3.right * 186;

    _unitFormers [0].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.LEADER;
    _unitFormers [1].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.SUB;
    _unitFormers [2].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.SUB;
    _unitFormers [3].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.SUB;
    _unitFormers [4].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.SUB;
    _unitFormers [5].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.FRIEND;

    for(int i = 0 ; i < _unitFormers.Length ; i++ )
    {
      var self = this;
      var unit = _unitFormers[i];
      unit.Type = GUIEnum.UnitSimpleViewType.helper;

      // Each view is scaled to 80%, raised by 4 depth levels and given a button component so long
      // presses are received.
      unit.transform.localScale = new Vector3(0.8f,0.8f,0.8f);

      unit.addDepth( 4 );
      unit.addButtonComponent();

      // index and isHelperTroops are copied per iteration so each handler refers to its own slot.
      int index = i;
      bool isHelperTroops = i == 5;
      unit.onLongPressed += ( GUI_TownB_SimpleView e ) =>
      {
        Share.TroopsData data = self._helpers [index];
        if (data == null)
        {
          return;
        }
        ShareAction.instance.GameAction(Share.ACTION.LONG_PRESS, null);
        // The leader effect is offense for slot 0, helper for slot 5 and none for subs; the second
        // Show argument is false only for the helper.
        GUI_TownB_TroopsStatus.LeaderEffect normalLeaderAndSecondLeaderEffect = GUI_TownB_TroopsStatus.LeaderEffect.none;
        if( index == 0 ) {
          normalLeaderAndSecondLeaderEffect = GUI_TownB_TroopsStatus.LeaderEffect.offense;
        }
        else if( isHelperTroops == true ) {
          normalLeaderAndSecondLeaderEffect = GUI_TownB_TroopsStatus.LeaderEffect.helper;
        }
        self._contentsController.getContents<GUI_TownB_TroopsStatus>().Show(data, !isHelperTroops, normalLeaderAndSecondLeaderEffect);
      };
    }
  }

  public void SetPartyData(Share.TroopsPartyInformation data)
  {
    // Only the five party slots are written; the helper slot keeps what SetHelperData set.
    for (int index = 0; index < 5; index++)
    {
      this._helpers[index] = data.GetTroopsData(index);
      SetTroopData (this._unitFormers [index], data.GetTroopsData (index), false);
    }
    //セット可能人数の計算
    int count;
    bool isBeyondMaximum;
    const string numericalValueTemplate = "{0}{1}[-]";
    string labelColorText;
    string color = evrovel.unity.Utils.UILabelColorText(Gui.Pallet.LabelRed);
    string whiteColor = evrovel.unity.Utils.UILabelColorText(Gui.Pallet.LabelWhite);
    // Each count is shown white when isBeyondMaximum is true and red otherwise, wrapped in NGUI
    // colour markup closed by [-].
    GameDataHolder.Instance.GetBasePopulationInParty(data, out count, out isBeyondMaximum);
    labelColorText = isBeyondMaximum ? whiteColor : color;
    this._heartCount.Text = string.Format(numericalValueTemplate, labelColorText, count);
    GameDataHolder.Instance.GetSortieGaugeInParty(data, out count, out isBeyondMaximum);
    labelColorText = isBeyondMaximum ? whiteColor : color;
    this._sortieGauge.Text = string.Format(numericalValueTemplate, labelColorText, count);
  }

  public void SetHelperData(Share.TroopsData data)
  {
    this._helpers [5] = data;
    SetTroopData (this._unitFormers [5],data,true);

    Share.SpecialAttackParameterInfomation spSkillInfo = data.SpecialAttackParam;
    // Without a special skill the name shows なし, the explanation is empty and the combo count
    // shows --.
    bool hasSpSkill = spSkillInfo != null;

    this._spSkillName.Text = hasSpSkill ? spSkillInfo.name : "なし";
    this._spEffectText.originalText = hasSpSkill ? spSkillInfo.ExplainText : string.Empty;
    
    // The combo label opens with NGUI colour markup that the closing [-] ends after the count.
    this._activeComboCountText.Text = "[50401F]発動コンボ数:";
    this._activeComboCountText.Text += hasSpSkill ? data.comboCount.ToString() : "--";
    this._activeComboCountText.Text += "[-]";
  }

  void SetTroopData( GUI_TownB_UnitSimpleView viwe , Share.TroopsData data, bool isHelper)
  {
    viwe.setTroopsData (data, false);
  }

  /// <summary>
  /// Write-only; it sets the slot's title label.
  /// </summary>
  public string heartTitle 
  {
    set
    {
      _heartTitle.Text = value;
    }
  }

  public void OnClickEditButton()
  {
    // The buttons do nothing until the owner assigns a callback.
    if (this.onClickEditButton != null)
    {
      this.onClickEditButton ();
    }
  }

  public void OnClickSpSkillButton()
  {
    if (this.onClickSpSkillButton != null)
    {
      this.onClickSpSkillButton ();
    }
  }
}
