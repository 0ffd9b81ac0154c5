using UnityEngine;

/// <summary>
/// This is a struct, so setting isUsed on a copy leaves the stored element unchanged.
/// </summary>
public struct PreInstancedObject
{
	public bool isUsed;
	public GameObject obj;

	/// <summary>A made team's object enters the pool unused.</summary>
	public static implicit operator PreInstancedObject(GameObject go)
	{
		return new PreInstancedObject { obj = go };
	}
}
