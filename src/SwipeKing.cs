/*
 * Controls the player's king. It chooses a walk target z by battle mode, walks there and
 * invalidates player-1 obstacles that come within reach of its line. It reduces incoming damage by
 * the registered reduction entries and plays damage, death and result animations on both sprite
 * animators. It also handles a looping pinch sound, a tutorial HP gauge demo and bodyguards shown
 * by castle rank. StartAfter must run before Update, because it creates the HP gauge and sets the
 * Standby state. Each frame, Update branches on the battle's game state before running the shared
 * character update.
 */
using UnityEngine;
using static GameData;
using System.Collections.Generic;

public class SwipeKing : SwipeCharBase
{
	//--------------------------------
	//  定数
    //--------------------------------
	// アニメーション識別
	private enum KingAnimNum
	{
		/// <summary>
		/// None only marks that nothing has played yet; every other value is used as an index into
		/// AnimationName, so the two must stay in the same order.
		/// </summary>
		None = -1,
		Standby = 0,
		Walk,
		Damage,
		Lose,
		Limit,
		Win,
		Dead
	};

	/// <summary>
	/// One clip name per KingAnimNum from Standby to Dead; the Dead entry chains two clips.
	/// </summary>
	private static string[] AnimationName =
	{
	  "Action01",
	  "Action02",
	  "Action03",
	  "Action04",
	  "Action05",
	  "Action06",
		"Action07+Action04"
	};

	/// <summary>
	/// The pinch sound starts when HP drops to 20% of max or below.
	/// </summary>
	private const float PINCH_HP_RATE			= 0.2f;
	private const float ANIM_LOSE_SPEED_FACTOR	= 1.0f;
	private const int BODYGUARD_NUMBER			= 3;

	//--------------------------------
	//  メンバ変数
	//--------------------------------
	// チーム検知幅
	public float DetectTeamLengthMiddle	= 20.0f;
	// 侵攻戦でのボスからの距離
	public float BattleKingDistance = 50.0f;
    // ボス戦での位置
    public float KingZPosition = 88.0f;
	// 巨大ボス戦での位置(未設定時)
	public float BigBossKingZPosition = 32.0f;
	public int BossID;	// 防衛戦で王をボスとして扱う時のボス番号(BossData、プレハブで設定)
	public int GetBossID() { return BossID; }
	// 障害物排除ラインのオフセット
	public float JumpLineOffset = -5.0f;

	// キング状態格納変数
	public enum KingState
	{
		None,			// 状態無し
		Standby,		// 待機
		Walk,			// 歩行
	};

	// キング状態
	private KingState Stat = KingState.None;

	// キング移動目標
	private Vector3 KingTargetPos;

	//--------------------------------
	//  プロパティ
	//--------------------------------
  //　キャラアニメーター
  private SprAnimControl ChildKingAnima;
  //　背景キャラアニメーター
  public SprAnimControl ChildKingSubAnima;

  // 死亡エフェクト
  public GameObject ChildEffectPrefab;

	// 被ダメージ判定
	public bool IsDamaged {get; private set;}

	// 死亡エフェクト生成オブジェクト
	private GameObject EffectObject;


	// 無敵終了待ち時間
	private float InvincibleTimer;

	// 現在アニメ
	private KingAnimNum CharAnimNum = KingAnimNum.None;

	// ピンチSE再生フラグ
	private bool IsPinch;

	// チュートリアルゲージアニメーション
	private bool TutorialHpGaugeAnim;
	/// <summary>
	/// Current step of the tutorial gauge cycle, 0 to 2, which selects full, two-thirds or
	/// one-third HP.
	/// </summary>
	private int TutorialHpGaugeAnimType;
	private float TutorialHpGaugeAnimTimer;

	// ダメージ軽減リスト
	private List<UnitBase.DamageReductionData> ReductionList = new List<UnitBase.DamageReductionData>();

	//--------------------------------
	//  初期化処理
	//--------------------------------
    /// <summary>
    /// 起動処理
    /// </summary>
	protected override void ChildAwake()
	{
		// The base awake runs first; the unit type and the animator are then set on top of it.
		base.ChildAwake();

		// ユニットタイプ
		this.UnitType = Share.UNIT_TYPE.KING;

		// アニメの取得
		this.ChildKingAnima = this.GetComponent<SprAnimControl>();
	}

