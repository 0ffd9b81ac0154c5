using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Values of the field objects that the troops read under other names.
/// </summary>
public partial class SwipeRampart : SwipeCharBase
{
	/// <summary>防壁の中心から奥の面までの距離(当たり判定の奥行きの半分).</summary>
	public float Depth {
		get {
			Collider col = GetComponent<Collider>();
			return (col != null) ? col.bounds.size.z * 0.5f : 0f;
		}
	}
}

// The values that SwipeSpawnPoint sets on the traps and field objects it spawns, under the names
// the spawn code uses; each one is the value the trap itself reads.

public partial class SwipeCapture : SwipeCharBase
{
	/// <summary>硬直時間(RIGIDITY_TIME).</summary>
	public float EffectTime { get { return RIGIDITY_TIME; } set { RIGIDITY_TIME = value; } }
	/// <summary>爆破範囲(RANGE).</summary>
	public float ExplosionRange { get { return RANGE; } set { RANGE = value; } }
}

public partial class SwipeSPDown : SwipeCharBase
{
	/// <summary>SPの減少量(mDownValue).</summary>
	public int effectDamage { get { return mDownValue; } set { mDownValue = value; } }
	/// <summary>効果範囲(mDownArea).</summary>
	public float ExplosionRange { get { return mDownArea; } set { mDownArea = value; } }
}

public partial class SwipeSelectTroopsTrap : SwipeCharBase
{
	/// <summary>部隊を選べない時間(mDurationTime).</summary>
	public float enableTime { get { return mDurationTime; } set { mDurationTime = value; } }
	/// <summary>効果範囲(mEffectArea).</summary>
	public float ExplosionRange { get { return mEffectArea; } set { mEffectArea = value; } }
}

public partial class SwipeMudTrap : SwipeCharBase
{
	/// <summary>効果時間.</summary>
	public float enableTime;
}

public partial class SwipeBarbedObstacle : SwipeCharBase
{
	/// <summary>モデルのPrefab.</summary>
	public GameObject testModel1;
	/// <summary>トゲのダメージ(TrapDamage).</summary>
	public float Damage { get { return TrapDamage; } set { TrapDamage = value; } }
	/// <summary>ダメージ間隔(TrapInterval).</summary>
	public float DamageInterval { get { return TrapInterval; } set { TrapInterval = value; } }
}

public partial class SwipeRiver : SwipeCharBase
{
	/// <summary>川の中の速度倍率(mFriendlySpeed).</summary>
	public float slowSpeedMulValue { get { return mFriendlySpeed; } set { mFriendlySpeed = value; } }
}

public partial class SwipeMarshy : SwipeCharBase
{
	/// <summary>モデルのPrefab(ChildBustResource).</summary>
	public GameObject ModelPrefab { get { return ChildBustResource; } set { ChildBustResource = value; } }
	/// <summary>沼の中の速度倍率(RateAddValue).</summary>
	public float MulSpeed { get { return RateAddValue; } set { RateAddValue = value; } }
}

public partial class SwipePoisonMarshy : SwipeCharBase
{
	/// <summary>モデルのPrefab(MarshyModel).</summary>
	public GameObject ObjLifePoint { get { return MarshyModel; } set { MarshyModel = value; } }
	/// <summary>毒のダメージ(mSlipDownTime).</summary>
	public float Damage { get { return mSlipDownTime; } set { mSlipDownTime = value; } }
	/// <summary>毒の間隔(mSlipDownTimeADD).</summary>
	public float DamageInterval { get { return mSlipDownTimeADD; } set { mSlipDownTimeADD = value; } }
}

public partial class SwipeMine : SwipeCharBase
{
	/// <summary>爆発ダメージ(ExplosionDamage).</summary>
	public float damageMulValue { get { return ExplosionDamage; } set { ExplosionDamage = value; } }
	/// <summary>爆発範囲(ExplosionDamageRadius).</summary>
	public float ExplosionRange { get { return ExplosionDamageRadius; } set { ExplosionDamageRadius = value; } }
}

public partial class SwipeDecoy : SwipeCharBase
{
	/// <summary>モデルのPrefab.</summary>
	public GameObject testModel;
	/// <summary>囮の種類(Trouble).</summary>
	public DECOY_TYPE DecoyType { get { return Trouble; } set { Trouble = value; } }
	/// <summary>脅威値(ReductionValue).</summary>
	public float Reduction { get { return ReductionValue; } set { ReductionValue = value; } }
	/// <summary>攻撃対象になれるか.</summary>
	public bool isCanAttackTarget = true;
}

public partial class SwipeWall : SwipeCharBase
{
	/// <summary>壁の種類(WallType).</summary>
	public WALL_TYPE wallType { get { return WallType; } set { WallType = value; } }
	/// <summary>壁越しの攻撃を禁止するか(IsPassAttackForbidden).</summary>
	public bool isForbidPassAttack { get { return IsPassAttackForbidden; } set { IsPassAttackForbidden = value; } }
	/// <summary>壁の効果(WallEffectParams).</summary>
	public GameData.WallEffectParameter[] effectParameter { get { return WallEffectParams; } set { WallEffectParams = value; } }
}

public partial class SwipeAmbush : SwipeCharBase
{
	/// <summary>伏兵が出す兵の出現情報(SpawnTiming).</summary>
	public SwipeSpawnPoint.SpawnParameter Parameter { get { return SpawnTiming; } set { SpawnTiming = value; } }
}

public partial class SwipeObstacle : SwipeCharBase
{
	/// <summary>モデルのPrefab(ObstacleModel).</summary>
	public GameObject testModel { get { return ObstacleModel; } set { ObstacleModel = value; } }
}

public partial class SwipeSpawnPoint : MonoBehaviour
{
	/// <summary>防壁番号(rampartNo).</summary>
	public int RampartNo { get { return rampartNo; } set { rampartNo = value; } }
	/// <summary>登録されたドロップ(dropItem).</summary>
	public Share.DropItemData dropDataList { get { return dropItem; } }
}

public partial class BattleTutorial : MonoBehaviour
{
	/// <summary>
	/// A tutorial drop row read by WaveManager: numS is the wave and numE the spawn point that
	/// drops the fixed item itemNo (one of it) from the pool poolType.
	/// </summary>
	public partial struct TutorialDropItem {
		public int WaveNo { get { return numS; } }
		public int SpawnPointNo { get { return numE; } }
		public SwipeSpawnPoint.SPAWN_UNIT_TYPE UnitType { get { return unitType; } }
		public int DropType { get { return poolType; } }
		public int DropId { get { return itemNo; } }
		public int DropNum { get { return 1; } }
	}
}

public partial class WaveManager : MonoBehaviour
{
	/// <summary>ボスが出るウェーブか(どれかのスポーン地点がボスを出す).</summary>
	public bool IsBossWave {
		get {
			if(spawnPointLists == null) {
				return false;
			}
			foreach(List<SwipeSpawnPoint> list in spawnPointLists) {
				if(list == null) {
					continue;
				}
				foreach(SwipeSpawnPoint point in list) {
					if(point != null && point.SpawnParameters != null && System.Array.Exists(point.SpawnParameters, p => p != null && p.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS)) {
						return true;
					}
				}
			}
			return false;
		}
	}
	public bool isWaveKing { get { return IsBossWave; } }
}

public partial class SwipeDecoy : SwipeCharBase
{
	/// <summary>囮が残り何回効果を受けるか(EffectCount).</summary>
	public int nDecoyLife { get { return EffectCount; } set { EffectCount = value; } }
}
