using UnityEngine;

/// <summary>
/// The unit cell's NEW and protected marks, which the troop lists set (GUI_TownB_TroopsListView:
/// isNew from the new-troops flags, isProtected from the unit's protect flag). Written from those
/// callers: each shows or hides its mark on the cell; a cell without the mark keeps only the value.
/// </summary>
public partial class GUI_TownB_UnitSimpleView
{
	[SerializeField]
	private UISprite newMark;		// NEW
	[SerializeField]
	private UISprite protectMark;	// 保護

	private bool _isNew;
	private bool _isProtected;

	public bool isNew
	{
		get { return _isNew; }
		set
		{
			_isNew = value;
			if (newMark != null) { newMark.gameObject.SetActive(value); }
		}
	}

	public bool isProtected
	{
		get { return _isProtected; }
		set
		{
			_isProtected = value;
			if (protectMark != null) { protectMark.gameObject.SetActive(value); }
		}
	}
}