    /// <summary>
    /// 開始直後処理
    /// </summary>
	protected override void StartAfter()
	{
		// 起動時処理
		this.CharStart();

		// HPゲージ作成
		this.SetHPGauge();

		// 攻撃判定用半径設定
		this.UnitRadiusSqr = this.UnitRadius * this.UnitRadius;

		// キング状態
		this.Stat = KingState.Standby;

		// キングアニメ状態
		this.CharAnimNum = KingAnimNum.Standby;

		// ピンチフラグ初期化
		this.IsPinch = false;

		// 被ダメージ設定
		this.IsDamaged = false;

		// 護衛情報リスト
		this.InitBodyguards();
	}


	//--------------------------------
	//  更新処理
	//--------------------------------
    /// <summary>
    /// 更新処理
    /// </summary>
	void Update ()
	{
		// On Win, a king still walking is snapped to its target before the result animation plays;
		// raid mode chooses the animation from the boss and time state.
		if(this.GameScript.GetGameStat() == SwipeBattle.GameStat.Win) {
			// バトル終了位置調整
			if(this.Stat == KingState.Walk) {
				TransformComponent.position = KingTargetPos;
			}
			if(this.SwipeBattleScript.IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID) {
				this.StartRaidWinLoseAnim();
			}else{
				// 決着アニメーション再生
				this.ChangeAnimation(KingAnimNum.Win);
			}
		}else if(this.GameScript.GetGameStat() == SwipeBattle.GameStat.WinSeq) {
			// 決着歩行
			this.MoveProc();
			// ゲージ処理
			this.UpdateHPGauge();
			// During WinSeq only the walk and the gauge update; the shared character update and
			// the tutorial animation are skipped.
			return;
		}else if(this.GameScript.GetGameStat() == SwipeBattle.GameStat.Lose
			|| this.GameScript.GetGameStat() == SwipeBattle.GameStat.TimeOver
			) {
			// 決着アニメーション再生
			if(this.SwipeBattleScript.IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID) {
				// Outside raids, a king at zero HP gets no Lose animation, so the Dead animation
				// stays.
				this.StartRaidWinLoseAnim();
			} else if(this.GetVitality() > 0.0f) {
				// 一応0の時は発動はなし
				this.ChangeAnimation(KingAnimNum.Lose);
			}
		}

		// ベース
		this.CharUpdate();

		// チュートリアルゲージアニメーション
		UpdateTutorialHPGaugeAnim();

		// HPゲージ作成
		this.UpdateHPGauge();
	}

    /// <summary>
    ///  移動処理
    /// </summary>
    public override void MoveProc()
    {
		// 移動状態
		if(this.Stat == KingState.Walk) {
			// The base MoveProc walks toward _TargetPosition, which StartMovePosition sets.
			base.MoveProc();

			// 移動完了
		 	if(this.KingTargetPos.z >= this.TransformComponent.position.z){

				// Arrival is tested by z alone: the king walks toward smaller z and stops once its
				// z is at or below the target z, snapping exactly onto the target.
				this.TransformComponent.position = this.KingTargetPos;
				this.MoveSpeed = 0.0f;
		 		this.Stat = KingState.Standby;
				if(this.GameScript.IsSortieLimit()) {
					this.ChangeAnimation(KingAnimNum.Limit);
				}else{
					this.ChangeAnimation(KingAnimNum.Standby);
				}

			// キング移動中
			}else{
				// アニメーション再生
				this.ChangeAnimation(KingAnimNum.Walk);
			}			

			// The clearing line sits JumpLineOffset from the king. For example, at z = 100 with
			// offset -5, player-1 obstacles, walls, traps and decoys at z >= 95 are invalidated.
			float line = this.TransformComponent.position.z + this.JumpLineOffset;
			List<UnitBase> _obstacleList = GameScript.GetUnitList(
				(unit) =>{
					return (unit.PlayerNumber == 1) && (unit.IsObstacle() || unit.IsWall() || unit.IsTrap() || unit.IsDecoy());
				}
			);
			foreach(UnitBase obstacle in _obstacleList) {
				// キングの場合には直線:直線+障害物位置+障害物半径の間ならば
				if(obstacle.TransformComponent.position.z >= line) {
					obstacle.StartObstacleInvalid();
				}
			}
		// キング静止中
		}else{
			// A zero translate leaves the king in place; InvincibleTimer keeps the Damage
			// animation for 1.4 s before the idle animation returns.
			this.TransformComponent.Translate(Vector3.zero);

			// 歩行アニメ再生中を除いて待機アニメーション
			if(this.InvincibleTimer >0.0f){
				this.InvincibleTimer -= Time.deltaTime;
			}else {
				// 現在アニメを見て、現在アニメが待機状態でなければ
				if(this.GameScript.IsSortieLimit()) {
					this.ChangeAnimation(KingAnimNum.Limit);
				}else{
					this.ChangeAnimation(KingAnimNum.Standby);
				}
			}
		}

    }

