/*
 * Shows the pre-battle confirmation screen: the quest and stage chosen on the world map, one of
 * the player's parties at a time, and the helper troop. StartSortieConfirm loads the parties and
 * sets the starting party and page toggles. It keeps the view off-screen until frame rate is
 * stable, then scales it in. Changing showPartyIndex by buttons or swipes swaps two party slot
 * instances and slides them with iTween, which calls UpdateTween each frame. The sortie button
 * passes through a time check and an optional recording confirmation to BattleStart, which
 * notifies the proxy that the quest starts.
 */
using System.Collections;
using System.Text;
using Gui;
using Share;
using UnityEngine;

[PrefabPath("GUI/WorldMap/SortieConfirm+5")]
public class GUI_TownB_SortieConfirm : MonoBehaviour
{
  [SerializeField]
  private UIButton _nextButton;                   // 次の画面へ進むボタン

  [SerializeField]
  private UIButton _prevButton;                   // 前の画面へ戻るボタン

  [SerializeField]
  private UIToggle[] _pageToggle;                 // ページのパーティーの現在位置を示すトグル

  [SerializeField]
  private UnityEngine.Transform _partyTopRoot;    // パーティー名の位置

  [SerializeField]
  private GUI_TownB_QuestTitle _questTitle;       // ステージ詳細のクエスト名

  [SerializeField]
  private GUI_TownB_StageButton _stageButton;     // ステージ詳細のコスト，行動ボタン群

  [SerializeField]
  private UnityEngine.Transform _slotRoot;        // パーティースロットを生成しているゲームオブジェクト

  [SerializeField]
  private GameObject _partyPrefab;                // パーティースロットのプレハブ

  [SerializeField]
  private UIButton _buttonCancel;                 // 編成キャンセルボタン
  
  [SerializeField]
  private UIButton _sortieButton;                 // 出撃ボタン

  /// <summary>
  /// _viewParty and _subParty swap roles on every page change; _currentSlot and _otherSlot hold the
  /// pair being animated.
  /// </summary>
  private GUI_TownB_SortieParty _viewParty;       // 操作側のパーティースロット
  private GUI_TownB_SortieParty _subParty;        // スライドさせて消える側のパーティースロット
  private GUI_TownB_SortieParty _currentSlot;     // アニメーション中の表示側のパーティースロット
  private GUI_TownB_SortieParty _otherSlot;       // アニメーション中の入れ替わる側のパーティースロット

  private Gui.IHome _worldMapData;
  private GUI_TownB_MainContentController _contentController;

  /// <summary>
  /// Taken from _parties.Length; it bounds the next button and hides page toggles past the last
  /// party.
  /// </summary>
  private int _partyCount; // 編成しているパーティー総数
  /// <summary>
  /// Rest position of the first slot, captured in Awake and used as the centre of every slide.
  /// </summary>
  private Vector3 _slotPos; // スロットの設定位置

  private Share.TroopsPartyInformation[] _parties;
  private System.Action _onStartAnimationComplete;

  private kgGesture _gesture;
  private UnityEngine.Transform _trans;

  /// <summary>
  /// -1 means no party is shown yet; the next assignment then fills the slot directly instead of
  /// animating.
  /// </summary>
  private int _showPartyIndex = -1;
  public int showPartyIndex
  {
    get
    {
      return _showPartyIndex;
    }
    set
    {
      // Ignored until StartSortieConfirm has loaded _parties.
      if( this._parties == null )
      {
        return;
      }
      var len = this._parties.Length;
      // Clamps into 0..len-1, e.g. with 3 parties a value of 5 becomes 2; if the clamped value
      // equals the current index nothing happens, so next on the last party has no effect.
      if( value < 0 )
      {
        value = 0;
      }
      if( value > len-1 )
      {
        value = len-1;
      }
      if( _showPartyIndex == value )
      {
        return;
      }

      bool first = _showPartyIndex == -1;
      // Direction is decided from the old index before it is overwritten.
      bool isNext = _showPartyIndex < value;

      _showPartyIndex = value;
      if( first )
      {
        this.SetPartyData( this.showPartyIndex );
      }
      else
      {
        // Next slides the outgoing slot from 0 toward -1, previous from 0 toward +1.
        if( isNext )
        {
          this.StartTween( 0, -1 ,iTween.EaseType.easeOutQuad,false);
        }
        else
        { 
          this.StartTween( 0, 1, iTween.EaseType.easeOutQuad,true);
        }
      }
    }
  }

  public UIButton buttonSortie
  {
    get
    {
      return this._sortieButton;
    }
  }

  /// <summary>
  /// Resolved through Gui.Root.home on every access rather than cached.
  /// </summary>
  GUI_TownB_WorldMap worldMap
  {
    get
    {
      var worldMap = Gui.Root.home.worldMap;
      return worldMap;
    }
  }

