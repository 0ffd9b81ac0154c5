/*
 * Base for side panels: show activates the panel and, when showing, its parent as well; hiding
 * leaves the parent active. The attribute tags a class with a menu type and an x/y offset, with z
 * fixed at 0.
 */
using UnityEngine;
using System;


public class GUI_TownB_SideContents : MonoBehaviour {
    public void show(bool isShow = true)
    {
        gameObject.SetActive(isShow);

        if (isShow)
            transform.parent.gameObject.SetActive(true);
    }
    public void hide()
    {
        show(false);
    }
	/// <summary>
	/// Does nothing unless a subclass overrides it.
	/// </summary>
	public virtual void setupLayout(GUI_TownB_ContentsLayout layout)
    {

    }
}


[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class GUI_TownB_SideContensAttribute : Attribute {
    string menuType;
    Vector3 offset;



	public GUI_TownB_SideContensAttribute( string _menuType, float x = 0, float y = 0 )
	{
        menuType = _menuType;
        this.offset = new Vector3(x, y, 0);
	}

    public string MenuType
    {
        get { return menuType; }
        private set { menuType = value; }
    }

    public Vector3 Offset
    {
        get { return offset; }
        private set { offset = value; }
    }
}
