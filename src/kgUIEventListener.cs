using System.Collections;
using UnityEngine;

/// <summary>
/// UIEventListener that also tells of a long press: addLongPressedEvt calls its handler with true
/// once the press has been held for the given time, and with false on the release that ends it.
/// When the handler asks for it, the click that ends a long press is not passed on to onClick.
/// </summary>
public class kgUIEventListener : UIEventListener
{
	float m_longPressTime;
	BoolDelegate m_onLongPressed;
	bool m_cancelClickAfterLongPress;
	bool m_isLongPressed;
	IEnumerator m_waitLongPress;

	public static new kgUIEventListener Get(GameObject go)
	{
		kgUIEventListener listener = go.GetComponent<kgUIEventListener>();
		if (listener == null) listener = go.AddComponent<kgUIEventListener>();
		return listener;
	}

	public void addLongPressedEvt(float time, BoolDelegate evt, bool cancelClickAfterLongPress = false)
	{
		m_longPressTime = time;
		m_onLongPressed += evt;
		m_cancelClickAfterLongPress = cancelClickAfterLongPress;
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);

		if (isPressed)
		{
			m_isLongPressed = false;
			if (m_onLongPressed != null)
			{
				m_waitLongPress = WaitLongPress();
				StartCoroutine(m_waitLongPress);
			}
		}
		else
		{
			if (m_waitLongPress != null)
			{
				StopCoroutine(m_waitLongPress);
				m_waitLongPress = null;
			}
			if (m_isLongPressed && m_onLongPressed != null)
			{
				m_onLongPressed(gameObject, false);
			}
		}
	}

	void OnClick()
	{
		if (m_isLongPressed && m_cancelClickAfterLongPress)
		{
			m_isLongPressed = false;
			return;
		}
		m_isLongPressed = false;
		if (onClick != null) onClick(gameObject);
	}

	IEnumerator WaitLongPress()
	{
		yield return new WaitForSeconds(m_longPressTime);
		m_waitLongPress = null;
		m_isLongPressed = true;
		m_onLongPressed(gameObject, true);
	}
}
