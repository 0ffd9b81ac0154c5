/*
 * Runs a ranged attack cycle. AttackProc captures the target and clears the damage flag, then an
 * "Attack" animation event fires an arrow particle on a gravity arc. A coroutine waits the
 * computed flight time before it shows the hit effect and deals damage. IsDamaged and AttackTarget
 * tie these steps together, and a target change before the shot zeroes AttackDuration so a new
 * cycle begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwipeTeam_Archer : SwipeTeam
{
	const int BULLET_MAX = 10;
	const float DEFAULT_GRAVITY = 8f;
	const float ARROW_SPEED = 0.5f;
	
	GUI_BattleB_BulletIcon BulletIcon; // 弾数アイコン.
	int BulletCount;
	/// <summary>
	/// Set once an arrow of the current cycle has dealt damage, so later arrows in the same cycle
	/// only show effects.
	/// </summary>
	bool IsDamaged;
	/// <summary>
	/// Target captured at the start of the cycle; shots and damage are dropped once TargetScript no
	/// longer matches it.
	/// </summary>
	UnitBase AttackTarget;
	
	// 生成.
	public SwipeTeam_Archer()
		: base()
	{
	}

	public override void AttackProc()
	{
		// A new cycle starts only when AttackDuration is zero or less, which EmitArrow forces
		// after a target change.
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
	
	// ターゲットに矢を放つ.
	public void EmitArrow(Vector3 _from, Vector3 _to)
	{
		// 回避判定.
		if(vitality <= 0f){ return; }
		
		// ターゲット変わっていたら攻撃タイミング延期.
		if(AttackTarget != TargetScript){
			if(!IsDamaged){
				// Zeroing lets the next AttackProc start a fresh cycle at the new target; once
				// damage has landed, the cycle runs out normally.
				AttackDuration = 0;
			}
			return;
		}
		
		// 座標差分.
		float dis = Vector3.Distance(_to, _from);
		
		float t = dis / ARROW_SPEED;
		Vector3 speed = (_to - _from).normalized * t;
		
		ParticleSystem emit = SwipeBattleScript.ArrowEffect;
		if( IsMiddleBoss() == true ){
			emit = SwipeBattleScript.Arrow02Effect;
		}
		
		// 重力加速.
		if(emit.gravityModifier == 0f){
			emit.gravityModifier = DEFAULT_GRAVITY;
		}
		float gravity = emit.gravityModifier * 9.8f;
		if(gravity == 0f){
			gravity = 9.8f;
		}
		// Lifts the launch by 2.5 × gravityModifier, which is 20 with the default 8, so the arrow
		// arcs.
		speed.y = speed.y + 5f * emit.gravityModifier * 0.5f;
		
		// 発射速度で発射にかかりそうな時間を計算.
		Vector2 _tv = new Vector2(speed.x, speed.z);
		float R = 1;
		// Speed is 2 × dis (dis / 0.5), so a level shot with dis 10 and radius 1 takes 10 / 20 =
		// 0.5 s; a radius above dis + 1 gives a negative time, which is set to 0 below.
		float _time = hitTime = (dis - (GetTargetUnitRadius()-R)) / _tv.magnitude;  
		if(_time<0f) _time = hitTime = 0f;
		
		// 矢を放つ.
		emit.Emit(_from, speed, emit.startSize, _time, emit.startColor);
		
		// ヒットエフェクト.
		Vector3 hitPos = _from;
		hitPos.x = hitPos.x + (speed.x * _time);
		// Uses the same gravity as the particles: speed.y 20, g 78.4 and t 0.5 give 10 − 9.8 = 0.2
		// above the launch point.
		hitPos.y = hitPos.y + (speed.y * _time - ((gravity*_time*_time)/2f));
		hitPos.z = hitPos.z + (speed.z * _time);
		StartCoroutine(delayShowArrowHitEffect(_time, hitPos));
	}
	
	// 矢のHitEffects.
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
			// For non-boss targets the effect moves toward the archer by 0.4 × target radius, for
			// example 0.8 for radius 2, and keeps the landing height.
			hitPos = (this.TransformComponent.position - _pos).normalized;
			hitPos = hitPos * GetTargetUnitRadius() * 0.4f + _pos;
			hitPos.y = _pos.y;
		}
		
		if( TargetScript == null || TargetScript.IsDamageInvalidUnit( this.UnitType ) == false ){
			SwipeBattleScript.ViewHitEffect(hitPos, 0f, HitEffectType);
		}
		if(!IsDamaged){
			AttackDamage();
			IsDamaged = true;
		}
	}

	// 攻撃のダメージ量の設定.
	private void AttackDamage()
	{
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

	// ダメージエフェクトオフセット値.
	public override float GetHitEffectOffset()
	{
		return -100; // ダメージエフェクトが出ないようにする.
	}

	// アニメーション切り替わり時のイベント処理（矢発射タイミング判定）.
	public override void AnimChangedAttack(Vector3 _basePos, float _allPlayAttackTime, string _animName)
	{
		// 矢発射.
		if(_animName.IndexOf("Attack") != -1){
			ShootArrow(_basePos);
		}
	}
	private void ShootArrow(Vector3 _basePos)
	{
		// With a target, it aims at the target's position raised by the shot offset and by the
		// target's own hit-effect offset; with no target, it shoots only in occupation mode, at
		// the marker.
		UnitBase _attackTarg = GetTarget();
		if(_attackTarg != null){
			Vector3 tempVec =  _attackTarg.TransformComponent.position - TransformComponent.position;
			
			if(TargetHitCheck(tempVec)){
				// 矢エフェクト.
				Vector3 from = _basePos;
				from.y = from.y + GetShotPosOffset();
				Vector3 to = _attackTarg.TransformComponent.position;
				to.y = to.y + GetShotPosOffset();
				to.y += _attackTarg.GetDamageHitEffectOffset();
				
				EmitArrow(from, to);
			}
		}
		else if( bOccupationMode ){
			Vector3 from = _basePos;
			from.y = from.y + GetShotPosOffset();
			
			Vector3 OccupationTargetPos = OccupationMarkerPos;
			// Scatters the landing spot back along z by 0 to half of OccupationRandomRange, so 0
			// to 2 for a range of 4.
			OccupationTargetPos.z -= Random.Range( 0.0f, OccupationRandomRange*0.5f );
			EmitArrow(from, OccupationTargetPos);
		}
	}

	// 弾数アイコンをセットする.
	protected override void SetBulletIcon(Vector3 _pos)
	{
		if(BulletIcon == null){
			BulletCount = CalcArrowIconCount();
			// ActionCount 15 passes 9, and ActionCount 0 passes −1.
			int _viewCount = Mathf.Clamp(BulletCount, 0, BULLET_MAX);  // アイコンは10個までしか表示しない.
			BulletIcon = SwipeBattleScript.m_battle_properties.AddBulletIcon(_pos, GetBulletIconOffset(), _viewCount - 1); // -1 == 配列の要素と考えて合わせる.
		}
	}

	// 弾数アイコンを更新する.
	protected override void UpdateBulletIcon(Vector3 _pos)
	{
		if((bool)BulletIcon){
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

	// 矢の数の算出.
	private int CalcArrowIconCount()
	{
		return ActionCount;		
	}
}
