/*
 * Gives a pressed button visual feedback: a press shrinks the target to 0.9 at once, and a release
 * eases it back to full size over 0.3 seconds with an overshoot; repeated calls with the same
 * value do nothing.
 */
using UnityEngine;

public class CityFactoryPivot : MonoBehaviour
{
	public Transform TargetTransform;
	bool			onPressStatus;


	void Awake()
	{
		if(TargetTransform == null) {
			TargetTransform = transform;
		}
		onPressStatus = false;
	}
	public void OnPress(bool _press)
	{
		if(onPressStatus != _press) {
			if(_press) {
				TargetTransform.localScale = Vector3.one * 0.9f;
			} else{
				iTween.ScaleTo( TargetTransform.gameObject ,
					iTween.Hash( "scale", Vector3.one ,
						"time",0.3f ,
						"easetype" , iTween.EaseType.easeOutBack ));
			}
			onPressStatus = _press;
		}
	}
}