	//--------------------------------
	//  攻撃処理
	//--------------------------------
    /// <summary>
    /// キングの攻撃
    /// </summary>
	public override void AttackProc()
	{
	}


	// ----------------------------------------
	// ダメージ処理
	// ----------------------------------------

    /// <summary>
    /// ダメージを受ける処理
    /// </summary>
    /// <param name="damagedata">ダメージ情報</param>
    /// <returns>残HP</returns>
    public override float AddDamage(UnitBase.DamageData damagedata)
    {
		// バトル終了してるなら無敵
		if(this.GameScript.IsBattleEnded()){ return this.GetVitality(); }

		// 出現状態が変われない場合
		if(!this.IsActiveRampartNo(this.SwipeBattleScript.CurrentRampartNo) || this.IsDead()) { return 0.0f; }

		// Sums every reduction entry that matches the attacker's unit type, or has type NONE, and
		// the attack element, or has element NONE.
		float reduction = 0.0f;

		for(int i=0; i<this.ReductionList.Count; i++) {
			if(this.ReductionList[i].EUnitType == Share.UNIT_TYPE.NONE
				|| (damagedata.EAttacker != null && this.ReductionList[i].EUnitType == damagedata.EAttacker.UnitType)
				)
			{
				if(this.ReductionList[i].EElementType == Share.ELEMENT_TYPE.NONE
					|| this.ReductionList[i].EElementType == damagedata.EAttackElement
					)
				{
					reduction += this.ReductionList[i].EReductionValue;
				}
			}
		}
		// The total reduction is clamped into a damage multiplier. For example, 0.3 + 0.5 gives
		// cut 0.2, so 100 damage becomes 20; a total of 1.2 gives cut 0, so no damage.
		float cut = Mathf.Clamp(1.0f - reduction, 0.0f, 1.0f);

		// 減少
		damagedata.EDamage = damagedata.EDamage * cut;
		// A map with IsSkillResistDisable set zeros all damage to the king after the reduction.
		if(this.GameScript.QuestMap != null
			&&	this.GameScript.QuestMap.MapInfo != null
			&&	this.GameScript.QuestMap.MapInfo.IsSkillResistDisable
			)
		{
			// 全ダメージ無効
			damagedata.EDamage = 0.0f;
		}
		// While the tutorial makes the king invincible, lethal damage is capped at HP - 1. For
		// example, HP 50 and damage 80 give 49, so 1 HP remains.
		if(	this.SwipeBattleScript.tutorial != null
			&&	this.SwipeBattleScript.tutorial.IsKingInvincible()
			&& damagedata.EDamage >= this.GetVitality()
			)
		{
			// キングは無敵
			damagedata.EDamage = this.GetVitality() - 1.0f;
		}
		// ダメージ備考・小数点以下切り上げ
		damagedata.EDamage = Mathf.Ceil(damagedata.EDamage);

		// ベース
		float hp = base.AddDamage(damagedata);

		// ダメージを受けた
        if (this.GetMaxVitality() != hp) {
            // Set once HP differs from max and never cleared here; it records that the king has
            // taken damage at least once.
            this.IsDamaged = true;
		}
		//死亡したならHPゲージを破壊
		if(hp <= 0.0f) {
			// Death removes the gauge, runs the battle end check, stops the music, plays Dead,
			// spawns the death effect and shows the bodyguard objects.
			this.DestroyHPGauge();
			GameScript.BattleEndCheck();
			SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();

			// キング死亡アニメーション
			this.ChangeAnimation(KingAnimNum.Dead);

			// 死亡エフェクト生成
			this.EffectObject = Instantiate(
				this.ChildEffectPrefab,
				this.TransformComponent.position,
				this.TransformComponent.rotation
			)as GameObject;

			// 護衛演出
			this.SetBodyguardEffect(true);
		}else{

			// ダメージ時アニメーション
			ChangeAnimation(KingAnimNum.Standby);
			// Switching to Standby just before this makes ChangeAnimation restart Damage even when
			// Damage is already playing, because it ignores a request for the current animation.
			this.ChildKingAnima.InitBillboard();
			this.ChildKingSubAnima.InitBillboard();
			this.ChangeAnimation(KingAnimNum.Damage);
			// MoveProc counts this down while standing and holds off the Standby or Limit
			// animation until it expires.
			this.InvincibleTimer = 1.4f;

			// ピンチSE
			if(!this.IsPinch) {
				// For example, 150 / 1000 = 0.15 is at or below 0.2, so the looping sound starts;
				// IsPinch stops it from restarting until RepairVitality lifts HP above 20%.
				float rate = this.GetVitality() / this.GetMaxVitality();
				if(rate <= PINCH_HP_RATE) {
					SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_111", true, true, false);
					this.IsPinch = true;
				}
			}
		}

		return hp;
    }


