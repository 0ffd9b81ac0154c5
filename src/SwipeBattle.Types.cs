using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Data types that the SwipeBattle partial files, the units and the server requests share.
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// CheckTouchingが返すタッチ入力状態. 4(DRAG_BACKWARD: 短いドラッグ)はカメラ操作、1〜3は配置の入力として読まれる.
	/// </summary>
	public enum T_INPUT_STATE {
		NONE,
		CLICK,
		TOUCH,
		DRAG_FOWARD,
		DRAG_BACKWARD,
		IN_PUTTING,
	}

	/// <summary>
	/// A special attack in use: which general (player slot) fired it, its parameter and how long its
	/// effect lasts. Update advances it while the battle time runs; IsEnd tells when it is over.
	/// </summary>
	public class UseSpecialAttack {
		public int general;		// 使った武将(プレイヤー番号).
		public GameData.SpecialAttackParameter parameter;		// 必殺技データ.
		public float spEffectTime;		// 効果時間.
		public float elapsedTime;		// 経過時間.

		public UseSpecialAttack(int general, GameData.SpecialAttackParameter parameter, float effectTime) {
			this.general = general;
			this.parameter = parameter;
			this.spEffectTime = effectTime;
			this.elapsedTime = 0f;
		}

		/// <summary>時間を進める.</summary>
		public void Update() {
			elapsedTime = Mathf.Min(elapsedTime + Time.deltaTime, spEffectTime);
		}

		/// <summary>効果が終わったか.</summary>
		public bool IsEnd() {
			return elapsedTime >= spEffectTime;
		}

		/// <summary>効果をすぐ終わらせる.</summary>
		public void ForceEnd() {
			elapsedTime = spEffectTime;
		}
	}

	/// <summary>
	/// What the server answered to the end of a quest or raid battle: the rewards and, per troop
	/// slot, the troop's level after the battle.
	/// </summary>
	public class BattleEndResult {
		/// <summary>1部隊分の結果.</summary>
		public class TroopsResult {
			public int RefIndex;		// 部隊の参照番号.
			public string Name;		// 部隊名.
			public int Level;		// 戦闘後のレベル.
			public int Exp;		// 戦闘後の経験値.
			public int NextExp;		// 次のレベルまでの経験値.
			public int PlayerLevel;		// プレイヤーレベル.
			public bool IsLevelUp;		// レベルアップしたか.
		}

		public int Exp;		// 獲得経験値(レイド: No.).
		public int Gold;		// 獲得ゴールド(レイド: 状態).
		public int Jewel;		// 獲得聖霊石(レイド: スコア).
		public int Rank;		// ランク(レイド: カテゴリ).
		public int Score;		// スコア(レイド: ボーナススコア).
		public int Bonus;		// ボーナス(レイド: 与えた最大ダメージ).
		public bool IsFirstClear;		// 初回クリアか.
		public List<TroopsResult> Troops = new List<TroopsResult>();

		public BattleEndResult(int exp, int gold, int jewel, int rank, int score, int bonus, bool isFirstClear) {
			Exp = exp;
			Gold = gold;
			Jewel = jewel;
			Rank = rank;
			Score = score;
			Bonus = bonus;
			IsFirstClear = isFirstClear;
		}

		/// <summary>クエスト: index番目の部隊の戦闘後のレベルと経験値.</summary>
		public void SetTroops(int index, int refIndex, int level, int exp, int nextExp, bool isLevelUp) {
			TroopsResult troops = GetTroopsSlot(index);
			troops.RefIndex = refIndex;
			troops.Level = level;
			troops.Exp = exp;
			troops.NextExp = nextExp;
			troops.IsLevelUp = isLevelUp;
		}

		/// <summary>レイド: index番目の部隊の名前と戦闘後のレベル.</summary>
		public void SetTroops(int index, int refIndex, string name, int level, int playerLevel, bool isLevelUp) {
			TroopsResult troops = GetTroopsSlot(index);
			troops.RefIndex = refIndex;
			troops.Name = name;
			troops.Level = level;
			troops.PlayerLevel = playerLevel;
			troops.IsLevelUp = isLevelUp;
		}

		private TroopsResult GetTroopsSlot(int index) {
			while(Troops.Count <= index) {
				Troops.Add(new TroopsResult());
			}
			return Troops[index];
		}
	}

	/// <summary>
	/// What the battle hands to the end-battle request (quest: TelretiaOnlineProc.EndBattle, raid:
	/// endRaidBattle): the outcome, time and score, per wave the troops spent, per troop the
	/// damage taken, and the items dropped by broken objects.
	/// </summary>
	public partial class BattleEndParam {
		/// <summary>部隊の消費(ウェーブごと).</summary>
		public struct MainTroopsInfo {
			public int m_nRefIndex;		// 部隊の参照番号(0は空き).
			public int m_nPopulation;		// 消費した人口.
			public int m_nConsume;		// 必殺技の使用回数.
		}

		/// <summary>ウェーブの結果.</summary>
		public class EndWaveResult {
			public int m_nWaveIndexNow;		// ウェーブ番号.
			public int m_nCounterNormal;		// ウェーブの時間.
			public int items;		// 必殺技の回数.
			public int friend;		// 助っ人の必殺技の回数.
			public int m_nCounterSpecial;		// 王の体力.
			public MainTroopsInfo[] m_infoMainTroops = new MainTroopsInfo[0];
		}

		/// <summary>部隊の被ダメージ.</summary>
		public struct DamageTroopsInfo {
			public int m_nRefIndex;		// 部隊の参照番号(0は空き).
			public int m_nHp;
			public int m_nHpMax;
			public int m_nSp;
			public int m_nDamage;
			public int m_nState;
		}

		/// <summary>破壊して落ちたアイテム.</summary>
		public struct BreakDropItem {
			public int nCode;
			public int nNum;
			public int Kind;
		}

		/// <summary>レイド: ウェーブで倒れた部隊.</summary>
		public struct TroopsDead {
			public int Uid;		// 部隊の参照番号(0は空き).
			public long DeadPopulation;
			public int IsCapture;
		}

		/// <summary>レイド: ウェーブの結果.</summary>
		public class RaidWave {
			public int Damage;
			public int TurnCount;
			public int EnemyDefeatCount;
			public int EnemyCaptureCount;
			public int dropItemUid;
			public TroopsDead[] MyTroopsDead = new TroopsDead[0];
		}

		/// <summary>レイド: 参加部隊.</summary>
		public struct MemberInfo {
			public int Uid;		// 部隊の参照番号(0は空き).
			public int OwnSoldier;
			public int troopsNickname;
			public int TroopsLevel;
			public int troopsType;
			public int FriendCount;
		}

		public int questID;		// クエストID.
		public int m_nWinOrLose;		// 勝敗(0:勝ち、2:ギブアップ).
		public int m_nSecond;		// 戦闘時間.
		public int m_nAddJewel;		// 追加の聖霊石.
		public int m_nHelperIndex;		// 助っ人の番号.
		public int m_nHelperuIdx;		// 助っ人の部隊.
		public int m_nScore;		// スコア.
		public int m_nAPPastTotal;
		public int m_nStageClearState;		// ステージのクリア状態.
		public int m_nPieceNum;
		public int m_listBreadRingNum;
		public int m_eveCheck;
		public int m_nExtraCounter;
		public List<EndWaveResult> m_listEndWaveResult = new List<EndWaveResult>();
		public DamageTroopsInfo[] m_infoDamageTroops = new DamageTroopsInfo[0];
		public List<BreakDropItem> m_listBreakDropItem = new List<BreakDropItem>();

		public int Category;		// レイド: カテゴリ.
		public int Difficulty;		// レイド: 難易度.
		public int NextStageNo;		// レイド: 次のステージ.
		public int MaxDamage { get { return totalDamage; } }		// レイド: 最大ダメージ(与えたダメージの合計).
		public int TotalTurnCount;		// レイド: 総ターン数.
		public List<RaidWave> WaveList = new List<RaidWave>();
		public MemberInfo[] MyMemberList = new MemberInfo[0];

		public int battleTime;		// 残り時間(ミリ秒).
		public int totalDamage;		// 与えたダメージの合計.
		public int helperLevel;		// 助っ人のレベル(-1は不明).
		public int generalTagCategoryID;		// 助っ人のタグカテゴリ.
		public int janken;		// 助っ人のじゃんけんID.
		public int cost;		// 助っ人の消費DP.
	}

	/// <summary>
	/// What a PvP battle hands to the end (or retire) PvP request: the outcome and totals, per wave
	/// (wall) the play data, and per troop its record.
	/// </summary>
	public partial class PvPEndParam {
		/// <summary>部隊の人口消費.</summary>
		public struct ConsumePopulation {
			public int troopsUid;		// 部隊の参照番号(0は空き).
			public long population;
			public int count;
			public int time;
		}

		/// <summary>守護獣スキルの使用.</summary>
		public struct GuardianSkill {
			public int skillId;
		}

		/// <summary>部隊の戦績.</summary>
		public struct TroopsResult {
			public int troopsUid;		// 部隊の参照番号(0は空き).
			public int killCount;
			public int damage;
			public int receiveDamage;
			public int deadCount;
			public int skillCount;
		}

		/// <summary>ウェーブ(城壁)の結果.</summary>
		public class WaveData {
			public int waveNo;
			public int wallNo;
			public int startHp;
			public int endHp;
			public int playTime;
			public int destroyCount;
			public int totalDamage;
			public int maxCombo;
			public int gaugeRate;
			public int useSkillCount;
			public int enemyCount;
			public int waveResult;		// 0:未決着 1:勝ち 2:負け.
			public ConsumePopulation[] consumePopulations = new ConsumePopulation[0];
			public List<GuardianSkill> guardianSkills = new List<GuardianSkill>();
			public TroopsResult[] troopsResults = new TroopsResult[5];
		}

		public int totalKill;
		public int score;
		public bool isProtected;
		public long remainingKingHP;		// 王の残り体力.
		public TroopsResult[] troopsDatas = new TroopsResult[0];

		// The battle writes its report per wall (wallParams, BattleEndSetEndParam); the end request reads
		// it as these totals and waves.
		/// <summary>1: 最後に報告した城壁を破った(勝ち).</summary>
		public int isWin { get { return (takeVitality == 1) ? 1 : 0; } }
		/// <summary>戦闘時間(ミリ秒): 城壁ごとの時間の合計.</summary>
		public int clearTime { get { return System.Linq.Enumerable.Sum(waveDatas, wave => wave.playTime); } }
		/// <summary>与えたダメージの合計.</summary>
		public int totalDamage { get { return System.Linq.Enumerable.Sum(waveDatas, wave => wave.totalDamage); } }
		/// <summary>報告した城壁ごとの結果(番号は1から).</summary>
		public WaveData[] waveDatas {
			get {
				List<WaveData> waves = new List<WaveData>();
				for (int i = 0; i < wallParams.Length; i++) {
					WallParam wall = wallParams[i];
					if (wall.wallStatus == 0) {
						continue;
					}
					WaveData wave = new WaveData();
					wave.waveNo = i + 1;
					wave.wallNo = i + 1;
					wave.endHp = wall.restRampartHp;
					// rampartDamage is the time mark before the wall minus the time at its end.
					wave.playTime = -wall.rampartDamage;
					wave.waveResult = wall.wallStatus;
					for (int j = 0; j < wave.troopsResults.Length && j < wall.troops.Length; j++) {
						wave.troopsResults[j].damage = wall.troops[j].damage;
						wave.totalDamage += wall.troops[j].damage;
					}
					waves.Add(wave);
				}
				return waves.ToArray();
			}
		}
	}

	/// <summary>What the server answered to the end of a PvP battle.</summary>
	public partial class PvpEndResult {
		/// <summary>1部隊分の結果.</summary>
		public class TroopsResult {
			public int RefIndex;
			public int Exp;
			public int Level;
			public bool IsLevelUp;
		}

		public int ResultType;
		public int RankPoint;
		public int AddRankPoint;
		public int Rank;
		public int Coin;
		public int AddCoin;
		public int Exp;
		public int AddExp;
		public int Gold;
		public int Medal;
		public int AddMedal;
		public int WinCount;
		public int LoseCount;
		public List<TroopsResult> Troops = new List<TroopsResult>();

		public PvpEndResult(int resultType, int rankPoint, int addRankPoint, int rank, int coin, int addCoin, int exp, int addExp, int gold, int medal, int addMedal, int winCount, int loseCount) {
			ResultType = resultType;
			RankPoint = rankPoint;
			AddRankPoint = addRankPoint;
			Rank = rank;
			Coin = coin;
			AddCoin = addCoin;
			Exp = exp;
			AddExp = addExp;
			Gold = gold;
			Medal = medal;
			AddMedal = addMedal;
			WinCount = winCount;
			LoseCount = loseCount;
		}

		/// <summary>index番目の部隊の戦闘後の経験値とレベル.</summary>
		public void SetTroops(int index, int refIndex, int exp, int level, bool isLevelUp) {
			while(Troops.Count <= index) {
				Troops.Add(new TroopsResult());
			}
			TroopsResult troops = Troops[index];
			troops.RefIndex = refIndex;
			troops.Exp = exp;
			troops.Level = level;
			troops.IsLevelUp = isLevelUp;
		}
	}

	/// <summary>PvP: 倒した敵部隊の消滅アニメの順番待ち.</summary>
	public class KillAnimData {
		public int _enemyWaveCount;		// 敵のウェーブ(1から).
		public int _troopsNo;		// 敵の部隊番号.
		public KillAnimData(int enemyWaveCount, int troopsNo) {
			_enemyWaveCount = enemyWaveCount;
			_troopsNo = troopsNo;
		}
	}

	/// <summary>PvP: 防衛側の城壁1つ分の武将と部隊.</summary>
	[Serializable]
	public class PvPDefenseParameter {
		public ButtonParameter[] RampartGenerals;		// 城壁の武将.
		public int DefenseLeaderIdx = -1;		// 防衛リーダーの番号(-1はなし).
		public Share.TroopsData[] Troops;		// 武将から作った部隊.
	}

	/// <summary>武将のスキル状態アイコンの表示(複数を順番に切り替える).</summary>
	public class ShowSkillStatusIcon {
		public List<SkillStatusIconData> iconList = new List<SkillStatusIconData>();		// 表示するアイコン.
		public float timer;		// 切り替えの経過時間.
		public int index;		// 表示中のアイコン.
	}

	/// <summary>一定時間選べない部隊.</summary>
	public class CantSelectTroopsData {
		public int troopsNo;		// 部隊番号.
		public float remainTime;		// 残り時間.
		public CantSelectTroopsData(int troopsNo, float time) {
			this.troopsNo = troopsNo;
			this.remainTime = time;
		}
		/// <summary>時間を進める.</summary>
		public void Update() {
			remainTime -= Time.deltaTime;
		}
	}

	/// <summary>出撃ボタン(武将)1つ分の設定.</summary>
	[Serializable]
	public class ButtonParameter {
		public int GeneralNo;		// 武将番号(0は空き).
		public int Level;
		public int WeaponNo;
		public int LimitExceedCount;
		public int SPSkillLv;

		/// <summary>この武将の部隊データ.</summary>
		public Share.TroopsData ConvertTroopsData() {
			Share.TroopsData troops = new Share.TroopsData(GeneralNo);
			troops.Level = Level;
			troops.LimitExceedCount = LimitExceedCount;
			troops.SkillLevel = SPSkillLv;
			return troops;
		}
	}

	/// <summary>事前に生成しておく部隊の一覧.</summary>
	public class PreInstancedObjectList {
		public GameData.GeneralParameter param;		// 武将.
		public GameData.SoldierParameter soldierParam;		// 兵士.
		public int count;		// 作る数.
		public int playerNo;		// プレイヤー番号.
		public int useCount;		// 使った数.
		public bool bUse { get { return count > 0; } }		// 使われるか(作る数があるか).
		public List<PreInstancedObject> objectList = new List<PreInstancedObject>();		// 作った部隊(使用中の印つき).
		public List<PreInstancedObject> preTroopList { get { return objectList; } }
	}

	/// <summary>強化武器の属性ごとの補正: 攻撃力の加算と倍率、被ダメージの軽減の加算と倍率.</summary>
	public struct WeaponElementParameter {
		public float attackAdd;		// 攻撃力の加算.
		public float attackRate;		// 攻撃力の倍率.
		public float damageCutAdd;		// 被ダメージ軽減の加算.
		public float damageCutRate;		// 被ダメージ軽減の倍率.
		/// <summary>補正なしに戻す(倍率は1).</summary>
		public void Clear() {
			attackAdd = 0f;
			attackRate = 1f;
			damageCutAdd = 0f;
			damageCutRate = 1f;
		}
	}

	/// <summary>部隊のスロット. 名前はIsSpecialAttackTargetUnitの引数だけが使い、値を決めるファイルはない.</summary>
	public enum TroopsSlot {
	}

	/// <summary>マップの区画. 名前はIsSpecialAttackTargetUnitの引数だけが使い(使われない引数)、値を決めるファイルはない.</summary>
	public enum MAP_PARTS {
	}
}
