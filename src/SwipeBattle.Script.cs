/*
 * Supplies the members that the battle start, team creation, end report and continue code reach by
 * these names, mostly as fields plus small getters that compute on read. Several getters build a
 * new object on every call, including the quest-data view, the invasion info, the extended-map
 * fallback and the enemy player list. Their results are therefore snapshots, and edits made to
 * them are not kept. Language drops are cached per id, the pause-ignore list keeps each object
 * only once, and battle_Start just switches the game state to Battle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// What the battle start, team creation, end report and continue in SwipeBattleScript.cs read under
/// these names and that no other SwipeBattle file holds: "battle" is this battle itself (its
/// replay and server state, its kings and languages), the rest are the quest, invasion, map and
/// scene values of the battle.
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>このバトル(SwipeBattleScriptはバトル自身をbattleと呼ぶ).</summary>
	private SwipeBattle battle { get { return this; } }

	/// <summary>リプレイ(再生)中か(StayProcのisPlayback).</summary>
	public bool isReplay { get { return StayProc != null && StayProc.isReplayMode; } }
	/// <summary>アリーナのPvPか(サーバーに結果を送らない).</summary>
	public bool isArenaPvPEnable;
	/// <summary>防衛で動く司令官の武将ID(-1は標準の騎士).</summary>
	public int playerGeneralID = -1;
	/// <summary>サーバーが開始を認めたバトルの番号.</summary>
	public long instanceID;
	public bool isServerVerified;

	/// <summary>言語ドロップ(司令官が覚えた言葉).</summary>
	public class LanguageDropItem {
		public int id;
		public bool Learned;		// 覚えたか.
		public LanguageDropItem(int id) { this.id = id; }
	}
	/// <summary>味方と敵の司令官の言語ドロップ、検証モードで司令官に持たせるもの.</summary>
	public LanguageDropItem language;
	public LanguageDropItem enemyLanguage;
	public LanguageDropItem languageDrop = new LanguageDropItem(0);
	private Dictionary<int, LanguageDropItem> languageDropItems = new Dictionary<int, LanguageDropItem>();
	/// <summary>idの言語ドロップ(同じidは同じもの).</summary>
	public LanguageDropItem GetLanguageDropItem(int id)
	{
		LanguageDropItem item;
		// The first request for an id creates and stores the drop, and later requests return that
		// same object. A Learned flag set through one reference is therefore seen through every
		// other reference.
		if (!languageDropItems.TryGetValue(id, out item)) {
			item = new LanguageDropItem(id);
			languageDropItems.Add(id, item);
		}
		return item;
	}
	/// <summary>司令官(0:味方 1:敵)の言語ドロップを替える(nullは外す).</summary>
	public void ChangeKing(LanguageDropItem drop, int side)
	{
		// Any side other than 0, not only 1, is treated as the enemy side.
		if (side == 0) {
			language = drop;
		} else {
			enemyLanguage = drop;
		}
	}
	/// <summary>エフェクトを隠すか(防衛バトル).</summary>
	public bool isHideEffect;
	public void SetHideEffectEnable(bool enable) { isHideEffect = enable; }

	/// <summary>司令官: 検証モードで置く味方と敵の司令官(シーンの物).</summary>
	public class King : MonoBehaviour {
		public static bool xxDebugModeOn_isMustLose;		// デバッグ: 必ず負ける.
		public bool bFinish;		// 倒れたか.
		public int playerNumber;
		public float vitality;
		public void SetPlayerNumber(int no) { playerNumber = no; }
		public void InitVitality(float value) { vitality = value; }
	}
	public GameObject prefKing;
	public GameObject prefPlayerKing;
	/// <summary>味方の拠点と王の位置(xがx、yがz).</summary>
	public GameObject[] playerBaseArray = new GameObject[0];
	public Vector2 kingPos;
	/// <summary>時間の表示(バトル開始まで出す).</summary>
	public GameObject worldTimeOB;
	/// <summary>ポーズ中も動かす物.</summary>
	private List<GameObject> pauseIgnoreObjects = new List<GameObject>();
	public void InformPauseObjects(bool add, List<GameObject> objects)
	{
		foreach (GameObject obj in objects) {
			if (add) {
				// Adding skips objects already in the list, so each object appears at most once
				// and a single removal takes it out. Removing an object that is not listed does
				// nothing.
				if (!pauseIgnoreObjects.Contains(obj)) {
					pauseIgnoreObjects.Add(obj);
				}
			} else {
				pauseIgnoreObjects.Remove(obj);
			}
		}
	}
	/// <summary>バトルの準備の段階: 初期化はStart(SwipeBattle.Start)が済ませているので、検証モードの開始だけが戦闘に入る.</summary>
	private void battle_Init() { }
	private void battle_Awake() { }
	/// <summary>
	/// Init and Awake do nothing; Start only sets the game state to Battle.
	/// </summary>
	private void battle_Start() { GameSet(GameStat.Battle); }

	/// <summary>クエストで加わる時間(ミリ秒).</summary>
	public int battleAddTime;
	/// <summary>属性のマテリアル名の記号(NONEから, ShareDefenseDBと同じ).</summary>
	private static readonly string[] elementArray = new string[] { "Mu", "Re", "Gr", "Bl", "Ye", "Pu" };

	/// <summary>マップの拡張(ないときは拡張なし: マップの大きさはplayMapSize).</summary>
	public class ExtendMapData {
		public Vector2 mapSize;
		public bool invalidEnemyMove;		// 敵が動けないか.
		public bool IsInvalidEnemyMove() { return invalidEnemyMove; }
	}
	public ExtendMapData extendMap;
	/// <summary>
	/// With no extension, a new default is built on each read, using playMapSize and leaving enemy
	/// movement allowed. A set extension is returned as it is.
	/// </summary>
	private ExtendMapData extendMapData { get { return extendMap ?? new ExtendMapData { mapSize = playMapSize }; } }

	/// <summary>出撃した部隊の特殊能力の開始: 効果音を鳴らすか、UIを出さないか.</summary>
	public bool playSE = true;
	public bool uiInvalid;
	/// <summary>index番目の出撃武将(いなければ空).</summary>
	private PlayerGeneralData GetTroops(int index)
	{
		// An index at or past the end of the list yields a default PlayerGeneralData instead of
		// throwing; the index must not be negative.
		return (index < PlayerGeneralDataList.Count) ? PlayerGeneralDataList[index] : default(PlayerGeneralData);
	}

	/// <summary>イベントのジュエルエフェクトに使う武将No.(0は空きの出撃枠の番号なので使わない: マスターデータの武将).</summary>
	public static class EventData {
		public const int jewel3_effect_baseid = 9003;
		public const int jewel4_effect_baseid = 9004;
	}
	/// <summary>事前に作るエフェクト.</summary>
	public class EffectParameter {
		public string EffectResourceName;
	}
	public class EffectParameterList {
		public List<EffectParameter> EFFECT_LIST = new List<EffectParameter>();
	}
	public EffectParameterList effectParameterList = new EffectParameterList();

	/// <summary>侵略の情報(侵略バトルでないときはNONE).</summary>
	public class InvasionGameInfo {
		public INVASION_MODE InvasionMode;
	}
	public INVASION_MODE invasionMode = INVASION_MODE.NONE;
	private InvasionGameInfo GetInvasionGameInfo()
	{
		InvasionGameInfo info = new InvasionGameInfo();
		// The stored mode is reported only while IsInvasionBattle is true; otherwise the result is
		// NONE even if invasionMode has been set.
		info.InvasionMode = IsInvasionBattle() ? invasionMode : INVASION_MODE.NONE;
		return info;
	}
	/// <summary>クエストの本データ: 侵略で加わる味方の武将(Noと数).</summary>
	public class InvasionGeneral {
		public int Id;
		public int Num;
	}
	public class QuestMainData {
		public List<InvasionGeneral> InvasiondPlayerGeneralId = new List<InvasionGeneral>();
	}
	public QuestMainData quest_maindata = new QuestMainData();

	/// <summary>クエストのデータ(今のウェーブ).</summary>
	public class QuestDataRef {
		private SwipeBattle battle;
		public QuestDataRef(SwipeBattle battle) { this.battle = battle; }
		/// <summary>
		/// Each call asks the battle for its enabled wave manager, so the result follows wave
		/// changes instead of being fixed when the view is made.
		/// </summary>
		public WaveManager GetWaveManager() { return battle.GetEnableWaveManager(); }
	}
	private QuestDataRef GetQuestData() { return new QuestDataRef(this); }
	/// <summary>バトルのデータ: 敵の部隊とLV2判定、侵略のボスの回数.</summary>
	public class TroopData {
		public int Pid;		// 武将No.
	}
	public class BattleData {
		public bool activeLV2Decision;
		public int DecisionBossXCount;		// 侵略: ボスを判定する回数.
		public List<TroopData> TroopData = new List<TroopData>();
		public bool IsActiveLV2Decision() { return activeLV2Decision; }
	}
	public BattleData battleData = new BattleData();
	/// <summary>侵略: count回のボスの判定の間隔(制限時間を等分).</summary>
	private float GetInvasionBossTime(int count)
	{
		// Splits TimeLimit evenly: a limit of 180 with count 3 gives 60. The division is done in
		// float, so a count of 0 with a positive limit gives infinity rather than an exception.
		return (float)TimeLimit / count;
	}

	/// <summary>回復スクロール.</summary>
	public class HealScroolData {
		public int count;		// 作ったスクロール.
		public void CreateHealScroolObject() { count++; }
	}
	private HealScroolData scroolData = new HealScroolData();

	/// <summary>サーバーに送るクエスト(ステージNo)とPvPのクエスト.</summary>
	public int pvpQuestID;
	/// <summary>
	/// Returns the stage number when stage information exists, and 0 otherwise; GetConParameterInfo
	/// reuses this value as its ID.
	/// </summary>
	private int GetQuestID() { return (m_StageInformation != null) ? m_StageInformation.StageNo : 0; }
	public class ConParameterInfo {
		public int ID;
	}
	private ConParameterInfo GetConParameterInfo() { return new ConParameterInfo { ID = GetQuestID() }; }
	public static class ConQuestData {
		public const int CON_ACTION_TYPE_BATTLE = 1;
	}
	/// <summary>連続クエストの番号(連続クエストなし: 0).</summary>
	private int GetConQuestID(int actionType) { return 0; }
	/// <summary>悪の状態のバトルか.</summary>
	public bool isEvilStatusBattle;
	private bool IsEvilStatusBattle() { return isEvilStatusBattle; }
	/// <summary>バトルのGUIを出す.</summary>
	private void StartBattleGUI()
	{
		m_battle_properties.showBattleUI = true;
	}
	/// <summary>ボタンの情報: クエストのバトル中か.</summary>
	public static class ButtonInfoVariables {
		public static bool isQuestBattle;
		public static void SetIsQuestBattle(bool value) { isQuestBattle = value; }
	}
	/// <summary>シーンの切り替え: 起動のシーン(BootScene)へはタイトルに戻す(ステイプロセスのTitle)、ほかは名前のシーンを読む.</summary>
	public static class SceneManager {
		public static void ChangeScene(string sceneName)
		{
			// A request for the boot scene is never loaded by name; it goes back to the title
			// through the stay process instead.
			if (sceneName == "BootScene") {
				TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.Title);
				return;
			}
			Application.LoadLevel(sceneName);
		}
	}
	/// <summary>ミスリル団の開放の表示.</summary>
	public static class GUI_HatenaMark_Mithril {
		public static bool? isWindowOpened;
		public static int openCount;
		public static void UpdateOpenData() { openCount++; }
	}
	/// <summary>侵略: 残っている敵のプレイヤー(ユニット).</summary>
	private List<UnitBase> players { get { return GetUnitList((UnitBase u) => u.PlayerNumber == 1 && u.IsActive()); } }
	/// <summary>チームAIの最初の一体が倒れたか.</summary>
	public bool teamAIFirstIsDown;
	private bool IsTeamAIFirstIsDown() { return teamAIFirstIsDown; }
}

/// <summary>侵略バトルの種類(NONEは侵略でない).</summary>
public enum INVASION_MODE {
	NONE,
	TANO_KINGDOM,
	DEFENSE_BATTLE,
}