    /// <summary>
    /// ダメージを回復
    /// </summary>
    /// <param name="damage">回復値</param>
    public override void RepairVitality(float damage)
    {
		base.RepairVitality(damage);

		// ピンチSE停止
		if(this.IsPinch) {
			// The pinch sound stops only once healing brings HP above 20% of max; a heal that
			// stays at 20% or below keeps it playing.
			float rate = this.GetVitality() / this.GetMaxVitality();
			if(rate > PINCH_HP_RATE) {
				SingletonMonoBehaviour<SoundPlayer>.Instance.StopSE("SE_111", true);
				this.IsPinch = false;
			}
		}
	}


	//--------------------------------
	//  再配置処理
	//--------------------------------
    /// <summary>
    /// 護衛の表示・非表示の切り替え
    /// </summary>
    /// <param name="Fg">表示・非表示</param>
	private void SetBodyguardEffect( bool Fg ) {
		// i from 1 to 8 builds the paths Pos01 to Pos08 under BoneSet.
		for(int i = 1; i <= 8; i++) {
			ChildKingSubAnima.transform.FindChild("BoneSet/Pos0"+i.ToString()+"/Hips/E_Lose_Pig01").gameObject.SetActive(Fg);
		}
	}


    /// <summary>
    /// HPゲージを作る
    /// </summary>
    public override void SetHPGauge()
    {
        // The gauge is created only once, filled to the current HP ratio and coloured by player
        // and element.
        if (HPGauge == null) {
            this.HPGauge = this.SwipeBattleScript.m_battle_properties.AddHPGaugeKing(
				this.GetVitality() / this.GetMaxVitality(),
			this.TransformComponent.position,
			this.GameScript.GetHPGaugeColor(this.PlayerNumber,this.ElementType)
			);
        }
    }


    /// <summary>
    ///  HPゲージの配置場所を返す
    /// </summary>
    /// <returns>配置場所</returns>
    public override Vector3 GetHPGaugeOffset()
    {
		// The king's gauge sits 5 units above its position, higher than smaller units.
		return new Vector3(0.0f, 5.0f, 0.0f);
	}


	// ----------------------------------------
	// チュートリアル演出
	// ----------------------------------------
    /// <summary>
    /// チュートリアルの体力↓↑アニメーションを開始
    /// </summary>
	public void StartTutorialHPGaugeAnim()
	{
		this.TutorialHpGaugeAnim = true;
		this.TutorialHpGaugeAnimType = 0;
		this.TutorialHpGaugeAnimTimer = 0.0f;
		// The gauge is shown explicitly, so it must already exist from SetHPGauge in StartAfter.
		this.HPGauge.SetActive(true);
	}