  UnityEngine.Transform popUp
  {
    get
    {
      return this.worldMap.transform.parent;
    }
  }

  GUI_TownB_HelperSelect helperSelect
  {
    get
    {
      return this.worldMap.HelperSelect;
    }
  }

  void Awake()
  {
    // UIRootがあれば
    if( Gui.Root.Instance.uiRoot != null )
    {
      UIPanel panel = this.GetComponent<UIPanel> ();
      panel.depth = this.worldMap.PanelDepth + 5;
    }

    this._trans = this.transform;
    // Parks the screen 4000 units up, out of view, until StartSortieConfirmComplete moves it back.
    this._trans.localPosition = Vector3.up*4000f;

    this._gesture = this.GetComponent<kgGesture> ();

    _worldMapData = Gui.Root.home;
    _contentController = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;

    // 編成中のパーティーの作成
    _viewParty = NGUITools.AddChild(this._slotRoot.gameObject,this._partyPrefab).GetComponent<GUI_TownB_SortieParty>();
    _viewParty.name = "partySlotA";

    _subParty = NGUITools.AddChild(this._slotRoot.gameObject,this._partyPrefab).GetComponent<GUI_TownB_SortieParty>();
    _subParty.name = "partySlotB";
    _subParty.widget.alpha = 0f;
    
    _slotPos = _viewParty.transform.localPosition;
    // The subscriptions need _gesture, so this runs after the GetComponent above.
    this.ObserveEvt ();
  }

  public void StartSortieConfirm(System.Action onStartAnimationComplete = null)
  {
    base.gameObject.SetActive(true);
    this._onStartAnimationComplete = onStartAnimationComplete;
    this._gesture.enabled = true;

    // 編成時，一番最初のパーティーを表示するため
    this._showPartyIndex = -1;

    this._parties = ShareTroopsDB.instance.GetParties();
    this._partyCount = this._parties.Length;

    // Starts at the castle's camp party index, clamped by the setter.
    this.showPartyIndex = ShareFactoryDB.INSTANCE.GetCastleData().campPartyIndex;

    _viewParty.SetHelperData (_worldMapData.helperTroopsData.HelperTroops);
    _subParty.SetHelperData (_worldMapData.helperTroopsData.HelperTroops);
    
    // Each toggle's activeIndex is set to 0 while its value is written and then restored; toggles
    // past the party count are hidden.
    for(int i = 0 ; i < _pageToggle.Length ; i++ )
    {
      int num = _pageToggle[i].activeIndex;
      _pageToggle[i].activeIndex = 0;
      _pageToggle[i].value = i == this.showPartyIndex ;
      _pageToggle[i].activeIndex = num;

      _pageToggle [i].gameObject.SetActive ((i < this._partyCount));
    }

    // パーティー数に応じた位置座標の調整
    Vector3 rootPos = _partyTopRoot.localPosition;
    rootPos.x = 0;
    // Shifts the toggle row left by 32 units per party halved, e.g. 3 parties give 32*3/2 = 48
    // units.
    _partyTopRoot.localPosition = rootPos - Vector3.right * (32*_partyCount/2);

    //　クエスト情報の更新
    this.SetQuestAndStageInfo();
    // Fills the current slot again after the helper data has been set.
    this.SetPartyData (this.showPartyIndex);

    // 時限ボーナス
    this.StopCoroutine (this.UpdateBonusTimeLimit ());
    // Refreshes the quest's remaining bonus time while the screen is in use.
    this.StartCoroutine (this.UpdateBonusTimeLimit ());
    // The flag stays false until the view is placed, and swipes are ignored while it is false.
    _worldMapData.isStartupCompleteBattleResult = false;
    this._trans.localPosition = Vector3.up*4000f;
    // GUI_Wait calls StartSortieConfirmComplete once frame rate is stable.
    Gui.SingletonBase<GUI_Wait>.Instance.WaitForFramerateStable (StartSortieConfirmComplete, true);
  }

  void StartSortieConfirmComplete()
  {
    // Allows swipes again, moves the screen into view and grows it from 90% to full size over 0.2
    // seconds before invoking the caller's callback.
    _worldMapData.isStartupCompleteBattleResult = true;
    this._trans.localPosition = Vector3.zero;

    this._trans.localScale = Vector3.one * 0.9f;
    TweenScale tween = TweenScale.Begin(this.gameObject,0.2f,Vector3.one);
    tween.method = UITweener.Method.EaseOut;
    if (_onStartAnimationComplete != null)
    {
      _onStartAnimationComplete();
    }
  }

