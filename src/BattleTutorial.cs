/*
 * Runs the in-battle tutorial explanations. Battle code calls the public StartCheck_* hooks as
 * events happen, and each hook picks an event number from the battle's tutorialID and from which
 * events have already played. StartExplain records that event as a bit in m_played, sets isPause
 * and starts StartExplainProc. That coroutine opens the text window, works out where the event's
 * text numbering starts, saves the game state, switches the battle to TutorialExplain and pauses
 * sound. Once the window is open, ShowExplain sets up icons and info windows for each text step;
 * every click advances through ShowNextText until GetTextMax is reached, then EndExplain and
 * CompleteHideTextWindow restore the battle. The public Is* queries let battle code bend its rules
 * by tutorial and progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleTutorial : MonoBehaviour
{
	//説明イベントの再生の最大値
	private const int		MAX_TUTORIAL_EVENT			= 2;
	private const int		MAX_TUTORIAL_TASK			= 4;
	private const int		MAX_TUTORIAL_SKILL_MENU		= 6;
	private const int		MAX_TUTORIAL_VIOLENCE		= 10;
	
	//元の画面のポーズのIDの最大数
	private const int		MAX_PAUSEID					= 2;

	//チュートリアルに入ってから再生した事のあるID
	private int				m_played;
	//現在のEvent番号
	private int				m_eventNo;
	//テキストの進行数
	private int				m_textCountNum;
	//文章に付ける番号の最初の数値
	private int				m_textNumStart;
	//バトルスタート前のステータス保存
	private SwipeBattle.GameStat m_beforeStat;
	//バトルマネージャーへの参照
	private SwipeBattle		m_bm;
	//テキストウィンドウへの参照
	private GUI_Tutorial_Properties m_tutorialProp;
	//UIカメラへの参照
	private Camera			m_uiCamera;
	//現在のウィンドウ・タイプ
	private GUI_Tutorial_Properties.WINDOW_TYPE  m_nowWindowType;
	//ウィンドウ表示フラグ
	private bool			m_isExistWindow;
	//ドロップしたアイテムへの参照
	private GUI_BattleB_DropItem m_dropItem;
	//本当はポーズであるかどうか
	private bool			m_isRealPause;
	//チュートリアルをポーズにしている状態かどうか
	public bool	isPause {
		get { return m_isPause; }
		private set { m_isPause = value; }
	}
	/// <summary>
	/// Backing field for isPause. It is true from StartExplain until CompleteHideTextWindow, and
	/// while it is true StartExplain starts nothing new.
	/// </summary>
	private bool			m_isPause;
	
	//ポーズ中に出てくるアイコンへの参照を持つ
	private List<GUI_Tutorial_Object> m_iconList = new List<GUI_Tutorial_Object>();
	
	/// <summary>
	/// Nearly every other member reads m_bm, so a GameObject named "SwipeBattle" with a SwipeBattle
	/// component has to exist when this runs.
	/// </summary>
	void Awake() {
		//バトルマネージャーの取得
		GameObject sbmobj = GameObject.Find("SwipeBattle");
		if (sbmobj != null) {
			m_bm = sbmobj.GetComponent<SwipeBattle>();
		}
		//テキストウィンドウの生成
		m_tutorialProp = Gui.Root.Instance.setupTutorial();
		// The tutorial window starts hidden with isControlleds false. CompleteHideTextWindow sets
		// isControlleds to true after the first explanation closes.
		m_tutorialProp.isControlleds = false;
		m_tutorialProp.gameObject.SetActive(false);
		//UIカメラへの参照を持っておく
		m_uiCamera = Gui.Root.Instance.cameraForUi.GetComponent<Camera>();
		
		isPause = false;
	}

	// Use this for initialization
	void Start ()
	{
		
	}

    // Update is called once per frame
    void Update()
    {

    }
	
	#region チュートリアル生成～終了まで

	/// <summary>
	/// 説明スタート
	/// </summary>
	private void StartExplain(int checkBit, float delay = 0.0f) {
		// Each event number plays at most once for the life of this component, and only while no
		// other explanation is running. For example, checkBit 3 sets bit value 8 in m_played, and
		// IsExplain(3) then returns true.
		if (!IsExplain(checkBit) && !isPause) {
			m_tutorialProp.gameObject.SetActive(true);
			m_tutorialProp.isHideEnd = true;
			m_tutorialProp.PlayText(null, null);
			isPause = true;
			
			// The & 31 keeps the shift in range. C# already masks an int shift count to five bits,
			// so IsExplain's plain 1 << bitNum tests the same bit.
			m_played |= (1 << (checkBit & 31));
			m_eventNo = checkBit;
			
			// The coroutine is started by name with a single argument. During the delay isPause is
			// already true, so other StartExplain calls are ignored, but the battle is not yet in
			// TutorialExplain, so it keeps running.
			StartCoroutine("StartExplainProc", delay);
		}
	}
	private IEnumerator StartExplainProc(float delay) {
		//一時停止
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		// Tutorial 2, event 4 anchors the text window at 0.8 on the second axis; every other event
		// uses 0.25.
		if ((m_bm.tutorialBS.tutorialID == 2) && (m_eventNo == 4)) {
			m_tutorialProp.ShowTextWindow(new Vector2(0.67f, 0.8f), true, CompleteShowTextWindow);
		} else {
			m_tutorialProp.ShowTextWindow(new Vector2(0.67f, 0.25f), true, CompleteShowTextWindow);
		}
		// Texts are numbered one after another across events, so the first text of this event
		// comes after all earlier events' step counts. For tutorial 2, event 3 the start is 2+4+3
		// = 9, and GetText then asks for text 10.
		m_textNumStart = 0;
		for (int i = 0; i < m_eventNo; ++i) {
			m_textNumStart += GetTextMax(i);
		}
		// The step counter restarts for each event. ShowExplain and GetText both key off it.
		m_textCountNum = 0;
		
		#region バトルの一時停止設定
		//ステータス保存
		m_beforeStat = m_bm.GetGameStat();
		//ゲームをポーズにする
		m_bm.GameSet(SwipeBattle.GameStat.TutorialExplain);
		//サウンドストッパーを動かす
		SoundPlayer.I.Pause(m_bm.GetTutorialPauseIgnoreSEList());
		#endregion
	}
	/// <summary>
	/// Passed to ShowTextWindow as the completion callback, so step 0 only appears once the window
	/// has finished opening.
	/// </summary>
	private void CompleteShowTextWindow() {
		//最初のテキストの表示
		ShowExplain();
	}
	/// <summary>
	/// Passed to PlayText as the continuation, so each time the player advances a text, the step
	/// counter moves forward.
	/// </summary>
	private void ClickToNext() {
		//次のテキストの表示
		ShowNextText();
	}
	/// <summary>
	/// 説明を終わらせる
	/// </summary>
	private void EndExplain() {
		// Teardown is split in two. This call starts the window close and removes any open info
		// window, and the rest of the restore runs in CompleteHideTextWindow once the close
		// completes.
		m_tutorialProp.HideTextWindow(CompleteHideTextWindow);
		HideWindow();
		
		//接続していれば
		if (TelretiaOnlineProc.IsEnabled()) {
			//デバッグ・バトルならば
			if ((m_bm.tutorialBS.tutorialID == 4) && (m_eventNo == 1)) {
				// When online, a checkpoint is sent only when tutorial 4, event 1 ends.
				TelretiaOnlineProc.SendTutorialCheckPoint(401);
			}
		}
	}
	/// <summary>
	/// Restores the battle after an explanation. Clearing isPause lets StartExplain run again, and
	/// a drop item held by StartCheck_ItemDrop is released and forgotten.
	/// </summary>
	private void CompleteHideTextWindow() {
		m_tutorialProp.isControlleds = true;
		isPause = false;
		
		if (m_dropItem != null) {
			m_dropItem.isPause = false;
			m_dropItem = null;
		}
		
		if ((m_bm.tutorialBS.tutorialID == 2) && (m_eventNo == 2)) {
			// The tap-cycling coroutine loops forever, so it has to be stopped by name here when
			// tutorial 2, event 2 ends.
			StopCoroutine("ShowGeneralIconTapGUI");
		}
		if ((m_bm.tutorialBS.tutorialID == 4) || (m_bm.tutorialBS.tutorialID == 6)) {
			if (m_eventNo == 0) {
				// Undoes the drag lock set at step 0 of ShowExplain for tutorials 4 and 6.
				m_bm.battleUI.isDragged = true;
			}
		}
		
		// Tutorial 2, event 0 keeps the tutorial object active with isHideEnd false and leaves a
		// tap-swipe hint on screen after the text closes. It is placed at the camera base position
		// offset by (10, 0, 5).
		if ((m_bm.tutorialBS.tutorialID == 2) && (m_eventNo == 0)) {
			m_tutorialProp.isHideEnd = false;
			m_iconList.Add(m_tutorialProp.AddTapSwipe(m_bm.CameraScript.GetBasePos() + (new Vector3(10.0f, 0, 5.0f))));
		} else if ((m_bm.tutorialBS.tutorialID == 6) && (m_eventNo == 3)) {
			ClearIconList();
			m_bm.battleUI.isLastAnimation = false;
			BackObserver.config.enabled = true;
			m_tutorialProp.isHideEnd = false;
			// The gauge index is also used to index troopsSlots, so troopsSlots must have at least
			// as many entries as mSpecialAttackGauge.
			for (int i = 0; i < m_bm.mSpecialAttackGauge.Length; ++i) {
				if (!m_bm.mSpecialAttackGauge[i].enable) {
					continue;
				}
				GameObject ff = m_bm.m_battle_properties.troopsSlots[i].GetComponent<GUI_BattleB_UnitSlot>().currentToggle.gameObject;
				// The hint is aimed at the left edge of the slot's toggle: its position moved left
				// by half the collider width, then converted to screen pixels.
				Vector2 pos = m_uiCamera.WorldToScreenPoint(ff.transform.position + new Vector3(-ff.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
				m_iconList.Add(m_tutorialProp.AddSPSwipe(pos, false));
			}
		} else {
			ClearIconList();
			m_tutorialProp.gameObject.SetActive(false);
		}
		
		SoundPlayer.I.Resume();
		// Tutorial 4, event 0 resumes the game 0.5 s late. Until then the state stays
		// TutorialExplain, so the StartCheck hooks that test the state do nothing.
		if ((m_bm.tutorialBS.tutorialID == 4) && (m_eventNo == 0)) {
			StartCoroutine("ChangeBeforeStatDelay", 0.5f);
		} else {
			m_bm.TutorialFinished(m_beforeStat);
			if ((m_bm.tutorialBS.tutorialID == 10) && (m_eventNo == 0)) {
				// After tutorial 10's first explanation, the pause button's collider is turned
				// off.
				m_bm.pauseButtonCollider.enabled = false;
			}
		}
	}
	private IEnumerator ChangeBeforeStatDelay(float delay) {
		yield return new WaitForSeconds(delay);
		m_bm.TutorialFinished(m_beforeStat);
	}
	#endregion
	
	/// <summary>
	/// True once StartExplain has recorded bitNum in m_played. Bits are never cleared, so this
	/// stays true for the rest of the battle.
	/// </summary>
	private bool IsExplain(int bitNum) {
		int bit = (1 << bitNum);
		return ((m_played & bit) != 0);
	}
	
	#region 各タイミングで説明スタートをチェックする
	//バトル終了後
	public void BattleFinishSendCheck() {
		//接続していれば
		if (TelretiaOnlineProc.IsEnabled()) {
			//総当たりバトルならば
			if (m_bm.tutorialBS.tutorialID == 2) {
				TelretiaOnlineProc.SendTutorialCheckPoint(201);
			//デバッグ・バトルならば
			} else if (m_bm.tutorialBS.tutorialID == 4) {
				TelretiaOnlineProc.SendTutorialCheckPoint(402);
			//作戦・バトルならば
			} else if (m_bm.tutorialBS.tutorialID == 6) {
				TelretiaOnlineProc.SendTutorialCheckPoint(601);
			}
		}
		//テキストウィンドウの破棄
		if (Gui.Root.Instance != null) {
			Gui.Root.Instance.destroyTutorial();
		}
	}
	//バトル開始時
	public void StartCheck_BattleStart() {
		//現在ポーズ中ではないかをチェック
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_eventNo == 0)) {
			switch (m_bm.tutorialBS.tutorialID) {
			case 2: case 4:
				StartExplain(0);
				break;
			case 10:
				// Tutorial 10 opens its first explanation 3 seconds after the battle starts.
				StartExplain(0, 3.0f);
				break;
			}
		}
	}
	//味方スポーン時
	public void StartCheck_FirstSoldier() {
		// Tutorial 2 runs its events in a fixed chain. Each hook needs the previous event to have
		// played: 0 at battle start, 1 on the first soldier, 2 on a soldier attack, 3 when the
		// forbidden position moves, 4 on wave 1.
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 2)) {
			if (IsExplain(0)) {
				StartExplain(1);
			}
		}
	}
	//対戦バトル開始時
	public void StartCheck_FinishedPvPBattleStart() {
		// For tutorial 10, event 2 comes only after event 1, which StartCheck_ScoutEnd triggers.
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 10)) {
			if (IsExplain(1)) {
				StartExplain(2);
			}
		}
	}
	//総当たり攻撃時
	public void StartCheck_SoldierAttack() {
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 2)) {
			if (IsExplain(1)) {
				StartExplain(2);
			}
		}
	}
	//進攻禁止の位置が変わったらチェック
	public void StartCheck_ChangeForbiddenPosition() {
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 2)) {
			if (IsExplain(2)) {
				StartExplain(3);
			}
		}
	}
	//WAVEが0から1に変わったらチェック
	public void StartCheck_WaveEnd(int wave) {
		// Only the change to wave 1 counts. Tutorial 10 plays event 4 with no prerequisite, while
		// tutorial 2 needs event 3 first.
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (wave == 1)) {
			//総当たりチュートリアルのとき
			if (m_bm.tutorialBS.tutorialID == 2) {
				if (IsExplain(3)) {
					StartExplain(4);
				}
			//対戦チュートリアルのとき
			} else if (m_bm.tutorialBS.tutorialID == 10) {
				StartExplain(4);
			}
		}
	}
	//WaveMoveStart後にチェック
	public void StartCheck_WaveMoveEnd(int wavemove) {
		if (m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) {
			// wavemove 2 triggers tutorial 4 event 1 after its event 0, or tutorial 10 event 5.
			// wavemove 3 triggers tutorial 4 event 2 after its event 1.
			if (wavemove == 2) {
				//デバッグバトルチュートリアルのとき
				if (m_bm.tutorialBS.tutorialID == 4) {
					if (IsExplain(0)) {
						StartExplain(1);
					}
				//対戦チュートリアルのとき
				} else if (m_bm.tutorialBS.tutorialID == 10) {
					StartExplain(5);
				}
			} else if (wavemove == 3) {
				//デバッグバトルチュートリアルのとき
				if ((m_bm.tutorialBS.tutorialID == 4) && (IsExplain(1))) {
					StartExplain(2);
				}
			}
		}
	}
	//アイテムドロップ時
	public void StartCheck_ItemDrop(GUI_BattleB_DropItem ditem, UnitBase unit) {
		if (m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) {
			//デバッグバトルチュートリアルのとき
			if ((m_bm.tutorialBS.tutorialID == 4) && (IsExplain(2)) && (!IsExplain(3))) {
				if (unit.IsMiddleBoss()) {
					// The item is stored and set to isPause before StartExplain, because step 0 of
					// ShowExplain reads its position. CompleteHideTextWindow releases it.
					m_dropItem = ditem;
					m_dropItem.isPause = true;
					StartExplain(3);
				}
			} else if ((m_bm.tutorialBS.tutorialID == 6) && (IsExplain(3)) && (!IsExplain(4))) {
				//作戦チュートリアルのとき
				m_dropItem = ditem;
				m_dropItem.isPause = true;
				StartExplain(4);
			}
		}
	}
	//Bossが出現した後でチェック
	public void StartCheck_BossAppearEnd(float delay) {
		//作戦チュートリアルのとき
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 6)) {
			StartExplain(0, delay);
		}
	}
	//コンボパネルが出現したのでチェック
	public void StartCheck_300Combo() {
		//作戦チュートリアルのとき
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 6)) {
			StartExplain(1);
		}
	}
	//Bossがスタンし始めたらチェック
	public void StartCheck_StunCombo() {
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 6)) {
			StartExplain(2);
		}
	}
	//スキル使用可能するとチェック
	public void StartCheck_SkillEnabled(int skillID) {
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 6)) {
			if (skillID == 2) {
				StartExplain(3);
			}
		}
	}
	//偵察し終わったらチェック
	public void StartCheck_ScoutEnd() {
		if ((m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) && (m_bm.tutorialBS.tutorialID == 10)) {
			StartExplain(1);
		}
	}
	//相手の胸壁の体力が••に下がったらチェック
	public void StartCheck_BossVitality(float hp) {
		if (m_bm.GetGameStat() != SwipeBattle.GameStat.TutorialExplain) {
			if (m_bm.tutorialBS.tutorialID == 6) {
				// hp is compared with fractions, so it acts as a ratio. At most one event starts
				// per call, and the first threshold not yet played wins. With hp 0.4 and nothing
				// played, event 1 starts; event 2 can start only on a later call, after event 1
				// has closed.
				if (!IsExplain(1) && (hp <= 0.75f)) {
					StartExplain(1);
				} else if (!IsExplain(2) && (hp <= 0.5f)) {
					StartExplain(2);
				} else if (!IsExplain(3) && (hp <= 0.2f)) {
					StartExplain(3);
				}
			} else if ((m_bm.tutorialBS.tutorialID == 10) && (hp <= 0.0f)) {
				// Tutorial 10 shows event 6 one second after hp reaches 0 or below.
				StartExplain(6, 1.0f);
			}
		}
	}
	//カメラが移動したらチェック
	public void StartCheck_CameraMove(Vector3 campos) {
		// The -185 test comes first because any z at or below -185 is also at or below 33. Neither
		// branch checks the game state, so only StartExplain's own guards apply.
		if (campos.z <= -185.0f) {
			if (m_bm.tutorialBS.tutorialID == 10) {
				StartExplain(8);
			}
		} else if (campos.z <= 33) {
			if (m_bm.tutorialBS.tutorialID == 10) {
				StartExplain(3);
			}
		}
	}
	//地雷が味方の集団に引っかかったらチェック
	public void StartCheck_ExplosionMine() {
		// No game-state check here either, so StartExplain's played-bit and isPause guards decide
		// whether event 7 starts.
		if (m_bm.tutorialBS.tutorialID == 10) {
			StartExplain(7);
		}
	}
	#endregion

	#region 各条件を取得する
	/// <summary>
	/// 戦術バトルチュートリアルのとき, 時間切れがないかを行うかどうかを返す
	/// </summary>
	public bool IsInvalidTimeCount() {
		// Returns false only for tutorial 10 while m_eventNo and m_textCountNum are both 0. That
		// covers the first step of event 0 and also the time before any explanation has started.
		if ((m_bm.tutorialBS.tutorialID == 10) && (m_eventNo == 0) && (m_textCountNum == 0)) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// 王を無敵にしておくかどうかを返す
	/// </summary>
	public bool IsKingInvincible() {
		// Returns true for every tutorial and every stage of progress.
		return true;
	}
	/// <summary>
	/// スペシャルアタックを使えない条件を返す
	/// </summary>
	public bool IsInvalidSpecialAttack() {
		switch (m_bm.tutorialBS.tutorialID) {
		case 2:
			return true;
		case 4:
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// アイテム・ドロップをしない条件を返す
	/// </summary>
	public bool IsInvalidItemDrop() {
		switch (m_bm.tutorialBS.tutorialID) {
		case 2:
			return true;
		}
		return false;
	}
	/// <summary>
	/// チャージ・スキルを発動しない条件を返す
	/// </summary>
	public bool IsInvalidChargeSkill() {
		switch (m_bm.tutorialBS.tutorialID) {
		case 2:
			return true;
		case 4:
			// In tutorial 4, charge skills stay blocked until event 2 or a later one has started.
			if (m_eventNo < 2) {
				return true;
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// 敵が動かない条件を返す
	/// </summary>
	public bool IsInvalidEnemyMove() {
		switch (m_bm.tutorialBS.tutorialID) {
		case 2:
			return true;
		case 4:
			return true;
		case 10:
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// Bossを死ねないようにする条件を返す
	/// </summary>
	public bool IsBossNotDie() {
		if (m_bm.tutorialBS.tutorialID == 6) {
			//完全に終わっていない場合
			if ((m_played != 15) || (isPause)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 味方城壁のLastを死ねないようにする条件を返す
	/// </summary>
	public bool IsLastRampartNotDie() {
		if (m_bm.tutorialBS.tutorialID == 10) {
			//完全に終わっていない場合
			if ((!IsExplain(8)) || (isPause)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// コンボを止めるかどうかの条件を返す
	/// </summary>
	public bool IsComboPause() {
		if (m_bm.tutorialBS.tutorialID == 6) {
			return true;
		}
		return false;
	}
	#endregion
	
	#region ギミック・スポーンを取得する
	public partial struct TutorialDropItem {
		public int evtNo;		//説明イベント番号
		public int numS;		//再生可能なステータスのスポーンポイントを入れる
		public int numE;		//再生可能なエンドのスポーンポイントを入れる
		public SwipeSpawnPoint.SPAWN_UNIT_TYPE unitType;	//型が入る
		public int poolType;
		public int itemNo;		//固定ドロップにするアイテム番号
		public int scenario;	//ドロップするシナリオ 0:ステージ中, 1:特定ルート限定, 2:ステージクリア報酬
		public TutorialDropItem(int a, int b, int c, SwipeSpawnPoint.SPAWN_UNIT_TYPE type, int d, int ii, int s) {
			evtNo = a;
			numS = b;
			numE = c;
			unitType = type;
			poolType = d;
			itemNo = ii;
			scenario = s;
		}
	};
	/// <summary>
	/// The entries are matched against the battle's tutorialID by GetTutorialDropItemList.
	/// </summary>
	public	TutorialDropItem[] TutorialDropItemList = new TutorialDropItem[] {
		new TutorialDropItem(4, 1, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 3, 9011, 0),
		new TutorialDropItem(4, 2, 2, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 3, 9012, 0),
		new TutorialDropItem(4, 2, 3, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 3, 9013, 0),
		new TutorialDropItem(4, 3, 4, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 3, 9014, 0),
		new TutorialDropItem(4, 3, 5, SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS, 3, 9015, 0),
		new TutorialDropItem(6, 1, 0, SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS, 5, 100099, 2),
	};
	/// <summary>
	/// テキストの番号から表示するアイテム番号を取得
	/// </summary>
	public List<TutorialDropItem> GetTutorialDropItemList() {
		List<TutorialDropItem> list = new List<TutorialDropItem>();
		for (int i = 0; i < TutorialDropItemList.Length; ++i) {
			// evtNo is compared with tutorialID, not with m_eventNo. The result keeps the table's
			// order, and it is an empty list when nothing matches.
			if (m_bm.tutorialBS.tutorialID == TutorialDropItemList[i].evtNo) {
				list.Add(TutorialDropItemList[i]);
			}
		}
		return list;
	}
	
	//リザルトに出すセリフ
	public int GetResultTextID() {
		// Tutorial 2 returns 4 and every other tutorial returns 0.
		if (m_bm.tutorialBS.tutorialID == 2) {
			return 4;
		}
		return 0;
	}
	#endregion
	
	/// <summary>
	/// 説明を表示
	/// </summary>
	private void ShowExplain() {
		// Sets up the current step, chosen by tutorialID, m_eventNo and m_textCountNum. A step
		// with no case here only shows its text. When a step sets isShow to false, a coroutine
		// shows the text later instead.
		bool isShow = true;
		switch (m_bm.tutorialBS.tutorialID) {
		case 2: //初級・総当たりの時
			switch(m_eventNo) {
			case 0:
				if (m_textCountNum == 0) {
					// Dragging is locked while event 0 plays. CompleteHideTextWindow unlocks it
					// again for tutorials 4 and 6.
					m_bm.battleUI.isDragged = false;
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.TAP_OR_SWIPE_SPAWN, new Vector2(0.5f, 0.63f));
				} else if (m_textCountNum == 1) {
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.DONT_SPAWN_AREA, new Vector2(0.5f, 0.63f));
				}
				break;
			case 1:
				if (m_textCountNum == 0) {
					//スポーンタップのポイント。
					ClearIconList();
				} else if (m_textCountNum == 1) {
					//見てください。
					m_iconList.Add(m_tutorialProp.AddLook(new Vector2(0.21f, 0.12f), true, GUI_Tutorial_Properties.DIRECTION.TOP));
					m_iconList.Add(m_tutorialProp.AddLook(new Vector2(0.35f, 0.07f), true, GUI_Tutorial_Properties.DIRECTION.TOP));
				}
				break;
			case 2:
				if (m_textCountNum == 1) {
					// Starts the endless tap-hint cycle over the troop slots.
					// CompleteHideTextWindow stops it when tutorial 2, event 2 ends.
					StartCoroutine("ShowGeneralIconTapGUI");
				}
				break;
			case 3:
				if (m_textCountNum == 1) {
					// The advance hint sits 5 units behind the forbidden area on z. At step 2, the
					// recession hint replaces it 5 units in front.
					m_iconList.Add(m_tutorialProp.AddAdvance(m_bm.forbiddenArea.myTransform.position - new Vector3(0.0f, 0.0f, 5.0f)));
				} else if (m_textCountNum == 2) {
					ClearIconList();
					m_iconList.Add(m_tutorialProp.AddRecession(m_bm.forbiddenArea.myTransform.position + new Vector3(0.0f, 0.0f, 5.0f)));
				}
				break;
			case 4:
				if (m_textCountNum == 2) {
					SwipeKing king =  m_bm.GetKing();
					// The king's HP gauge animation runs only for step 2; step 3 ends it.
					king.StartTutorialHPGaugeAnim();
					m_iconList.Add(m_tutorialProp.AddLook(king.TransformComponent.position + king.GetHPGaugeOffset(), GUI_Tutorial_Properties.DIRECTION.TOP));
				} else if (m_textCountNum == 3) {
					SwipeKing king = m_bm.GetKing();
					king.EndTutorialHPGaugeAnim();
					ClearIconList();
					m_iconList.Add(m_tutorialProp.AddLook(new Vector2(0.45f, 0.95f), true, GUI_Tutorial_Properties.DIRECTION.BOTTOM));
				} else if (m_textCountNum == 4) {
					ClearIconList();
					m_iconList.Add(m_tutorialProp.AddLook(new Vector2(0.21f, 0.12f), true, GUI_Tutorial_Properties.DIRECTION.TOP));
				} else if (m_textCountNum == 5) {
					ClearIconList();
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.BATTLE_END_DECISION, new Vector2(0.5f, 0.5f));
				}
				break;
			}
			break;
		case 4: //デバッグ
			switch (m_eventNo) {
			case 0:
				if (m_textCountNum == 0) {
					m_bm.battleUI.isDragged = false;
					// Finds player 1's units that have the largest z. The -10000 start value is
					// replaced by the first unit's z. Exact float equality works here because
					// maxpos was copied from one of those same values, and an empty list simply
					// gives no icons.
					List<UnitBase> list = m_bm.GetUnitList(delegate(UnitBase m) { return (m.PlayerNumber == 1); });
					float maxpos = -10000.0f;
					for (int i = 0; i < list.Count; ++i) {
						if (maxpos < list[i].TransformComponent.position.z) {
							maxpos = list[i].TransformComponent.position.z;
						}
					}
					List<UnitBase> maxList = list.FindAll(delegate(UnitBase m) { return (m.TransformComponent.position.z == maxpos); });
					for (int i = 0; i < maxList.Count; ++i) {
						if (maxList[i].HPGauge == null) {
							continue;
						}
						UISprite spr = maxList[i].HPGauge.hpSliderColor;
						Vector2 pos = m_uiCamera.WorldToScreenPoint(spr.transform.position);
						// Square highlights on those units' HP gauges, 1.6 times the sprite size.
						m_iconList.Add(m_tutorialProp.AddLookSquare(pos, false, GetIconSize(spr, new Vector2(1.6f, 1.6f))));
					}
					for (int i = 0; i < GUI_BattleB_Properties.I.troopsSlots.Length; ++i) {
						// Slots whose ButtonParameters entry has GeneralNo 0 get no highlight.
						// Both arrays are indexed by the troopsSlots position.
						if (m_bm.ButtonParameters[i].GeneralNo == 0) {
							continue;
						}
						UISprite spr = GUI_BattleB_Properties.I.troopsSlots[i].elementTypeSprite;
						Vector2 pos = m_uiCamera.WorldToScreenPoint(spr.transform.position);
						m_iconList.Add(m_tutorialProp.AddLookSquare(pos, false, GetIconSize(spr, new Vector2(1.3f, 1.3f))));
					}
				} else if (m_textCountNum == 1) {
					ClearIconList();
					m_iconList.Add(m_tutorialProp.AddLook(new Vector2(0.05f, 0.5f), true, GUI_Tutorial_Properties.DIRECTION.TOP));
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.ELEMENT_DIAGRAM, new Vector2(0.5f, 0.6f));
				} else if (m_textCountNum == 2) {
					ClearIconList();
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.DAMAGE_INFO, new Vector2(0.5f, 0.6f));
				}
				break;
			case 1:
				if (m_textCountNum == 0) {
					float spos = 0.0f;
					// Points at the unit GetNearestTeam returns from the king's position. The
					// distance it also returns is not used.
					UnitBase teamNear = m_bm.GetNearestTeam(m_bm.GetKing().TransformComponent.position, 1, out spos);
					m_iconList.Add(m_tutorialProp.AddLook(teamNear.TransformComponent.position + teamNear.GetHPGaugeOffset(), GUI_Tutorial_Properties.DIRECTION.TOP));
				} else if (m_textCountNum == 1) {
					ClearIconList();
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.TROOPS_TYPE_INFO, new Vector2(0.5f, 0.65f));
				}
				break;
			case 2:
				if (m_textCountNum == 1) {
					m_iconList.Add(m_tutorialProp.AddSwipe(m_bm.CameraScript.GetBasePos() + (new Vector3(10.0f, 0, 5.0f))));
				} else if (m_textCountNum == 3) {
					ClearIconList();
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.CHARGE_INFO, new Vector2(0.5f, 0.65f));
				}
				break;
			case 3:
				if (m_textCountNum == 0) {
					// Needs m_dropItem, set by StartCheck_ItemDrop. The hint is raised 20 screen
					// pixels above the item.
					Vector2 pos = m_uiCamera.WorldToScreenPoint(m_dropItem.transform.position);
					pos.Set(pos.x, pos.y + 20.0f);
					m_iconList.Add(m_tutorialProp.AddLook(pos, false, GUI_Tutorial_Properties.DIRECTION.TOP));
				} else if (m_textCountNum == 1) {
					ClearIconList();
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.RARITY_INFO, new Vector2(0.5f, 0.6f));
				}
				break;
			}
			break;
		
		case 6: //作戦
			switch (m_eventNo) {
			case 0:
				if (m_textCountNum == 0) {
					m_bm.battleUI.isDragged = false;
				} else if (m_textCountNum == 1) {
					SwipeCharBase boss = m_bm.GetBoss(1);
					m_iconList.Add(m_tutorialProp.AddLook(boss.TransformComponent.position + new Vector3(12.0f, 0, 0), GUI_Tutorial_Properties.DIRECTION.TOP));
					m_iconList.Add(m_tutorialProp.AddLook(boss.TransformComponent.position + new Vector3(-12.0f, 0, 0), GUI_Tutorial_Properties.DIRECTION.TOP));
				} else if (m_textCountNum == 3) {
					// Slot 2 is made able to use its skill, then every slot, slot 2 included, is
					// disabled.
					m_bm.m_battle_properties.troopsSlots[2].isUsableSkill = true;
					foreach (GUI_BattleB_UnitSlot _cc in m_bm.m_battle_properties.troopsSlots) {
						_cc.isEnabled = false;
					}
				}
				break;
			case 1:
				if (m_textCountNum == 0) {
					GameObject pmObj = m_bm.backPointer;
					Vector2 pos = m_uiCamera.WorldToScreenPoint(pmObj.transform.position + new Vector3(0.0f, -0.12f + 0.00f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos, false, GUI_Tutorial_Properties.DIRECTION.BOTTOM));
				} else if (m_textCountNum == 1) {
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.COMBO_INFO, new Vector2(0.5f, 0.63f));
				}
				break;
			case 2:
				if (m_textCountNum == 0) {
					GameObject pmObj = m_bm.backPointer;
					Vector2 pos = m_uiCamera.WorldToScreenPoint(pmObj.transform.position + new Vector3(0.0f, -0.12f + 0.00f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos, false, GUI_Tutorial_Properties.DIRECTION.BOTTOM));
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.COMBO_INFO_B, new Vector2(0.5f, 0.63f));
				}
				break;
			case 3:
				if (m_textCountNum == 0) {
					//戦術説明
					for (int i = 0; i < m_bm.m_battle_properties.troopsSlots.Length; ++i) {
						GameObject ff = m_bm.m_battle_properties.troopsSlots[i].GetComponent<GUI_BattleB_UnitSlot>().currentToggle.gameObject;
						Vector2 pos = m_uiCamera.WorldToScreenPoint(ff.transform.position + new Vector3(-ff.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
						m_iconList.Add(m_tutorialProp.AddLook(pos, false, GUI_Tutorial_Properties.DIRECTION.LEFT));
					}
				} else if (m_textCountNum == 1) {
					ClearIconList();
					ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE.SP_SKILL_INFO, new Vector2(0.45f, 0.63f));
				} else if (m_textCountNum == 8) {
					ClearIconList();
					HideWindow();
					GameObject goto1 = m_bm.pausegameobj;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(0.06f, -0.08f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.BOTTOM));
					goto1 = m_bm.pauseBackPointer;
					pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position);
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.TOP));
					m_tutorialProp.HideTextWindow(null);
					BackObserver.config.enabled = false;
					m_bm.battleUI.isLastAnimation = true;
					isShow = false;
					StartCoroutine("ShowPauseExplainText");
				} else if (m_textCountNum == 9) {
					ClearIconList();
					// Step 9 opens the SP info window and step 10 deactivates it.
					Gui.SPInfoWindow infoCompo = m_bm.m_battle_properties.spInfoWindow.GetComponent<Gui.SPInfoWindow>();
					infoCompo.Show(null);
				} else if (m_textCountNum == 10) {
					m_bm.m_battle_properties.spInfoWindow.gameObject.SetActive(false);
				}
				break;
			case 4:
				if (m_textCountNum == 0) {
					ClearIconList();
					Vector2 pos = m_uiCamera.WorldToScreenPoint(m_dropItem.transform.position);
					pos.Set(pos.x, pos.y + 20.0f);
					m_iconList.Add(m_tutorialProp.AddLook(pos, false, GUI_Tutorial_Properties.DIRECTION.TOP));
				}
				break;
			}
			break;
		
		//バトル・ヴァイオレンス
		case 10:
			switch (m_eventNo) {
			case 0:
				if (m_textCountNum == 0) {
					GameObject goto1 = m_bm.backreturn.transform.FindChild("Normal").gameObject;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(0.38f, -0.05f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 2) {
					ClearIconList();
					GameObject goto1 = m_bm.statusBarObj;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(0.0f, -0.05f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.BOTTOM));
					goto1 = m_bm.CardButton;
					pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(0.2f, 0.0f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 4) {
					ClearIconList();
					GameObject goto1 = m_bm.successpoint;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(goto1.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 7) {
					ClearIconList();
					GameObject goto1 = m_bm.handcardobj;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(goto1.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 9) {
					ClearIconList();
					// Step 9 sends OnClick to the hand-card object, the same message a tap would
					// deliver.
					m_bm.handcardobj.SendMessage("OnClick");
				} else if (m_textCountNum == 10) {
					ClearIconList();
					GameObject goto1 = m_bm.cardHandManager;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(goto1.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 11) {
					ClearIconList();
					GameObject goto1 = m_bm.cardDeck;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(goto1.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 12) {
					ClearIconList();
					GameObject goto1 = m_bm.tsBuyCard;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(goto1.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 14) {
					ClearIconList();
					GameObject goto1 = m_bm.placeObj;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(goto1.collider.bounds.size.x * 0.5f, 0.0f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.RIGHT));
				} else if (m_textCountNum == 18) {
					ClearIconList();
					// Step 18 calls BuyTacticsAllCallBack(true) and hides the text window. Two
					// coroutines reopen the window and show this step's text 1.6 s later.
					m_bm.BuyTacticsAllCallBack(true);
					isShow = false;
					m_tutorialProp.HideTextWindow(null);
					StartCoroutine("ShowDelayTextWindow", 1.6f);
					StartCoroutine("ShowDelayText", 1.6f);
				} else if (m_textCountNum == 20) {
					ClearIconList();
					GameObject goto1 = m_bm.placeButton;
					Vector2 pos1 = m_uiCamera.WorldToScreenPoint(goto1.transform.position + new Vector3(0.0f, -goto1.collider.bounds.size.y * 0.5f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos1, false, GUI_Tutorial_Properties.DIRECTION.BOTTOM));
				}
				break;
			case 1:
				if (m_textCountNum == 0) {
					GameObject ff = m_bm.suTrap;
					Vector2 pos = m_uiCamera.WorldToScreenPoint(ff.transform.position + new Vector3(0.0f, ff.collider.bounds.size.y * 0.5f, 0.0f));
					m_iconList.Add(m_tutorialProp.AddLook(pos, false, GUI_Tutorial_Properties.DIRECTION.TOP));
				}
				break;
			case 2:
				if (m_textCountNum == 1) {
					List<UnitBase> list = m_bm.GetUnitList(delegate(UnitBase m) { return (m.IsBattery() || m.IsObstacle()); });
					foreach (UnitBase un in list) {
						m_iconList.Add(m_tutorialProp.AddLook(un.TransformComponent.position + un.GetHPGaugeOffset(), GUI_Tutorial_Properties.DIRECTION.TOP));
					}
				}
				break;
			case 3:
				if (m_textCountNum == 0) {
					List<UnitBase> list = m_bm.GetUnitList(delegate(UnitBase m) { return (m.IsMarshy() || m.IsPoisonMarshy()); });
					foreach (UnitBase un in list) {
						m_iconList.Add(m_tutorialProp.AddLook(un.TransformComponent.position + un.GetHPGaugeOffset(), GUI_Tutorial_Properties.DIRECTION.TOP));
					}
				}
				break;
			case 7:
				if (m_textCountNum == 0) {
					List<UnitBase> list = m_bm.GetUnitList(delegate(UnitBase m) { return m.IsMine(); } );
					foreach (UnitBase un in list) {
						// Every unit that IsMine reports true for is cast to SwipeMine. Only mines
						// whose IsMineReBoot is true get a hint.
						SwipeMine _sm = (SwipeMine)un;
						if (!(_sm.IsMineReBoot)) {
							continue;
						}
						m_iconList.Add(m_tutorialProp.AddLook(un.TransformComponent.position + un.GetHPGaugeOffset(), GUI_Tutorial_Properties.DIRECTION.TOP));
					}
				}
				break;
			case 8:
				if (m_textCountNum == 0) {
					List<SwipeRampart> su = m_bm.GetRampartList();
					foreach (SwipeRampart _sr in su) {
						// Only the first rampart whose number equals lastRampID is marked, 5 units
						// above it.
						if (_sr.RampartNo == m_bm.lastRampID) {
							m_iconList.Add(m_tutorialProp.AddLook(_sr.TransformComponent.position + new Vector3(0.0f, 5.0f, 0.0f), GUI_Tutorial_Properties.DIRECTION.BOTTOM));
							break;
						}
					}
				}
				break;
			}
			break;
		}
		if (isShow) {
			ShowText(GetText());
		}
	}
	//スキルアイコンのサイズを取得
	private Vector2 GetIconSize(UISprite sprite, Vector2 size) {
		GUI_BattleB_Properties hp = GUI_BattleB_Properties.I;
		float adjust = UIRoot.GetPixelSizeAdjustment(hp.gameObject);
		float aspect = sprite.transform.lossyScale.x / hp.transform.localScale.x;
		Vector2 sprSize = new Vector2(sprite.width * size.x * aspect / adjust, sprite.height * size.y * aspect / adjust);
		return sprSize;
	}
	//スキルアイコンのタップ表示を順番に出す
	private IEnumerator ShowGeneralIconTapGUI() {
		int bCount = 0;
		while (true) {
			GameObject ff = GUI_BattleB_Properties.I.troopsSlots[bCount].gameObject;
			Vector2 pos = m_uiCamera.WorldToScreenPoint(ff.transform.position);
			m_iconList.Add(m_tutorialProp.AddTap(pos, false, GUI_Tutorial_Properties.DIRECTION.TOP));
			int iconIndex = m_iconList.Count - 1;
			yield return new WaitForSeconds(0.5f);
			m_iconList[iconIndex].Hide();
			m_iconList.RemoveAt(iconIndex);
			++bCount;
			if (bCount == GUI_BattleB_Properties.I.troopsSlots.Length) {
				bCount = 0;
			}
		}
	}
	//ポーズの説明テキストを表示する
	private IEnumerator ShowPauseExplainText() {
		// Waits 2 seconds, then reopens the text window higher up, at 0.8, and shows the current
		// step's text.
		yield return new WaitForSeconds(2.0f);
		m_tutorialProp.ShowTextWindow(new Vector2(0.7f, 0.8f), true, null);
		ShowText(GetText());
	}
	//テキストを表示する
	private IEnumerator ShowDelayText(float delaytime) {
		yield return new WaitForSeconds(delaytime);
		ShowText(GetText());
	}
	//テキストウィンドウを表示する
	private IEnumerator ShowDelayTextWindow(float delaytime) {
		yield return new WaitForSeconds(delaytime);
		m_tutorialProp.ShowTextWindow(new Vector2(0.67f, 0.25f), true, null);
	}
	#region テキスト表示に関する事
	//テキストを表示
	private void ShowText(string text) {
		// ClickToNext is passed as the continuation, which chains each text to the next step.
		m_tutorialProp.PlayText(text, ClickToNext);
	}
	//テキストを取得
	private string GetText() {
		string str = string.Empty;
		// Text numbers are 1-based. Example: tutorial 4, event 1, step 1 has start 4, so it asks
		// for text 4+1+1 = 6.
		int no = m_textNumStart + m_textCountNum + 1;
		str = TutorialTextData.GetTutorialText(m_bm.tutorialBS.tutorialID, no);
		return str;
	}

	//テキストの進行数の最大値を取得
	private int GetTextMax(int _num) {
		switch (m_bm.tutorialBS.tutorialID) {
		case 2: //初級・総当たり
			switch (_num) {
			case 0: return 2;
			case 1: return 4;
			case 2: return 3;
			case 3: return 3;
			case 4: return 7;
			}
			break;
		case 4: //デバッグ
			switch (_num) {
			case 0: return 4;
			case 1: return 4;
			case 2: return 5;
			case 3: return 2;
			}
			break;
		case 6: //作戦
			switch (_num) {
			case 0: return 4;
			case 1: return 4;
			case 2: return 3;
			case 3: return 11;
			case 4: return 3;
			}
			break;
		case 10: //バトル・ヴァイオレンス
			switch (_num) {
			case 0: return 21;
			case 1: return 2;
			case 2: return 3;
			case 3: return 3;
			case 4: return 2;
			case 5: return 3;
			case 6: return 6;
			case 7: return 4;
			case 8: return 3;
			}
			break;
		}
		return 0;
	}
	#endregion
	#region アイコンとテキストウィンドウを表示・非表示にする
	/// <summary>
	/// Only one info window is shown at a time. Any previous one is hidden first, and its type is
	/// remembered so HideWindow can close it.
	/// </summary>
	private void ShowWindow(GUI_Tutorial_Properties.WINDOW_TYPE type, Vector2 center) {
		HideWindow();
		m_isExistWindow = true;
		m_nowWindowType = type;
		m_tutorialProp.ShowWindow(type, center, true);
	}
	private void HideWindow() {
		if (m_isExistWindow) {
			m_tutorialProp.HideWindow(m_nowWindowType);
			m_isExistWindow = false;
		}
	}
	//現在表示しているアイコンを全部削除する
	public void ClearIconList() {
		foreach (GUI_Tutorial_Object _cc in m_iconList) {
			_cc.Hide();
		}
		m_iconList.Clear();
	}
	//本当かくかポーズを判断
	public void SetPause(bool flag) {
		if (flag) {
			m_isRealPause = m_tutorialProp.gameObject.activeSelf;
			m_tutorialProp.gameObject.SetActive(false);
		} else {
			m_tutorialProp.gameObject.SetActive(m_isRealPause);
		}
	}
	#endregion

	//テキストを次に進める
	private void ShowNextText() {
		++m_textCountNum;
		// Example: tutorial 4, event 3 has 2 steps. A click moves from step 0 to step 1, which is
		// shown, and the next click reaches 2, which ends the explanation.
		if (m_textCountNum >= GetTextMax(m_eventNo)) {
			EndExplain();
			//戦術ならば、カメラを動かす
			if (m_bm.isEnemySkillExplaining) {
				// The camera is turned back on after the explanation whenever the battle reports
				// isEnemySkillExplaining.
				m_bm.CameraScript.SetEnabled(true);
			}
		} else {
			ShowExplain();
		}
	}
}
