/*
 * Defines the record types the battle fills in and sends, or reads back from the server: per-slot
 * troop entries, per-wall and per-round reports, wave and skill-use logs, population tallies and
 * reward views. Every fixed-size array of records is built through NewArray, so each slot already
 * holds an object, and callers write into it in place instead of assigning new ones. The two
 * end-parameter classes share SetEndTroops to fill a slot. The reward classes turn a server result
 * that may be null into zeroed fields plus an experience list that is never empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The battle's records that the SwipeBattle partial files, the tutorial and the end-battle
/// requests read under these names: the end parameters' per-wall and per-troop entries, the
/// battle's population and skill-use tallies, the wave logs and the reward views of the server's
/// answers.
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>PvP終了時の守護獣スキル.</summary>
	public class PvPEndGuardianSkill {
		public int skillNo;		// スキルNo.
	}

	/// <summary>PvP終了時の防衛部隊1つ分(参照で書き換える).</summary>
	public class BattleEndTroops {
		public int generalNo;		// 武将No(0は空き).
		public int level;
		public long troopsNum;		// 兵数.
		public int weaponNo;		// 武器No(-1はなし).
		public int limitExceedCount;		// 限界突破回数.
	}

	/// <summary>PvP終了時の城壁1つ分の防衛の結果.</summary>
	public class RampartResult {
		public long rampartVitality;		// 城壁の体力.
		public int defenseType;		// 1:守護獣 2:部隊.
		public int guardianNo;
		public int guardianLevel;
		public int guardianGrade;
		public int guardianLimitBreak;
		public int leaderIndex = -1;		// 防衛リーダーの番号(-1はなし).
		public List<PvPEndGuardianSkill> guardianSkills = new List<PvPEndGuardianSkill>();
		/// <summary>
		/// Five defending troop entries, each created up front so they can be edited through a
		/// reference.
		/// </summary>
		public BattleEndTroops[] troops = NewArray<BattleEndTroops>(5);
	}

	/// <summary>終了パラメータに書く部隊1つ分(スロット順).</summary>
	public class EndTroops {
		public int id;		// 部隊の番号(助っ人は助っ人の番号, 0は空き).
		public int generalNo;		// 武将No(0は空き).
		public int consumeDP;		// 消費DP.
		public Share.ELEMENT_TYPE element;		// 属性.
		public object expAddition;		// 経験値の加算.
		public int level;
		public object skillData;		// スキル.
		public int damage;		// 与えたダメージ.
	}

	/// <summary>城壁(ラウンド)1つ分の報告.</summary>
	public class WallParam {
		/// <summary>
		/// Holds MAX_CLUSTER + 1 entries created up front, the same length as the troops arrays of
		/// both end-parameter classes.
		/// </summary>
		public EndTroops[] troops = NewArray<EndTroops>(MAX_CLUSTER + 1);
		public int castleDamage;		// このラウンドで王が受けたダメージ.
		public int rampartDamage;		// このラウンドの時間(ミリ秒).
		public int wallStatus;		// 1:勝ち 2:それ以外.
		public int restRampartHp;		// 城壁の残り体力.
	}

	/// <summary>クエスト: ラウンド1つ分の報告.</summary>
	public class WordData {
		public EndTroops[] troops = NewArray<EndTroops>(MAX_CLUSTER + 1);
		public int dp;		// このラウンドで王が受けたダメージ.
		public int additionalPoint;		// このラウンドの時間(ミリ秒).
	}

	/// <summary>PvP: 部隊の消費人口(サーバーへの報告).</summary>
	public class ConsumePopNum {
		public long number_;		// 部隊の番号.
		public long consumePopulation_;		// 消費した人口.
	}

	/// <summary>PvP: ウェーブで使った守護獣スキル.</summary>
	public struct PlayOutSkill {
		public int guardian_skill_guuid_;
	}

	/// <summary>PvP: ウェーブでの部隊1つ分の戦績.</summary>
	public struct TroopsWaveData {
		public int attackedNum_;
		public int defenseNum_;
		public int specialAttackedNum_;
		public int specialDefenseNum_;
		public int maxContinuousAttack_;
		public int inflictedDamage_;
		public int receivedDamage_;
		public int armyDeath_;
		public int armyWiped_;
	}

	/// <summary>PvP: ウェーブの戦績.</summary>
	public class WavePlayData {
		public List<TroopsWaveData> troopsWaveDataList_ = new List<TroopsWaveData>();
	}

	/// <summary>PvP: ウェーブ1つ分の記録.</summary>
	public class PlayOutWave {
		/// <summary>
		/// Starts as an empty array rather than null, so a wave with no guardian skills can be read
		/// without a null check.
		/// </summary>
		public PlayOutSkill[] skill_ = new PlayOutSkill[0];
		public WavePlayData wavePlayData_ = new WavePlayData();
	}

	/// <summary>PvP: 戦闘の記録(ウェーブ一覧と結果).</summary>
	public class PlayOutData {
		public List<PlayOutWave> wavelist_ = new List<PlayOutWave>();
		public int battleResult_;		// 勝敗.
		public Share.PVP_EXEC_STATE pvp_exec_state_;
	}

	/// <summary>PvP: 入った城壁と守護獣.</summary>
	public class EnteredData {
		public int wallIndex_;		// 城壁の番号.
		public int[] troopsGuardianIdList = new int[2];		// 守護獣ID(0:攻撃側 1:防衛側).
	}

	public partial class PvPEndParam {
		/// <summary>
		/// One report per wave and one result per defending wall, all created up front; the three
		/// wall results line up in count with ProblemData's three sources.
		/// </summary>
		public WallParam[] wallParams = NewArray<WallParam>(MAX_WAVE);		// 城壁ごとの報告.
		public RampartResult[] rampartResults = NewArray<RampartResult>(3);		// 防衛側の城壁.
		public EndTroops[] troops = NewArray<EndTroops>(MAX_CLUSTER + 1);		// 出撃した部隊.
		public Share.VersusDefenseTeamData member;		// 対戦相手の編成.
		public Share.HelperTroopsData memberHelper;		// ヘルパー情報.
		public int battleTime;		// 残り時間(ミリ秒).
		public int takeVitality;		// 終了の種類.
		public int totalCastleDamage;		// 王が受けたダメージの合計.
		public int battleCount;		// 勝った城壁の数.
		public List<ConsumePopNum> consumePopNumList = new List<ConsumePopNum>();
		public List<int> useSkillUIdx = new List<int>();
		public int shineCount_;
		public PlayOutData playOutData = new PlayOutData();
		public EnteredData enteredData = new EnteredData();

		/// <summary>index番目のスロットで出撃した部隊.</summary>
		public void SetTroops<TExp, TSkill>(int index, int generalNo, int consumeDP, Share.ELEMENT_TYPE element, TExp expAddition, int level, TSkill skillData) {
			SetEndTroops(troops[index], generalNo, consumeDP, element, expAddition, level, skillData);
		}
	}

	public partial class BattleEndParam {
		public WordData[] battleWordData = NewArray<WordData>(MAX_WAVE);		// ラウンドごとの報告.
		public EndTroops[] troops = NewArray<EndTroops>(MAX_CLUSTER + 1);		// 出撃した部隊.
		public Share.ELEMENT_TYPE element;		// 助っ人の属性.
		public int aidSkill;		// 助っ人の補助スキル(助力).
		public int escape;		// 1: サーバーがエラーで逃走扱い.

		/// <summary>index番目のスロットで出撃した部隊.</summary>
		public void SetTroops<TExp, TSkill>(int index, int generalNo, int consumeDP, Share.ELEMENT_TYPE element, TExp expAddition, int level, TSkill skillData) {
			SetEndTroops(troops[index], generalNo, consumeDP, element, expAddition, level, skillData);
		}
	}

	/// <summary>
	/// Only the six given values are set, so id and damage keep whatever they held. The experience
	/// and skill values are stored as object, so a value type such as an int is boxed.
	/// </summary>
	private static void SetEndTroops(EndTroops troops, int generalNo, int consumeDP, Share.ELEMENT_TYPE element, object expAddition, int level, object skillData) {
		troops.generalNo = generalNo;
		troops.consumeDP = consumeDP;
		troops.element = element;
		troops.expAddition = expAddition;
		troops.level = level;
		troops.skillData = skillData;
	}

	/// <summary>
	/// Fills every slot with a new T, so no element is ever null. A count of 0 gives an empty
	/// array, and a negative count throws when the array is allocated.
	/// </summary>
	private static T[] NewArray<T>(int count) where T : new() {
		T[] array = new T[count];
		for (int i = 0; i < count; i++) {
			array[i] = new T();
		}
		return array;
	}

	/// <summary>ウェーブの記録の武将1人分.</summary>
	public struct PlayerLog {
		public int remainF;		// 武将のグループID(0は空き).
	}

	/// <summary>PvP: ウェーブの記録(武将ごとの残り、ボスへのダメージ・時間・城壁).</summary>
	public class PvPWaveLog {
		/// <summary>
		/// PlayerLog is a struct, so every entry starts with remainF 0 and needs no setup.
		/// </summary>
		public PlayerLog[] playerData = new PlayerLog[DEFENSE_MAX_NUM];
		public int bossDamage;		// このウェーブでボスに与えたダメージ.
		public int remainTime;		// このウェーブの時間(ミリ秒).
		public int remainHP;
		public int wallVitality;		// 城壁の体力.
	}

	/// <summary>PvP: バトルの記録(ウェーブごと)とボスの隙(ブレイク)の回数.</summary>
	public class PvPBattleLog {
		public List<PvPWaveLog> waveData = new List<PvPWaveLog>();
		public int BossBreakCount;
		public PvPBattleLog() {
			// All MAX_WAVE wave logs are created in the constructor, so any wave index below
			// MAX_WAVE can be written without growing the list.
			for (int i = 0; i < MAX_WAVE; i++) {
				waveData.Add(new PvPWaveLog());
			}
		}
	}

	/// <summary>クエスト: ウェーブの記録(武将ごとの残り、ボスへのダメージ・時間).</summary>
	public class QuestWaveLog {
		public PlayerLog[] playerData = new PlayerLog[DEFENSE_MAX_NUM];
		public int bossTotalDamage;		// このウェーブでボスに与えたダメージ.
		public int remainTime;		// このウェーブの時間(ミリ秒).
	}

	/// <summary>クエスト: バトルの記録(始まったウェーブごと).</summary>
	public class QuestBattleLog {
		public List<QuestWaveLog> WaveData = new List<QuestWaveLog>();
		/// <summary>waveCount個目までのウェーブの記録を用意する.</summary>
		public void AddWave(int waveCount) {
			// Grows the list to at least waveCount entries and never shrinks it. With 1 entry,
			// AddWave(3) adds two more; a smaller count, or 0, changes nothing.
			while (WaveData.Count < waveCount) {
				WaveData.Add(new QuestWaveLog());
			}
		}
	}

	/// <summary>ログ用: 時間切れからの時間と使ったコスト.</summary>
	public class BattleTimeLog {
		public int timeOverMsec;		// 時間切れからの時間(ミリ秒).
		public long usedCost;		// 使ったコスト.
	}

	/// <summary>人口の記録(PvP・レイド): 基本人口、使った人口、ターン(城壁)ごとの部隊の人口.</summary>
	public class PopulationLog {
		public class TroopsLog {
			public long usedPopulation;
		}
		public class TurnLog {
			/// <summary>
			/// Each turn gets one entry per defending slot, all created up front with
			/// usedPopulation 0.
			/// </summary>
			public TroopsLog[] troops = NewArray<TroopsLog>(DEFENSE_MAX_NUM);
		}
		public long basePopulation;
		public long usedPopulation;
		public long stageUsedPopulation;		// ステージ1以降で使った人口.
		public long populationTotal;		// 加わった人口(本ステージ).
		public long subStagePopulationTotal;		// 加わった人口(サブステージ).
		public long PvPAllowedPopulation;		// PvP: 加わった人口.
		public int status;		// レイド: 1は記録なし.
		public int score;		// レイド: スコア.
		public TurnLog[] turns = NewArray<TurnLog>(MAX_WAVE);
	}

	/// <summary>必殺技1つの使用回数.</summary>
	public class SkillCount {
		public int nUseCount;
	}

	/// <summary>クエスト: ウェーブ(ボス)ごとの必殺技の使用回数.</summary>
	public class QuestSkillLog {
		public class BossCount {
			public int nUseCount;
			public int nUseMysteryCount;		// 最終幻想を撃たせた回数.
			public SkillCount[] skillResult = NewArray<SkillCount>(DEFENSE_MAX_NUM);
		}
		/// <summary>
		/// Counter sets for all MAX_WAVE waves exist from construction, each with per-slot
		/// counters, so a skill use can be counted without first creating its wave.
		/// </summary>
		public BossCount[] Boss = NewArray<BossCount>(MAX_WAVE);
	}

	/// <summary>PvP: ウェーブごとの必殺技の使用回数.</summary>
	public class PvPSkillLog {
		public class WaveCount {
			public int nUseCount;
			public SkillCount[] arrSkillResult = NewArray<SkillCount>(DEFENSE_MAX_NUM);
		}
		public WaveCount[] waveResults = NewArray<WaveCount>(MAX_WAVE);
	}

	/// <summary>スコアの種類(PvPは1対1).</summary>
	public class ScoreData {
		public enum BATTLE_TYPE {
			SINGLE,
			MULTI,
		}
		/// <summary>
		/// Starts as SINGLE; nothing in this class changes it.
		/// </summary>
		public BATTLE_TYPE battleType = BATTLE_TYPE.SINGLE;
	}

	/// <summary>イベントバトル(EventPvP)の状態.</summary>
	public class EventBattleData {
		public bool isEventBattle;		// イベントバトル中か.
		public int callBattleApiCount;		// バトルAPIを呼んだ回数.
	}

	/// <summary>チュートリアルバトルの設定.</summary>
	public class TutorialBattleSetting {
		public int tutorialID;		// チュートリアルの番号(始めたときのチュートリアルの進行度: 2, 4, 6, 10).
	}

	/// <summary>部隊の経験値の獲得.</summary>
	public class ExpGet {
		public int add_exp;

		/// <summary>各部隊の獲得経験値(答えに部隊がなければ0を1つ).</summary>
		public static List<ExpGet> Of(IEnumerable<int> troopsExp) {
			List<ExpGet> expGet = new List<ExpGet>();
			foreach (int exp in troopsExp) {
				expGet.Add(new ExpGet { add_exp = exp });
			}
			// An answer with no troops still yields one entry with add_exp 0, so readers can
			// always take the first element. Experience values 120 and 80 give two entries; no
			// values give a single 0.
			if (expGet.Count == 0) {
				expGet.Add(new ExpGet());
			}
			return expGet;
		}
	}

	/// <summary>クエスト・レイドの報酬(サーバーの答え m_BattleEndResult). レイドの答えはNo.・状態・スコアの順で、名声とゴールドはない.</summary>
	public class RewardRegist {
		public int playerExp;		// プレイヤーの経験値(名声).
		public int add_power;		// 獲得ゴールド.
		public bool is_achievement_kill;		// アチーブメント達成(答えにないので達成なし).
		public List<ExpGet> expGet = new List<ExpGet>();
		public RewardRegist(BattleEndResult result, bool raid) {
			// A null answer leaves experience and gold at 0. For a raid they also stay 0 even when
			// an answer exists.
			if (result != null && !raid) {
				playerExp = result.Exp;
				add_power = result.Gold;
			}
			// Troop experience is read for raids too. A null answer goes through the empty case of
			// ExpGet.Of and gives one zero entry.
			expGet = ExpGet.Of(result == null ? new int[0] : result.Troops.Select(troops => troops.Exp));
		}
	}

	/// <summary>PvPの報酬(サーバーの答え m_PvpEndResult).</summary>
	public class RewardPvP {
		public int battle_rank;		// 名声.
		public int add_power;		// 獲得ゴールド.
		public int versus_point_before;
		public int versus_point;
		public int coin_amount;
		public int add_count_win;
		public int add_count_lose;
		public int defense_points_amount;
		public int attack_points_bonus;
		public List<ExpGet> expGet = new List<ExpGet>();
		public RewardPvP(PvpEndResult result) {
			// Only these seven values come from the answer; defense_points_amount and
			// attack_points_bonus are not filled here and stay 0.
			if (result != null) {
				battle_rank = result.AddExp;
				add_power = result.Gold;
				versus_point = result.RankPoint;
				// The earlier point total is derived, not read: RankPoint 1500 with AddRankPoint
				// 30 gives 1470.
				versus_point_before = result.RankPoint - result.AddRankPoint;
				coin_amount = result.AddCoin;
				add_count_win = result.WinCount;
				add_count_lose = result.LoseCount;
			}
			// A null answer gives a single zero experience entry, the same as in the quest view.
			expGet = ExpGet.Of(result == null ? new int[0] : result.Troops.Select(troops => troops.Exp));
		}
	}

	/// <summary>出撃を待つ部隊(TroopsPool.createTroopsに渡す).</summary>
	public class TroopsCreateData {
		public int troopsType;
		public GameData.GeneralParameter spawnPosition;
		public GameData.SoldierParameter spawnParam;
		public int callback;
	}

	/// <summary>数字の跳ねる演出の設定.</summary>
	public class DigitJumpup {
		public bool enableGarbageCollect = true;		// 終わりにガベージコレクションをするか.
	}

	/// <summary>リザルト後のタップ受付.</summary>
	public class TapReceiver {
		public bool enabled = true;
	}

	/// <summary>SwipeBattleFinishの演出中の値.</summary>
	public class FinishParam {
		public float m_Cost;		// コスト.
		public bool m_bIsFloatingOn;		// 浮遊表示.
	}

	/// <summary>味方チーム(PvPの攻撃側)の情報.</summary>
	public class HomeTeamData {
		public class ChocoManagerData {
			public bool IsAvoidBossAttack1;
			public bool IsAvoidBossAttack2;
		}
		public bool bIsPlayerTeam;
		/// <summary>
		/// ChocoManager has no initializer, so it stays null until it is assigned; MapInfo and
		/// flags below behave the same way.
		/// </summary>
		public ChocoManagerData ChocoManager;
	}

	/// <summary>クエストのマップの情報.</summary>
	public class QuestMapData {
		public class MapInfoData {
			public bool IsSkillResistDisable;		// スキル耐性を無効にするか.
		}
		public MapInfoData MapInfo;
	}

	/// <summary>デバッグの設定(必殺技のリキャストなし).</summary>
	public class DebugSwitch {
		public class Flags {
			public bool noRecast;
		}
		public Flags flags;
	}
	/// <summary>ウェーブの番号の名前(ウェーブは1から).</summary>
	public static class BattleStage {
		public static class Wave {
			public const int Normal = 1;		// 最初のウェーブ.
		}
	}

	/// <summary>PvP: 防衛側の城壁の基本の体力と、防衛スキルで加わった体力.</summary>
	public class ProblemData {
		public class Source {
			public int hp;		// 基本の体力.
			public int additionalHp;		// 加わった体力.
		}
		/// <summary>
		/// Three walls, each created up front with hp and additionalHp at 0.
		/// </summary>
		public Source[] source = NewArray<Source>(3);
	}

	/// <summary>PvPのパーティのデッキ(戦闘の制限時間, ミリ秒).</summary>
	public class PartyDeckData {
		public int battleTimeLimit;
	}

	/// <summary>武将の戦闘ボーナス(オフラインの経験値: (経験値 + point_battle) × point_rate).</summary>
	public struct BattleBonusData {
		public int point_battle;
		public float point_rate;
		public BattleBonusData(int pointBattle, float pointRate) {
			point_battle = pointBattle;
			point_rate = pointRate;
		}
	}

	public partial struct PlayerGeneralData {
		/// <summary>ポートレートの後ろ・必殺技・状態アイコンの物(ないときはnull).</summary>
		public GameObject backPortraitObj;
		public GameObject spPortraitObj;
		public GameObject statusObj2;
		/// <summary>戦闘ボーナス(なし: 加算0, 倍率1).</summary>
		public BattleBonusData battleBonus { get { return new BattleBonusData(0, 1f); } }
	}

	public partial struct WeaponCalcedParameter {
		/// <summary>装備している武器のエフェクト(なければnull).</summary>
		public WeaponEffectData.WEParam WeaponEffParam;
	}

	public partial class PvpEndResult {
		/// <summary>まだ答えのない結果.</summary>
		public PvpEndResult() {
		}

		/// <summary>対戦ポイントだけの結果: 合計(score)、前のポイントと加わったポイント(合計 = 前 + 加算).</summary>
		public PvpEndResult(int score, int beforePoint, int addPoint) {
			// RewardPvP derives its earlier total from these two values: score 1500 with addPoint
			// 30 shows 1470 as the earlier points.
			RankPoint = score;
			AddRankPoint = addPoint;
		}
	}
}
