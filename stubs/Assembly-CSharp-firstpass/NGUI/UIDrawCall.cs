// Stand-in for NGUI's UIDrawCall (the NGUI plug-in): the batch that renders widgets, with its material.
// Nothing is rendered here, so widgets never have one.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public Material dynamicMaterial;
}
