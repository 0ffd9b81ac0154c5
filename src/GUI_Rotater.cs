/*
 * Spins its object about local z by length degrees every frame, not scaled by frame time.
 */
using UnityEngine;

public class GUI_Rotater : MonoBehaviour {
	public float length;
	private void Start () {
	}
	private void Update () {
		base.transform.Rotate(Vector3.forward * this.length);
	}
}
