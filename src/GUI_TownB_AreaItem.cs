/*
 * Holds an area item's title label and turns its icon's GameObject on or off.
 */
using UnityEngine;
using evrovel.unity;
public class GUI_TownB_AreaItem : MonoBehaviour
{
	[SerializeField]
	private UILabel			mTitle;

	[SerializeField]
	private UISprite		mIcon;

	public UILabel titleLabel
	{
		get { return mTitle; }
	}

	public void showIcon( bool show=true)
	{
		mIcon.gameObject.SetActive( show);
	}

	public void hideIcon( )
	{
		showIcon( false);
	}
}
