/*
 * Turns this object every frame to face the same way as the given camera transform.
 */
using UnityEngine;

namespace Gui
{
	public class HomeTroopsBillboard : MonoBehaviour
	{
		[SerializeField]
		private Transform targetCam;

		private Transform trans;
		private Transform cachedTransform
		{
			get
			{
				if (trans == null)
				{
					trans = GetComponent<Transform>();
				}
				return trans;
			}
		}

		private void Awake()
		{
			if (targetCam == null)
			{
				// Removes only this component, so Update never runs without a camera.
				Destroy(this);
			}
		}

		private void Update()
		{
			cachedTransform.forward = targetCam.forward;
		}
	}
}
