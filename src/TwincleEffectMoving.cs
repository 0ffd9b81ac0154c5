/*
 * Moves a target around an ellipse centred on its parent, advancing the angle two radians per
 * second. The target is mirrored horizontally while it is in the lower half; with speed 100, x
 * spans ±100 and y spans ±75.
 */
using UnityEngine;

public class TwincleEffectMoving : MonoBehaviour
{
	[SerializeField]	private Transform	twincle_ = null;
	[SerializeField]	private float		theta_ = 0.0f;
	private float		boundWidth_ = 0.0f;
	[SerializeField]	private float		speed_ = 100.0f;

	void Update()
	{
		if ( twincle_ == null ) {
			return;
		}

		float dx = Mathf.Cos( theta_ ) * speed_;
		float dy = Mathf.Sin( theta_ ) * speed_;

		twincle_.localPosition = new Vector3( dx, dy * 0.75f, 0.0f );

		theta_ += Time.deltaTime * 2.0f;
		twincle_.localScale	= new Vector3( ( dy > 0.0f ) ? 1.0f : -1.0f, 1.0f, 1.0f );
	}
}
