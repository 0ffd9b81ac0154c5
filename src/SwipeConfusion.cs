using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Confusion trap: when an enemy team steps on it, it goes off after a short fuse and confuses
/// every enemy in ExplosionRange for EffectTime (AttackReduction is the confused units' move
/// power, as AttackEffectConfusion hands it to StartConfusion). Spawned by SwipeSpawnPoint.
/// </summary>
public class SwipeConfusion : SwipeCharBase
{
	public const string ASSET_PATH = "GamePrefab/Trap/SwipeConfusion_Obj";

	public float EffectTime = 5f;		// 混乱時間.
	public float ExplosionRange = 10f;		// 効果範囲(半径).
	public float AttackReduction;		// 混乱中の移動力.
	public float EXPLOSION_WAIT_TIME = 1f;		// 爆発までの時間.
	public float RespawnTime;		// 再使用までの時間(0以下は一度きり).

	private bool isHitTrap;
	private float explosionTimer;
	private float respawnTimer;

	protected override void ChildAwake()
	{
		base.ChildAwake();
		UnitType = Share.UNIT_TYPE.CONFUSION;
	}

	protected override void StartAfter()
	{
		CharStart();
	}

	void Update()
	{
		CharUpdate();
		UpdateExplosion();
		UpdateReboot();
	}

	private void UpdateExplosion()
	{
		if(explosionTimer <= 0f || SwipeBattleScript.IsTimeProgress() == false) {
			return;
		}
		explosionTimer -= Time.deltaTime;
		if(explosionTimer > 0f) {
			return;
		}
		explosionTimer = 0f;
		float range2 = ExplosionRange * ExplosionRange;
		List<UnitBase> enemies = SwipeBattleScript.GetUnitList(delegate(UnitBase unit) {
			return unit.IsAliveEnemy(PlayerNumber) && (SwipeBattleScript.isFlyingBombedTrap || unit.IsIgnoreBombTrap() == false);
		});
		foreach(UnitBase enemy in enemies) {
			bool isHit = enemy.IsBoxCollider() ? enemy.BoxHitCheck(TransformComponent.position, range2) : enemy.CheckRangeAttackArea(TransformComponent.position, range2, enemy);
			if(isHit) {
				enemy.StartConfusion(EffectTime, AttackReduction);
			}
		}
		respawnTimer = RespawnTime;
	}

	private void UpdateReboot()
	{
		if(respawnTimer <= 0f) {
			return;
		}
		respawnTimer -= Time.deltaTime;
		if(respawnTimer <= 0f) {
			isHitTrap = false;
			respawnTimer = 0f;
		}
	}

	public override bool IsFixPosition()
	{
		return true;
	}

	/// <summary>敵チームが踏んだ時.</summary>
	public override void HitTeamTriggerEnter(SwipeTeam hit)
	{
		if(isHitTrap == false && PlayerNumber != hit.PlayerNumber && hit.IsIgnoreBombTrap() == false) {
			explosionTimer = EXPLOSION_WAIT_TIME;
			isHitTrap = true;
		}
	}
}
