/*
 * Walks a transform and all its descendants depth-first, setting each UIRect's updateAnchors
 * unless that object also has kgNguiIgnoreSetAnchorUpdate; the children of a skipped object are
 * still visited.
 */
using UnityEngine;

/// <summary>
/// evrovel nGUIutility
/// </summary>
public class kgNguiUtils{
	static public void SetAnchorUpdate(Transform anchor, UIRect.AnchorUpdate updateType){
		UIRect  uirect = anchor.GetComponent<UIRect>();
		if(uirect != null)
		{
			bool  isIgnor = uirect.GetComponent<kgNguiIgnoreSetAnchorUpdate>() != null;
			if(!isIgnor)
			{
				uirect.updateAnchors = updateType;
			}
		}
		int  childCnt = anchor.childCount;
		for(int i = 0; i < childCnt; i++)
		{
			Transform  child = anchor.GetChild(i);
			SetAnchorUpdate(child, updateType);
		}
	}
}
