using UnityEngine;

/// <summary>
/// 街のキャラクタ(施設・水晶など)の基底クラス。
/// It makes the empty objects that town parts are hung on and spawns the loaded prefabs of the
/// "Maps" bundle.
/// </summary>
public class CityCharBase : MonoBehaviour
{
	/// <summary>アセットバンドル名。</summary>
	public const string BUNDLE_NAME = "Maps";

	/// <summary>空のオブジェクトを親の下に作ります。</summary>
	public static GameObject CreateObject(string name, GameObject parent)
	{
		return CreateObject(name, (parent != null) ? parent.transform : null);
	}

	/// <summary>空のオブジェクトを親の下に作ります。</summary>
	public static GameObject CreateObject(string name, Transform parent)
	{
		var obj = new GameObject(name);
		SetParent(obj, parent);
		return obj;
	}

	/// <summary>プレハブのインスタンスを親の下に作ります。読み込めないときはnull。</summary>
	public static GameObject SpawnPrefabInstance(string path, Transform parent)
	{
		if (string.IsNullOrEmpty(path)) return null;

		var prefab = TelretiaAssetBundle.Load(path, BUNDLE_NAME) as GameObject;
		if (prefab == null) return null;

		var obj = Instantiate(prefab) as GameObject;
		if (obj == null) return null;
		obj.name = prefab.name;
		SetParent(obj, parent);
		return obj;
	}

	static void SetParent(GameObject obj, Transform parent)
	{
		if (parent == null) return;
		var t = obj.transform;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		obj.layer = parent.gameObject.layer;
	}
}
