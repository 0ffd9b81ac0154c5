/*
 * Adds the rest of the battle GUI's state to the GUI_BattleB_Properties partial class. Most
 * members are plain fields that the battle writes and the screen reads. A few properties forward
 * to other members or widgets, and a few small actions cover the BGM, notices and reward counters.
 * battleServer is created on first read, and later reads return that same object, so every reader
 * during this object's life shares one set of send data and one instance ID. The file also
 * declares the DirectRef object slots, the NOTICE_TYPE values that ShowNotice chooses between, and
 * extra members of GUI_BattleB_UnitSlot.
 */
using UnityEngine;

/// <summary>
/// More of the battle GUI's values and actions: flags the screen keeps so what it shows can be read,
/// the server link at battle start, the BGM, notices, and a few other names of the same values.
/// </summary>
public partial class GUI_BattleB_Properties
{
	/// <summary>
	/// Plain state with no logic here: the battle sets these values and the screen reads them.
	/// </summary>
	public float _selectedUnitProtection;
	public float scaleUpDegree;
	public bool is_resume_enable;
	public Share.COMBO_COLOR comboColor;
	public float comboGauge;
	public bool isPause;
	public bool isActiveMenu;
	public bool isDragged;
	public bool escape_window;
	public bool isVisibleBattleUI;
	public float remainTime;
	public bool isGameOverCount;
	public bool TouchEnabled = true;
	public bool bSortieRecoveryEffect;
	public bool isLastAnimation;
	/// <summary>Whether the continue window shows: its Yes and No close it.</summary>
	public bool continueWindowOpen { get { return isVisibleContinueWindow; } set { isVisibleContinueWindow = value; } }
	public bool is_preview_run;
	public bool is_preview_run_pause;
	public bool showTacticsButton;
	public bool showSpecialButton;
	public bool showHitWave;
	public int targetCharacterIndex;
	public Color timeColor;
	public int comboCount;
	public float satisfactionRate;
	public int slotIndex;
	public float GaugeValue;
	public bool RecoverLife;
	public bool isMenuShown;
	public long Population;
	public bool battleBGMEnd;
	public bool touchPartsEnable;
	public string enemyUserName;
	public int enemyRank;
	public int enemyRanking;
	/// <summary>自分のパーティ番号(1から), ランク, 名前, アイコン.</summary>
	public int partyNo;
	public int playerRank;
	public string playerUserName;
	public int playerIconID;
	/// <summary>戻るボタンを受け付けないか.</summary>
	public bool blockBackButton;
	public bool bLastPopulation;
	public float _wallProtection;
	/// <summary>助っ人(フレンド)の部隊で戦っているか / 戦術が使えない戦闘か / 偵察戦術が残っていないか / 強化戦術が発動中か.</summary>
	public bool m_isFriend;
	public bool m_isTacticsDisable;
	public bool m_isTacticsScoutNone;
	public bool m_isPowerUpTacticsActive;
	/// <summary>バックキーが効くか、ウィンドウを閉じた後でバックキーを戻す予約があるか.</summary>
	public bool isBackKeyActive;
	public bool isActivateBackKeyActionReserved;
	/// <summary>チュートリアル中の戦闘か.</summary>
	public bool isTutorial { get { TelretiaStayProc stayProc = SingletonMonoBehaviour<TelretiaStayProc>.Instance; return stayProc != null && stayProc.IsPlayingTutorial; } }
	public bool _isTacticsAllSample;
	public bool _isTacticsScoutSample;
	public bool _isTacticsPowerUpSample;
	public bool _isTacticsSPChargeSample;
	/// <summary>The continue window's No: the battle is given up (onClickGiveupButton).</summary>
	public bool isBattleGiveUp {
		get { return m_isBattleGiveUp; }
		// Setting true runs the give-up handlers every time, even when the flag was already true;
		// setting false only clears the flag. The field is written before the handlers run, so
		// they read the new value.
		set { m_isBattleGiveUp = value; if (value) EventDelegate.Execute(onClickGiveupButton); }
	}
	/// <summary>
	/// Backing field of isBattleGiveUp; writing it directly skips the give-up handlers.
	/// </summary>
	private bool m_isBattleGiveUp;
	public bool bAlertShown;
	public bool isActiveScouting;
	public bool isActiveMapScouting;
	public bool isActiveAdvantage;
	public bool isActiveCharge;
	public bool showScoutGauge;
	public bool showBaseInfo;
	public bool showBattleUI;
	public bool showLoading;
	public float timeLimit;
	public Color timeLimitColor;
	public long usedCost;
	public bool isContinueScoreDirty;
	public int continueScore;
	public float chargeGaugeRate;
	public bool isHitStop;
	public float leftTimeLimit;
	public Color leftTimeColor;
	public bool isVisibleReady;
	public bool isVisibleVersus;
	public bool isVisibleStartCount;
	public bool isVisibleCountdown;
	public int countdown;
	public int gameOverCount;
	public bool isVisibleWinAnim;
	public bool isVisibleLoseAnim;
	public bool isVisibleResult;
	public bool isVisibleContinue;
	public bool isPlaybackEnd;
	public long satisfaction;
	public float ChargeGaugeValue;
	public bool bShowBossWindow;
	public string GaugeName;
	public Share.ELEMENT_TYPE GaugeElement;
	public int StartCount;
	public bool UseShield;
	public bool DownSEEnd;
	public bool diedSEEnd;
	public bool TacticMultiple;
	public int displayScore;
	public bool isComboVisible;
	public bool isPlayerRankUp;
	public bool isEnemyRankUp;
	public bool isRankMatch;
	public bool isPlayerWin;
	public bool isEnemyWin;
	public bool isReady;
	public bool isInvasionStart;
	public long bundleDamage;
	public float continueDamage;
	public long remainingKingHPBefore;
	public float fSortie;
	public long nPopulation;
	public int nLastPopulatio;
	/// <summary>通信エラーのダイアログを出している間、バトル画面をロックするか(TelretiaOnlineProcが立てて戻す).</summary>
	public bool isDialogLock;
	/// <summary>バトル開始時のサーバーとのやりとり(送る内容、インスタンスID、エラーダイアログ).</summary>
	public GUI_BattleB_BattleServer battleServer {
		get {
			// Built on first read with this object as its owner. Every later read returns the same
			// instance, so instanceId and startSendData written through one reference are seen
			// through all the others.
			if (_battleServer == null) {
				_battleServer = new GUI_BattleB_BattleServer(this);
			}
			return _battleServer;
		}
	}
	private GUI_BattleB_BattleServer _battleServer;
	/// <summary>バトルのBGM: LoadBattleBGMで曲名を決め、StartBattleBGMで鳴らす(ループ).</summary>
	private string battleBGMName;
	/// <summary>
	/// Only stores the name. StartBattleBGM plays whatever name was stored last, so this has to be
	/// called first.
	/// </summary>
	public void LoadBattleBGM(string bgmName) {
		battleBGMName = bgmName;
	}
	public void StartBattleBGM() {
		// Cleared before playing, so a true value left over from an earlier track does not read as
		// this track having ended.
		battleBGMEnd = false;
		SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM(battleBGMName, true);
	}
	/// <summary>タップエフェクト(Gui.TapEffect)のオブジェクト. 起動シーンへ戻る前に壊す.</summary>
	public GameObject tapEffectCanvas {
		get {
			Gui.TapEffect tapEffect = Gui.TapEffect.Instance;
			// Null when no TapEffect instance exists, so a caller must check the result before
			// destroying it.
			return tapEffect != null ? tapEffect.gameObject : null;
		}
	}
	/// <summary>開放のお知らせをアラートで出す. OKで閉じてからonCloseを呼ぶ(nullなら呼ばない).</summary>
	public void ShowNotice(NOTICE_TYPE type, System.Action onClose) {
		// Every type other than DA_SOUKO, SEIREI_MITHRIL included, gets the mithril message.
		string message = (type == NOTICE_TYPE.DA_SOUKO) ? "大倉庫が開放されました。" : "精霊ミスリル団が開放されました。";
		ShowAlertWindow("お知らせ", message, () => {
			// The alert is hidden before onClose runs, so it is already gone when the callback
			// starts.
			HideAlertWindow();
			if (onClose != null) {
				onClose();
			}
		});
	}
	/// <summary>バトル開始(サーバーの確認の後)に、取ったゴールド(銅貨)とアイテムの数の表示を0に戻す.</summary>
	public void InitBronze() {
		// Zeroes only these two counters; no other reward state is touched.
		questRewardGold = 0;
		questRewardItem = 0;
	}
	/// <summary>バトルが終わったか.</summary>
	public bool bEnd;
	/// <summary>出撃ゲージの分割(選んだ武将の出撃コスト / 最大ゲージ).</summary>
	public float fSortieSplit { get { return widgets.populationGauge.ratioCost; } set { widgets.populationGauge.ratioCost = value; } }
	// The buttons' click events: BATTLE_WORK binds its handlers under the onClick* names, the sample
	// script and the windows under the btn*/m_* names; one list each.
	public System.Collections.Generic.List<EventDelegate> onClickScoutButton = new System.Collections.Generic.List<EventDelegate>();
	/// <summary>
	/// Each list is created empty along with this object, so binding a handler or firing the list
	/// before any handler is set finds an empty list, not null.
	/// </summary>
	public System.Collections.Generic.List<EventDelegate> onClickBattleCancelButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickSkillButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickRegisteredFriendOKButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickScoutFirstLine = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickScoutSecondLine = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickScoutLastLine = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickScoutCompleteButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickPreviewWallButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickPreviewPowerUpButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickPreviewSPChargeButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickPreviewScoutCompleteButton = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> onClickAcceptNextSearch = new System.Collections.Generic.List<EventDelegate>();
	public System.Collections.Generic.List<EventDelegate> m_noShowTacticsScout = new System.Collections.Generic.List<EventDelegate>();

