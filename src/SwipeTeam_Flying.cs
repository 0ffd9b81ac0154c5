/*
 * Runs a flying spear unit whose attack cycle matches the archer's, except that the spear flies
 * straight with no gravity. Damage is either an explosion at the landing point or a checked hit on
 * the captured target. While not charging, it reports certain attacker types as damage-invalid,
 * cannot target batteries and ignores marsh and bomb traps. It enters by rising, and during Rise
 * or Fall UpdateRisePos moves the HP gauge and bullet icon height to its billboard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwipeTeam_Flying : SwipeTeam
{
	const int BULLET_MAX = 10;
	const float DEFAULT_GRAVITY = 8f;
	const float ARROW_SPEED = 0.5f;
	
	GUI_BattleB_BulletIcon BulletIcon; // 弾数アイコン.
	int BulletCount;
	bool IsDamaged;
	UnitBase AttackTarget;

	public SwipeTeam_Flying()
		: base()
	{
	}

	public override void InitStatAfter()
	{
		HitEffectType = 6;
	}

	public override void AttackProc()
	{
		if(AttackDuration <= 0f){
			AttackDuration = GetAttackDuration();
			IsDamaged = false;
			AttackTarget = TargetScript;
			if(Stat != TeamStat.Attack){
				base.AttackProc();
			}else{
				PlayAnimAgan();
			}
		}
	}
	
	// ターゲットに槍を飛ばす.
	public void EmitArrow(Vector3 _from, Vector3 _to)
	{
		// 回避判定.
		if(vitality <= 0f){ return; }
		
		// ターゲット変わっていたら攻撃タイミング延期.
		if(AttackTarget != TargetScript){
			if(!IsDamaged){
				AttackDuration = 0;
			}
			return;
		}
		
		// 座標差分.
		float dis = Vector3.Distance(_to, _from);

		float t = dis / ARROW_SPEED;
		Vector3 speed = (_to - _from).normalized * t;

		ParticleSystem emit = SwipeBattleScript.SpearEffect;
		if( IsMiddleBoss() == true ){
			emit = SwipeBattleScript.Spear02Effect;
		}
		
		// 発射速度で発射にかかりそうな時間を計算.
		Vector2 _tv = new Vector2(speed.x, speed.z);
		float R = 1;
		// No gravity lift is applied; flight time is clamped to [0, 0.5], and the landing point
		// below follows a straight line.
		float _time = hitTime = Mathf.Clamp((dis - (GetTargetUnitRadius()-R)) / _tv.magnitude, 0f, ARROW_SPEED);  
		
		// 槍を放つ.
		emit.Emit(_from, speed, emit.startSize, _time, emit.startColor);
		
		// ヒットエフェクト.
		Vector3 hitPos = _from;
		hitPos.x = hitPos.x + (speed.x * _time);
		hitPos.y = hitPos.y + (speed.y * _time);
		hitPos.z = hitPos.z + (speed.z * _time);
		StartCoroutine(delayShowArrowHitEffect(_time, hitPos));
	}
	
	// 槍のHitEffects.
	public IEnumerator delayShowArrowHitEffect(float _time, Vector3 _pos)
	{
		yield return new WaitForSeconds(_time);
		UnitBase _attackTarg = GetTarget();
		if((_attackTarg==null) || _attackTarg.IsDead()){
			yield break;
		}

		// ヒットエフェクト出し位置調整
		Vector3 hitPos = _pos;
		if( TargetScript != null && !TargetScript.IsBoss() ){
			hitPos = (this.TransformComponent.position - _pos).normalized;
			hitPos = hitPos * GetTargetUnitRadius() * 0.4f + _pos;
			hitPos.y = _pos.y;
		}
		
		if( TargetScript == null || TargetScript.IsDamageInvalidUnit( this.UnitType ) == false ){
			SwipeBattleScript.ViewHitEffect(hitPos, 0f, HitEffectType);
		}
		if(!IsDamaged){
			AttackDamage(_pos);
			IsDamaged = true;
		}
	}

	// 攻撃のダメージ量の設定.
	private void AttackDamage(Vector3 _pos)
	{
		// Area mode applies when the battle flag is set or this unit has zero attack: one action
		// is consumed, and an explosion at the landing point deals damage without checking
		// AttackTarget.
		if (SwipeBattleScript.isFlyingRangeAttack || generalParam.Attack == 0f)
		{
			ReductionActionCount(); // 攻撃したので減算する.
			// 範囲攻撃のようなので、ここでダメージ判定.
			StartExplosion(_pos);

			SoundPlayer.Instance.PlaySE(GetAttackSEName(), false, true, false);
			if(IsPeriodicalSearch()){
				SearchTarget();
			}
		} else {
			// Otherwise it behaves like the archer, with a direct hit on the unchanged target.
			if(AttackTarget != TargetScript){
				return;
			}

			Vector3 tempVec =  TargetScript.TransformComponent.position - TransformComponent.position;
			if(TargetHitCheck(tempVec)){
				TargetAddDamage(GetAttackPower(), true, false); // 被ダメージ確定.
				SoundPlayer.Instance.PlaySE(GetAttackSEName(), false, true, false);
				// 範囲攻撃であれば再サーチ.
				if(IsPeriodicalSearch()){
					SearchTarget();
				}
			}
		}
	}

	// ダメージエフェクトオフセット値.
	public override float GetHitEffectOffset()
	{
		return -100; // ダメージエフェクトが出ないようにする.
	}

	// アニメーション切り替わり時のイベント処理（槍発射タイミング判定）.
	public override void AnimChangedAttack(Vector3 _basePos, float _allPlayAttackTime, string _animName)
	{
		// 槍発射.
		if(_animName.IndexOf("Attack") != -1){
			ShootArrow(_basePos);
		}
	}
	private void ShootArrow(Vector3 _basePos)
	{
		UnitBase _attackTarg = GetTarget();
		if(_attackTarg != null){
			Vector3 tempVec =  _attackTarg.TransformComponent.position - TransformComponent.position;
			if(TargetHitCheck(tempVec)){
				// 槍エフェクト.
				Vector3 from = _basePos;
				from.y = from.y + GetShotPosOffset();
				Vector3 to = _attackTarg.TransformComponent.position;
				to.y = to.y + GetShotPosOffset();
				// Aims at the target's hit-effect height, which for another flying unit is its
				// billboard height.
				to.y += _attackTarg.GetDamageHitEffectOffset();
				EmitArrow(from, to);
			}
		}
		else if( bOccupationMode ){
			Vector3 from = _basePos;
			from.y = from.y + GetShotPosOffset();
			
			Vector3 OccupationTargetPos = OccupationMarkerPos;
			OccupationTargetPos.z -= Random.Range( 0.0f, OccupationRandomRange*0.5f );
			EmitArrow(from, OccupationTargetPos);
		}
	}
	
	// 空から登場する.
	protected override void StartWalk()
	{
		ChangeStat(TeamStat.Rise, false);
		// The Rise state lasts as long as the appear animation.
		RiseDuration = myAppearFlying.GetPlayAnimTime(myAppearFlying.GetPlayAnimName());
	}
	
	// 飛行兵専用ダメージ判定.
	public override bool IsDamageInvalidUnit(Share.UNIT_TYPE _UnitType)
	{
		// A stunned or sleeping flyer never reports an attacker as invalid.
		if( IsStun() || IsSleeping() ){
			return false;
		}
		// While charging, no type is invalid. Otherwise each defence type extends the previous
		// list: 0 covers knight, cavalry and bomber, 1 adds wizard, and 2 adds archer; other
		// values cover only the battery case below.
		if(!IsCharge()){
			if(FlyingDeffenceType == 0){
				switch(_UnitType){
				case Share.UNIT_TYPE.KNIGHT:
				case Share.UNIT_TYPE.CAVALRY:
				case Share.UNIT_TYPE.BOMBER:
					return true;
				}
			} else if(FlyingDeffenceType == 1) {
				switch(_UnitType){
				case Share.UNIT_TYPE.KNIGHT:
				case Share.UNIT_TYPE.CAVALRY:
				case Share.UNIT_TYPE.BOMBER:
				case Share.UNIT_TYPE.WIZARD:
					return true;
				}
			} else if(FlyingDeffenceType == 2) {
				switch(_UnitType){
				case Share.UNIT_TYPE.KNIGHT:
				case Share.UNIT_TYPE.ARCHER:
				case Share.UNIT_TYPE.CAVALRY:
				case Share.UNIT_TYPE.BOMBER:
				case Share.UNIT_TYPE.WIZARD:
					return true;
				}
			}
			// When this battle flag is set, batteries are invalid for every defence type.
			if (SwipeBattleScript.isFlyingBatteryDamageInvalid && _UnitType == Share.UNIT_TYPE.BATTERY)
			{
				return true;
			}
		}
		return false;
	}
	
	// 飛行兵専用攻撃対象判定.
	public override bool IsCanAttackTargetUnit( UnitBase _UnitBase = null )
	{
		// A non-charging flyer cannot attack a battery; a null argument is allowed.
		if( _UnitBase && !IsCharge() && _UnitBase.IsBattery() ){
			return false;
		}
		return true;
	}
	
	// 飛行兵専用沼判定.
	public override bool IsIgnoreMarshy()
	{
		// Marsh, and bomb traps below, affect this unit only while it is charging.
		if(!IsCharge()){
			return true;
		}
		return false;
	}

	public override bool IsIgnoreObstacle()
	{
		// Depends only on the data flag, not on charging.
		if (IsIgnoreObstacleData)
		{
			return true;
		}
		return false;
	}
	
	// 飛行兵専用トラップ判定.
	public override bool IsIgnoreBombTrap()
	{
		if(!IsCharge()){
			return true;
		}
		return false;
	}
	
	// ダメージエフェクトオフセット値.
	public override float GetDamageHitEffectOffset()
	{
		// Archer and flying shooters add this to their aim height, so they aim at the billboard's
		// height.
		return myAppearFlying.GetBillboard(0).position.y;
	}
	
	// ヘルスゲージオフセット値.
	public override Vector3 GetHPGaugeOffset()
	{
		// The gauge sits 1 unit above the tracked height, so a height of 2 gives an offset of (0,
		// 3, 0).
		return new Vector3(0f, 1f+_hPGaugeHeight, 0f);
	}
	
	// ヘルスゲージを更新する.
	public override void UpdateHPGauge()
	{
		// Refreshes the height first so the gauge follows the rise or fall in the same update.
		UpdateRisePos();
		base.UpdateHPGauge();
	}

	// 弾数アイコンをセットする.
	protected override void SetBulletIcon(Vector3 _pos)
	{
		if(BulletIcon == null){
			BulletCount = CalcArrowIconCount();
			int _viewCount = Mathf.Clamp(BulletCount, 0, BULLET_MAX);  // アイコンは10個までしか表示しない.
			BulletIcon = SwipeBattleScript.m_battle_properties.AddBulletIcon(_pos, GetBulletIconOffset(), _viewCount - 1); // -1 == 配列の要素と考えて合わせる.
		}
	}

	// 弾数アイコンを更新する.
	protected override void UpdateBulletIcon(Vector3 _pos)
	{
		if((bool)BulletIcon){
			UpdateRisePos();
			// Replaces the incoming height with the tracked gauge height rather than adding to it.
			_pos.y = _hPGaugeHeight; // 弾数アイコンの高さ変更.

			BulletCount = CalcArrowIconCount();
			int _viewCount = Mathf.Clamp(BulletCount, 0, BULLET_MAX); // アイコンは10までしか表示しない.
			BulletIcon.bulletCount = _viewCount - 1; // -1 == 配列の要素と考えて合わせる.
			SwipeBattleScript.m_battle_properties.UpdateBulletIcon(BulletIcon, _pos);
		}
	}
	
	// 弾数アイコンを破棄する.
	public override void DestroyBulletIcon()
	{
		if((bool)BulletIcon){
			BulletIcon.Remove();
			BulletIcon = null;
		}
	}

	// 弾数の算出.
	private int CalcArrowIconCount()
	{
		return ActionCount;		
	}
	
	// 上昇位置と下降位置の更新.
	private void UpdateRisePos()
	{
		if(Stat == TeamStat.Rise || Stat == TeamStat.Fall){
			// Outside Rise and Fall the height is left as last tracked.
			_hPGaugeHeight = myAppearFlying.GetBillboard(0).position.y;
		}
	}
}
