/*
 * Caches the GameObject's collider in Awake so other code can read it from mCollider.
 */
using UnityEngine;

public class CityObjectBase : MonoBehaviour {
    public Collider mCollider;		// オブジェクトのコライダー

    public CityObjectBase() { }

//	=========================================================================

    void Awake()
    {
        mCollider = this.gameObject.collider;
	}
}