	// The screen's objects that the battle reads through directRef (set on the prefab); each comment
	// names the SwipeBattle property that reads it.
	public partial class DirectRef
	{
		public GameObject ࢲ;		// DragonButtonObject
		public GameObject ࡖ;		// SkillButtonObject
		public GameObject ࡆ;		// PauseButtonObject
		public GameObject ࠓ;		// TimerObject
		public GameObject qko;		// ScoreObject
		public GameObject ࢌ;		// ComboObject
		public GameObject qkp;		// MainTeam
		public GameObject qkq;		// TeamRepr
		public GameObject qkr;		// SortListRepr
		public GameObject qks;		// TeamStatusObject
		public GameObject qkt;		// EnemyStatusObject
		public GameObject qku;		// StupidFormationEditor
		public GUI_BasicButtonAnimation ࢽ;		// ChargeButtonAnimation
		public GameObject ࣃ;		// ChargeGaugeObject
		public GameObject qkw;		// BossGaugeObject
		public GameObject qkx;		// WarningObject
		public GameObject ࠏ;		// ResultObject
		public GameObject m_BattleTopObject;		// バトル画面の一番上のオブジェクト
	}
}

/// <summary>バトル開始の時にサーバーが知らせる開放(GUI_BattleB_Properties.ShowNotice).</summary>
public enum NOTICE_TYPE
{
	DA_SOUKO,			// 大倉庫
	SEIREI_MITHRIL,		// 精霊ミスリル団
}

public partial class GUI_BattleB_BulletIcon
{
}

public partial class GUI_BattleB_UnitSlot
{
	/// <summary>スロットの種類(設定するとtypeSpriteのアイコンも変わる).</summary>
	public Share.UNIT_SLOT_TYPE troopsSlotType { get { return slotType; } set { slotType = value; typeSprite = value; } }
	/// <summary>
	/// Backing field of troopsSlotType. Writing that property also assigns typeSprite, so change
	/// the type through the property to keep the icon in step.
	/// </summary>
	private Share.UNIT_SLOT_TYPE slotType;
	/// <summary>登場エフェクトの進み具合(0〜1).</summary>
	public float effectAlpha;
	/// <summary>表示されているか.</summary>
	public bool visibled;
	/// <summary>登場演出の進み具合(0〜1)と、登場し終わったか.</summary>
	public float appeared;
	public bool isAppeared;
	/// <summary>部隊が設定されているか(空きスロットでない).</summary>
	public bool isSetup;
	/// <summary>必殺技の再使用までの時間と、バトル終了時の戦闘力を設定したか(バトル開始で0/false).</summary>
	public float BmmSkillReuse;
	public bool setCombatPowerEndBattle;

}