    /// <summary>
    /// 体力↓↑アニメーション更新
    /// </summary>
	private void UpdateTutorialHPGaugeAnim()
	{
		if(this.TutorialHpGaugeAnim) {
			// Time advances only during the TutorialExplain state, so the demo pauses in other
			// states.
			if(this.GameScript.GetGameStat() == SwipeBattle.GameStat.TutorialExplain) {
				this.TutorialHpGaugeAnimTimer += Time.deltaTime;
			}
			if(this.TutorialHpGaugeAnimTimer >= 1.0f) {
				// Each second moves through type 1, 2, then 0, setting HP to 66.66%, 33.33%, then
				// 100% of max.
				this.TutorialHpGaugeAnimType++;
				if(this.TutorialHpGaugeAnimType >= 3) {
					this.TutorialHpGaugeAnimType = 0;
				}
				switch(this.TutorialHpGaugeAnimType) {
					case 0: this.vitality = this.GetMaxVitality(); break;
					case 1: this.vitality = this.GetMaxVitality() * 0.6666f; break;
					case 2: this.vitality = this.GetMaxVitality() * 0.3333f; break;
				}
				// Subtracting instead of resetting keeps leftover time, so the steps stay one
				// second apart.
				this.TutorialHpGaugeAnimTimer -= 1.0f;
			}
		}
	}

    /// <summary>
    /// チュートリアルの体力↓↑アニメーションを停止
    /// </summary>
	public void EndTutorialHPGaugeAnim()
	{
		// Restores full HP, because the demo wrote into vitality directly.
		this.vitality = this.GetMaxVitality();
		this.TutorialHpGaugeAnim = false;
	}


	// ----------------------------------------
	// 初期化処理
	// ----------------------------------------
    /// <summary>
    /// ストップ時処理
    /// </summary>
    void OnDestroy()
    {
		// Removes the king's HP gauge together with the king.
		this.DestroyHPGauge();
    }


    /// <summary>
    /// 初期位置へ移動
    /// </summary>
	public void InitPosition()
	{
		this.TransformComponent.position = this.GetTargetPosition();
		// The current position also becomes the walk target, so ResetForContinue returns here
		// until a walk is started.
		KingTargetPos = this.TransformComponent.position;
	}


	// ----------------------------------------
	// 移動処理
	// ----------------------------------------
    /// <summary>
    /// 移動開始する
    ///    バトル終盤に新たな場所を成が卯与に指定し直す場合
    ///    すでにその位置より後ろにいた場合は移動はしない
    /// </summary>
	public void StartMovePosition()
	{
		Vector3 pos = this.GetTargetPosition();

		// A walk starts only when the target z is below the current z; a king already at or beyond
		// it stays put.
		if(this.TransformComponent.position.z > pos.z){
			// 目標地点が現在位置よりも前にいるなら
			// 移動開始
			KingTargetPos = pos;
			_TargetPosition = pos;	// where SwipeCharBase.MoveProc walks to
			Stat = KingState.Walk;
		}
	}

    /// <summary>
    /// 現在の目標地点を返す
    /// </summary>
    /// <returns>移動目標地点</returns>
	private Vector3 GetTargetPosition()
	{
		// x and y are kept and only z depends on the mode; WinSeq is checked first, so it
		// overrides the battle type.
		Vector3 pos = this.TransformComponent.position;
		if(this.GameScript.GetGameStat() == SwipeBattle.GameStat.WinSeq) {
			pos.z = this.GameScript.GetCameraPos().z + 18.0f;
		}else if(this.GameScript.IsTeamBattle()) {
			pos.z = this.SwipeBattleScript.forbiddenArea.GetBorderline() + this.DetectTeamLengthMiddle;
		}else if(this.GameScript.IsInvasionBattle()) {
			SwipeCharBase boss = this.GameScript.GetBoss(1, false);
			if(boss != null){
				// With no boss found, the king keeps its current z.
				pos.z = boss.TransformComponent.position.z + this.BattleKingDistance;
			}
		}else if(this.GameScript.IsBossBattle()) {
			if(this.GameScript.isBigBossMode) {
				float kingZ = 0;
				kingZ = QuestParameterData.GetRaidEventInfo(
					ShareRaid.Instance.GetRaidInfo().BossGuardianNo,
					ShareRaid.Instance.GetRaidInfo().Level > 1
				).KingZ;
				// A KingZ of 0 means none is configured, so the default is used. For example, a
				// wave manager at z 200 plus 32 gives z 232.
				if(kingZ == 0.0f){
					kingZ = this.BigBossKingZPosition;
				}
				pos.z = this.GameScript.GetEnableWaveManager().transform.position.z + kingZ;
			} else {
				pos.z = this.GameScript.GetEnableWaveManager().transform.position.z + this.KingZPosition;
			}
		}
		return pos;
	}

