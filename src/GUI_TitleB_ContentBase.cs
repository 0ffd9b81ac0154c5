/*
 * Base for the title panels: show toggles the GameObject's active state and hide is show(false),
 * so overriding show also changes hide.
 */
using UnityEngine;

public class GUI_TitleB_ContentBase : MonoBehaviour
{
	/* ==============================================================
	 * [Virtual Methods]
	 * ============================================================== */
	public virtual void show( bool flag=true )
	{
		gameObject.SetActive( flag );
	}

	public virtual void hide()
	{
		show(false);
	}
}
