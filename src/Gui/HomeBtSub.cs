/*
 * A home menu button that keeps its type, shows a received-count badge, and locks through the
 * isEnabled flag of its GUI_BasicButtonAnimation component.
 */
using UnityEngine;

namespace Gui
{
public class HomeBtSub : MonoBehaviour {

	[SerializeField]
	HomeButtonType buttonType;

	public HomeButtonType HomeButtonType {
		get { return buttonType; }
		set { buttonType = value; }
	}

	[SerializeField] protected UILabel m_MainLabel;
	[SerializeField] private UILabel m_ReceivedLabel;

	/// <summary>
	/// 通知バルーンを表示
	/// </summary>
	public int ReceivedNum {
		get { return _num;}
		set { 
			// The badge's parent object hides at zero; for example, -3 clamps to 0 and hides it.
			value = Mathf.Clamp ( value, 0, 99 ); // 最大数字は99
			_num = value;
			m_ReceivedLabel.transform.parent.gameObject.SetActive ( value != 0 );
			m_ReceivedLabel.text = value.ToString ();
		}
	}

	public bool IsButtonLocked {
		get {
			return !this.GetComponent <GUI_BasicButtonAnimation>().isEnabled;
		}
		set {
			this.GetComponent <GUI_BasicButtonAnimation>().isEnabled = !value;
		}
	}

	private int _num;
}
}
