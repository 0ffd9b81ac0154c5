/*
 * Destroys the GameObject carrying this component when SelfRemove is called.
 */
using UnityEngine;

public class GUI_BattleB_BattleStart : MonoBehaviour
{
	public void SelfRemove()
	{
		Object.Destroy(base.transform.gameObject);
	}
}
