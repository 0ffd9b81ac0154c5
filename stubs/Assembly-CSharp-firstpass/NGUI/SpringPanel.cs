// Stand-in for NGUI's SpringPanel (the NGUI plug-in): moves a panel's local position to a target a little each
// frame (strength per second) until it gets there.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		float t = 1f - Mathf.Exp(-strength * Time.deltaTime);
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, t);
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
