/*
 * Runs a placed decoy unit that soaks damage and counts down remaining effect uses, shown by two
 * crystal children. ChildAwake clones the crystal templates under the unit, builds a parked Ghost
 * and a private crystal-break effect. AddDamage applies damage only in the decoy's active rampart
 * and breaks the crystal at zero HP. UpdateEffectCount decrements EffectCount, breaks the crystal
 * at zero and refreshes it through UpdateCrystal. Crash leaves the Ghost at the decoy's pose and
 * moves the unit off the field. IsEffectTarget decides which special attacks this decoy reacts to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static GameData;

/// <summary>
/// デコイクラス
/// </summary>
public partial class SwipeDecoy : SwipeCharBase
{
	// 脅威値
	public enum DECOY_TYPE {
		DECOY,			// デコイ
		REDUCTION,		// 脅威値設定
	};

	// 効果対象
	public enum TARGET_TYPE {
		ALL_DAMAGE_SP,		// 全体攻撃防御
		WHOLE_DAMAGE_SP,	// 敵全員攻撃防御
		SIMPLE_DAMAGE_SP,	// 近接攻撃防御
	}

	//--------------------------------
	//  定数
	//--------------------------------
	// 画像プレハブパス
	public const string DECOY_RESOURCE_PATH = "GamePrefab/E_Decoy_Obj";
	//--------------------------------
	//  プロパティ
	//--------------------------------
	// HPゲージ位置
	public UnityEngine.GameObject ChildHpGaugePosPlayer;
	/// <summary>
	/// The CPU gauge-position object also serves as the template for the Ghost built in ChildAwake.
	/// </summary>
	public UnityEngine.GameObject ChildHpGaugePosCpu;

    /// <summary> 青クリスタル </summary>
	[SerializeField] [Tooltip("クリスタル青")] public GameObject ChildCrystalPlayer;
    /// <summary> 赤クリスタル </summary>
	[SerializeField] [Tooltip("クリスタル赤")] public GameObject ChildCrystalCpu;

	// 脅威値
	public DECOY_TYPE Trouble;
	// 効果対象
	public TARGET_TYPE TargetType;
	// 減少地
	public float ReductionValue;

	// 効果回数
	public int EffectCount;
	// 減少地反映
	public bool IsDamageIgnore;

    //--------------------------------
    //  変数
    //--------------------------------
    // 配置予約オブジェクト
    private UnityEngine.GameObject Ghost;
	// 青クリスタル
	private UnityEngine.GameObject ChildCrystalPlayer2;
	// 赤クリスタル
	private UnityEngine.GameObject ChildCrystalCpu2;

	// 再生エフェクト
	private ParticleSystem CrystalCrashEffect;


	//--------------------------------
	//  初期化処理
	//--------------------------------
    /// <summary>
    /// 起動処理
    /// </summary>
	protected override void ChildAwake()
	{
		base.ChildAwake();

		// クリスタル生成
		ChildCrystalPlayer2 = Instantiate(ChildCrystalPlayer) as GameObject;
		// Both crystal clones are parented to the unit at local origin, so they follow it;
		// UpdateCrystal later picks which one is active.
		this.ChildCrystalPlayer2.transform.parent = this.TransformComponent;
		this.ChildCrystalPlayer2.transform.localPosition = Vector3.zero;
		ChildCrystalCpu2 = Instantiate(ChildCrystalCpu) as GameObject;
		this.ChildCrystalCpu2.transform.parent = this.TransformComponent;
		this.ChildCrystalCpu2.transform.localPosition = Vector3.zero;

		// ゴースト
		this.Ghost = Instantiate(ChildHpGaugePosCpu) as GameObject;
		// The Ghost is parked at y = 10000, out of view, until Crash moves it onto the decoy's
		// position and rotation.
		this.Ghost.transform.position = new Vector3(0.0f,10000.0f,0.0f);

		// 破壊再生エフェクト生成
		this.CrystalCrashEffect = Instantiate(this.GameScript.DecoyCrystalCrashEffect) as ParticleSystem;

		// ユニットタイプ
		this.UnitType = Share.UNIT_TYPE.DECOY;
	}


    /// <summary>
    /// 開始直後処理
    /// </summary>
	protected override void StartAfter()
	{
		// 起動時処理
		this.CharStart();
	}


	//--------------------------------
	//  更新処理
	//--------------------------------
    /// <summary>
    /// 更新処理
    /// </summary>
	protected void Update ()
	{
		// フレーム更新処理
		this.CharUpdate();
	}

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

		// ベース
		var hp = base.AddDamage(damagedata);
		// The crystal breaks as soon as the base damage result reaches zero or below; the early
		// returns above give the current HP when the battle has ended, and 0 when the decoy is
		// outside its rampart or already dead.
		if(hp <= 0.0f) {
			this.CrashCrystal();
		}

		// ベースの結果を戻す
		return hp;
    }

    /// <summary>
    /// クラッシュ処理
    /// </summary>
	public void Crash()
	{
		// 破壊エフェクト
		ParticleSystem ps = this.GameScript.DecoyCrashEffect;
		// Emits one particle at the decoy's position with zero velocity and the system's own
		// default size, lifetime and colour.
		ps.Emit(
			this.TransformComponent.position,
			Vector3.zero,
			ps.startSize,
			ps.startLifetime,
			ps.startColor
		);
		// 配置予約オブジェクト
		this.Ghost.transform.position = this.TransformComponent.position;
		this.Ghost.transform.rotation = this.TransformComponent.rotation;
		// ターゲット削除
		this.GameScript.CheckRemoveAllTarget(this);
		// 場外へ移動
		this.GameScript.MoveOutsideUnit(this,0.0f);
	}

    /// <summary>
    /// クリスタルのみ破壊
    /// </summary>
	public void CrashCrystal()
	{
		// Refreshing the crystal first makes its visibility match the current EffectCount before
		// the break effect plays.
		this.UpdateCrystal();
		// 破壊エフェクト
		ParticleSystem ps = this.CrystalCrashEffect;
		Transform pst = ps.transform;
		// Only x and z follow the decoy; the effect keeps its own height.
		pst.position = new Vector3(this.TransformComponent.position.x, pst.position.y, this.TransformComponent.position.z);
		ps.Emit(
			Vector3.zero,
			Vector3.zero,
			ps.startSize,
			ps.startLifetime,
			ps.startColor
		);
		// ターゲット削除
		this.GameScript.CheckRemoveAllTarget(this);
		SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_053", false, true, false);
	}


    /// <summary>
    /// エフェクト発動カウントアップ処理
    /// </summary>
	public void UpdateEffectCount()
	{
		// カウントダウン
		this.EffectCount--;

		// 破壊チェック
		if(this.EffectCount <= 0) {
			// クラッシュ
			this.CrashCrystal();
		}

		// クリスタル更新
		this.UpdateCrystal();
	}

    /// <summary>
    /// 破壊印エフェクト
    /// </summary>
	public void EmitEffect( List<UnitBase> unit_list, List<SwipeDecoy> decoy_list )
	{
		// EffectCount picks the effect: 1 gives the Re effect, 0 the Broken effect, and any other
		// value, including 2 or more or a negative count, keeps the Bl effect.
		ParticleSystem ps = this.GameScript.Decoy01_BlEffect;
		if(this.EffectCount == 1) {
			// Re
			ps = this.GameScript.Decoy01_ReEffect;
		}else if(this.EffectCount == 0) {
			// Broken
			ps = this.GameScript.Decoy01_Broken01Effect;
		}

		// 効果表示
		foreach(UnitBase tm in unit_list)
		{
			// リチャン or 割り込みスキルを発動しているキャラの効果発動は抑制する
			if(tm.IsRampart() && unit_list.Count > 1){
				// A rampart unit is skipped only when it shares the list with other units; if it
				// is the only entry it still gets the effect.
				continue;
			}

			// Decoys in unit_list are skipped here; decoys are handled only by the second loop.
			if(tm.IsDecoy()){ continue; }

			ps.Emit(
				tm.TransformComponent.position,
				Vector3.zero,
				ps.startSize,
				ps.startLifetime,
				ps.startColor
			);
		}

		// デコイも表示
		foreach(SwipeDecoy de in decoy_list)
		{
			// 回数残っている場合は処理しない
			if(de.EffectCount > 0){ continue; }

			// Reached only for decoys whose count is 0 or below, so only spent decoys show the
			// effect.
			ps.Emit(
				de.TransformComponent.position,
				Vector3.zero,
				ps.startSize,
				ps.startLifetime,
				ps.startColor
			);
		}

		// SE再生
		if( this.EffectCount > 0){
            // The sound plays only while this decoy still has uses left.
            SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_074", false, true, false);
		}

	}


	//--------------------------------
	//  ヘルパー関数
	//--------------------------------
    /// <summary>
    /// エフェクト対象か
    /// </summary>
    /// <returns>エフェクト対象か</returns>
	public bool IsEffectTarget( SpecialAttackEffectParameter param )
	{
		// Only DAMAGE special attacks can match; every other type returns false before the target
		// type is checked.
		if(param.Type != SPECIAL_ATTACK_TYPE.DAMAGE){ return false; }

		if(this.TargetType == TARGET_TYPE.ALL_DAMAGE_SP){
			// 全体攻撃防御
			return true;

		}else if(TargetType == TARGET_TYPE.WHOLE_DAMAGE_SP){
			// 敵全員攻撃防御
			if(param.Target == SPECIAL_ATTACK_TARGET.ALL
				|| param.Target == SPECIAL_ATTACK_TARGET.ENEMY_ALL
				)
			{
				// WHOLE_DAMAGE_SP matches only ALL and ENEMY_ALL targets.
				return true;
			}

		}else if(this.TargetType == TARGET_TYPE.SIMPLE_DAMAGE_SP){
			// 近接攻撃見る
			if(param.Target == SPECIAL_ATTACK_TARGET.PLAYER_NEAR_KING
				|| param.Target == SPECIAL_ATTACK_TARGET.ENEMY_NEAR_KING
				)
			{
				// SIMPLE_DAMAGE_SP matches only the two near-king targets, on either side.
				return true;
			}
		}

		// Reached when the target type did not match, e.g. a WHOLE_DAMAGE_SP decoy against a
		// PLAYER_NEAR_KING attack.
		return false;
	}


    /// <summary>
    /// ダメージ判定対象の基準ユニットを返す
    /// </summary>
    /// <param name="damage_owner">ダメージ与えたキャラ情報</param>
    /// <returns>ダメージ判定可能か</returns>

    public override bool IsCanAttackTargetUnit(UnitBase damage_owner = null)
    {
		// The inspector flag is returned as is, so a decoy is an attack target only when
		// IsDamageIgnore is set.
		return this.IsDamageIgnore;
    }


    /// <summary>
    ///  HPゲージの配置場所を返す
    /// </summary>
    /// <returns>配置場所</returns>
    public override Vector3 GetHPGaugeOffset()
    {
		// The gauge sits 3.5 units above the decoy's position.
		return new Vector3(0.0f, 3.5f, 0.0f);
	}


    /// <summary>
    /// 現在位置を維持して動かさない
    /// </summary>
    /// <returns>維持するか</returns>
    public override bool IsFixPosition()
    {
		// Always true, so the decoy keeps its placed position.
		return true;
    }


    /// <summary>
    /// ラインを乗り越える処理
    /// </summary>
    public override void StartObstacleInvalid()
    {
		// ターゲット削除
		this.GameScript.CheckRemoveAllTarget(this);
		// 場外へ移動
		this.Crash();
	}



    /// <summary>
    /// クリスタル反映
    /// </summary>
	public void UpdateCrystal()
	{
		// Crystal mapping: a count of 2 or more shows the player crystal, exactly 1 shows the CPU
		// crystal, and 0 or below hides both.
		if(this.EffectCount > 1) {
			// 通常
			this.ChildCrystalPlayer2.SetActive(true);
			this.ChildCrystalCpu2.SetActive(false);
		}else if(this.EffectCount == 1) {
			// ダメージ
			this.ChildCrystalPlayer2.SetActive(false);
			this.ChildCrystalCpu2.SetActive(true);
		}else{
			// 破壊
			this.ChildCrystalPlayer2.SetActive(false);
			this.ChildCrystalCpu2.SetActive(false);
		}
	}
}
