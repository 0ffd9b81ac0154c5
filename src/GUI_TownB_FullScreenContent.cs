/*
 * Holds serialized references to a close button and a content body, with no behaviour.
 */
using UnityEngine;

public class GUI_TownB_FullScreenContent : MonoBehaviour {
	
	[SerializeField] 
	private GameObject buttonClose ;
	
	[SerializeField]
	private GameObject contentBody;
}
