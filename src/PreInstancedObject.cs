using UnityEngine;

/// <summary>
/// This is a struct, so setting isUsed on a copy leaves the stored element unchanged.
/// </summary>
public struct PreInstancedObject
{
	public bool isUsed;
	public GameObject obj;
}
