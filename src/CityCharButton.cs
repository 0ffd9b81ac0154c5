/*
 * Treats each child model of a character group as a button entry, wrapping it in a
 * ButtonProperties record that caches its pivot, parts and colliders. ChildInit registers the
 * models with numbers starting at 1, and CheckButtonComponents (or a lazy call from a hit test)
 * fills in the cached components. Hit tests and press feedback look only at entries whose object
 * is active. Click raises the long or short event first, then calls the matching overridable hook,
 * and falls back to ButtonChildClick only when that hook returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CityCharButton: CityCharGroup
{
    [Serializable]
    public class ButtonProperties
    {
        public GameObject Obj;
        public int No;

        public CityFactoryPivot Pivot;
        public CityObjectBase[] ButtonParts;
        public Collider[] Colliders;


        public ButtonProperties(GameObject obj, int no = 0)
        {
            Obj = obj;
            No = no;
            Pivot = null;
            ButtonParts = null;
            Colliders = null;
        }

        /// <summary>
        /// Colliders are switched along with the object so a hidden button stops taking hits;
        /// before CheckComponents has filled Colliders, only the object itself is toggled.
        /// </summary>
        public bool Active
        {
            get
            {
                return Obj != null && Obj.activeSelf;
            }
            set
            {
                if(Obj != null)
                {
                    if(Colliders != null && Colliders.Length > 0)
                    {
                        foreach(Collider collider in Colliders)
                        {
                            collider.enabled = value;
                        }
                    }
                    Obj.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Rebuilds the cache from the object's hierarchy, where these lookups skip inactive
        /// children; Colliders keeps only parts whose mCollider is set, in part order.
        /// </summary>
        public void CheckComponents()
        {
            if (Obj != null)
            {
                Pivot = Obj.GetComponentInChildren<CityFactoryPivot>();
                ButtonParts = Obj.GetComponentsInChildren<CityObjectBase>();
            }
            else
            {
                Pivot = null;
                ButtonParts = null;
            }

            if (ButtonParts != null && ButtonParts.Length > 0)
            {
                Colliders = ButtonParts.Where((a) => a.mCollider != null).Select((a) => a.mCollider).ToArray();
            }
            else
            {
                Colliders = null;
            }

        }

        /// <summary>
        /// Fills the cache on first use; a match needs the object to be one of the parts' own
        /// GameObjects, so a child without its own part does not count.
        /// </summary>
        public bool IsButtonParts(GameObject obj)
        {
            GameObject clickObj = obj;
            if (ButtonParts == null)
            {
                CheckComponents();
            }
            return (clickObj != null && ButtonParts.Any((a) => a.gameObject == clickObj));
        }

        public void OnPress(bool isOn)
        {
            if (Pivot != null)
            {
                Pivot.OnPress(isOn);
            }
        }
    }


	private List<ButtonProperties> buttonObjList;
	/// <summary>
	/// Created on first read so counts and loops never meet a null list.
	/// </summary>
	public List<ButtonProperties> ButtonObjList
	{
		get
        {
            if (buttonObjList == null)
            {
                buttonObjList = new List<ButtonProperties>();
            }
            return buttonObjList;
        }
		protected set
		{
			buttonObjList = value;
		}
	}

    public int ButtonObjListCount
    {
        get
        {
            return ButtonObjList.Count;
        }
    }

    /// <summary>
    /// Picks the cursor anchor in priority order: the first entry with a pivot, else the first
    /// non-null collider of any entry, else this object's transform. Inactive entries are included
    /// here, unlike the hit tests.
    /// </summary>
    public Transform CursorPivot
    {
        get
        {
            List<ButtonProperties> l_tmp;
            l_tmp = ButtonObjList;
            {
                ButtonProperties ret = l_tmp.FirstOrDefault((a) => a.Pivot != null);
                if (ret != null)
                {
                    return ret.Pivot.gameObject.transform;
                }
            }

            foreach (var target in ButtonObjList.Where((a) => a.Colliders != null))
            {
                Collider wk = target.Colliders.FirstOrDefault((a) => a != null);
                if(wk != null)
                {
                    return wk.gameObject.transform;
                }
            }

            return this.gameObject.transform;    
        }
    }

	/// <summary>
	/// A null model is skipped but still uses up its number, so models A, null, B become entries 1
	/// and 3.
	/// </summary>
	public override void ChildInit ()
	{
        for (int i = 0; i < Length; i++)
        {
            this.AddButtonList(ChildModel[i], i + 1);
        }
	}

	public 	void AddButtonList(GameObject obj, int i)
	{
		if(obj == null)
		{
			return;
		}

        ButtonObjList.Add(new ButtonProperties(obj, i));
	}

    public void CheckButtonComponents()
    {
        if (ButtonObjListCount > 0 )
        {
            foreach (var buttonObj in ButtonObjList)
            {
                buttonObj.CheckComponents();
            }
        }
    }

    /// <summary>
    /// Returns true at the first active entry that owns the object.
    /// </summary>
    public bool IsButtonParts(GameObject targetObj)
    {
        if (targetObj != null && ButtonObjListCount > 0)
        {
            foreach (var buttonObj in ButtonObjList.FindAll((a) => a.Active))
            {
                if (buttonObj.IsButtonParts(targetObj))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public virtual void OnPress(bool isOn)
    {
        if(ButtonObjListCount > 0)
        {
            foreach (var target in ButtonObjList.FindAll((a) => a.Active))
            {
                target.OnPress(isOn);
            }
        }
    }

    /// <summary>
    /// Starting with empty handlers lets Click raise these without a null check.
    /// </summary>
    public event Action LongTouchedClickEvt = () => { };
    public event Action ShortTouchedClickEvt = () => { };

    /// <summary>
    /// The event fires even when the hook then handles the click; a short click raises
    /// ShortTouchedClickEvt, and ButtonChildClick runs only if ShortTouchedClick returns false.
    /// </summary>
    public void Click(bool isLongClick = true)
	{
        if (isLongClick)
        {
            LongTouchedClickEvt();
        }
        if(!isLongClick)
        {
            ShortTouchedClickEvt();
        }

        if (isLongClick && LongTouchedClick())
        {
            return;
        }
        if(!isLongClick && ShortTouchedClick())
        {
            return;
        }

        ButtonChildClick();
    }


    /// <summary>
    /// Subclasses override these; a hook returning true stops the fallback.
    /// </summary>
    public virtual void ButtonChildClick(){ }
    public virtual bool LongTouchedClick() { return false; }
    public virtual bool ShortTouchedClick() { return false; }
}
