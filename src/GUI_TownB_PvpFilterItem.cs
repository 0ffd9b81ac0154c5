using UnityEngine;

public class GUI_TownB_PvpFilterItem : MonoBehaviour
{
	[SerializeField] public UISprite _check;
	[SerializeField] public UILabel _label;

	bool m_CheckMarkFlag;
	/// <summary>
	/// Hides or shows the check sprite to match the flag; the label is left alone.
	/// </summary>
	public bool checkMarkFlag { get { return m_CheckMarkFlag; } set { m_CheckMarkFlag = value; _check.gameObject.SetActive(m_CheckMarkFlag); } }

	public void set(bool on, string text) {
		this.checkMarkFlag	= on;
		_label.text			= text;
	}

	// Use this for initialization
	void Start () { }
	
	// Update is called once per frame
	void Update () { }
}
