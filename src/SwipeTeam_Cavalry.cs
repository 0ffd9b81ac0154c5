/*
 * Runs a melee attack cycle on a timer instead of a projectile. AttackProc resets the cycle, and
 * UpdateAttackDamageTime adds Time.deltaTime until 0.4 s pass, then lands one blow. In occupation
 * mode, attack events throw a rock.
 */
using UnityEngine;

public class SwipeTeam_Cavalry : SwipeTeam
{
	const float DEFAULT_GRAVITY = 8f;
	const float DAMAGE_TIME = 0.4f;
	
	bool IsDamaged;
	float DamageTimer;
	UnitBase AttackTarget;
	
	// 生成.
	public SwipeTeam_Cavalry()
		: base()
	{
	}
	
	public override void InitStatAfter()
	{
		RotationSpeed = 8f;
	}
	
	public override void AttackProc()
	{
		if(AttackDuration <= 0f){
			// The cycle lasts at least DAMAGE_TIME so the blow lands before it ends; a 0.25 s
			// duration becomes 0.4 s.
			AttackDuration = Mathf.Max(GetAttackDuration(), DAMAGE_TIME);
			IsDamaged = false;
			DamageTimer = 0f;
			AttackTarget = TargetScript;
			if(Stat != TeamStat.Attack){
				base.AttackProc();
			}else{
				PlayAnimAgan();
			}
		}
	}
	protected override void UpdateAttackDamageTime()
	{
		if(!IsDamaged){
			DamageTimer += Time.deltaTime;
			if(DamageTimer >= DAMAGE_TIME){
				IsDamaged = true;
				AttackDamage();
			}
		}
	}

	// 攻撃のダメージ量の設定.
	private void AttackDamage()
	{
		if(AttackTarget != TargetScript){
			// Zeroing the duration starts a new cycle at the new target.
			AttackDuration = 0f;
			return;
		}
		// A cycle with no target (on the occupation marker, hit by the rock at the cycle's start)
		// lands no blow here.
		if(TargetScript == null){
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

	public override bool IsAttacking()
	{
		// True only after the cycle's blow has landed, until AttackProc resets it.
		return IsDamaged;
	}
	
	// ダメージエフェクトオフセット値.
	public override float GetHitEffectOffset()
	{
		return Random.Range(-0.2f, 0.5f);
	}

	// アニメーション切り替わり時のイベント処理.
	public override void AnimChangedAttack(Vector3 _basePos, float _allPlayAttackTime, string _animName)
	{
		if(_animName.IndexOf("Attack") != -1){
			if(bOccupationMode){
				ShootRock(_basePos);
			}
			else{
				base.AnimChangedAttack( _basePos, _allPlayAttackTime, _animName );
			}
		}
	}
}