    /// <summary>
    /// ストーリー専用の移動処理。
    /// 移動終了処理だけは多機能と合わせておく
    /// </summary>
	public void AmbushMoveStop()
	{
		// Stops the walk where the king is, using the same finishing steps as arrival in MoveProc.
		KingTargetPos = this.TransformComponent.position;
		MoveSpeed = 0.0f;
		this.Stat = KingState.Standby;
		if(this.GameScript.IsSortieLimit()) {
			this.ChangeAnimation(KingAnimNum.Limit);
		}else{
			this.ChangeAnimation(KingAnimNum.Standby);
		}
	}


	// ----------------------------------------
	// 特殊攻撃防御エフェクト演出
	// ----------------------------------------

    /// <summary>
    /// ダメージ軽減処理を足す
    /// </summary>
    /// <param name="param">加算情報</param>
	public override void StartSpecialAttackEffect( SpecialAttackEffectParameter param )
	{
		switch( param.Type ){

		case SPECIAL_ATTACK_TYPE.DAMAGE_REDUCTION:
            {
				// Entries describing the same target, per IsSameTarget, are merged by adding their
				// speed and value, so one entry per target holds the running total.
				UnitBase.DamageReductionData reduction = new UnitBase.DamageReductionData(param.AddValue, param.MulValue, (int)param.EffectValue, param.ElementType);

				// リスト内から同じタイプを持つ効果量情報を引く
				int index = this.ReductionList.FindIndex( (data) => {
					return (data.IsSameTarget(reduction));
				});
				if(index >= 0) {
					// すでにある場合加算するのみ
					UnitBase.DamageReductionData temp = this.ReductionList[index];
					temp.EReductionSpeed += reduction.EReductionSpeed;
					temp.EReductionValue += reduction.EReductionValue;
					this.ReductionList[index] = temp;
				}else{
					// A new target gets its own entry, which AddDamage reads on the next hit.
					this.ReductionList.Add( reduction );
				}
			}
			break;
		}
	}

    /// <summary>
    /// ダメージ軽減処理を引く
    /// </summary>
    /// <param name="info">軽減者情報</param>
    /// <param name="param">削除情報</param>
	public override void EndSpecialAttackEffect(SwipeBattle.UseSpecialAttack info, SpecialAttackEffectParameter param )
	{
		switch( param.Type ){

		case SPECIAL_ATTACK_TYPE.DAMAGE_REDUCTION:
            {
				UnitBase.DamageReductionData reduction = new UnitBase.DamageReductionData(param.AddValue, param.MulValue, (int)param.EffectValue, param.ElementType);
				// リスト内から同じタイプを持つ効果量情報を引く
				int index = this.ReductionList.FindIndex( (data) => {
					return (data.IsSameTarget(reduction));
				});
				if(index >= 0) {
					// すでにある場合加算するのみ
					UnitBase.DamageReductionData temp = this.ReductionList[index];
					temp.EReductionSpeed -= reduction.EReductionSpeed;
					temp.EReductionValue -= reduction.EReductionValue;
					this.ReductionList[index] = temp;

					// Subtracts the same amounts StartSpecialAttackEffect added; an entry falls
					// out of the list once its value reaches zero or below.
					if(this.ReductionList[index].EReductionValue <= 0.0f) {
						// 指定ユニットが持つ効果量がなくなったら削除
						this.ReductionList.RemoveAt(index);
					}
				}
			}
			break;
		}
	}


