using UnityEngine;

namespace Gui
{
	[PrefabPathAttribute ("GUI/TapEffect")]
	public class TapEffect : SingletonMonoBehaviour<TapEffect>
	{
		private UISpriteAnimation _animation;
		private Transform _transform;
		private float _uiScale = 0.0f;



		protected override void ChildAwake ()
		{
			_animation = GetComponent<UISpriteAnimation> ();
			_transform = transform;
			// Parks the effect far off-screen until the first tap.
			_transform.localPosition = Vector3.one * 9999.0f;
		}

		private void Start ()
		{
			_uiScale = Root.Instance.uiRoot.pixelSizeAdjustment;
		}

		private void Update ()
		{
			if (Input.GetMouseButtonDown (0)) {
				// Screen pixels are multiplied by the UIRoot pixel size adjustment taken in Start, e.g. a
				// tap at (100, 50) with an adjustment of 2 lands at (200, 100).
				_transform.localPosition = Input.mousePosition * _uiScale;
				_animation.ResetToBeginning ();
			}
		}
	}
}
