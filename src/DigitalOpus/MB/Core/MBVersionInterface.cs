using UnityEngine;

namespace DigitalOpus.MB.Core
{
	/// <summary>
	/// Stand-in for Mesh Baker's version bridge: what MBVersion
	/// forwards to. MBVersionConcrete answers for the engine stand-in.
	/// </summary>
	public interface MBVersionInterface
	{
		string version();
		int GetMajorVersion();
		int GetMinorVersion();
		bool GetActive(GameObject go);
		void SetActive(GameObject go, bool isActive);
		void SetActiveRecursively(GameObject go, bool isActive);
		Object[] FindSceneObjectsOfType(System.Type type);
		bool IsRunningAndMeshNotReadWriteable(Mesh m);
		Vector2[] GetMeshUV1s(Mesh m, MB2_LogLevel logLevel);
		void MeshClear(Mesh m, bool t);
		void MeshAssignUV1(Mesh m, Vector2[] uv1s);
		Vector4 GetLightmapTilingOffset(Renderer r);
		Transform[] GetBones(Renderer r);
	}
}