	// ----------------------------------------
	// コンティニュー処理
	// ----------------------------------------
    /// <summary>
    /// コンティニュー復活時の処理をする
    /// </summary>
	public override void ResetForContinue()
	{
		// ベース
		base.ResetForContinue();

		// キングの初期初期化
		this.TransformComponent.position = this.KingTargetPos;
		// Continuing puts the king back at its last walk target, standing still.
		this.MoveSpeed = 0.0f;
		this.Stat = KingState.Standby;
		// ピンチフラグ
		this.IsPinch = false;

		// 死亡エフェクト削除
		if(this.EffectObject != null){
			Destroy(this.EffectObject);
			this.EffectObject = null;
		}

		// 護衛演出
		this.SetBodyguardEffect(false);

		// アニメ再生
		this.ChildKingAnima.InitBillboard();
		// Both animators are reset before Standby, mirroring the damage path.
		this.ChildKingSubAnima.InitBillboard();
		this.ChangeAnimation(KingAnimNum.Standby);
	}


	/// <summary>
	/// キャラアニメーション実行
	/// </summary>
	/// <param name="anim_num">指定アニメーション</param>
	private void ChangeAnimation(KingAnimNum anim_num ) {
		// もともと指定されているアニメーションと違った場合アニメーションを変更する
		if( this.CharAnimNum != anim_num ){
			this.CharAnimNum = anim_num;
			// Both the main and the background animator always get the same clip name.
			this.ChildKingAnima.StartAnim(AnimationName[(int)anim_num]);
			this.ChildKingSubAnima.StartAnim(AnimationName[(int)anim_num]);
		}
	}

    /// <summary>
    /// 初期化・護衛リスト作成
    /// </summary>
	private void InitBodyguards() {
		// Castle rank decides which BoneSet children are shown: below 10 hides children 2, 3, 6
		// and 7, below 30 hides 3 and 7, and 30 or more shows all of them.
		int level = GameDataHolder.Instance.CastleRank;

		// キングの護衛
	  	Transform pBoneSet = ChildKingSubAnima.transform.FindChild("BoneSet");
		for(int i=0; i<pBoneSet.childCount; i++) {
		  	var pChildNum = pBoneSet.GetChild(i);
		  	bool bShow = true;
			if(level < 10) {
				switch(i) {
					case 2:
					case 3:
					case 6:
					case 7:
						bShow = false;
						break;
				}
			}else if(level < 30) {
				switch(i) {
					case 3:
					case 7:
						bShow = false;
						break;
				}
			}
			if(bShow) {
				pChildNum.localPosition = new Vector3(pChildNum.localPosition.x,0, pChildNum.localPosition.z);
				pChildNum.gameObject.SetActive(true);
			}else {
				// Hidden bodyguards are also moved to local y 100000 as well as deactivated; shown
				// ones go back to y 0.
				pChildNum.localPosition = new Vector3(pChildNum.localPosition.x,100000, pChildNum.localPosition.z);
				pChildNum.gameObject.SetActive(false);
			}
		}
	}

	// キング負けアニメーション
	public void StartLoseAnim() {
		// Applies the same rule as Update on Lose: the raid choice, otherwise Lose only while HP
		// is above zero.
		if(this.SwipeBattleScript.IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.RAID) {
			this.StartRaidWinLoseAnim();
		}else if(this.GetVitality() > 0.0f){
			this.ChangeAnimation(KingAnimNum.Lose);
		}
	}
	private void StartRaidWinLoseAnim() {
		// A dead boss gives Win; time running out, or population lost before its end state, gives
		// Standby; anything else gives Lose.
		if(this.GameScript.GetBoss(1, false).IsDead()) {
			this.ChangeAnimation(KingAnimNum.Win);
		}else if(
			this.GameScript.GetTimeRemain() <= 0.0f
			|| (this.GameScript.IsLostPopulation() && !this.GameScript.IsLostPopulationEnd)
		) {
			this.ChangeAnimation(KingAnimNum.Standby);
		}else{
			this.ChangeAnimation(KingAnimNum.Lose);
		}
	}

}
