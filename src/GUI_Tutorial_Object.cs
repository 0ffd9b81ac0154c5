/*
 * Tutorial element whose one action is deactivating its own GameObject.
 */
using UnityEngine;

public class GUI_Tutorial_Object : MonoBehaviour
{
	public void Hide() {
		this.gameObject.SetActive(false);
	}
}
