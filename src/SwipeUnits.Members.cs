using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// More values of the field objects (walls, traps, waves) that the battle reads.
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
}

public partial class SwipeSPDown : SwipeCharBase
{
}

public partial class SwipeSelectTroopsTrap : SwipeCharBase
{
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
}

public partial class SwipeRiver : SwipeCharBase
{
}

public partial class SwipeMarshy : SwipeCharBase
{
}

public partial class SwipePoisonMarshy : SwipeCharBase
{
}

public partial class SwipeMine : SwipeCharBase
{
}

public partial class SwipeDecoy : SwipeCharBase
{
	/// <summary>モデルのPrefab.</summary>
	public GameObject testModel;
	/// <summary>攻撃対象になれるか.</summary>
	public bool isCanAttackTarget = true;
}

public partial class SwipeWall : SwipeCharBase
{
}

public partial class SwipeAmbush : SwipeCharBase
{
}

public partial class SwipeObstacle : SwipeCharBase
{
}

public partial class SwipeSpawnPoint : MonoBehaviour
{
}

public partial class BattleTutorial : MonoBehaviour
{
	/// <summary>
	/// A tutorial drop row read by WaveManager: numS is the wave and numE the spawn point that
	/// drops the fixed item itemNo (one of it) from the pool poolType.
	/// </summary>
	public partial struct TutorialDropItem {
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

	/// <summary>このウェーブのスポーン地点が出すボス1体分(ボスIDはスポーンパラメータのParameterNo).</summary>
	public class RuntimeData {
		public int BossID;
	}

	/// <summary>このウェーブで出るボスの一覧(スポーン地点の順、ボスのスポーンパラメータごとに1つ).</summary>
	public List<RuntimeData> GetRuntimeData() {
		List<RuntimeData> ret = new List<RuntimeData>();
		foreach(SwipeSpawnPoint point in gameObject.GetComponentsInChildren<SwipeSpawnPoint>()) {
			foreach(SwipeSpawnPoint.SpawnParameter parameter in point.SpawnParameters) {
				if(parameter.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS) {
					RuntimeData data = new RuntimeData();
					data.BossID = parameter.ParameterNo;
					ret.Add(data);
				}
			}
		}
		return ret;
	}

	/// <summary>ウェーブの決戦ボス: ボスID、倒すまでに出る数、次に決戦になるまでの時間.</summary>
	public class Boss {
		public int id;
		public int totalCount;
		public float nextDecisionTime;
	}
	private Boss decisionBoss;
	private bool isActiveLV2Decision;
	public void SetActiveLV2Decision(bool isActive) {
		isActiveLV2Decision = isActive;
	}

	/// <summary>決戦ボスのデータ: このウェーブにボスがいれば最初のボス(一度作ったものを返す). いなければnull.</summary>
	public Boss GetBossData() {
		if(decisionBoss == null) {
			List<RuntimeData> bosses = GetRuntimeData();
			if(bosses.Count > 0) {
				decisionBoss = new Boss();
				decisionBoss.id = bosses[0].BossID;
				decisionBoss.totalCount = 1;
			}
		}
		return decisionBoss;
	}
}

public partial class SwipeDecoy : SwipeCharBase
{
}
