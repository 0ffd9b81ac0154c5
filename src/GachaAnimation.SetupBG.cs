using System;
using System.Collections;
using UnityEngine;

public partial class GachaAnimation
{
	/// <summary>
	/// Prepares the draw's background while the screen is faded out: the roller's background plane
	/// is shown with the camera of this scene, then onComplete runs one frame later, when the
	/// objects switched on in Play have been laid out.
	/// </summary>
	private IEnumerator SetupBG(Share.GACHA_TYPE type, Action onComplete)
	{
		this.camera.gameObject.SetActive(true);
		this.cardRollerBGMainPlane.gameObject.SetActive(true);
		yield return null;
		onComplete();
	}
}
