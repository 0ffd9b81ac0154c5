using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of battle GUI objects (damage pops, HP gauges, bullet icons, drop items...): hands out an
/// inactive child for reuse, or a new copy of the prefab under this object when none is free. The
/// objects go back to the pool by being deactivated (their Remove()).
/// </summary>
public class GUI_BattleB_ObjectPoolManager : MonoBehaviour {

	[SerializeField]
	public GameObject prefab;		// 生成元.
	[SerializeField]
	public int preInstanceCount;		// 最初に作っておく数.

	private List<GameObject> pool = new List<GameObject>();

	void Awake() {
		for(int i = 0; i < preInstanceCount; i++) {
			CreateInstance().SetActive(false);
		}
	}

	/// <summary>使っていない物を取り出す(無ければ作る).</summary>
	/// <param name="active">取り出した物を有効にするか.</param>
	public GameObject GetInstance(bool active) {
		GameObject instance = null;
		pool.RemoveAll(o => o == null);
		foreach(GameObject o in pool) {
			if(o.activeSelf == false) {
				instance = o;
				break;
			}
		}
		if(instance == null) {
			instance = CreateInstance();
		}
		instance.SetActive(active);
		return instance;
	}

	private GameObject CreateInstance() {
		GameObject instance = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject("PoolObject");
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		pool.Add(instance);
		return instance;
	}
}