  // イベントのハンドル
  private void ObserveEvt()
  {
    if (this._gesture != null)
    {
      // Swipes are ignored while the alert window or a novel view is active, or before start-up
      // completes.
      this._gesture.swipeEvt += direction =>
      {
        // NOTE：リアルタイム報酬受け取り演出で状態依存により操作を切り替える
        if( Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.gameObject.activeInHierarchy)
        {
          return;
        }
        if( SingletonMonoBehaviour<GUI_Novel_Properties>.instance != null && SingletonMonoBehaviour<GUI_Novel_Properties>.instance.gameObject.activeInHierarchy)
        {
          return;
        }

        if(!_worldMapData.isStartupCompleteBattleResult)
        {
          return;
        }
        // A left swipe goes to the next party; the tap action plays only when another troop exists
        // by castle.troopsCount, while the index change itself is clamped by the setter.
        if (direction == kgGesture.Direction.left)
        {
          var castle = ShareFactoryDB.INSTANCE.GetCastleData ();
          if( _showPartyIndex + 1 < castle.troopsCount )
          {
            ShareAction.instance.GameAction(Share.ACTION.TAP, null);
          }
          OnClickNextButton ();
        }
        else if ( direction == kgGesture.Direction.right)
        {
          if( 0 <= _showPartyIndex - 1 )
          {
            ShareAction.instance.GameAction(Share.ACTION.TAP, null);
          }
          OnClickPrevButton ();
        }
      };
    }

    // While main content opens on top, swiping is disabled, and it is enabled again when that
    // content closes; both act only if this screen is active.
    var observer = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
    observer.onEnableEvt += () =>
    {
      if(!this.gameObject.activeSelf)
      {
        return;
      }
      this._gesture.enabled = false; // ReSharper disable once Unity.InefficientPropertyAccess
    };
    observer.onDisableEvt += () =>
    {
      if (!this.gameObject.activeSelf)
      {
        return;
      }
      this._gesture.enabled = true;
    };
  }

  private void SetQuestAndStageInfo()
  {
    // Selects the normal, special or technical quest list, then indexes it by the world map's
    // category and stage index.
    Share.QUEST_TYPE questType = _worldMapData.challengeQuestType;
    int progressNumber = _worldMapData.categoryIndex;
    int stageNumber = _worldMapData.selectedIndex;
    Share.QuestData[] progressData = null;
    var worldMapData = ShareQuestDB.Instance.GetWorldMapData();
    switch(questType)
    {
    case Share.QUEST_TYPE.NORMAL:
      progressData = worldMapData.normalQuests;
      break;
    case Share.QUEST_TYPE.SPECIAL:
      progressData = worldMapData.specialQuests;
      break;
    case Share.QUEST_TYPE.TECHNICAL:
      progressData = worldMapData.technicalQuests;
      break;
    }
    
    _questTitle.questData            = progressData[progressNumber];
    _questTitle.typeQuest             = questType;

    _stageButton.stageData           = progressData[progressNumber].stages[stageNumber];
  }

  private void SetPartyData(int partyIndex)
  {
    var data = this._parties [this.showPartyIndex];

    _viewParty.SetPartyData (data);

    // Index 0 hides the previous button and index _partyCount-1 hides the next one.
    _prevButton.gameObject.SetActive (0 < partyIndex);
    _nextButton.gameObject.SetActive (partyIndex < this._partyCount - 1);
    // The title is 1-based, e.g. index 0 shows パーティー1.
    _viewParty.heartTitle = "パーティー"+(partyIndex+1);
    _pageToggle [this.showPartyIndex].value = true;

    // 編成の押されたときにパーティー編成
    this._viewParty.onClickEditButton = () =>
    {
      _contentController.isModal = false;
      _contentController.getContents<GUI_TownB_EditParty>().show (this.showPartyIndex, false);
      _contentController.onDisableAtOnce += OnDisableForEditParty;
    };
    // スキル発動の押されたときに効果表示
    this._viewParty.onClickSpSkillButton = () =>
    {
      Share.TroopsData[] dataList = new Share.TroopsData[MAX];
      for (int i = 0; i < MAX; ++i) {
        dataList[i] = data.GetTroopsData(i);
      }
      Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.spAlert.show(dataList, 0);
    };
  }

  public void OnClickNextButton()
  {
    this.showPartyIndex++;
  }

  public void OnClickPrevButton()
  {
    this.showPartyIndex--;
  }

  private void StartTween(float from , float to , iTween.EaseType ease, bool isPrev )
  {
    // Before the swap _currentSlot is the visible slot; after it, the new _viewParty, which was
    // hidden, receives the new party and slides in as _otherSlot.
    this._currentSlot = this._viewParty;
    this._otherSlot = this._subParty;
    this.SwitchPartySlot();

    this.SetPartyData (this.showPartyIndex);

    // Tweens a value from 0 to ±1 over 0.15 seconds, calling UpdateTween by name with each value.
    iTween.ValueTo(this.gameObject,
           iTween.Hash("from", from, 
      "to", to,
      "time",0.15f,
      "onupdate","UpdateTween",
      "easetype",ease
      ));
  }

