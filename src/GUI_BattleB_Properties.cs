/*
 * Holds the references to the battle screen's UI objects and gives battle code one place to drive
 * them, as a singleton MonoBehaviour. Setting layoutMode runs ChangeLayoutMode, which switches
 * many widgets, windows and object pools on or off for that mode. Most properties either store a
 * backing field and redraw a label or GameObject, or forward straight to a widget that keeps the
 * value itself. Button handlers, window callbacks and animation ends run public EventDelegate
 * lists that other code fills. World positions become UI positions through the main camera and the
 * UI root's pixel size adjustment. Six unit slots are built lazily, their illustrations are loaded
 * through TroopsImageLoader and released on disable or destroy, and a back-key notifier stays on
 * BackObserver from Start until disable or destroy.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Share;
using Gui;

public partial class GUI_BattleB_Properties : SingletonMonoBehaviour<GUI_BattleB_Properties>
{
	////////////////////////////////////////
	//        YOU DON't HAVE TOUCH!       //
	////////////////////////////////////////
	public enum LAYOUT_MODE
	{
		/// <summary>
		/// The value -1 sits before QUEST_READY, which is 0. The layoutMode setter counts DEFAULT
		/// as a battle layout, but ChangeLayoutMode's isBattle leaves it out, so the damage, HP
		/// gauge and bullet pools are switched off in this mode.
		/// </summary>
		DEFAULT = -1,

		/// <summary>
		/// ChangeLayoutMode groups these members by suffix (READY, SCOUT, BATTLE) and by prefix
		/// (QUEST, PvP, PREVIEW, RAID_B) to decide which widgets to show. Adding a member means
		/// adding it to those groups too, or it gets only the default branches.
		/// </summary>
		QUEST_READY,
		QUEST_BATTLE,

		PvP_READY,
		PvP_SCOUT,
		PvP_BATTLE,

		PREVIEW_READY,
		PREVIEW_SCOUT,
		PREVIEW_BATTLE,

		RAID_B_READY,
		RAID_B_BATTLE,
	}

	/// <summary>
	/// OnCompleteAnimation maps each member to exactly one EventDelegate list, such as WIN_LOSE to
	/// onCompleteAnimWinLose.
	/// </summary>
	public enum AnimationType
	{
		BATTLE_START,
		SKILL_CUT_IN,
		NEXT_BATTLE,
		BOSS_BATTLE,
		WIN_LOSE,
		FINAL_BATTLE,
	}

	/// <summary>
	/// Passed through bossGaugeType to the boss life bar, which owns the value.
	/// </summary>
	public enum LifeGaugeType
	{
		NORMAL,
		BOSS,
	}

	/// <summary>
	/// Serialized so the inspector can show it. Changing it there, or assigning the field directly,
	/// skips ChangeLayoutMode; only the property setter below relays out the screen.
	/// </summary>
	[SerializeField]
	private LAYOUT_MODE _layoutMode;
	/// <summary>
	/// Each write relays out the whole screen, even when the same mode is set again.
	/// </summary>
	public LAYOUT_MODE layoutMode
	{
		get
		{
			return _layoutMode;
		}
		set
		{
			// Assigned before ChangeLayoutMode runs because that method reads the layoutMode
			// getter, not the incoming value.
			_layoutMode = value;
			ChangeLayoutMode();
			// Unlike ChangeLayoutMode's isBattle, this also counts DEFAULT. For example, setting
			// DEFAULT makes isBattleLayoutMode true while the battle pools are switched off.
			isBattleLayoutMode = value == LAYOUT_MODE.QUEST_BATTLE ||
								value == LAYOUT_MODE.PvP_BATTLE ||
								value == LAYOUT_MODE.PREVIEW_BATTLE ||
								value == LAYOUT_MODE.DEFAULT ||
								value == LAYOUT_MODE.RAID_B_BATTLE;
		}
	}

	/// <summary>
	/// Written only by the layoutMode setter, so it stays false until a mode is first set.
	/// </summary>
	public bool isBattleLayoutMode = false;

	/// <summary>
	/// Follows the raid time widget's active state, which ShowRaidTime and HideRaidTime set, and
	/// not layoutMode. A raid layout with the timer hidden reads false.
	/// </summary>
	public bool isRaidLayoutMode
	{
		get{ return widgets.raidTime.gameObject.activeSelf; }
	}

	#region PrefabSetting
	/// <summary>
	/// Scene references assigned in the inspector. Methods here read them, and only the lazy window
	/// properties create new objects from the prefabs they hold.
	/// </summary>
	[Serializable]
	private class PrefabSettingProperties
	{
		public UIAtlas troopsIconAtlas;

		public UIPanel animationPanel;

		public Transform unitSlotsParent;
		public GameObject unitSlotPrefab;

		public UILabel getGoldLengthLabel;
		public UILabel getItemLengthLabel;

		public GUI_BattleB_PauseWindow pauseWindow;
		public GUI_BattleB_EscapeWindow escapeWindow;
		public GUI_BattleB_ContinueWindow continueWindow;
		public GUI_BattleB_GiveupWindow giveupWindow;
		public GUI_BattleB_PreviewPauseWindow previewPauseWindow;

		public UILabel battleStartInfoLabel;
		public GameObject battleStartAnimationInstance;
		public GameObject timeupLoseInfoInstance;
		public UILabel timeupLoseCountLabel;
		public GameObject lostPopulationLoseInfoInstance;
		public UILabel lostPopulationLoseCountLabel;

		public UILabel skillNameLabel;
		public UISprite skillBackgroundColorSprite;
		public UISprite skillAnimBackgroundSprite;		// スキル発動アニメ時の黒背景
		/// <summary>
		/// StartSkillAnimation indexes this array with the acting troop's AttackType cast to int.
		/// Every value that cast can produce needs an entry, or the indexer throws.
		/// </summary>
		public Color[] skillBackgroundColor;			// 7色分
		public GUI_BattleB_Animation skillCutInAnimation;
		public GUI_BattleB_Animation battleStartAnimation;
		public GUI_BattleB_Animation nextBattleAnimation;
		public GUI_BattleB_Animation bossBattleAnimation;
		public GUI_BattleB_Animation finalBattleAnimation;
		public GUI_BattleB_Animation WinLoseAnimation;

		public UILabel clearTimeLabel;
		public UILabel populationLostLabel;
		public UILabel targetClearTimeLabel;
		public UILabel targetPopulationLostLabel;
		public UILabel nextBattleLabel;
		public UILabel nextBattleClearLabel;

		public GUI_BattleB_SearchButtons searchButtons;
		public GameObject previewButtons;
		public UISprite shieldSprite;

		public GameObject itemGetWindow;		// RightWindow/ItemGetWindow
		public GameObject playerKingdomRank;	// LeftWindow/PlayerKingdomRank
		public UILabel playerKingdomRankLabel;	// LeftWindow/PlayerKingdomRank/PlayerKingdomRankLabel
		public GameObject versusInfo;			// LeftWindow/VersusInfo(上段)
		public UILabel versusKingdomRank;		// LeftWindow/VersusInfo/VersusKingdomRank
		public UILabel versusName;				// LeftWindow/VersusInfo/VersusName

		public Transform bulletIconParent;

		public UISprite leaderSkillNormalImage;		// IntefaceRoot/PartyWindow/TroopsSlotsParent/TroopsSlot[0]/Cartoon/SkillNormalImage
		public UISprite friendSkillNormalImage;		// IntefaceRoot/PartyWindow/TroopsSlotsParent/TroopsSlot[5]/Cartoon/SkillNormalImage

		public UILabel playerJewelLabel;

		public UILabel allTacticsCostLabel;
		public UILabel scoutCostLabel;
		public UILabel powerUpCostLabel;
		public UILabel spChargeCostLabel;

		/// <summary>
		/// ChangePanelMode fades all of these panels together when interfaceMode is set.
		/// </summary>
		public UIPanel[] battleInterfacePanels;
		public UISprite fairySprite;
		public TweenScale fairyMessageTweenScale;
		public UIPanel troopsStatusPanel;
		public GUI_BattleB_ColorFade colorFade;
		public GUI_BattleB_RegisterFriendWindow registerFriendWindow;
		public GUI_BattleB_AlertWindow alertWindow;
		public GameObject playerRanking;	// LeftWindow/PlayerRanking
		public UILabel playerRankingLabel;	// LeftWindow/PlayerRanking/PlayerRankingLabel
		public GameObject versusRanking;	// LeftWindow/VersusInfo(下段)
		public UILabel versusRankingLabel;	// LeftWindow/VersusInfo/VersusRanking/VersusRankingLabel
	
		public GameObject partyChange;					// LeftWindow/PartyChange
		public UILabel partyNameLabel;					// LeftWindow/PartyChange/PartyNameLabel
		public UISprite partyChangeButtonSprite;		// LeftWindow/PartyChange/VersusRanking/PartyChangeButtonSprite
		public UILabel partyCahngeButtonLabel;			// LeftWindow/PartyChange/VersusRanking/PartyChangeButtonLabel

		public GUI_BattleB_TacticsConfirmWindow tacticsConfirmWindow;
		public GUI_BattleB_TacticsTipsWindow	tacticsTipsConfirmWindow;

		public GameObject scoutMapInstance;
		public UILabel scoutMapInfoLabel;
		public UIButton scoutCompleteButton;
		public UILabel scoutToSwipeInfoLabel;
		public GameObject swipeArrowInstance;

		/// <summary>
		/// Each pool hands out instances through GetInstance(true). ChangeLayoutMode switches each
		/// pool's GameObject on only in the modes that use it.
		/// </summary>
		public GUI_BattleB_ObjectPoolManager damagePopPool;
		public GUI_BattleB_ObjectPoolManager hpGaugePool;
		public GUI_BattleB_ObjectPoolManager dropItemPool;
		public GUI_BattleB_ObjectPoolManager bulletIconPool;
		public GUI_BattleB_ObjectPoolManager chargePopupPool;
		public GUI_BattleB_ObjectPoolManager scoutParamViewPool;
		public GUI_BattleB_ObjectPoolManager previewUnitSlotPool;
		public GUI_BattleB_ObjectPoolManager previewWallInfoPool;

		public GUI_BattleB_NextSearchWindow nextSearchWindow;
		public GUI_BattleB_EscapePvPWindow escapePvPWindow;

		/// <summary>
		/// Instantiated under searchWaitWindowParent on the first read of searchWaitWindow.
		/// </summary>
		public GameObject searchWaitWindowPrefab;
		public GameObject searchWaitWindowParent;

		public GameObject WaitPartyChangeWindow;	// IntefaceRoot/WindowRoot/PartyChange

		/// <summary>
		/// Instantiated on the first read of spInfoWindow and reused after that.
		/// </summary>
		public GameObject spInfoWindowParent;		// InterfaceRoot/WindowRoot/SpInfoParent
		public GameObject spInfoWindowPrefab;		// Asset/Prefab/Gui/Battle/1-4/Common/SpInfo

		/// <summary>
		/// Every win, lose and raid-end method rewrites titles A to C. Only SetWinLoseLabelData
		/// writes title D, so D keeps its last text when the other result variants run.
		/// </summary>
		public UILabel clearResultTitleLabelA;
		public UILabel clearResultTitleLabelB;
		public UILabel clearResultTitleLabelC;
		public UILabel clearResultTitleLabelD;
		public UILabel clearResultNewRecordLabel;
	}
	[SerializeField]
	private PrefabSettingProperties prefabSetting;
	#endregion

	#region Widgets
	/// <summary>
	/// Runtime widgets that most properties in this class forward to without keeping their own
	/// copy.
	/// </summary>
	[Serializable]
	private class Widgets
	{
		public GUI_BattleB_ComboCounter comboCounter;
		public Transform elementTypeDiagram;
		public GUI_BattleB_BossLifeBar bossLifeBar;

		public UIButton pauseButton;
		public GUI_BattleB_BattleTime battleTime;
		public GUI_BattleB_PopulationGauge populationGauge;
		public BreakGauge breakGauge;
		public BreakChance breakChance;
		public SuccessBreak successBreak;
		public FailedBreak failedBreak;
		public Transform spMiss;
		public UILabel waveLabel;
		public BattleStartCountDown battleStartCountDown;
		public RaidBossInfo raidBossInfo;
		public BlancNoirText blancNoirTextAnim;

		public RaidDamage raidDamage;
		/// <summary>
		/// Its active state is what isRaidLayoutMode reports.
		/// </summary>
		public RaidTime raidTime;
	}
	[SerializeField]
	private Widgets widgets;
	#endregion

	#region PrivateVariables
	/// <summary>
	/// Built from the prefab on first use. Unity's overloaded == also treats a destroyed component
	/// as null, so a destroyed window is rebuilt on the next read.
	/// </summary>
	public SPInfoWindow spInfoWindow
	{
		get
		{
			if (_spInfoWindow == null)
			{
				var obj = NGUITools.AddChild(prefabSetting.spInfoWindowParent, prefabSetting.spInfoWindowPrefab);
				_spInfoWindow = obj.GetComponent<SPInfoWindow>();
			}
			return _spInfoWindow;
		}
	}
	private SPInfoWindow _spInfoWindow;
	private List<Texture2D> cachedIllustTextures = new List<Texture2D>();

    /// <summary>
    /// Created in ChildAwake, pushed onto BackObserver in Start, and popped by ClearBackObserver
    /// only while it is the top entry.
    /// </summary>
    private BackNotifier backNotifier;
	#endregion

	#region PublicVariables
	/// <summary>
	/// Input for one slot in SetTroopsData. That method reads only troopsData and
	/// skillStatusIconType from each entry.
	/// </summary>
	public class TroopsSetData
	{
		/// <summary>
		/// skillStatusIconType defaults to NONE. SetTroopsData also forces NONE whenever troopsData
		/// is null, whatever value was passed.
		/// </summary>
		public TroopsSetData(TroopsData troopsData, SKILL_STATUS_ICON_TYPE	skillStatusIconType = SKILL_STATUS_ICON_TYPE.NONE)
		{
			this.troopsData = troopsData;
			this.skillStatusIconType = skillStatusIconType;
		}

		public int slotIndex;
		public ELEMENT_TYPE type;
		public ATTACK_ICON_TYPE nextAttackType;
		public TroopsData troopsData;
		public SKILL_STATUS_ICON_TYPE skillStatusIconType;
		public int generalNo;
	}

	[Serializable]
	public partial class DirectRef
	{
		//! 自キャラのHPゲージ
		public GameObject mainPlayerGauge { get { return _mainPlayerGauge; } }
		/// <summary>
		/// Each private serialized field in DirectRef is assigned in the inspector and exposed
		/// read-only through the property written just above it.
		/// </summary>
		[SerializeField]
		private GameObject _mainPlayerGauge;

		//! 王のHPゲージ
		public GameObject kingPlayerGauge { get { return _kingPlayerGauge; } }
		[SerializeField]
		private GameObject _kingPlayerGauge;

		//! 敵のHPゲージ（通常用）
		public GameObject enemyNormalGauge { get { return _enemyNormalGauge; } }
		[SerializeField]
		private GameObject _enemyNormalGauge;

		//! 敵のHPゲージ（ボスバトル用）
		public GameObject enemyBossGauge { get { return _enemyBossGauge; } }
		[SerializeField]
		private GameObject _enemyBossGauge;

		//! 王のHPゲージ（ボスバトル用）
		public GameObject kingBossGauge { get { return _kingBossGauge; } }
		[SerializeField]
		private GameObject _kingBossGauge;

		//! ヒットストップ用
		public GameObject hitStop { get { return _hitStop; } }
		[SerializeField]
		private GameObject _hitStop;

		//! ディレイキル演出用
		public GameObject delayKillEffectLayer { get { return _delayKillEffectLayer; } }
		[SerializeField]
		private GameObject _delayKillEffectLayer;

		//! ディレイキル退場演出用
		public GameObject delayKillExitTimelineLayer { get { return _delayKillExitTimelineLayer; } }
		[SerializeField]
		private GameObject _delayKillExitTimelineLayer;

		//! 王が負けたときのタイムライン用
		public GameObject kingLoseTimeline { get { return _kingLoseTimeline; } }
		[SerializeField]
		private GameObject _kingLoseTimeline;

		public GameObject enemyLoseTimeline { get { return _enemyLoseTimeline; } }
		[SerializeField]
		private GameObject _enemyLoseTimeline;

		//! 王顔アイコンのアニメーション用
		public GUI_BasicButtonAnimation kingIconAnimType { get { return _kingIconAnimType; } }
		[SerializeField]
		private GUI_BasicButtonAnimation _kingIconAnimType;

		//! 自キャラのターゲットカーソル用
		[Obsolete("Don't use.")]
		public GameObject myTargetMark { get { return SingletonMonoBehaviour<GUI_BattleB_Properties>.instance.troopsSlots[0].gameObject; } }

		//! 王のターゲットカーソル用
		[Obsolete("Don't use.")]
		public GameObject kingTargetMark { get { return SingletonMonoBehaviour<GUI_BattleB_Properties>.instance.troopsSlots[5].gameObject; } }

		//! 敵のターゲットカーソル用
		public GameObject enemyTargetMark { get { return _enemyTargetMark; } }
		[SerializeField]
		private GameObject _enemyTargetMark;

		//! ダメージ表示用
		public GameObject damageEffect { get { return _damageEffect; } }
		[SerializeField]
		private GameObject _damageEffect;

		//! STRオーバードライブアニメーション用
		public GameObject strOverDriveEffect { get { return _strOverDriveEffect; } }
		[SerializeField]
		private GameObject _strOverDriveEffect;

		//! BRKオーバードライブアニメーション用
		public GameObject brkOverDriveEffect { get { return _brkOverDriveEffect; } }
		[SerializeField]
		private GameObject _brkOverDriveEffect;

		//! 戦術コストカットアニメーション用
		public GameObject tacticsCostCutEffect { get { return _tacticsCostCutEffect; } }
		[SerializeField]
		private GameObject _tacticsCostCutEffect;

		//! SP情報ウィンドウ
		public GameObject spInfoWindow { get { return SingletonMonoBehaviour<GUI_BattleB_Properties>.instance.spInfoWindow.gameObject; } }

		//! バトルスキップ確認ウィンドウ
		public GameObject battleSkipConfirmWindow { get { return _battleSkipConfirmWindow; } }
		[SerializeField]
		private GameObject _battleSkipConfirmWindow;
	}
	/// <summary>
	/// Scene references other code reads through read-only properties. The obsolete target marks
	/// and spInfoWindow are worked out from this singleton's slots and window instead of being
	/// stored.
	/// </summary>
	[SerializeField]
	public DirectRef directRef;
	
	[Obsolete("Don't use.")]
	public int hitStopFrame; 

	//! 結果に使うプレイヤーデータ
	public SharePlayerData playerData;

	//! 選択中のリーダースキルIndex
	public int selectedSkillIndex = 0;

	//! アイテム取得位置
	public Transform goldGetIconTrans;
	public Transform itemGetIconTrans;
	#endregion

	#region Events
	/// <summary>
	/// Each list can be filled in the inspector or by other code. The handlers and callbacks in
	/// this class run the matching list with EventDelegate.Execute.
	/// </summary>
	public List<EventDelegate> onClickBattleStartButton;
	public List<EventDelegate> onClickEscapeButton;
	public List<EventDelegate> onClickContinueButton;
	public List<EventDelegate> onClickPause;
	public List<EventDelegate> onClickGiveupButton;
	public List<EventDelegate> onClickResumeButton;
	public List<EventDelegate> onClickRetryButton;
	public List<EventDelegate> onClickSkipButton;
	public List<EventDelegate> onSelectUnitSlot;
	public List<EventDelegate> onDeselectUnitSlot;
	public List<EventDelegate> onCompleteAnimBattleStart;
	public List<EventDelegate> onCompleteAnimNextBattle;
	public List<EventDelegate> onCompleteAnimBossBattle;
	public List<EventDelegate> onCompleteAnimFinalBattle;
	public List<EventDelegate> onCompleteAnimSkillCutIn;
	public List<EventDelegate> onCompleteAnimWinLose;
	public List<EventDelegate> onClickRegisterFriend;
	public List<EventDelegate> onClickCancelRegisterFriend;
	public List<EventDelegate> onClickAlertOk;
	/// <summary>
	/// ShowResult runs this list only when it holds at least one delegate.
	/// </summary>
	public List<EventDelegate> resultEndCallback;
	public List<EventDelegate> onClickPartyChange;
	public List<EventDelegate> onClickAllTacticsButton;
	public List<EventDelegate> onClickSearchScoutButton;
	public List<EventDelegate> onClickSearchPowerUpButton;
	public List<EventDelegate> onClickSearchSpChargeButton;
	public List<EventDelegate> onClickSearchAttackButton;
	public List<EventDelegate> onClickSearchBattleEndButton;
	public List<EventDelegate> onClickSearchNextButton;
	public List<EventDelegate> onClickPvPScoutCompleteInBB;
	public List<EventDelegate> onClickPreviewBattleStartButton;
	public List<EventDelegate> onClickPreviewEndButton;
	public List<EventDelegate> onClickPreviewResumeButton;
	public List<EventDelegate> onClickPreviewRetireButton;
	public List<EventDelegate> onClickQuestScoutComplete;
	public List<EventDelegate> onClickNextSearchButton;
	public List<EventDelegate> onClickNextSearchCancelButton;
	public List<EventDelegate> onClickNextSearchEndButton;
	public List<EventDelegate> onClickPvpEscapeButton;
	#endregion

	#region Lifecycle
	/// <summary>
	/// Order matters here: the notifier must exist before Start pushes it, and the slots must exist
	/// before any SetTroopsData call. The jewel label is filled once here, so it is correct before
	/// the first player update event arrives.
	/// </summary>
	protected override void ChildAwake()
	{
		// Wraps OnTapBackKey. The notifier is pushed onto BackObserver only later, in Start.
		backNotifier = new BackNotifier(OnTapBackKey, false, 0.5f);
		// Builds the six slots early. The troopsSlots getter would otherwise build them on first
		// access.
		SetupUnitSlots();
		cachedIllustTextures = new List<Texture2D>();
		// OnDestroy removes this handler again. Without that, SharePlayerDB would keep calling
		// into a destroyed component.
		SharePlayerDB.Instance.PlayerUpdateEvt += updatePlayerInfoUI;
		// Called directly once, because the event fires only on later player updates.
		updatePlayerInfoUI();
	}

	/// <summary>
	/// Pushed in Start rather than Awake, so the entry goes onto the BackObserver stack after every
	/// object's Awake has run.
	/// </summary>
	void Start()
	{
		BackObserver.config.Push(backNotifier);
	}

	void OnDisable()
	{
		// Pops this screen's notifier when it is the top entry of BackObserver; OnDestroy, which
		// follows, then finds another screen's entry or none there and pops nothing.
		ClearBackObserver();
		// Releases the loaded slot images. The ID list is cleared afterwards, so the second
		// ReleaseIllust call from OnDestroy loops over nothing.
		ReleaseIllust();
	}

	/// <summary>
	/// Undoes the event subscription made in ChildAwake. The back-key and illustration cleanup
	/// repeat here for objects destroyed without being disabled first.
	/// </summary>
	void OnDestroy()
	{
		SharePlayerDB.Instance.PlayerUpdateEvt -= updatePlayerInfoUI;
		ClearBackObserver();
		ReleaseIllust();
	}

	/// <summary>
	/// Pops only when the top entry is this screen's notifier, so a notifier another screen pushed
	/// later stays in place.
	/// </summary>
	void ClearBackObserver()
	{
		// Compares the notifier by reference against the instance created in ChildAwake.
		if (BackObserver.config.Peek() == backNotifier)
		{
			BackObserver.config.Pop();
		}
	}

	public void Dispose()
	{
		foreach (var tex in cachedIllustTextures)
		{
			UnityEngine.Object.DestroyImmediate(tex, true);
		}
		cachedIllustTextures.Clear();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// プレイヤー情報の表示更新
	/// </summary>
	void updatePlayerInfoUI()
	{
		playerData = SharePlayerDB.Instance.GetPlayerData();
		// The format groups thousands and always shows at least one digit. For example, 1234567
		// becomes "1,234,567" and 0 becomes "0", with the separator taken from the current
		// culture.
		prefabSetting.playerJewelLabel.text = string.Format("{0:#,###0}", playerData.jewel);
	}
	#endregion

	#region BattleUI_Intefaces
	/// <summary>
	/// ジュエルの消費見込み
	/// </summary>
	public int coninueJewelCost = 0;

	/// <summary>
	/// 全戦術実行コスト
	/// </summary>
	public int allTacticsCost
	{
		get { return _allTacticsCost; }
		// scoutCost, powerUpCost and spChargeCost below follow the same pattern: store the backing
		// field, then redraw the label as "×" plus the number, so 3 shows as "×3". Editing the
		// serialized field in the inspector stores the number without redrawing the label.
		set
		{
			_allTacticsCost = value;
			prefabSetting.allTacticsCostLabel.text = "×" + value.ToString();
		}
	}
	[SerializeField]
	private int _allTacticsCost = 0;

	/// <summary>
	/// 偵察コスト
	/// </summary>
	public int scoutCost
	{
		get { return _scoutCost; }
		set
		{
			_scoutCost = value;
			prefabSetting.scoutCostLabel.text = "×" + value.ToString();
		}
	}
	[SerializeField]
	private int _scoutCost = 0;

	/// <summary>
	/// パワーアップコスト
	/// </summary>
	public int powerUpCost
	{
		get { return _powerUpCost; }
		set
		{
			_powerUpCost = value;
			prefabSetting.powerUpCostLabel.text = "×" + value.ToString();
		}
	}
	[SerializeField]
	private int _powerUpCost = 0;

	/// <summary>
	/// 聖気充填コスト
	/// </summary>
	public int spChargeCost
	{
		get { return _spChargeCost; }
		set
		{
			_spChargeCost = value;
			prefabSetting.spChargeCostLabel.text = "×" + value.ToString();
		}
	}
	[SerializeField]
	private int _spChargeCost = 0;

	/// <summary>
	/// 兵士スロットの取得
	/// </summary>
	public GUI_BattleB_UnitSlot[] troopsSlots { get { SetupUnitSlots(); return _troopsSlots; } }
	/// <summary>
	/// Filled once by SetupUnitSlots. The troopsSlots getter calls SetupUnitSlots on every read, so
	/// reading it before ChildAwake still builds the six slots.
	/// </summary>
	GUI_BattleB_UnitSlot[] _troopsSlots;

	/// <summary>
	/// 部隊情報の設定
	/// </summary>
	public GUI_BattleB_UnitSlot[] SetTroopsData(TroopsSetData[] setTroopsDataList, bool forward = true)
	{
		// The result is as long as the input, not the slot count. Four entries give slots 0 to 3
		// back; with more than six entries, the extra result cells stay null because the loop
		// covers only six slots.
		GUI_BattleB_UnitSlot[] ret = new GUI_BattleB_UnitSlot[setTroopsDataList.Length];

		// Loops over all six slots instead of the input, so slots beyond the input length are
		// switched off.
		for (int slotIndex = 0; slotIndex < troopsSlots.Length; slotIndex++)
		{
			var isActive = slotIndex < setTroopsDataList.Length;
			if (slotIndex < setTroopsDataList.Length)
			{
				var troopsData = setTroopsDataList[slotIndex].troopsData;
				// A null troopsData keeps the slot active, since activity depends only on the
				// index, but marks it not set up and clears its skill icon to NONE.
				var isEmpty = troopsData == null;

				troopsSlots[slotIndex].troopData = troopsData;
				troopsSlots[slotIndex].skillStatusIconType = isEmpty ? 
						SKILL_STATUS_ICON_TYPE.NONE :
						setTroopsDataList[slotIndex].skillStatusIconType;
				troopsSlots[slotIndex].isSetup = !isEmpty;

				ret[slotIndex] = troopsSlots[slotIndex];
			}
			// Runs for every slot. For example, with four entries, slots 4 and 5 are deactivated.
			troopsSlots[slotIndex].gameObject.SetActive(isActive);
		}
		// Must run after the troop data is assigned, because CacheIllust reads troopData back from
		// each slot.
		CacheIllust();
		// Assigning the property to itself reruns its setter against the new data: it refreshes
		// the sortie icon, calls SetBattleStart on that slot and fires onSelectUnitSlot.
		BattleStartSlotIndex = BattleStartSlotIndex;
		return ret;
	}

	/// <summary>
	/// 兵士スロットの生成
	/// </summary>
	void SetupUnitSlots()
	{
		// Makes the method safe to call repeatedly; the slots are built only once.
		if(_troopsSlots != null)
		{
			return;
		}
		// Slot 0 is typed LEADER, slots 1 to 4 SUB and slot 5 FRIEND. The obsolete DirectRef
		// target marks read slots 0 and 5.
		_troopsSlots	= new GUI_BattleB_UnitSlot[6];
		for(int i = 0; i < _troopsSlots.Length; ++i)
		{
			var troopsSlotObj	= NGUITools.AddChild(prefabSetting.unitSlotsParent.gameObject, prefabSetting.unitSlotPrefab);
			// Slots are stacked 120 units apart in a column: slot 0 sits at y -50 and slot 5 at y
			// -650, all at x -20.
			troopsSlotObj.transform.localPosition = new Vector3(-20, -50-120*i, 0);

			var slot		= troopsSlotObj.GetComponent<GUI_BattleB_UnitSlot>();
			slot.slotIndex	= i;
			// Only the first slot's toggle starts switched on.
			slot.currentToggle.value = (i == 0);

			// The three checks together cover indices 0 to 5 exactly once each.
			if(i == 0)
				slot.troopsSlotType = UNIT_SLOT_TYPE.LEADER;
			if(i > 0 && i < 5)
				slot.troopsSlotType = UNIT_SLOT_TYPE.SUB;
			if(i == 5)
				slot.troopsSlotType = UNIT_SLOT_TYPE.FRIEND;
			_troopsSlots[i]	= slot;
		}
	}

	/// <summary>
	/// IDs whose images finished loading. ReleaseIllust releases each one through
	/// TroopsImageLoader.
	/// </summary>
	private List<int> cachedTroopsCharaID;

	/// <summary>
	/// 兵士イラストキャッシュ
	/// </summary>
	void CacheIllust()
	{
		// Replaced on each call. IDs are added only inside the load callbacks, not when a load is
		// requested.
		cachedTroopsCharaID = new List<int>();
		var loader = Gui.SingletonBase<TroopsImageLoader>.Instance;
		for (int slotIndex = 0; slotIndex < troopsSlots.Length; slotIndex++)
		{
			var troops = troopsSlots[slotIndex].troopData;
			// Skips empty slots and troops with no imageName. The image itself is requested by
			// TroopsNo.
			if (troops != null && troops.imageName != null)
			{
				var illustID = troops.TroopsNo;
				// Copied per iteration because the for-loop's slotIndex is one variable shared by
				// every lambda. A callback that ran after the loop would otherwise see its final
				// value, 6.
				var _slot = troopsSlots[slotIndex];
				loader.loadImage(illustID, tex=>
				{
					_slot.troopsImageTexture = tex;
					// Recorded only when the load completes, so ReleaseIllust releases only
					// completed loads. If two slots share a TroopsNo, the ID is listed twice and
					// released twice.
					cachedTroopsCharaID.Add(illustID);
				}, null);
			}
		}
	}

	/// <summary>
	/// 兵士イラストキャッシュ解放
	/// </summary>
	void ReleaseIllust()
	{
		// Null until CacheIllust first runs, for example when the screen is disabled before any
		// troop data is set.
		if (cachedTroopsCharaID == null)
		{
			return;
		}
		foreach (var key in cachedTroopsCharaID)
		{
			SingletonBase<TroopsImageLoader>.Instance.releaseImage(key);
		}
		// Cleared so a second call, such as OnDestroy after OnDisable, releases nothing twice.
		cachedTroopsCharaID.Clear();
	}

	/// <summary>
	/// スカウト対象スロットインデックス
	/// </summary>
	public int	BattleStartSlotIndex
	{
		get
		{
			return _BattleStartSlotIndex;
		}
		// value must be 0 to 5, and that slot's troopData must be non-null, since its TroopsNo is
		// read for the sortie icon. The onSelectUnitSlot listeners run last and already see the
		// new index.
		set
		{
            _BattleStartSlotIndex = value;
            GUI_UISpriteExtension.setTroopsIcon(widgets.populationGauge.sortieUnitImage, troopsSlots[value].troopData.TroopsNo);
			troopsSlots[value].SetBattleStart();
			EventDelegate.Execute(onSelectUnitSlot);
		}
	}
	/// <summary>
	/// Serialized and starts at 0. SetTroopsData reassigns the current value so the icon and
	/// selection follow newly set troops.
	/// </summary>
	[SerializeField]
	private int _BattleStartSlotIndex;

	/// <summary>
	/// ボスバトルのＨＰゲージlerp値
	/// </summary>
	public float	bossGaugeLerp
	{
		get
		{
			return	widgets.bossLifeBar.lifePercentage;
		}
		set
		{
			widgets.bossLifeBar.lifePercentage = value;
		}
	}

	/// <summary>
	/// ボスバトルのＨＰゲージの色
	/// </summary>
	public LifeGaugeType bossGaugeType
	{
		get
		{
			return widgets.bossLifeBar.gaugeType;
		}
		set
		{
			widgets.bossLifeBar.gaugeType = value;
		}
	}

	/// <summary>
	/// ボス名
	/// </summary>
	public string bossName
	{
		get
		{
			return widgets.bossLifeBar.bossName;
		}
		// Writes the name to both the boss life bar and the raid boss info, but the getter reads
		// only the life bar.
		set
		{
			widgets.bossLifeBar.bossName = value;
			widgets.raidBossInfo.bossName = value;
		}
	}

	/// <summary>
	/// ボスの属性
	/// </summary>
	public ELEMENT_TYPE bossElement
	{
		get
		{
			return widgets.bossLifeBar.elementType;
		}
		// As with bossName, the element goes to both widgets and is read back from the life bar
		// only.
		set
		{
			widgets.bossLifeBar.elementType = value;

			widgets.raidBossInfo.element = value;
		}
	}

	/// <summary>
	/// ボスHPゲージの表示切り替え
	/// </summary>
	public bool isVisibleBossHP
	{
		// Reads the live active state, so this stays correct when ChangeLayoutMode toggles the
		// bar.
		get{ return widgets.bossLifeBar.gameObject.activeSelf;}
		set{ widgets.bossLifeBar.gameObject.SetActive(value);}
	}

	/// <summary>
	/// クエスト取得ゴールド
	/// </summary>
	public int questRewardGold
	{
		get
		{
			return _questRewardGold;
		}
		set
		{
			_questRewardGold = value;
            // Formatted with thousands grouping, so 1500 shows as "1,500".
            prefabSetting.getGoldLengthLabel.text = string.Format("{0:#,###0}", value);
		}
	}
	/// <summary>
	/// Range only limits the inspector slider; the setter stores and shows any int.
	/// </summary>
	[Range(0f, 1e9f)]
	[SerializeField]
	private int _questRewardGold = 0;

	/// <summary>
	/// クエストドロップアイテムの数
	/// </summary>
	public int questRewardItem
	{
		get
		{
			return _questRewardItem;
		}
		set
		{
			_questRewardItem = value;
            prefabSetting.getItemLengthLabel.text = string.Format("{0:#,###0}", value);
		}
	}
	/// <summary>
	/// As above, this range applies only in the inspector; the setter does not clamp.
	/// </summary>
	[Range(0f, 999f)]
	[SerializeField]
	private int _questRewardItem = 0;

	[SerializeField]
	private COMBO_COLOR _comboType;

	private long _maxPopulation;

	/// <summary>
	/// バトルタイム
	/// </summary>
	public float	battleTime
	{
		// This property and those after it, down to isVisibleTypeDiagram, forward straight to a
		// widget and keep no copy. The widget's own value is the only state.
		get
		{
			return widgets.battleTime.time;
		}
		set
		{
			widgets.battleTime.time = value;
		}
	}

	/// <summary>
	/// バトルタイマー残量カラー
	/// </summary>
	public Color battleTimerColor
	{
		get
		{
			return widgets.battleTime.color;
		}
		set
		{
			widgets.battleTime.color = value;
		}
	}

	/// <summary>
	/// コンボ数
	/// </summary>
	public int	comboNum
	{
		get
		{
			return widgets.comboCounter.comboCount;
		}
		set
		{
			widgets.comboCounter.comboCount = value;
		}
	}

	/// <summary>
	/// コンボアニメーションタイプ
	/// </summary>
	public COMBO_COLOR	comboType
	{
		get
		{
			return widgets.comboCounter.comboColor;
		}
		set
		{
			widgets.comboCounter.comboColor = value;
		}
	}

	/// <summary>
	/// コンボパーセント
	/// </summary>
	public float	comboPercent
	{
		get
		{
			return widgets.comboCounter.comboPercent;
		}
		set
		{
			widgets.comboCounter.comboPercent = value;
		}
	}

	/// <summary>
	/// 最大部隊数
	/// </summary>
	public long	MaxPopulation
	{
		get
		{
			return widgets.populationGauge.maxCountValue;
		}
		set
		{
            widgets.populationGauge.maxCountValue = value;
		}
	}

	/// <summary>
	/// 聖気ゲージ
	/// </summary>
	public float	spValue
	{
		get
		{
			return widgets.populationGauge.SPRate;
		}
		set
		{
			widgets.populationGauge.SPRate = value;
		}
	}

	/// <summary>
	/// バトル総時間
	/// </summary>
	public float	battleTotalTime
	{
		get
		{
			return widgets.populationGauge.battleTotalTime;
		}
		set
		{
			widgets.populationGauge.battleTotalTime = value;
		}
	}

	/// <summary>
	/// 出撃モード
	/// </summary>
	public SORTIE_MODE	sortieMode
	{
		get
		{
			return widgets.populationGauge.mode;
		}
		set
		{
			widgets.populationGauge.mode = value;
		}
	}

	/// <summary>
	/// エストックモードのフラグ
	/// </summary>
	public bool	isStockEstoc
	{
		get
		{
			return widgets.populationGauge.isStockEstoc;
		}
		set
		{
			widgets.populationGauge.isStockEstoc = value;
		}
	}

	/// <summary>
	/// 連続Box戦のフラグ
	/// </summary>
	public bool	isContinueBox
	{
		get
		{
			return widgets.populationGauge.isContinueBox;
		}
		set
		{
			widgets.populationGauge.isContinueBox = value;
		}
	}

	/// <summary>
	/// カウンターストック数
	/// </summary>
	public long stockCounter
	{
		get { return widgets.populationGauge.stockCounter; }
		set { widgets.populationGauge.stockCounter = value; }
	}

	/// <summary>
	/// エストック率
	/// </summary>
	public float stockEstoc
	{
		get
		{
			return widgets.populationGauge.cutEstocRate;
		}
		set
		{
			widgets.populationGauge.cutEstocRate = value;
		}
	}

	/// <summary>
	/// 属性図の表示切り替え
	/// </summary>
	public bool isVisibleTypeDiagram
	{
		// ChangeLayoutMode sets this on every mode change, hiding the diagram in PvP_SCOUT,
		// PREVIEW_READY and PREVIEW_SCOUT.
		get{ return widgets.elementTypeDiagram.gameObject.activeSelf;}
		set{ widgets.elementTypeDiagram.gameObject.SetActive(value);}
	}
	#endregion
	#region QuestReadyLayout_Propathies
	/// <summary>
	/// 捜索UI表示フラグ
	/// </summary>
	public bool	isVisibleSearchUI
	{
		// The getter returns the last value set here, not the object's live activeSelf. The other
		// backing-field visibility flags in this class work the same way.
		get{ return _isVisibleSearchUI;}
		set
		{
			_isVisibleSearchUI = value;
			prefabSetting.searchButtons.gameObject.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleSearchUI;

	/// <summary>
	/// プレビューUI表示フラグ
	/// </summary>
	public bool	isVisiblePreviewUI
	{
		get{ return _isVisiblePreviewUI;}
		set
		{
			_isVisiblePreviewUI = value;
			prefabSetting.previewButtons.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisiblePreviewUI;

	/// <summary>
	/// アイテム取得表示フラグ
	/// </summary>
	public bool	isVisibleItemGetUI
	{
		get{ return _isVisibleItemGetUI;}
		set
		{
			_isVisibleItemGetUI = value;
			prefabSetting.itemGetWindow.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleItemGetUI;

	/// <summary>
	/// KingdomRankUI表示フラグ
	/// </summary>
	public bool	isVisibleKingdomRankUI
	{
		get{ return _isVisibleKingdomRankUI;}
		set
		{
			_isVisibleKingdomRankUI = value;
			prefabSetting.playerKingdomRank.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleKingdomRankUI;

	/// <summary>
	/// プレイヤーのKingdomランキング
	/// </summary>
	public int playerKingdomRank
	{
		// The serialized default is 1, but the label keeps its scene text until the setter runs
		// once.
		get { return _playerKingdomRank; }
		set
		{
			_playerKingdomRank = value;
			prefabSetting.playerKingdomRankLabel.text = value.ToString();
		}
	}
	[SerializeField]
	private int _playerKingdomRank = 1;

	/// <summary>
	/// PlayerRanking表示フラグ
	/// </summary>
	public bool	isVisiblePlayerRanking
	{
		get{ return _isVisiblePlayerRanking;}
		set
		{
			_isVisiblePlayerRanking = value;
			prefabSetting.playerRanking.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisiblePlayerRanking;

	/// <summary>
	/// プレイヤーのランキング
	/// </summary>
	public int playerRanking
	{
		get { return _playerRanking; }
		set
		{
			_playerRanking = value;
			// Negative values show "--位", and 0 or more is grouped and suffixed. For example, -1
			// gives "--位", 0 gives "0位" and 12345 gives "12,345位".
			prefabSetting.playerRankingLabel.text = (value < 0) ? "--位" : string.Format("{0:#,###0}", value) + "位";
		}
	}
	[SerializeField]
	private int _playerRanking = -1;

	/// <summary>
	/// 対戦相手情報表示フラグ
	/// </summary>
	public bool	isVisibleVersusInfo
	{
		get{ return _isVisibleVersusInfo;}
		set
		{
			_isVisibleVersusInfo = value;
			prefabSetting.versusInfo.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleVersusInfo;

	/// <summary>
	/// 相手の名前
	/// </summary>
	public string versusName
	{
		get { return _versusName; }
		set
		{
			_versusName = value;
			prefabSetting.versusName.text = value;
		}
	}
	[SerializeField]
	private string _versusName = "";

	/// <summary>
	/// 相手のKingdomランキング
	/// </summary>
	public int versusKingdomRank
	{
		get { return _versusKingdomRank; }
		set
		{
			_versusKingdomRank = value;
			prefabSetting.versusKingdomRank.text = value.ToString();
		}
	}
	[SerializeField]
	private int _versusKingdomRank = 1;

	/// <summary>
	/// 相手のランキング
	/// </summary>
	public int versusRanking
	{
		get { return _versusRanking; }
		set
		{
			_versusRanking = value;
			// Unlike playerRanking, 0 also shows "--位" here; 2500 gives "2,500位".
			prefabSetting.versusRankingLabel.text = (value <= 0) ? "--位" : string.Format("{0:#,###0}", value)+"位";
		}
	}
	[SerializeField]
	private int _versusRanking = -1;
	#endregion
	#region SkillAnimation_Propathies
	/// <summary>
	/// スキルアニメーション終了フラグ
	/// </summary>
	public bool isEndedSkillAnimation
	{
		// Stored on Root.Instance.battleState, so other code shares it. The cut-in methods here
		// set it false at start and true in their end callbacks.
		get { return Root.Instance.battleState.isEndedSkillAnimation; }
		set { Root.Instance.battleState.isEndedSkillAnimation = value; }
	}

	/// <summary>
	/// RTメモリインデックスからスキル発動アニメを起動
	/// </summary>
	/// <param name="slotIndex">RTメモリインデックス（0,5固定）</param>
	/// <param name="skillName">スキル名</param>
	public void StartSkillAnimation(int slotIndex, string skillName)
	{
		// Clears the finished flag, shows the black background and the skill name, sets up the
		// icon and color, then plays the cut-in. Its end action reverses the flag and hides the
		// background.
		this.isEndedSkillAnimation = false;

		// 背景黒
		prefabSetting.skillAnimBackgroundSprite.gameObject.SetActive(true);

		// スキル名
		prefabSetting.skillNameLabel.text = skillName;

		// スキル使用兵のアイコンカットを取得
		var troopsImageTexture = troopsSlots[slotIndex].troopsImageTexture;
		// The texture exists only after CacheIllust's load callback has filled the slot. Without
		// it, the icon keeps whatever textures its material already holds.
		if (troopsImageTexture != null)
		{
			var icon = prefabSetting.leaderSkillNormalImage;
			// Each call puts a new copy of the atlas sprite material on the atlas, then writes the
			// troop's tex and sleeve into the icon's material. The leader icon is the one changed
			// for any slotIndex, including 5.
			icon.atlas.spriteMaterial = UnityEngine.Object.Instantiate(icon.atlas.spriteMaterial) as Material;
			icon.material.SetTexture("_MainTex", troopsImageTexture.tex);
			icon.material.SetTexture("_AlphaTex", troopsImageTexture.sleeve);
		}

		// スキル属性
		prefabSetting.skillBackgroundColorSprite.color = prefabSetting.skillBackgroundColor[(int)troopsSlots[slotIndex].troopData.PLVMaster.AttackType];

		// Passed to Play and run when the clip ends. It sets the flag back to true and removes the
		// black background.
		Action playerCommon = delegate()
		{
			this.isEndedSkillAnimation = true;
			prefabSetting.skillAnimBackgroundSprite.gameObject.SetActive(false);
		};
		// The player variant of the cut-in clip; StartTacticsAnimation plays the king variant on
		// the same animation object.
		prefabSetting.skillCutInAnimation.Play("SkillCutIn_Player", playerCommon);
	}

	/// <summary>
	/// Each of the four button flags stores its value and then has searchButtons run CheckButtons.
	/// The flag is stored first, so CheckButtons runs after it holds the new value.
	/// </summary>
	public bool isVisibleScoutButton
	{
		get{ return _isVisibleScoutButton;}
		set
		{
			_isVisibleScoutButton = value;
			prefabSetting.searchButtons.CheckButtons();
		}
	}
    [SerializeField]
    private bool _isVisibleScoutButton;

	public bool isVisibleAttackButton
	{
		get{ return _isVisibleAttackButton;}
		set
		{
			_isVisibleAttackButton = value;
			prefabSetting.searchButtons.CheckButtons();
		}
	}
    [SerializeField]
    private bool _isVisibleAttackButton;

	public bool isVisibleBattleEndButton
	{
		get{ return _isVisibleBattleEndButton;}
		set
		{
			_isVisibleBattleEndButton = value;
			prefabSetting.searchButtons.CheckButtons();
		}
	}
    [SerializeField]
    private bool _isVisibleBattleEndButton;

	public bool isVisibleEscapePvpButton
	{
		get{ return _isVisibleEscapePvpButton;}
		set
		{
			_isVisibleEscapePvpButton = value;
			prefabSetting.searchButtons.CheckButtons();
		}
	}
    [SerializeField]
    private bool _isVisibleEscapePvpButton;

	[Obsolete("Don't use")]
	public string kingSkillName;

	[Obsolete("Don't use")]
	public string hinsSkillName;

	/// <summary>
	/// 戦術アニメ
	/// </summary>
	public void StartTacticsAnimation(string tacticsName)
	{
		// Follows the same sequence as StartSkillAnimation, but with no troop icon and a fixed
		// gray background instead of an element color.
		this.isEndedSkillAnimation = false;

		// 背景黒
		prefabSetting.skillAnimBackgroundSprite.gameObject.SetActive(true);

		// スキル名
		prefabSetting.skillNameLabel.text = tacticsName;

		// スキル属性
		prefabSetting.skillBackgroundColorSprite.color = Color.gray;

		// The same end action as in StartSkillAnimation: it restores the flag and hides the black
		// background.
		Action commonEndAction = delegate()
		{
			this.isEndedSkillAnimation = true;
			prefabSetting.skillAnimBackgroundSprite.gameObject.SetActive(false);
		};
		prefabSetting.skillCutInAnimation.Play("SkillCutIn_King", commonEndAction);
	}
	#endregion
	#region Pause
	/// <summary>
	/// ポーズウィンドウの表示切り替え
	/// </summary>
	public bool isVisiblePauseWindow
	{
		get
		{
			// The three preview modes use the preview pause window; every other mode, DEFAULT
			// included, uses the normal one.
			if (layoutMode == LAYOUT_MODE.PREVIEW_READY ||
				layoutMode == LAYOUT_MODE.PREVIEW_SCOUT ||
				layoutMode == LAYOUT_MODE.PREVIEW_BATTLE)
			{
				return prefabSetting.previewPauseWindow.gameObject.activeSelf;
			}
			else
			{
				return prefabSetting.pauseWindow.gameObject.activeSelf;
			}
		}
		set
		{
			ShowPauseWindow(value);
		}
	}
	public void ShowPauseWindow(bool isShow, bool _isPlaySound = true)
	{
		// Uses the same mode split as the getter. Only the normal branch interacts with the escape
		// window.
		if (layoutMode == LAYOUT_MODE.PREVIEW_READY ||
			layoutMode == LAYOUT_MODE.PREVIEW_SCOUT ||
			layoutMode == LAYOUT_MODE.PREVIEW_BATTLE)
		{
			prefabSetting.previewPauseWindow.Show(isShow, _isPlaySound);
		}
		else
		{
			prefabSetting.pauseWindow.Show(isShow, _isPlaySound);
			// Opening the normal pause window closes an open escape window; hiding the pause
			// window leaves it unchanged.
			if (isShow && isVisibleEscapeWindow)
			{
				isVisibleEscapeWindow = false;
			}
		}
	}

	/// <summary>
	/// 戦線離脱ウィンドウの表示切り替え
	/// </summary>
	public bool isVisibleEscapeWindow
	{
		get{ return prefabSetting.escapeWindow.gameObject.activeSelf;}
		set{ prefabSetting.escapeWindow.gameObject.SetActive(value);}
	}

	/// <summary>
	/// コンティニュー確認ウィンドウの表示切り替え
	/// </summary>
	public bool isVisibleContinueWindow
	{
		get{ return prefabSetting.continueWindow.gameObject.activeSelf;}
		set{ prefabSetting.continueWindow.gameObject.SetActive(value);}
	}

	/// <summary>
	/// あきらめるウィンドウの表示切り替え
	/// </summary>
	public bool isVisibleGiveupWindow
	{
		get{ return prefabSetting.giveupWindow.gameObject.activeSelf;}
		set{ prefabSetting.giveupWindow.gameObject.SetActive(value);}
	}
	#endregion
	#region Animations
	/// <summary>
	/// Tracks damage pops that UpdateDamagePop repositions. Entries whose objects have been
	/// destroyed are dropped there.
	/// </summary>
	private List<GUI_BattleB_DamagePop> damageEffError = new List<GUI_BattleB_DamagePop>();

	/// <summary>
	/// DamagePopSprite生成
	/// </summary>
	/// <param name="damage">ダメージ値</param>
	/// <param name="worldPos">生成位置</param>
	/// <param name="scale">表示倍率</param>
	public GameObject AddDamagePop(int damage, Vector3 worldPos, float scale = 1f)
	{
		// White is the default label color.
		return AddDamagePop(damage, worldPos, scale, Color.white);
	}

	/// <summary>
	/// DamagePopSprite生成
	/// </summary>
	/// <param name="damage">ダメージ値</param>
	/// <param name="worldPos">生成位置</param>
	/// <param name="scale">表示倍率</param>
	/// <param name="color"></param>
	public GameObject AddDamagePop(int damage, Vector3 worldPos, float scale, Color color)
	{
		// Places the pop at the current screen position and stores the world position, so
		// UpdateDamagePop can follow it as the camera moves.
		Vector3 viewPosition = GetScreenPosition(worldPos);
		GameObject instance = prefabSetting.damagePopPool.GetInstance(true);
		Transform tra = instance.transform;
		tra.localPosition = viewPosition;
		tra.localScale = Vector3.one * scale;

		GUI_BattleB_DamagePop damagePop = instance.GetComponent<GUI_BattleB_DamagePop>();
		damagePop.emitPosition = worldPos;
		damagePop.damageValue = damage;
		damagePop.label.color = color;
		damageEffError.Add(damagePop);

		return instance;
	}

	/// <summary>
	///   ダメージポップ位置更新
	/// </summary>
	public void UpdateDamagePop()
	{
		// Iterates backwards so RemoveAt does not shift an unvisited element into the index just
		// checked.
		for (var i = damageEffError.Count - 1; i >= 0 ; --i)
		{
			GUI_BattleB_DamagePop damagePop = damageEffError[i];
			// Unity's overloaded == makes destroyed components compare equal to null, so they are
			// removed here.
			if (damagePop != null)
			{
				// The same conversion as GetScreenPosition, written inline.
				Vector3 viewPosition = UnityEngine.Camera.main.WorldToScreenPoint(damagePop.emitPosition);
				viewPosition.x *= guiResizeScale;
				viewPosition.y *= guiResizeScale;
				damagePop.trans.localPosition = viewPosition;
			}
			else
			{
				damageEffError.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// HPゲージの生成
	/// </summary>
	/// <param name="lifePercent">現在HPの割合</param>
	/// <param name="worldPos">生成位置</param>
	/// <param name="element">配下キャラの属性</param>
	/// <param name="color">ゲージのカラー</param>
	public GUI_BattleB_HPGauge AddHPGauge(float lifePercent = 1f, Vector3 worldPos = new Vector3(), ELEMENT_TYPE element = ELEMENT_TYPE.NONE, Color color = new Color(), TroopsData troopsData = null)
	{
		// A defaulted Color is (0,0,0,0), which equals Color.clear, so omitting the argument gives
		// white. An explicit transparent black also turns white.
		if (color == Color.clear) color = Color.white;
		GameObject instance = prefabSetting.hpGaugePool.GetInstance(true);
		GUI_BattleB_HPGauge gauge = instance.GetComponent<GUI_BattleB_HPGauge>();
		gauge.elementTypeSprite.spriteName = GUI_SpriteName.Instance.GetElementType(element);
		gauge.color = color;
		gauge.targetHPPara = lifePercent;
		gauge.worldPosition = worldPos;
		gauge.SetTroopsIcon(troopsData);
		return gauge;
	}

	/// <summary>
	/// HPゲージの生成
	/// </summary>
	/// <param name="lifePercent">現在HPの割合</param>
	/// <param name="worldPos">生成位置</param>
	/// <param name="color">ゲージのカラー</param>
	public GUI_BattleB_HPGauge AddHPGaugeKing(float lifePercent = 1f, Vector3 worldPos = new Vector3(), Color color = new Color())
	{
		if (color == Color.clear) color = Color.white;
		GameObject instance = prefabSetting.hpGaugePool.GetInstance(true);
		GUI_BattleB_HPGauge gauge = instance.GetComponent<GUI_BattleB_HPGauge>();
		// The king gauge always shows the crown sprite and sets no troops icon, unlike AddHPGauge.
		gauge.elementTypeSprite.spriteName = "Crown_01";
		gauge.color = color;
		gauge.targetHPPara = lifePercent;
		gauge.worldPosition = worldPos;
		return gauge;
	}

	/// <summary>
	///   HPゲージ位置更新
	/// </summary>
	public void UpdateHPGauge(GUI_BattleB_HPGauge gauge, Vector3 worldHPGaugePos)
	{
		// Stores only the world position; no screen conversion happens here.
		gauge.worldPosition = worldHPGaugePos;
	}

	/// <summary>
	/// HPゲージのアクティブの切り替え
	/// </summary>
	public bool isVisibleHPGaugePool
	{
		get{ return prefabSetting.hpGaugePool.gameObject.activeSelf;}
		set{ prefabSetting.hpGaugePool.gameObject.SetActive(value);}
	}

	/// <summary>
	/// 弾丸エフェクト生成
	/// </summary>
	/// <param name="worldPos">生成位置</param>
	/// <param name="offset">生成位置のオフセット値</param>
	/// <param name="num"></param>
	public GUI_BattleB_BulletIcon AddBulletIcon(Vector3 worldPos, Vector2 offset = new Vector2(), int num = 10)
	{
        var viewPosition = GetScreenPosition(worldPos);
		var _offset = (Vector3)offset;
		viewPosition += _offset;

		var instance = prefabSetting.bulletIconPool.GetInstance(true);
		instance.transform.localScale = Vector3.one;
		var bulletIcon = instance.GetComponent<GUI_BattleB_BulletIcon>();
		bulletIcon.bulletCount = num;
		// The offset is stored on the icon so UpdateBulletIcon can add it to every later screen
		// position. num defaults to 10 bullets.
		bulletIcon.positionOffcet = _offset;
		return bulletIcon;
	}

	/// <summary>
	///   バレットエフェクト位置更新
	/// </summary>
	public void UpdateBulletIcon(GUI_BattleB_BulletIcon _bulletIcon, Vector3 worldBulletPos)
	{
		// Screen position plus the stored offset. For example, screen (100,200) with offset (0,30)
		// gives local position (100,230).
		var pos = GetScreenPosition(worldBulletPos);
		var offset = _bulletIcon.positionOffcet;
		pos += offset;
		_bulletIcon.transform.localPosition = pos;
	}

	/// <summary>
	/// At most one charge popup is tracked; each new one removes the previous one.
	/// </summary>
	private GUI_BattleB_ChargePopup chargePopup;

	/// <summary>
	/// ビショッブ攻撃時のポップ
	/// </summary>
	/// <param name="type">表示したいチャージ種類</param>
	/// <param name="worldPos">生成位置</param>
	public GameObject AddChargePopup(CHARGE_STATUS_ICON_TYPE type, Vector3 worldPos)
	{
		// Removes the earlier popup before taking a new instance, so two never show at once.
		if(chargePopup != null)
		{
			chargePopup.Remove();
		}

		var instance = prefabSetting.chargePopupPool.GetInstance(true);
		chargePopup = instance.GetComponent<GUI_BattleB_ChargePopup>();
		chargePopup.sprite.spriteName = GUI_SpriteName.Instance.GetChargeStatusIconType(type);
		// Stores a screen position, unlike damage pops and HP gauges, which keep world positions.
		chargePopup.emitPosition = GetScreenPosition(worldPos);
		chargePopup.Play();
		return instance;
	}

	/// <summary>
	/// DropItem生成
	/// </summary>
	/// <param name="dropItem">DropItemの種類</param>
	/// <param name="worldPos">生成位置</param>
	/// <param name="_endCallBack">アニメ終了後に呼ばれる</param>
	/// <param name="icon_emit_num">アイコンの発射数</param>
	public GUI_BattleB_DropItem AddDropItemPopup(DROP_ITEM dropItem, Vector3 worldPos, Action _endCallBack = null, int icon_emit_num = -1)
	{
		var instance = prefabSetting.dropItemPool.GetInstance(true);
		GUI_BattleB_DropItem dropItemAction = instance.GetComponent<GUI_BattleB_DropItem>();
		Vector3 viewPosition = GetScreenPosition(worldPos);
		// The screen position, the end callback and icon_emit_num (-1 by default) go straight to
		// the drop item's Play.
		dropItemAction.Play(dropItem, viewPosition, _endCallBack, icon_emit_num);
		return dropItemAction;
	}

	/// <summary>
	/// 偵察戦スカウト部隊のパラメータ描画
	/// </summary>
	/// <param name="_rarity">キャラのレアリティ</param>
	/// <param name="_level">キャラのレベル</param>
	/// <param name="_worldPos">生成位置</param>
	public GUI_BattleB_ScoutParamView AddScoutParamView(RARITY _rarity, int _level, Vector3 _worldPos)
	{
		var instance = prefabSetting.scoutParamViewPool.GetInstance(true);
		GUI_BattleB_ScoutParamView scoutParamView = instance.GetComponent<GUI_BattleB_ScoutParamView>();
		scoutParamView.Rarity = _rarity;
		scoutParamView.Level = _level;
		// Stores the world position on the view rather than converting it here.
		scoutParamView.worldPosition = _worldPos;
		return scoutParamView;
	}
	#endregion
	#region StartEndAnimations
	/// <summary>
	/// シールドの表示切り替え
	/// </summary>
	public bool isVisibleShield
	{
		get{ return _isVisibleShield;}
		set
		{
			_isVisibleShield = value;
			// ChangeLayoutMode sets this to false on every mode change.
			prefabSetting.shieldSprite.gameObject.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleShield;

	/// <summary>
	/// バトル開始インフォメーションの表示切り替え
	/// </summary>
	public bool isVisibleBattleStartInfo
	{
		get{ return _isVisibleBattleStartInfo;}
		set
		{
			_isVisibleBattleStartInfo = value;
            prefabSetting.battleStartInfoLabel.gameObject.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleBattleStartInfo;

	[SerializeField]
	private int _battleStartCountDownNumber;
	
	public bool	isVisibleBattleStartCountDown
	{
		get	{ return widgets.battleStartCountDown.gameObject.activeSelf; }
		set	{ widgets.battleStartCountDown.gameObject.SetActive(value); }
	}

	public int battleStartContDownNumber
	{
		get { return widgets.battleStartCountDown.count; }
		// Forwards the count to the countdown widget, which owns the value.
		set { widgets.battleStartCountDown.count = value; }
	}

	public bool isVisibleScoutToSwipeInfo
	{
		get{ return _isVisibleScoutToSwipeInfo;}
		set
		{
			_isVisibleScoutToSwipeInfo = value;
			prefabSetting.scoutToSwipeInfoLabel.gameObject.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleScoutToSwipeInfo;

	public bool isVisibleSwipeArrow
	{
		get{ return _isVisibleSwipeArrow;}
		set
		{
			_isVisibleSwipeArrow = value;
			prefabSetting.swipeArrowInstance.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleSwipeArrow;

	public bool isVisibleScoutCompleteButton
	{
		get{ return _isVisibleScoutCompleteButton;}
		set
		{
			_isVisibleScoutCompleteButton = value;
			prefabSetting.scoutCompleteButton.gameObject.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleScoutCompleteButton;

	public bool isVisibleTimeupLoseInfo
	{
		get{ return _isVisibleTimeupLoseInfo;}
		set
		{
			_isVisibleTimeupLoseInfo = value;
			prefabSetting.timeupLoseInfoInstance.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleTimeupLoseInfo;

	public int timeupLoseCount
	{
		get { return _timeupLoseCount; }
		set
		{
			_timeupLoseCount = value;
			// The label shows the raw number with no grouping; populationLoseCount below works the
			// same way.
			prefabSetting.timeupLoseCountLabel.text = value.ToString();
		}
	}
	[SerializeField]
	private int _timeupLoseCount;

	public bool isVisiblePopulationLoseInfo
	{
		get{ return _isVisiblePopulationLoseInfo;}
		set
		{
			_isVisiblePopulationLoseInfo = value;
			prefabSetting.lostPopulationLoseInfoInstance.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisiblePopulationLoseInfo;

	public int populationLoseCount
	{
		get { return _populationLoseCount; }
		set
		{
			_populationLoseCount = value;
			prefabSetting.lostPopulationLoseCountLabel.text = value.ToString();
		}
	}
	[SerializeField]
	private int _populationLoseCount;

	/// <summary>
	/// バトル開始アニメーション
	/// </summary>
	public void StartBattleStart()
	{
		prefabSetting.battleStartAnimation.Play("BattleStart_01", null);
	}

	/// <summary>
	/// バトル継続アニメーション
	/// </summary>
	public void StartNextBattle(int curWave, int totalWave, string getPointStr = "")
	{
		// The default empty string clears the clear label.
		prefabSetting.nextBattleClearLabel.text = getPointStr;
		// For example, wave 2 of 5 shows as "2/5".
		prefabSetting.nextBattleLabel.text = curWave + "/" + totalWave;
		prefabSetting.nextBattleAnimation.Play("NextBattle_01", null);
	}

	/// <summary>
	/// ボスバトルアニメーション
	/// </summary>
	public void StartBossBattle()
	{
		prefabSetting.bossBattleAnimation.Play("BossBattle_01", null);
	}

	/// <summary>
	/// シメバトルアニメーション
	/// </summary>
	public void StartFinalBattle()
	{
		prefabSetting.finalBattleAnimation.Play("FinalBattle_01", null);
	}

	/// <summary>
	/// 勝利アニメーション
	/// </summary>
	[Obsolete("Don't use.")]
	public void StartWinAnim(string clearTimeStr = "00:00:00", string losePopulation = "0") 
	{
		// Forwards with "0" for both target values.
		StartWinAnim (clearTimeStr, losePopulation, "0", "0");
	}
	public void StartWinAnim(string clearTimeStr, string losePopulation, string targetClearTimeStr, string targetLosePopulation)
	{
		SetWinLoseLabelData (clearTimeStr, losePopulation, targetClearTimeStr, targetLosePopulation);

		// Fills all four result rows and then plays the win clip. PlayToPause receives 2f and no
		// callback.
		prefabSetting.WinLoseAnimation.PlayToPause("Win_02", 2f, null);
	}

	/// <summary>
	/// 勝利アニメーション
	/// </summary>
	public void StartWinAnim(string clearTimeStr, string defeateCountStr, string losePopulation, bool isBest)
    {
		// This variant fills rows A to C only. The defeat count goes into targetClearTimeLabel,
		// and the new-record label follows isBest.
		prefabSetting.clearResultTitleLabelA.text = "討伐タイム";
		prefabSetting.clearResultTitleLabelB.text = "討伐数";
		prefabSetting.clearResultTitleLabelC.text = "総出撃数";

		prefabSetting.clearTimeLabel.text = clearTimeStr;
		// Title D and targetPopulationLostLabel are not written here, so they keep earlier text.
		prefabSetting.targetClearTimeLabel.text = defeateCountStr;
		prefabSetting.populationLostLabel.text = losePopulation;
		prefabSetting.clearResultNewRecordLabel.gameObject.SetActive(isBest);

		prefabSetting.WinLoseAnimation.PlayToPause("Win_03", 2f, null);
	}

	/// <summary>
	/// SkipWinAnim, SkipLoseAnim and SkipBattleEndAnim all call SkipAndPause on the same
	/// WinLoseAnimation.
	/// </summary>
	public void SkipWinAnim()
	{
		prefabSetting.WinLoseAnimation.SkipAndPause();
	}

	/// <summary>
	/// 敗北アニメーション
	/// </summary>
	[Obsolete("Don't use.")]
	public void StartLoseAnim(string clearTimeStr = "00:00:00", string losePopulation = "0") 
	{
		StartLoseAnim (clearTimeStr, losePopulation, "0", "0");
	}
	public void StartLoseAnim(string clearTimeStr, string losePopulation, string targetClearTimeStr, string targetLosePopulation)
	{
		SetWinLoseLabelData (clearTimeStr, losePopulation, targetClearTimeStr, targetLosePopulation);

		prefabSetting.WinLoseAnimation.PlayToPause("Lose_02", 2f, null);
	}

	/// <summary>
	/// 敗北アニメーション
	/// </summary>
	public void StartLoseAnim(string clearTimeStr, string defeateCountStr, string losePopulation, bool isBest)
	{
		prefabSetting.clearResultTitleLabelA.text = "討伐タイム";
		prefabSetting.clearResultTitleLabelB.text = "討伐数";
		prefabSetting.clearResultTitleLabelC.text = "総出撃数";

		prefabSetting.clearTimeLabel.text = clearTimeStr;
		prefabSetting.targetClearTimeLabel.text = defeateCountStr;
		prefabSetting.populationLostLabel.text = losePopulation;
		prefabSetting.clearResultNewRecordLabel.gameObject.SetActive(isBest);

		prefabSetting.WinLoseAnimation.PlayToPause("Lose_03", 2f, null);
	}

	public void SkipLoseAnim()
	{
		prefabSetting.WinLoseAnimation.SkipAndPause();
	}

	/// <summary>
	/// レイド終了アニメーション
	/// </summary>
	public void StartBattleEndAnim(string clearTimeStr, string defeateCountStr, string losePopulation, bool isBest)
	{
		// The raid-end variant reuses the win and lose labels with damage titles and plays the
		// BattleEnd_01 clip on the same animation object.
		prefabSetting.clearResultTitleLabelA.text = "今回のダメージ";
		prefabSetting.clearResultTitleLabelB.text = "累計ダメージ";
		prefabSetting.clearResultTitleLabelC.text = "総出撃数";

		prefabSetting.clearTimeLabel.text = clearTimeStr;
		prefabSetting.targetClearTimeLabel.text = defeateCountStr;
		prefabSetting.populationLostLabel.text = losePopulation;
		prefabSetting.clearResultNewRecordLabel.gameObject.SetActive(isBest);

		prefabSetting.WinLoseAnimation.PlayToPause("BattleEnd_01", 2f, null);
	}

	public void SkipBattleEndAnim()
	{
		prefabSetting.WinLoseAnimation.SkipAndPause();
	}

	void SetWinLoseLabelData(string clearTimeStr, string passLoseCount, string targetClearTimeStr, string targetLoseCount)
	{
		// The only method that writes title D. It also hides the new-record label, since the
		// target-based results have no best flag.
		prefabSetting.clearResultTitleLabelA.text = "クリアタイム";
		prefabSetting.clearResultTitleLabelB.text = "目標タイム";
		prefabSetting.clearResultTitleLabelC.text = "総出撃数";
		prefabSetting.clearResultTitleLabelD.text = "目標兵力";
		prefabSetting.clearResultNewRecordLabel.gameObject.SetActive(false);

		prefabSetting.clearTimeLabel.text = clearTimeStr;
		prefabSetting.populationLostLabel.text = passLoseCount;
		prefabSetting.targetClearTimeLabel.text = targetClearTimeStr;
		prefabSetting.targetPopulationLostLabel.text = targetLoseCount;
	}

	/// <summary>
	/// 勝利アニメーションの停止
	/// </summary>
	public void HideWinAnim()
	{
		// HideWinAnim and HideLoseAnim both hide the same WinLoseAnimation.
		prefabSetting.WinLoseAnimation.Hide();
	}

	/// <summary>
	/// 敗北アニメーションの停止
	/// </summary>
	public void HideLoseAnim()
	{
		prefabSetting.WinLoseAnimation.Hide();
	}

	/// <summary>
	/// Endpoints for the boss gauge slide. TweenUpdateLifeGauge puts the bar at gaugeStartPos for 0
	/// and at gaugeEndPos for 1.
	/// </summary>
	[SerializeField]
	private Vector3 gaugeStartPos;
	[SerializeField]
	private Vector3 gaugeEndPos;
	/// <summary>
	/// Overwritten by each ShowLifeGauge call. TweenCompleteLifeGauge invokes it without a null
	/// check, so cb must not be null.
	/// </summary>
	private Action onCompleteGaugePosition;

	/// <summary>
	/// ボスゲージのスライドイン/アウト
	/// </summary>
	/// <param name="isShow">表示切替フラグ</param>
	public void ShowLifeGauge(bool isShow, Action cb)
	{
		// If a second call starts before the first tween ends, the second cb replaces the first.
		onCompleteGaugePosition = cb;

		float time = 0.3f; // 移動時間

		float from, to;
		// Showing tweens from 1 to 0, toward gaugeStartPos; hiding tweens from 0 to 1, toward
		// gaugeEndPos.
		from = isShow ? 1f : 0f;
		to   = isShow ? 0f : 1f;

		// iTween calls the onupdate and onComplete targets by method name on this GameObject, so
		// renaming TweenUpdateLifeGauge or TweenCompleteLifeGauge stops them being called.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", from, 
			"to", to, 
			"time", time, 
			"onupdate","TweenUpdateLifeGauge",
			"easetype", iTween.EaseType.easeOutCubic,
			"onComplete", "TweenCompleteLifeGauge"
		));

		// In raid modes, the raid boss info is switched at once, without waiting for the slide to
		// end.
		if (layoutMode == LAYOUT_MODE.RAID_B_READY || layoutMode == LAYOUT_MODE.RAID_B_BATTLE)
		{
			widgets.raidBossInfo.gameObject.SetActive(isShow);
		}
	}

	//! SlideInボスゲージ用
	void TweenUpdateLifeGauge(float val)
	{
		// The tween value picks the point between the endpoints; for example, 0.5 puts the bar
		// midway.
		widgets.bossLifeBar.cacheTransform.localPosition = Vector3.Lerp(gaugeStartPos, gaugeEndPos, Mathf.Abs(val));
	}

	//! SlideInボスゲージ終了
	void TweenCompleteLifeGauge()
	{
		// Runs the callback stored by the latest ShowLifeGauge call.
		onCompleteGaugePosition();
	}

	[SerializeField]
	private bool _isVisibleBreakGage;

	/// <summary>
	/// 撃破バーの表示切り替え
	/// </summary>
	public bool isVisibleBreakGage
	{
		// Forwards to the boss life bar; the serialized _isVisibleBreakGage above is not read by
		// this property.
		get{ return widgets.bossLifeBar.isVisibleBreakLife;}
		set{ widgets.bossLifeBar.isVisibleBreakLife = value;}
	}
	#endregion
	#region BattleUI

	//! ポーズボタン
	public void OnClickPauseButton()
	{
		EventDelegate.Execute(onClickPause);
	}

	// 偵察スカウト終了
	public void OnClickScoutCompleteButton()
	{
		// Only PvP_SCOUT runs the PvP list. Every other mode, PREVIEW_SCOUT included, runs
		// onClickQuestScoutComplete.
		if(layoutMode == LAYOUT_MODE.PvP_SCOUT)
		{
			EventDelegate.Execute(onClickPvPScoutCompleteInBB);
		}
		else
		{
			EventDelegate.Execute(onClickQuestScoutComplete);
		}
	}

	// パーティーチェンジ
	public void OnClickPartyChangeButton()
	{
		EventDelegate.Execute(onClickPartyChange);
	}

	/// <summary>
	/// インターフェース（右、左）の表示切り替え(RaidTopのみ)
	/// </summary>
	public INTERFACE_MODE interfaceMode
	{
		get{ return _interfaceMode;}
		set
		{
			_interfaceMode = value;
			// BATTLE fades the panels in and RESULT fades them out over 0.5 seconds through a
			// coroutine.
			StartCoroutine(ChangePanelMode(prefabSetting.battleInterfacePanels, value == INTERFACE_MODE.BATTLE ? true : false));
		}
	}

	public enum INTERFACE_MODE
	{
		BATTLE,
		RESULT,
	}
	[SerializeField]
	private INTERFACE_MODE _interfaceMode;

	IEnumerator ChangePanelMode(UIPanel[] targets, bool isEnter)
	{
		// Entering panels are activated first so the fade-in is visible from its first frame.
		if(isEnter)
		{
			Array.ForEach(targets, delegate(UIPanel p)
			{
				p.gameObject.SetActive(true);
			});
		}

		float time = 0;
		float finTime = 0.5f;
		float per;
		while(time < finTime)
		{
			// The fraction of the 0.5 s fade that has passed. For example, at 0.25 s per is 0.5,
			// so entering panels draw at alpha 0.5 and leaving panels also at 0.5.
			per = time / finTime;

			Array.ForEach(targets, delegate(UIPanel p)
			{
				p.alpha = isEnter ? per : 1f - per;
			});

			// Uses scaled Time.deltaTime, so the fade advances only while Time.timeScale is above
			// zero. Yielding 0 waits one frame per step.
			time += Time.deltaTime;
			yield return 0;
		}
		Array.ForEach(targets, delegate(UIPanel p)
		{
			// Leaving panels are deactivated only once the fade-out time has passed.
			if(!isEnter)
			{
				p.gameObject.SetActive(false);
			}
		});
	}
	#endregion
	#region Resut
	public void ShowResult(ShareBattleResult _battleResult, string[] _itemBoxNames)
	{
		//ResultがないとシーンをBattleに戻すとき壊れてしまう。
		if(Gui.Result.instance == null)
			Gui.Root.Instance.setupResult();

		// The result end callback runs resultEndCallback only when the list holds at least one
		// delegate.
		Gui.Result.instance.StartBattleResult(_battleResult, _itemBoxNames, ()=>
		{
			if(resultEndCallback.Count > 0)
				EventDelegate.Execute(resultEndCallback);
		});
	}
	#endregion
	#region RegisterdFriend
	public void ShowRegisterFriendWindow(HelperTroopsData troopsData, int abilityReleasesNum)
	{
		// Both register variants use the same window, so the window type has to be set before
		// Show.
		prefabSetting.registerFriendWindow.eFriendPointWindowType = GUI_BattleB_RegisterFriendWindow.FRIEDN_POINT_WINDOW_TYPE.REGISTER;
		prefabSetting.registerFriendWindow.Show(troopsData, abilityReleasesNum);
	}

	public void HideRegisterFriendWindow()
	{
		prefabSetting.registerFriendWindow.Hide();
	}

	public void ShowRegisteredFriendWindow(HelperTroopsData troopsData, int abilityReleasesNum)
	{
		prefabSetting.registerFriendWindow.eFriendPointWindowType = GUI_BattleB_RegisterFriendWindow.FRIEDN_POINT_WINDOW_TYPE.REGISTERED;
		prefabSetting.registerFriendWindow.Show(troopsData, abilityReleasesNum);
	}

	public void HideRegisteredFriendWindow()
	{
		prefabSetting.registerFriendWindow.Hide();
	}

	public void ShowAlertWindow(string headLine, string message, Action cb)
	{
		// Wraps only the message in an NGUI color tag that [-] closes, so the body draws in that
		// color and the headline does not.
		var _message = "[50401F]" + message + "[-]";
		prefabSetting.alertWindow.Show(headLine, _message, cb);
	}

	public void HideAlertWindow()
	{
		prefabSetting.alertWindow.Hide();
	}
	#endregion
	#region PartyChange
	// Partyチェンジボタンの有効、無効フラグ
	public bool isVisiblePartyChangeButton
	{
		get	{ return _isVisiblePartyChangeButton;}
		set
		{
			_isVisiblePartyChangeButton = value;
			prefabSetting.partyChange.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisiblePartyChangeButton;

	// Partyチェンジの割り込み防止グレーウィンドウの表示切替
	public bool isVisibleWaitPartyChangeWindow
	{
		get	{ return _isVisibleWaitPartyChangeWindow;}
		set
		{
			_isVisibleWaitPartyChangeWindow = value;
			// Puts the party change button into a waiting look (gray sprite, switching label, font
			// size 32) and shows the blocking window; false restores the white sprite, the
			// two-line label and font size 26.
			prefabSetting.partyChangeButtonSprite.color = value ? Color.gray : Color.white;
			prefabSetting.partyCahngeButtonLabel.text = value ? "切替中" : "パーティー\n切替";
			prefabSetting.partyCahngeButtonLabel.fontSize = value ? 32 : 26;
			prefabSetting.WaitPartyChangeWindow.SetActive(value);
		}
	}
	/// <summary>
	/// Not serialized, unlike the other backing flags, so it always starts false.
	/// </summary>
	private bool _isVisibleWaitPartyChangeWindow;

	// Partyの番号を表示
	public int playerPartyNum
	{
		get	{ return _playerPartyNum;}
		set
		{
			_playerPartyNum = value;
			// For example, 2 shows as "パーティー2".
			prefabSetting.partyNameLabel.text = "パーティー" + value.ToString();
		}
	}
	[SerializeField]
	private int _playerPartyNum;
	#endregion
	#region 戦術確認ウィンドウ

	/// <summary>
	/// 戦術確認ウィンドウを開く
	/// </summary>
	/// <param name="_tacticsType">戦術種別</param>
	/// <param name="_cancelCallback">キャンセル時の追加コールバック処理</param>
	public void ShowTacticsWindow(TACTICS_TYPE _tacticsType, Action _cancelCallback = null)
	{
		var cancelCallback = _cancelCallback;
		var tacticsType = _tacticsType;
		// The lambda given to Show runs the optional _cancelCallback first and then the event list
		// for tacticsType. The arguments are copied to locals first, and the lambda captures those
		// copies.
		prefabSetting.tacticsConfirmWindow.Show(tacticsType, () =>
		{
			if(cancelCallback != null)
			{
				cancelCallback();
			}
			// Values other than the four listed run only the optional callback.
			switch(tacticsType)
			{
			case TACTICS_TYPE.ALL:
				EventDelegate.Execute(onClickAllTacticsButton);
				break;
			case TACTICS_TYPE.SCOUT:
				EventDelegate.Execute(onClickSearchScoutButton);
				break;
			case TACTICS_TYPE.POWER_UP:
				EventDelegate.Execute(onClickSearchPowerUpButton);
				break;
			case TACTICS_TYPE.SP_CHARGE:
				EventDelegate.Execute(onClickSearchSpChargeButton);
				break;
			}
		}, null);
	}

	#endregion

	// 偵察：敵配置確認用のマッチ画面表示フラグ
	public bool isVisibleScoutMap
	{
		get	{ return _isVisibleScoutMap;}
		set
		{
			_isVisibleScoutMap = value;
			prefabSetting.scoutMapInstance.SetActive(value);
		}
	}
	[SerializeField]
	private bool _isVisibleScoutMap;

	/// <summary>
	/// プレビュー画面の保護表示を描写
	/// </summary>
	/// <param name="_troopsData">兵士情報</param>
	/// <param name="_divNum">保護分裂数、０の場合はスフレ保護とみなす</param>
	/// <param name="_worldPos">描写位置</param>
	public GUI_BattleB_PreviewProtectionInfo AddPreviewProtectionInfo(TroopsData _troopsData, int _divNum, Vector3 _worldPos)
	{
		// Taken from previewUnitSlotPool, which ChangeLayoutMode activates only in PREVIEW_READY
		// and PREVIEW_SCOUT.
		var obj = prefabSetting.previewUnitSlotPool.GetInstance(true);
		var info = obj.GetComponent<GUI_BattleB_PreviewProtectionInfo>();
		info.SetData = _troopsData;
		// _divNum goes to SetCT as given, including 0.
		info.SetCT = _divNum;
		info.worldPosition = _worldPos;
		return info;
	}

	/// <summary>
	/// プレビュー画面の城壁表示を描写
	/// </summary>
	/// <param name="_troopsDataList">兵士情報</param>
	/// <param name="_activeTroopsDataList">出撃可能兵士情報</param>
	/// <param name="_worldPos">描写位置</param>
	public GUI_BattleB_PreviewWallInfo AddPreviewWallInfo(TroopsData[] _troopsDataList, TroopsData[] _activeTroopsDataList, Vector3 _worldPos)
	{
		// Defence troops go to SetDefenceData and the available attackers to SetAttackData.
		var obj = prefabSetting.previewWallInfoPool.GetInstance(true);
		var info = obj.GetComponent<GUI_BattleB_PreviewWallInfo>();
		info.SetDefenceData = _troopsDataList;
		info.SetAttackData = _activeTroopsDataList;
		info.worldPosition = _worldPos;
		return info;
	}

	/// <summary>
	/// 次回偵察地ウィンドウ展開
	/// </summary>
	public void ShowNextSearchWidnow()
	{
		var window = prefabSetting.nextSearchWindow;
		// The first action runs onClickNextSearchEndButton; the second is the window's own Hide.
		window.Show(()=>
		{
			EventDelegate.Execute(onClickNextSearchEndButton);
		},
		window.Hide);
	}

	/// <summary>
	/// 次回偵察地ウィンドウ非表示
	/// </summary>
	public void HideNextSearchWidnow()
	{
		var window = prefabSetting.nextSearchWindow;
		window.Hide();
	}

	/// <summary>
	/// 戦線離脱時のウィンドウ展開
	/// </summary>
	public void ShowEscapePvPWindow()
	{
		var window = prefabSetting.escapePvPWindow;
		// Set up the same way as the next-search window: the first action runs
		// onClickPvpEscapeButton and the second hides the window.
		window.Show(()=>
		{
			//戦線離脱決定
			EventDelegate.Execute(onClickPvpEscapeButton);
		},
		window.Hide);
	}

	public bool IsEscapePvPWindowVisible()
	{
		return prefabSetting.escapePvPWindow.gameObject.activeSelf;
	}

	/// <summary>
	/// 戦線離脱時のウィンドウ非表示
	/// </summary>
	public void HideEscapePvPWindow()
	{
		var window = prefabSetting.escapePvPWindow;
		window.Hide();
	}

	/// <summary>
	/// 相手検索、選択時のウィンドウ
	/// </summary>
	private GUI_TownB_SearchWaitWindow searchWaitWindow
	{
		get
		{
			if (_searchWaitWindow == null)
			{
				// Built lazily under its parent the first time it is needed.
				_searchWaitWindow = NGUITools.AddChild(prefabSetting.searchWaitWindowParent, prefabSetting.searchWaitWindowPrefab).GetComponent<GUI_TownB_SearchWaitWindow>();
			}
			return _searchWaitWindow;
		}
	}
	private GUI_TownB_SearchWaitWindow _searchWaitWindow = null;

	/// <summary>
	/// 相手検索時のウィンドウの表示
	/// </summary>
	/// <param name="isWait"></param>
	public void showSearchWaitWindow(bool isWait = true)
	{
		// Either branch goes through the lazy getter, so calling this with false still builds the
		// window before hiding it.
		if (isWait)
		{
			searchWaitWindow.Show(true);
		}
		else
		{
			searchWaitWindow.Hide();
		}
	}

	#region アニメーション

	[SerializeField]
	private GameObject m_troopsCutIn;

	/// <summary>
	/// 戦術カットイン生成
	/// </summary>
	public GUI_BattleB_TroopsCutIn troopsCutIn
	{
		get
		{
			if (_troopsCutIn == null)
			{
				// Instantiated under the animation panel on first use and reused after that.
				var instance = NGUITools.AddChild(prefabSetting.animationPanel.gameObject, m_troopsCutIn);
				_troopsCutIn = instance.GetComponent<GUI_BattleB_TroopsCutIn>();
			}
			return _troopsCutIn;
		}
	}
	private GUI_BattleB_TroopsCutIn _troopsCutIn;

	/// <summary>
	/// 兵士カットイン表示
	/// </summary>
	/// <param name="_player">我軍兵士のTroopsData</param>
	/// <param name="_enemy">敵軍兵士のTroopsData</param>
	/// <param name="endCallback">アニメーション終了時のコールバック</param>
	public void ShowTroopsCutInAnimation(TroopsData _player, TroopsData _enemy, Action endCallback = null)
	{
		var _endCallback = endCallback;

		// Raises the frame rate and clears the finished flag for the whole two-part cut-in.
		// OnFinished restores both.
		FrameRate.Set(FPS.BEST);
		isEndedSkillAnimation = false;

		Action OnFinished = () =>
		{
			FrameRate.Set(FPS.BASIC);
			isEndedSkillAnimation = true;
			// Touch 1 is removed from UICamera when the sequence ends, before the caller's
			// callback runs.
			UICamera.RemoveTouch(1);
			if (_endCallback != null)
			{
				_endCallback();
			}
		};

		troopsCutIn.ShowPlayerCutIn(_player, null);

		// The enemy cut-in starts 2.5 seconds after the player cut-in. Only the enemy cut-in
		// carries OnFinished, so the flag and frame rate are reset once, at the end.
		Gui.SingletonBase<GUI_Wait>.Instance.WaitForSeconds(() =>
		{
			troopsCutIn.ShowEnemyCutIn(_enemy, OnFinished);
		}, 2.5f);
	}

	/// <summary>
	/// 戦術カットイン　兵士消滅アニメ
	/// </summary>
	public void ShowKillAnimation(TroopsData _enemy, Action endCallback = null)
	{
		var _endCallback = endCallback;

		FrameRate.Set(FPS.BEST);
		isEndedSkillAnimation = false;

		// Uses the same frame-rate and finished-flag handling as ShowTroopsCutInAnimation, without
		// touch removal or a delay.
		troopsCutIn.ShowKillAnimation(_enemy, () =>
		{
			FrameRate.Set(FPS.BASIC);
			isEndedSkillAnimation = true;
			if (_endCallback != null)
			{
				_endCallback();
			}
		});
	}

    /// <summary>
    /// ChangeLayoutMode shows the line info only in PvP_BATTLE and PREVIEW_BATTLE. The methods
    /// below forward to it.
    /// </summary>
    [SerializeField]
    private GUI_BattleB_LineInfo m_lineInfo;

    /// <summary>
    /// ラインに表示する情報のセット
    /// </summary>
    /// <param name="_setTroopsData"></param>
    public void SetLineTroopsData(TroopsData[] _setTroopsData)
    {
        m_lineInfo.SetTroopsData(_setTroopsData);
    }

    /// <summary>
    /// ラインに表示する情報のセット(1ライン)
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_setTroopsData"></param>
    public void SetLineTroopsData(int _index, TroopsData _setTroopsData)
    {
        m_lineInfo.SetTroopsData(_index, _setTroopsData);
    }

    /// <summary>
    /// ラインに表示する兵隊ステータスの表示変更
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_state"></param>
    public void SetLineState(int _index, GUI_BattleB_LineInfoItem.LINE_INFO_STATE _state)
    {
        m_lineInfo.SetState(_index, _state);
    }

    /// <summary>
    /// 指定したラインの兵士ステータスを返す
    /// </summary>
    /// <param name="_index"></param>
    public GUI_BattleB_LineInfoItem.LINE_INFO_STATE GetLineState(int _index)
    {
        return m_lineInfo.GetState(_index);
    }

    /// <summary>
    /// ラインの閃光描写
    /// </summary>
    public void AnimLineDamage(int _index)
    {
        m_lineInfo.AnimLineDamage(_index);
    }

    /// <summary>
    /// 部隊のライン表示のオンオフ
    /// </summary>
    /// <param name="_index">対象部隊(0~5)</param>
    /// <param name="_isVisible">表示状態</param>
    public void SetLineVisible(int _index, bool _isVisible)
    {
        m_lineInfo.SetLineVisible(_index, _isVisible);
    }

	#endregion

	#region AddilityOfBattleAction
	/// <summary>
	///  撃破バー用のインスタンスを返す
	/// </summary>
	public BreakGauge ShowBreakGauge(float _sp, float _obsParam, ATTACK_ICON_TYPE[] _nextTypeList, Vector3 _worldPos, Action _breakChanceCb = null)
	{
		// Loads the gauge values first, then shows the text, activates the gauge and scales it up.
		// _worldPos is not used.
		var breakGauge = widgets.breakGauge;
		breakGauge.blendNum = _sp;
		breakGauge.successRate = _obsParam;
		breakGauge.attackTypes = _nextTypeList;

		breakGauge.ShowText();
		breakGauge.gameObject.SetActive(true);
		// Grows the gauge from zero to full scale in 0.2 s with ease-out.
		var tween = TweenScale.Begin(breakGauge.gameObject, 0.2f, Vector3.one);
		tween.from = Vector3.zero;
		tween.method = UITweener.Method.EaseOut;
		// TweenScale.Begin can return the tweener already on the object, whose onFinished may
		// still hold HideBreakGauge's deactivate handler. Clearing it keeps the gauge from
		// switching off when the grow tween ends.
		tween.onFinished.Clear();
		// breakChance receives the gauge's HideText and the caller's callback.
		widgets.breakChance.Play(breakGauge.HideText, _breakChanceCb);
		return breakGauge;
	}

	/// <summary>
	///  撃破バー用のインスタンスを非表示に
	/// </summary>
	public void HideBreakGauge()
	{
		var breakGauge = widgets.breakGauge;
		// Shrinks the gauge to zero in 0.2 s; it is deactivated only when the tween finishes.
		var tween = TweenScale.Begin(breakGauge.gameObject, 0.2f, Vector3.zero);
		tween.from = Vector3.one;
		tween.method = UITweener.Method.EaseOut;
		// SetOnFinished replaces the previous handlers. ShowBreakGauge clears this handler again
		// before growing.
		tween.SetOnFinished(() =>
		{
			breakGauge.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// 撃破成功エフェクト
	/// </summary>
	public void PlayBreakSuccessAnimation(Vector3 _worldPos, Action _callback)
	{
		// Moves the shared effect to the target's screen position before playing; only one success
		// effect shows at a time.
		widgets.successBreak.transform.localPosition = GetScreenPosition(_worldPos);
		widgets.successBreak.Play(_callback);
	}

	/// <summary>
	/// 撃破失敗エフェクト
	/// </summary>
	public void PlayBreakFailedAnimation(Vector3 _worldPos, Action _callback)
	{
		widgets.failedBreak.transform.localPosition = GetScreenPosition(_worldPos);
		widgets.failedBreak.Play(_callback);
	}

	/// <summary>
	/// MISSのアニメーション
	/// </summary>
	/// <param name="worldPos">座標</param>
	public void ShowMiss(Vector3 worldPos)
	{
		var missTrans = widgets.spMiss;
		missTrans.localPosition = GetScreenPosition(worldPos);
		missTrans.gameObject.SetActive(true);
		// Rises by a tenth of Screen.height over 1 s and then hides. For example, on a
		// 1080-pixel-tall screen it moves up 108 units.
		var endPosition = missTrans.localPosition + 
						  Vector3.up * Screen.height * 0.1f;
		var tween = TweenPosition.Begin(missTrans.gameObject, 1f, endPosition);
		tween.SetOnFinished(()=>{
			missTrans.gameObject.SetActive(false);
		});
	}
	#endregion

	/// <summary>
	/// ウェーブ数の設定
	/// </summary>
	public void SetWaveNum(int _nowNum, int _maxNum)
	{
		var waveLabel = widgets.waveLabel;
		waveLabel.text = _nowNum + "/" + _maxNum;
		// The label is set for every wave but shown only from wave 2. For example, 1/3 is hidden
		// and 2/3 is shown.
		waveLabel.gameObject.SetActive(_nowNum > 1);
	}

	/// <summary>
	/// レイド　タイムの表示
	/// </summary>
	public void ShowRaidTime()
	{
		// Also switches isRaidLayoutMode on, since that reads this widget's active state.
		widgets.raidTime.gameObject.SetActive(true);
	}

	/// <summary>
	/// レイド　タイムの非表示
	/// </summary>
	public void HideRaidTime()
	{
		widgets.raidTime.gameObject.SetActive(false);
	}

	/// <summary>
	/// レイド　ダメージの表示
	/// </summary>
	public void ShowRaidDamage()
	{
		widgets.raidDamage.gameObject.SetActive(true);
	}

	/// <summary>
	/// レイド　ダメージの非表示
	/// </summary>
	public void HideRaidDamage()
	{
		widgets.raidDamage.gameObject.SetActive(false);
	}

	/// <summary>
	/// レイド終了時の演出表示
	/// </summary>
	public void ShowEndEffect()
	{
		// Plays the end effect only on the raid widgets that are currently shown.
		if(widgets.raidTime.gameObject.activeSelf)
		{
			widgets.raidTime.ShowEndEffect();
		}
		if(widgets.raidDamage.gameObject.activeSelf)
		{
			widgets.raidDamage.ShowEndEffect();
		}
	}

	/// <summary>
	/// レイド　タイムの更新
	/// </summary>
	public void UpdateRaidTime(string textTime)
	{
		widgets.raidTime.UpdateRaidTime(textTime);
	}

	/// <summary>
	/// レイド　ダメージの更新
	/// </summary>
	public void UpdateRaidDamage(long damage)
	{
		widgets.raidDamage.UpdateRaidDamage(damage);
	}

	/// <summary>
	/// レイド戦開始時の演出を表示する
	/// </summary>
	public void ShowBlancNoirText()
	{
		// Adds a new copy of the widget's GameObject under this object on each call; the copy is
		// not kept or tracked here.
		NGUITools.AddChild(this.gameObject, widgets.blancNoirTextAnim.gameObject);
	}


	public void OnCompleteAnimation(AnimationType type)
	{
		// Values without a case run nothing.
		switch (type)
		{
		case AnimationType.BATTLE_START:
			EventDelegate.Execute(onCompleteAnimBattleStart);
			break;
		case AnimationType.SKILL_CUT_IN:
			EventDelegate.Execute(onCompleteAnimSkillCutIn);
			break;
		case AnimationType.NEXT_BATTLE:
			EventDelegate.Execute(onCompleteAnimNextBattle);
			break;
		case AnimationType.BOSS_BATTLE:
			EventDelegate.Execute(onCompleteAnimBossBattle);
			break;
		case AnimationType.WIN_LOSE:
			EventDelegate.Execute(onCompleteAnimWinLose);
			break;
		case AnimationType.FINAL_BATTLE:
			EventDelegate.Execute(onCompleteAnimFinalBattle);
			break;
		}
	}

	/// <summary>
	/// 端末のBackKeyをタッチしたとき呼ばれる
	/// </summary>
	private void OnTapBackKey()
	{
		// In PvP_SCOUT and PREVIEW_SCOUT, the back key clicks the scout complete button.
		// Otherwise, if the skip confirm window is open, it clicks that window's child named
		// "BackButton". In any other case it does nothing.
		if(layoutMode == LAYOUT_MODE.PvP_SCOUT || layoutMode == LAYOUT_MODE.PREVIEW_SCOUT)
		{
			//偵察戦終了モード時はスカウト終了キーとして使用できる
			prefabSetting.scoutCompleteButton.SendMessage("OnClick");
		}
		else if(directRef.battleSkipConfirmWindow.activeSelf)
		{
			//スキップ確認ウィンドウの戻るボタンとして使用できる
			directRef.battleSkipConfirmWindow.transform.FindChild("BackButton").SendMessage("OnClick");
		}
	}

	private void ChangeLayoutMode()
	{
		// isBattle leaves out DEFAULT, unlike the isBattleLayoutMode check in the layoutMode
		// setter.
		bool isBattle = (layoutMode == LAYOUT_MODE.QUEST_BATTLE || layoutMode == LAYOUT_MODE.PvP_BATTLE || layoutMode == LAYOUT_MODE.PREVIEW_BATTLE || layoutMode == LAYOUT_MODE.RAID_B_BATTLE);
		bool isQuestBattle = (layoutMode == LAYOUT_MODE.QUEST_READY || layoutMode == LAYOUT_MODE.QUEST_BATTLE);
		bool isReady = (layoutMode == LAYOUT_MODE.QUEST_READY || layoutMode == LAYOUT_MODE.PvP_READY || layoutMode == LAYOUT_MODE.PREVIEW_READY || layoutMode == LAYOUT_MODE.RAID_B_READY);
		bool isScout = (layoutMode == LAYOUT_MODE.PvP_SCOUT || layoutMode == LAYOUT_MODE.PREVIEW_SCOUT);
		bool isRaid = (layoutMode == LAYOUT_MODE.RAID_B_READY || layoutMode == LAYOUT_MODE.RAID_B_BATTLE);

		// Any mode change hides the shield.
		isVisibleShield = false;

		// For example, PvP_READY turns on the start info, search UI, kingdom rank, ranking, versus
		// info, party change and countdown, and hides the pause button.
		isVisibleBattleStartInfo = isReady && !isRaid;
		isVisibleBossHP = !isRaid;
        isVisibleSearchUI = layoutMode == LAYOUT_MODE.PvP_READY;
        isVisibleKingdomRankUI = (layoutMode == LAYOUT_MODE.PvP_READY);
        isVisiblePlayerRanking = (layoutMode == LAYOUT_MODE.PvP_READY);
		isVisibleVersusInfo = (layoutMode == LAYOUT_MODE.PvP_READY);
		isVisiblePartyChangeButton = (
			layoutMode == LAYOUT_MODE.PvP_READY || layoutMode == LAYOUT_MODE.PvP_SCOUT ||
			layoutMode == LAYOUT_MODE.PREVIEW_READY || layoutMode == LAYOUT_MODE.PREVIEW_SCOUT);
		isVisibleItemGetUI = (isQuestBattle || isRaid);
		// The element diagram is hidden only in PvP_SCOUT, PREVIEW_READY and PREVIEW_SCOUT.
		isVisibleTypeDiagram = (layoutMode != LAYOUT_MODE.PvP_SCOUT && layoutMode != LAYOUT_MODE.PREVIEW_READY && layoutMode != LAYOUT_MODE.PREVIEW_SCOUT);
		// The countdown shows in PvP_READY, PvP_SCOUT and RAID_B_READY.
		isVisibleBattleStartCountDown = layoutMode == LAYOUT_MODE.PvP_READY || layoutMode == LAYOUT_MODE.PvP_SCOUT || layoutMode == LAYOUT_MODE.RAID_B_READY;
		isVisibleScoutToSwipeInfo = layoutMode == LAYOUT_MODE.PvP_SCOUT;
		isVisibleScoutMap = (layoutMode == LAYOUT_MODE.PvP_SCOUT || layoutMode == LAYOUT_MODE.PREVIEW_SCOUT);
		isVisibleScoutCompleteButton = (layoutMode == LAYOUT_MODE.PvP_SCOUT || layoutMode == LAYOUT_MODE.PREVIEW_SCOUT);
		isVisibleSwipeArrow = layoutMode == LAYOUT_MODE.PvP_SCOUT;
		isVisiblePreviewUI = layoutMode == LAYOUT_MODE.PREVIEW_READY;

		switch (this.layoutMode)
		{
		case LAYOUT_MODE.PREVIEW_READY:
			prefabSetting.battleStartInfoLabel.text = "兵士を配置して模擬戦スタート！\n模擬戦ではＶＳメダルを消費しません";
			break;
		case LAYOUT_MODE.PvP_READY:
			prefabSetting.battleStartInfoLabel.text = "兵士を配置して今すぐバトルスタート！";
			break;
		default:
			prefabSetting.battleStartInfoLabel.text = "兵士を配置してバトルスタート！";
			break;
		}
		// Resizes the label to fit the text chosen by the switch above.
		prefabSetting.battleStartInfoLabel.AssumeNaturalSize();

		//　偵察戦とクエストライド準備時の属性図の位置を変更
		var elementTypeDiagram = widgets.elementTypeDiagram.transform;
		// Quest modes, PvP ready and scout, and raid modes put the diagram at y 386; the rest use
		// y 277.
		elementTypeDiagram.localPosition = (isQuestBattle || layoutMode == LAYOUT_MODE.PvP_READY || layoutMode == LAYOUT_MODE.PvP_SCOUT || isRaid) ? new Vector3(0, 386, 0) : new Vector3(0, 277, 0);

		//　各ウィンドウのレイアウトをリセットする
		if (prefabSetting.tacticsConfirmWindow.gameObject.activeSelf && layoutMode != LAYOUT_MODE.PvP_READY)
		{
			// The tactics confirm, next-search and escape windows stay open only in PvP_READY; any
			// other mode closes them.
			prefabSetting.tacticsConfirmWindow.gameObject.SetActive(false);
			prefabSetting.tacticsTipsConfirmWindow.gameObject.SetActive(false);
		}
		if (prefabSetting.nextSearchWindow.gameObject.activeSelf && layoutMode != LAYOUT_MODE.PvP_READY)
		{
			prefabSetting.nextSearchWindow.gameObject.SetActive(false);
		}
		if (prefabSetting.escapePvPWindow.gameObject.activeSelf && layoutMode != LAYOUT_MODE.PvP_READY)
		{
			prefabSetting.escapePvPWindow.gameObject.SetActive(false);
		}

		// 表示要素のアクティブ設定
		prefabSetting.damagePopPool.gameObject.SetActive(isBattle);
		// Only the pools needed in the new mode stay active. For example, drop items appear only
		// in QUEST_BATTLE and RAID_B_BATTLE, and the preview pools only in PREVIEW_READY and
		// PREVIEW_SCOUT.
		prefabSetting.hpGaugePool.gameObject.SetActive(isBattle);
		prefabSetting.dropItemPool.gameObject.SetActive(layoutMode == LAYOUT_MODE.QUEST_BATTLE || layoutMode == LAYOUT_MODE.RAID_B_BATTLE);
		prefabSetting.bulletIconPool.gameObject.SetActive(isBattle);
		prefabSetting.chargePopupPool.gameObject.SetActive(isReady || isBattle || isScout);
		prefabSetting.scoutParamViewPool.gameObject.SetActive(layoutMode == LAYOUT_MODE.PvP_READY || layoutMode == LAYOUT_MODE.PvP_SCOUT);
		prefabSetting.previewUnitSlotPool.gameObject.SetActive(layoutMode == LAYOUT_MODE.PREVIEW_READY || layoutMode == LAYOUT_MODE.PREVIEW_SCOUT);
		prefabSetting.previewWallInfoPool.gameObject.SetActive(layoutMode == LAYOUT_MODE.PREVIEW_READY || layoutMode == LAYOUT_MODE.PREVIEW_SCOUT);
		// The pause button is hidden only in PvP_READY.
		widgets.pauseButton.gameObject.SetActive(layoutMode != LAYOUT_MODE.PvP_READY);

        //　兵隊ステータス描写
        var displayTroopsStatus = (layoutMode == LAYOUT_MODE.PvP_BATTLE || layoutMode == LAYOUT_MODE.PREVIEW_BATTLE);
        // The line info shows only in PvP_BATTLE and PREVIEW_BATTLE.
        m_lineInfo.gameObject.SetActive(displayTroopsStatus);

		var comboCounter = widgets.comboCounter.transform;
		// The combo counter moves to x 120 when the line info is shown, to make room, and sits at
		// x 30 otherwise, with y -120 in both cases.
		comboCounter.localPosition = new Vector3((displayTroopsStatus ? 120 : 30), -120);

		// Tells the countdown whether a raid mode is active.
		widgets.battleStartCountDown.isRaidMode = isRaid;

		// レイドヘッドアップディスプレイのアクティブ設定
		widgets.raidBossInfo.gameObject.SetActive(isRaid);
	}

	private Vector3 GetScreenPosition(Vector3 worldPos)
	{
		// Needs a camera tagged MainCamera. WorldToScreenPoint returns pixels from the bottom-left
		// corner, with depth in z.
		Vector3 viewPosition = UnityEngine.Camera.main.WorldToScreenPoint(worldPos);
		// Only x and y are scaled. For example, screen point (540,960) with an adjustment of 1.5
		// becomes (810,1440), and z keeps its depth.
		viewPosition.x *= guiResizeScale;
		viewPosition.y *= guiResizeScale;
		return viewPosition;
	}

	public float guiResizeScale
	{
		get
		{
			// Read from the UI root each time, so it follows screen size changes without caching.
			return Root.Instance.uiRoot.pixelSizeAdjustment;
		}
	}
}
