using UnityEngine;

namespace DigitalOpus.MB.Core
{
	/// <summary>
	/// Stand-in for Mesh Baker's version bridge for the running engine: the version is 5.0,
	/// meshes are always readable, the second UV set is the mesh's uv2, lightmaps are untiled.
	/// </summary>
	public class MBVersionConcrete : MBVersionInterface
	{
		public string version() { return "5.0"; }
		public int GetMajorVersion() { return 5; }
		public int GetMinorVersion() { return 0; }
		public bool GetActive(GameObject go) { return go.activeInHierarchy; }
		public void SetActive(GameObject go, bool isActive) { go.SetActive(isActive); }

		public void SetActiveRecursively(GameObject go, bool isActive)
		{
			go.SetActive(isActive);
			foreach (Transform child in go.transform)
			{
				SetActiveRecursively(child.gameObject, isActive);
			}
		}

		public Object[] FindSceneObjectsOfType(System.Type type) { return Object.FindObjectsOfType(type); }
		public bool IsRunningAndMeshNotReadWriteable(Mesh m) { return false; }

		/// <summary>the mesh's second UV set; when it has none, a zero UV a vertex</summary>
		public Vector2[] GetMeshUV1s(Mesh m, MB2_LogLevel logLevel)
		{
			Vector2[] uv = m.uv2;
			if (uv == null || uv.Length == 0)
			{
				MB2_Log.Log(logLevel, "Mesh " + m.name + " has no uv2; using zeros.", MB2_LogLevel.info);
				uv = new Vector2[m.vertexCount];
			}
			return uv;
		}

		public void MeshClear(Mesh m, bool t) { m.Clear(); }
		public void MeshAssignUV1(Mesh m, Vector2[] uv1s) { m.uv2 = uv1s; }
		public Vector4 GetLightmapTilingOffset(Renderer r) { return new Vector4(1f, 1f, 0f, 0f); }

		public Transform[] GetBones(Renderer r)
		{
			SkinnedMeshRenderer skinned = r as SkinnedMeshRenderer;
			return (skinned != null) ? skinned.bones : new Transform[0];
		}
	}
}
