/*
 * Moves a tap effect to the pointer on each left-button press and restarts its sprite animation.
 */
using UnityEngine;

public class GUI_TownB_TapEffect : MonoBehaviour
{
	[SerializeField] UIRoot			uiRoot;
	[SerializeField] Transform		touchEffectTransform;
	[SerializeField] UISpriteAnimation	touchEffectAnim;
	
	void Awake()
	{
		// The effect is parked far off-screen until the first tap.
		this.touchEffectTransform.localPosition = Vector3.one * 9999.0f;
	}
	
	void Update ()
	{
		if(Input.GetMouseButtonDown(0)){
			// The pointer's pixel position is scaled by the root's ratio into UI local units.
			this.touchEffectTransform.localPosition = Input.mousePosition*uiRoot.ScreentRatio;
			this.touchEffectAnim.ResetToBeginning();
		}
	}
}
