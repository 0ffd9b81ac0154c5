// Stand-in for iTween's iTweenPath helper (the iTween plug-in): a named list of nodes that GetPath hands back.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(pathName)) paths[pathName.ToLowerInvariant()] = this;
	}

	void OnDisable()
	{
		if (!string.IsNullOrEmpty(pathName)) paths.Remove(pathName.ToLowerInvariant());
	}

	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path;
		if (requestedName != null && paths.TryGetValue(requestedName.ToLowerInvariant(), out path)) return path.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
