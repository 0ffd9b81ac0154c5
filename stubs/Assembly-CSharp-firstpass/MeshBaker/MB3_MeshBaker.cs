// Stand-in for Mesh Baker's MB3_MeshBaker (the Mesh Baker plug-in): it keeps the set of objects to combine;
// building the combined mesh is rendering work and is not done here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MB3_MeshBaker : MonoBehaviour
{
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
	{
		if (deleteGOs != null)
		{
			foreach (GameObject go in deleteGOs) mObjects.Remove(go);
		}
		if (gos != null)
		{
			foreach (GameObject go in gos)
			{
				if (go != null && !mObjects.Contains(go)) mObjects.Add(go);
			}
		}
		return true;
	}

	public bool UpdateGameObjects(GameObject[] gos, bool recalcBounds, bool updateVertices, bool updateNormals, bool updateTangents,
		bool updateUV, bool updateUV1, bool updateUV2, bool updateColors, bool updateSkinningInfo)
	{
		if (gos == null) return true;
		foreach (GameObject go in gos)
		{
			if (!mObjects.Contains(go)) return false;
		}
		return true;
	}

	public void Apply() { }

	public void Apply(bool triangles, bool vertices, bool normals, bool tangents, bool uvs, bool colors, bool uv1, bool uv2, bool bones,
		Action<Mesh> uv2GenerationMethod) { }
}