  private void UpdateTween(float val)
  {
    // At val -0.5 the old slot sits 40 units left of rest and the new one 40 right, both at alpha
    // 0.5; at -1 the old slot is 80 left and invisible while the new one is at rest and opaque.
    float alpha = Mathf.Abs (val);
    Vector3 move = Vector3.right * 80;

    this._currentSlot.widget.alpha = 1 - alpha;
    this._currentSlot.trans.localPosition = this._slotPos + move * val;

    Vector3 otherMove = move * (val < 0 ? 1 : -1);
    this._otherSlot.widget.alpha = alpha;
    this._otherSlot.trans.localPosition = this._currentSlot.trans.localPosition + otherMove;
  }

  public void OnClickCancelButton()
  {
    // Hides this screen and reopens helper selection, whose completion callback hides this screen
    // again.
    base.gameObject.SetActive (false);
    this.helperSelect.gameObject.SetActive (true);
    this.helperSelect.StartHelperSelect (() => {
        base.gameObject.SetActive (false);
    });
  }
  
  /// <summary>
  /// クエスト開始ボタンタップ時の遷移
  /// </summary>
  public void OnClickSortieButton()
  {
    // The quest time check runs first; its callback stores the chosen party index before either
    // battle start path.
    this.worldMap.CheckTimeOverQuest(()=>{
      _worldMapData.troopsIndex = showPartyIndex;

      // Outside tutorial mode with the recording option on, the recording checks run first;
      // otherwise the battle starts directly.
      if(!ShareTutorial.Instance.IsTutorialMode() && OptionData.IsLobiRecEnabled())
      {
        this.ConfirmLobiRecSetting();
      }
      else
      {
        BattleStart();
      }
    });
  }

  private void BattleStart()
  {
    // Cancel is disabled before the proxy is notified that the quest starts.
    _buttonCancel.isEnabled = false;
    Gui.SingletonBase<GUI_TownB_Proxy>.Instance.notifyQuestStart();
  }

  private void SwitchPartySlot()
  {
    GUI_TownB_SortieParty tmpParty = this._viewParty;
    this._viewParty = this._subParty;
    this._subParty = tmpParty;
  }

  /// <summary>
  /// Number of party members read into the special skill list.
  /// </summary>
  const int MAX = 5;

  /// <summary>
  /// Refreshes the quest's remaining time every 0.3 seconds for as long as the coroutine runs.
  /// </summary>
  IEnumerator UpdateBonusTimeLimit(){
    const float updateSpan = 0.3f; 
    var waiter = new WaitForSeconds (updateSpan);

    while (true) {
      _questTitle.UpdateTimeLeft ();
      yield return waiter;
    }
  }

  //ロビーレコーディングに登録されているかを問い合わせて表示。
  private void ConfirmLobiRecSetting(){

    // The stage check runs first; a failing check shows its own confirmation and skips the
    // recording prompt.
    if(!this.CheckRecNgStage() || !this.CheckRecNgInTroops())
    {
      return;
    }

    var confirm = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertLobirecSettingBeforeBattle;
    // The battle starts only on a yes answer.
    confirm.show((yes) => { 
      if (yes) {
        BattleStart();
      }
    });
  }

  //武将
  private bool CheckRecNgInTroops(){

    // Fails if any party troop or the helper disallows recording; the helper is checked only when
    // helper data exists.
    if(ShareTroopsDB.instance.CheckNoRecordingTroopsInParty(showPartyIndex)
    || (_worldMapData.helperTroopsData != null && _worldMapData.helperTroopsData.HelperTroops.Detail.NoRecording) )
    {
      ConfirmBattleStartWithoutRec(true);
      return false;
    }

    return true;
  }

  //ステージ
  private bool CheckRecNgStage(){

    if(_stageButton.stageData.Info.NoRecording)
    {
      ConfirmBattleStartWithoutRec(false);
      return false;
    }

    return true;
  }

  private void ConfirmBattleStartWithoutRec(bool hasNgTroops){
    string title = "動画を撮影できません";
    var msgBuf = new StringBuilder("撮影が許可されていない");
    // Adds a reason line for troops or for the stage; the start button begins the battle and the
    // other button has no action.
    if (hasNgTroops){
      msgBuf.AppendLine("武将が");
      msgBuf.AppendLine("含まれているため");
    }
    else {
      msgBuf.AppendLine("ステージのため");
    }
    msgBuf.Append("動画を撮影することができません。");
    var confirm = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic;
    confirm.show(title, msgBuf.ToString(), "はじめる", "やめる", () => { BattleStart();}, null);    
  }

  private void OnDisableForEditParty()
  {
    // Restores modal state and redraws the slot, since party editing may have changed it.
    _contentController.isModal = true;
    this.SetPartyData (this.showPartyIndex);
  }
}
