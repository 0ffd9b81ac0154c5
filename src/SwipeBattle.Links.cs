/*
 * Holds the scene links and shared values that the tutorial, the units and the other SwipeBattle
 * parts read, plus a few coroutines that each run their steps in a fixed order.
 * InitUsePreInstancedObjectAsset gathers every general that can appear, taking the sortie buttons
 * first and then the soldier and mid-boss spawns of each wave, and loads each 2D model one at a
 * time. PvPEscapeCo and PartyChangeLoad each wait on a flag or on another coroutine before moving
 * on. FadeAlpha holds its caller until the main camera's fade stops. Recast limits and reward
 * views are computed on every read rather than stored.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle's state, scene links and records that the tutorial and the units read: the values
/// they keep, the pooled-asset load, the escape and party-change coroutines and the screen fade.
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>チュートリアルが指すシーンの物(戻る・ポーズ・状態バー・カード・罠など).</summary>
	public GameObject backPointer;
	public GameObject backreturn;
	public GameObject pausegameobj;
	public GameObject statusBarObj;
	public GameObject successpoint;
	public GameObject handcardobj;
	public GameObject cardHandManager;
	public GameObject cardDeck;
	public GameObject tsBuyCard;
	public GameObject placeObj;
	public GameObject placeButton;
	public GameObject suTrap;
	/// <summary>ポーズボタンのコライダー(チュートリアルが止める).</summary>
	public Collider pauseButtonCollider;

	/// <summary>今の手番の側のレイヤー(スワイプバトルは一方だけ: 0).</summary>
	public int CurrentSideTime;
	/// <summary>プレイヤー側の番号(0).</summary>
	public int PlayerNumber;
	/// <summary>味方チーム(PvPの攻撃側)とクエストマップの情報(ないときはnull).</summary>
	public HomeTeamData HomeTeam;
	public QuestMapData QuestMap;
	/// <summary>SwipeBattleFinishの演出中の値.</summary>
	public FinishParam m_Param = new FinishParam();

	/// <summary>クエストの種類と出撃パーティ(GameDataHolderから).</summary>
	public Share.QUEST_TYPE questType;
	public int questPartyNo;
	/// <summary>スワイプのカーソル(Gui.Rootのもの).</summary>
	public GameObject cursorObject;
	/// <summary>ウェーブ1つ分の戦場の長さ(マップの手前の端 = -ウェーブ数 × これ + 50).</summary>
	public const float BATTLE_PART_WIDTH = 100f;
	/// <summary>敵の被弾エフェクトと減速の効果.</summary>
	private List<HitEffectList> EnemyHitEffectList = new List<HitEffectList>();
	private List<SPSkillEffectTimeData> EnemySlow = new List<SPSkillEffectTimeData>();
	/// <summary>カメラの演出が終わった時に呼ぶもの.</summary>
	public Action cameraModeEndCallback;
	/// <summary>数字の跳ねる演出.</summary>
	public DigitJumpup digitJumpup = new DigitJumpup();

	/// <summary>事前に生成する部隊のアセットを読む(出撃ボタンの武将と各ウェーブで出る武将のモデル).</summary>
	private IEnumerator InitUsePreInstancedObjectAsset()
	{
		// When pre-instancing is off, nothing is loaded and the coroutine ends on its first step.
		if (!isUsePreInstancedObject) {
			yield break;
		}
		// The list is not deduplicated, so a general that sits on a button and also in a wave, or
		// in several waves, has its model path requested once per occurrence.
		List<int> generalNoList = new List<int>();
		foreach (ButtonParameter buttonParameter in ButtonParameters) {
			generalNoList.Add(buttonParameter.GeneralNo);
		}
		foreach (WaveManager waveManager in m_WaveManagers) {
			for (int i = 0; i < waveManager.WaveParameters.Length; i++) {
				// GetSpawnPointList numbers waves from 1, so entry i of WaveParameters is wave i +
				// 1; a manager with 2 entries is queried for waves 1 and 2.
				foreach (SwipeSpawnPoint spawnPoint in waveManager.GetSpawnPointList(i + 1)) {
					foreach (SwipeSpawnPoint.SpawnParameter spawnParam in spawnPoint.SpawnParameters) {
						// Only soldier and mid-boss spawns are taken; for these ParameterNo is
						// used as a general number, and other unit types are left out.
						if (spawnParam.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER || spawnParam.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS) {
							generalNoList.Add(spawnParam.ParameterNo);
						}
					}
				}
			}
		}
		foreach (int generalNo in generalNoList) {
			GameData.GeneralParameter generalParameter = GameDataTable.GetGeneralParameter(generalNo);
			// Numbers with no general entry, or with no matching soldier entry, are skipped
			// without stopping the remaining loads.
			if (generalParameter == null) {
				continue;
			}
			GameData.SoldierParameter soldierParameter = GameDataTable.GetSoldierParameter(generalParameter.UnitType, 0, false, generalParameter.ModelType, generalParameter.SoldierParamSubIndex);
			if (soldierParameter == null) {
				continue;
			}
			// The model name is picked by the general's element, so one soldier entry can resolve
			// to a different path for each element.
			string path = "Models/2D/" + soldierParameter.GetModelName(generalParameter.ElementType);
			// Each load is awaited before the next one starts, so a caller that yields on this
			// coroutine resumes only after every model has been requested in turn.
			yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset(path, "2D", null, null, false, false, false, true));
		}
	}

	/// <summary>人口の記録(PvP・本ステージ・サブステージ).</summary>
	public PopulationLog pvpData = new PopulationLog();
	public PopulationLog raidData = new PopulationLog();

	/// <summary>ウェーブの記録(PvP: ࠌ, クエスト: hgt)とログ用の時間.</summary>
	public PvPBattleLog ࠌ = new PvPBattleLog();
	public QuestBattleLog hgt = new QuestBattleLog();
	public BattleTimeLog battleLog = new BattleTimeLog();
	/// <summary>ウェーブ切り替え中の部隊の移動速度.</summary>
	public float waveChangeMoveSpeed;

	/// <summary>必殺技の使用回数の記録(クエスト・PvP).</summary>
	private QuestSkillLog mResult = new QuestSkillLog();
	private PvPSkillLog mPvPResult = new PvPSkillLog();
	/// <summary>必殺技のリキャストの最大(武将全体・ボス枠5).</summary>
	private int mGeneralRecastMax { get { return GetRecastMax(false); } }
	private int mBossRecastMax { get { return GetRecastMax(true); } }
	private int GetRecastMax(bool isBoss)
	{
		int max = 0;
		for (int i = 0; i < PlayerGeneralDataList.Count; i++) {
			// Slot 5 is the boss slot: with isBoss false every other slot counts, and with isBoss
			// true only slot 5 counts. If consumeCount is 3 in slot 0, 7 in slot 2 and 4 in slot
			// 5, the general maximum is 7 and the boss maximum is 4. Slots without a special
			// attack, and an empty list, contribute nothing, so the result stays 0.
			if ((i == 5) == isBoss && PlayerGeneralDataList[i].SpecialAttack != null) {
				max = Mathf.Max(max, PlayerGeneralDataList[i].SpecialAttack.Info.consumeCount);
			}
		}
		return max;
	}
	/// <summary>リザルト後のタップ受付.</summary>
	private TapReceiver afterResult_enableTap = new TapReceiver();
	/// <summary>出撃している味方のチームの数と、戦場のチームの数.</summary>
	public int aliveAllyUnitCount;
	public int battleTeamCount;

	/// <summary>デバッグの設定(ないときはnull).</summary>
	private DebugSwitch debugSwitch;
	/// <summary>チャージの速さを割る補正(1+chargeTime)の上限(なし).</summary>
	private float chargeTimeRateMax = float.MaxValue;
	/// <summary>基本人口のパッシブスキルの倍率(heg が加算).</summary>
	public float ࢡ = 1f;

	/// <summary>防壁の置き場所(0番と2番のスロット): 10ずつ離れる(1番20, 3番40, 4番50).</summary>
	private const float RAMPART_OFFSET_Y = 10f;
	private const float RAMPART_OFFSET_Y1 = 30f;

	/// <summary>王の回復(強化武器)の間隔(秒).</summary>
	public float kingRepairInterval = 1f;
	/// <summary>PvP: 防衛側の城壁に置くスポーン地点の奥行きのずれ.</summary>
	public float spawnPointOffsetZ;
	/// <summary>PvP: 最後に置いた守護獣 (the guardianInfo its boss reads).</summary>
	private Share.GuardianParameterInformation guardianData { get { return guardianInfo; } set { guardianInfo = value; } }

	/// <summary>出撃を待つ部隊.</summary>
	private List<TroopsCreateData> troopsCreateList = new List<TroopsCreateData>();
	/// <summary>コンティニューの暗幕.</summary>
	public GameObject continueFadeObject;
	/// <summary>バトルの時間とログ用の稼働時間(ミリ秒)、使ったコストの合計、コンティニューの回数.</summary>
	public int battleTimeMsec;
	public int totalPlayTimeMsec;
	public double totalCost;
	public int continueCount;

	/// <summary>出てきたボスの名前(1回ずつ).</summary>
	private List<string> bossNameList = new List<string>();
	/// <summary>スコアの種類.</summary>
	private ScoreData scoreData = new ScoreData();

	/// <summary>条件に合う戦場のユニット.</summary>
	private UnitBase[] GetLockUnits(Predicate<UnitBase> match)
	{
		return GetUnitList(match).ToArray();
	}

	/// <summary>イベントバトルの状態とサーバーの報酬.</summary>
	public EventBattleData eventBattle = new EventBattleData();
	/// <summary>
	/// Both reward views are rebuilt from the stored server answer on every read, so a new answer
	/// shows up on the next access, and edits made to a returned object are not kept.
	/// </summary>
	private RewardPvP reward_PvP { get { return new RewardPvP(m_PvpEndResult); } }
	private RewardRegist reward_Regist { get { return new RewardRegist(m_BattleEndResult, IsRaid()); } }
	/// <summary>城の基本収入と収入の倍率(オフライン).</summary>
	public int castle_income_basic;
	public double rate_income = 1.0;
	/// <summary>バトルの設定(バトルの物のBattleSettingScript, ないときは既定の設定を付ける).</summary>
	private BattleSettingScript m_battleSetting;
	private BattleSettingScript battleSetting {
		get {
			// The component is looked up once and cached. When the battle object has none, one is
			// added, so later reads reuse that same component.
			if (m_battleSetting == null) {
				m_battleSetting = GetComponent<BattleSettingScript>();
				if (m_battleSetting == null) {
					m_battleSetting = gameObject.AddComponent<BattleSettingScript>();
				}
			}
			return m_battleSetting;
		}
	}
	/// <summary>PvPのパーティのデッキ(ないときは180秒).</summary>
	public PartyDeckData PartyDeck;
	/// <summary>PvP: 防衛側の城壁の体力.</summary>
	private ProblemData problemData = new ProblemData();

	/// <summary>PvPの逃走: 終了の報告がサーバーに届くのを待ってから街に戻る.</summary>
	private IEnumerator PvPEscapeCo()
	{
		// Polls once per frame; the return to the city starts only after the end report has
		// finished sending.
		while (!isSendServerReportFinish) {
			yield return null;
		}
		yield return StartCoroutine(ChangeSceneToCity(0.3f));
	}

	/// <summary>パーティの入れ替え: 新しいパーティの部隊を作り直してから操作を戻す.</summary>
	private IEnumerator PartyChangeLoad()
	{
		// The menu and touch input are restored only after the reload completes. partyChanging is
		// cleared last, so anything checking that flag sees the change as still in progress until
		// the new troops exist.
		yield return StartCoroutine(ReloadPreInstancedObject());
		m_battle_properties.isMenuShown = false;
		m_battle_properties.TouchEnabled = true;
		partyChanging = false;
	}
	/// <summary>画面の暗幕(メインカメラのFade): trueで暗くなり、falseで明ける. 終わるまで待つ.</summary>
	private IEnumerator FadeAlpha(float duration, bool isFadeIn)
	{
		// With no main camera, or no Fade component on it, the coroutine ends at once and no fade
		// happens.
		Fade fade = (Camera.main != null) ? Camera.main.GetComponent<Fade>() : null;
		if (fade == null) {
			yield break;
		}
		if (isFadeIn) {
			fade.FadeIn(duration);
		} else {
			fade.FadeOut(duration);
		}
		// Waits frame by frame until the fade is no longer busy, so a caller yielding on this
		// coroutine resumes only once the screen has finished changing.
		while (fade.IsBusy()) {
			yield return null;
		}
	}
}
