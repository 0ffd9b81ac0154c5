/*
 * Deactivates its own GameObject when OnClickCloseBox is called; Start and Update are empty.
 */
using UnityEngine;

public class GUI_TownB_FullScreenWindow : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
	
	public void OnClickCloseBox(){
        gameObject.SetActive(false);
	}
}
