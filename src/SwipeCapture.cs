/*
 * Implements a trap unit that, when another player's team steps on it, burns a fuse for
 * EXPLOSION_WAIT_TIME and then stuns each enemy within RANGE for RIGIDITY_TIME. Update runs the
 * base character update, then the fuse, then the rearm countdown. is_hit_trap blocks further
 * triggers until RespawnTime has passed after the blast.
 */
using UnityEngine;

//
//  仕掛けトラップ
//
public partial class SwipeCapture : SwipeCharBase
{
	public const string		ASSET_PATH			= "GamePrefab/Trap/SwipeCapture_Obj";
	public const string		ASSET_EXPLOSION		= "Effects/Misc/E_TrapStun01";
	
	public			float			RANGE					= 10;			// 爆破範囲（半径）
	public			float			RIGIDITY_TIME			= 5;			// 硬直時間
	public			float			EXPLOSION_WAIT_TIME		= 1;			// 爆発までの導火線時間
	
	private			bool			is_hit_trap;
	private			float			explosion_timer;
	private			float			respawn_timer;
	private			GameObject		explosion_object;
	
	public			float			RespawnTime;
	
	/////////////////////////////////////////////////////////////////////////////
	//
	//      初期化（親オブジェクトからよばれる）
	//
	/////////////////////////////////////////////////////////////////////////////
	protected override void ChildAwake()
	{
		base.ChildAwake();
		
		UnitType	= Share.UNIT_TYPE.CAPTURE;
	}
	
	/////////////////////////////////////////////////////////////////////////////
	//
	//      初期化（親オブジェクトからよばれる）
	//
	/////////////////////////////////////////////////////////////////////////////
	protected override void StartAfter()
	{
		CharStart();
	}

	void Update ()
	{
		// 親チャーのアップデート
		CharUpdate();
		
		UpdateExplosion();
		UpdateReboot();
	}
	
	void StartExplosion()
	{
		explosion_timer		= EXPLOSION_WAIT_TIME;
	}
	
	//
	//  爆発更新
	//
	void UpdateExplosion()
	{
		if(!SwipeBattleScript.IsTimeProgress()) 
			return;
		// A positive timer means the fuse is burning; the fuse effect is created on its first
		// frame, and nothing counts down while battle time is stopped.
		if(explosion_timer > 0)
		{
			if(explosion_object == null)
			{
				explosion_object			= Instantiate(TelretiaAssetBundle.Load(ASSET_EXPLOSION)) as GameObject;
				explosion_object.transform.position	= TransformComponent.position;
			}
			
			explosion_timer					-= Time.deltaTime;
			if(explosion_timer<=0.0f)
			{
				float			calc_range		= RANGE;		// 爆破範囲（半径）
				// Hit checks take the squared radius, so RANGE 10 passes 100.
				float			calc_range2		= calc_range * calc_range;
			
				// Targets enemies alive relative to this trap's owner, and includes units that
				// ignore bomb traps only when isFlyingBombedTrap is set.
				System.Collections.Generic.List<UnitBase>	list_enemy	= SwipeBattleScript.GetUnitList(delegate(UnitBase unit) 
				{
					return (unit.IsAliveEnemy(PlayerNumber) 
					        && (SwipeBattleScript.isFlyingBombedTrap || ! unit.IsIgnoreBombTrap()));
				});
				foreach(UnitBase enemy in list_enemy)
				{
					//エネミーの当たり判定
					bool is_hit_enemy	= false;
					if(enemy.IsBoxCollider()) {
						is_hit_enemy	= enemy.BoxHitCheck(TransformComponent.position, calc_range2);
					}
					else {
						is_hit_enemy	= enemy.CheckRangeAttackArea(TransformComponent.position, calc_range2, enemy);
					}
					////////// 硬直させる
					if(is_hit_enemy)
					{
						enemy.StartStun(RIGIDITY_TIME);
					}
				}
				
				ParticleSystem		effect_p	= null;
				
				// Flash size follows the radius: up to 5 uses size 1, up to 10 size 2 and beyond
				// that size 3, so the default 10 uses size 2.
				if(calc_range <= 5)
				{
					effect_p		= SwipeBattleScript.FlashHit01EffectSize1;
				}
				else if(calc_range <= 10)
				{
					effect_p		= SwipeBattleScript.FlashHit01EffectSize2;
				}
				else
				{
					effect_p		= SwipeBattleScript.FlashHit01EffectSize3;
				}
				
				effect_p.Emit(TransformComponent.position, Vector3.zero, effect_p.startSize, effect_p.startLifetime, effect_p.startColor);
				
				Destroy(explosion_object);
				explosion_object		= null;
				explosion_timer	= 0;
				
				SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_155", false, true);
				
				// With RespawnTime 0 the rearm countdown never runs and the trap stays spent.
				respawn_timer	= RespawnTime;
			}
		}
	}
	
	//
	//  再使用更新
	//
	void UpdateReboot()
	{
		if(respawn_timer <= 0)
			return;
		
		respawn_timer				-= Time.deltaTime;
		if(respawn_timer <= 0)
		{
			is_hit_trap		= false;
			respawn_timer	= 0;
		}
	}
	
	//
	//  フィールドの仕様上
	//			ブロックなどの上に出現した場合の処置
	//
	public override bool IsFixPosition()
	{
		return true;
	}
	
	//
	//  フィールドの仕様上
	//			ブロックなどの上に出現した場合の処置
	//
	public override void StartObstacleInvalid()
	{
		// 復活を無効
		RespawnTime		= 0;
		respawn_timer	= 0;
		// Rearming is switched off; an untriggered trap is removed now, while a burning fuse still
		// finishes.
		if(!is_hit_trap) {
			SwipeBattleScript.DestroyUnit(this);
		}
	}
	
	//
	//  プレイヤーチームが踏む（全員クライアント）
	//
	public override void HitTeamTriggerEnter(SwipeTeam hit)
	{
		if(is_hit_trap == false) {
			// The trap's own team and teams that ignore bomb traps never trigger it.
			if(PlayerNumber != hit.PlayerNumber && hit.IsIgnoreBombTrap() == false) {
				StartExplosion();
				is_hit_trap	= true;
			}
		}
	}
	
	void OnDestroy()
	{
		// Removes a fuse effect still showing if the trap is destroyed mid-fuse.
		if(explosion_object != null) {
			Destroy(explosion_object);
			explosion_object	= null;
		}
	}
}
