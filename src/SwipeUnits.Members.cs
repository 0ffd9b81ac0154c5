using UnityEngine;

/// <summary>
/// Values of the field objects that the troops read under other names.
/// </summary>
public partial class SwipeRampart : SwipeCharBase
{
	/// <summary>防壁の中心から奥の面までの距離(当たり判定の奥行きの半分).</summary>
	public float Depth {
		get {
			Collider col = GetComponent<Collider>();
			return (col != null) ? col.bounds.size.z * 0.5f : 0f;
		}
	}
}
