/*
 * Runs a bomb-throwing attack cycle. AttackProc captures the target and resets the counters, and
 * the first "Attack" event of a cycle throws a bomb on a gravity arc. A coroutine waits the flight
 * time, then consumes one action and starts an explosion at the predicted landing point. Damage
 * comes from that explosion rather than from a hit check on AttackTarget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwipeTeam_Bomber : SwipeTeam
{
	const int BULLET_MAX = 10;
	const float DEFAULT_GRAVITY = 8f;
	const float BOMB_SPEED = 0.5f;
	
	/// <summary>
	/// Counts bombs thrown this cycle; ShootBomb aims at a target only while this is 0, so repeated
	/// Attack events throw one bomb.
	/// </summary>
	int AttackSubStep;
	bool IsDamaged;
	GUI_BattleB_BulletIcon BulletIcon; // 弾数アイコン.
	int BulletCount;
	UnitBase AttackTarget;

	// 生成.
	public SwipeTeam_Bomber()
		: base()
	{
	}

	public override void AttackProc()
	{
		if(AttackDuration <= 0f){
			AttackDuration = GetAttackDuration();
			AttackSubStep = 0;
			IsDamaged = false;
			// Captured here so EmitBomb can drop the throw if the target changes before the
			// animation event.
			AttackTarget = TargetScript;
			if(Stat != TeamStat.Attack){
				base.AttackProc();
			}else{
				PlayAnimAgan();
			}
		}
	}
	
	// ターゲットに爆弾を放つ.
	public void EmitBomb(Vector3 _from, Vector3 _to)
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
		
		// Counted after the target check, so a dropped shot leaves the count at 0.
		AttackSubStep++;
		
		// 座標差分.
		float dis = Vector3.Distance(_to, _from);
		
		float t = dis / BOMB_SPEED;
		Vector3 speed = (_to - _from).normalized * t;
		ParticleSystem emit = SwipeBattleScript.BombEffect;
		
		// 重力加速.
		if(emit.gravityModifier == 0f){
			emit.gravityModifier = DEFAULT_GRAVITY;
		}
		float gravity = emit.gravityModifier * 9.8f;
		if(gravity == 0f){
			gravity = 9.8f;
		}
		speed.y = speed.y + 5f * emit.gravityModifier * 0.5f;
		
		// 発射速度で発射にかかりそうな時間を計算.
		Vector2 _tv = new Vector2(speed.x, speed.z);
		float R = 1;
		// Clamped to [0, 0.5]: a level shot with dis 10 and radius 0 gives 11 / 20 = 0.55, which
		// is cut to 0.5.
		float _time = hitTime = Mathf.Clamp((dis - (GetTargetUnitRadius()-R)) / _tv.magnitude, 0f, BOMB_SPEED);  
		
		// 爆弾を放つ.
		emit.Emit(_from, speed, emit.startSize, _time, emit.startColor);
		
		// ヒットエフェクト.
		Vector3 hitPos = _from;
		hitPos.x = hitPos.x + (speed.x * _time);
		hitPos.y = hitPos.y + (speed.y * _time - ((gravity*_time*_time)/2f));
		// This predicted landing point becomes the explosion centre.
		hitPos.z = hitPos.z + (speed.z * _time);
		StartCoroutine(delayShowBombHitEffect(_time, hitPos));
	}
	
	// 爆弾のHitEffects.
	public IEnumerator delayShowBombHitEffect(float _time, Vector3 _pos)
	{
		yield return new WaitForSeconds(_time);
		UnitBase _attackTarg = GetTarget();
		// A dead or missing target cancels the explosion as well.
		if((_attackTarg==null) || _attackTarg.IsDead()){
			yield break;
		}
		if(!IsDamaged){
			AttackDamage(_pos);
			IsDamaged = true;
		}
	}

	// 攻撃のダメージ量の設定.
	private void AttackDamage(Vector3 _pos)
	{
		ReductionActionCount(); // 攻撃したので減算する.
		
		// 範囲攻撃のようなので、ここでダメージ判定.
		StartExplosion(_pos);
		
		SoundPlayer.Instance.PlaySE(GetAttackSEName(), false, true, false);
		if(IsPeriodicalSearch()){
			SearchTarget();
		}
	}

	// ダメージエフェクトオフセット値.
	public override float GetHitEffectOffset()
	{
		return -100;
	}

	// アニメーション切り替わり時のイベント処理（爆弾発射タイミング判定）.
	public override void AnimChangedAttack(Vector3 _basePos, float _allPlayAttackTime, string _animName)
	{
		if(_animName.IndexOf("Attack") != -1){
			ShootBomb(_basePos);
		}
	}
	private void ShootBomb(Vector3 _basePos)
	{
		UnitBase _attackTarg = GetTarget();
		// With a target but a bomb already thrown this cycle, control reaches the occupation-mode
		// branch below.
		if(_attackTarg != null && AttackSubStep == 0){
			Vector3 tempVec =  _attackTarg.TransformComponent.position - TransformComponent.position;
			if(TargetHitCheck(tempVec)){
				// 爆弾エフェクト.
				Vector3 from = _basePos;
				from.y = from.y + GetShotPosOffset();
				Vector3 to = _attackTarg.TransformComponent.position;
				// No hit-effect offset is added here, unlike the arrow shooters.
				to.y = to.y + GetShotPosOffset();
								
				EmitBomb(from, to);
			}
		}
		else if( bOccupationMode ){
			Vector3 from = _basePos;
			from.y = from.y + GetShotPosOffset();
			Vector3 OccupationTargetPos = OccupationMarkerPos;
			OccupationTargetPos.z -= Random.Range( 0.0f, OccupationRandomRange*0.5f );
			EmitBomb(from, OccupationTargetPos);
		}
	}

	// 弾数アイコンをセットする.
	protected override void SetBulletIcon(Vector3 _pos)
	{
		if(BulletIcon == null){
			BulletCount = CalcBulletIconCount();
			// Shows at most ten icons and passes the value as an index, so 3 bombs gives 2 and 0
			// gives −1.
			int _viewCount = Mathf.Clamp(BulletCount, 0, BULLET_MAX); // アイコンは10までしか表示しない.
			BulletIcon = SwipeBattleScript.m_battle_properties.AddBulletIcon(_pos, GetBulletIconOffset(), _viewCount - 1); // -1 == 配列の要素と考えて合わせる.
		}
	}

	// 弾数アイコンを更新する.
	protected override void UpdateBulletIcon(Vector3 _pos)
	{
		if((bool)BulletIcon){
			BulletCount = CalcBulletIconCount();
			int _viewCount = Mathf.Clamp(BulletCount, 0, BULLET_MAX);  // アイコンは10までしか表示しない.
			BulletIcon.bulletCount = _viewCount - 1;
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
	private int CalcBulletIconCount()
	{
		// This count falls through ReductionActionCount on each explosion, so the icons shrink as
		// bombs land.
		return ActionCount;		
	}
}
