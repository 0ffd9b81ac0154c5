/*
 * Handles a title-screen tap. Taps are ignored until bStarted is set. After that, the tapped
 * object's collider and the touch handler are switched off, and the configured method is sent to
 * the target by SendMessage, which accepts a missing receiver.
 */
using UnityEngine;

/// <summary>
/// 表示物全般
/// </summary>
public class GUI_Title_Properties : MonoBehaviour
{
	[SerializeField] GameObject	m_objFadeCompleteCallTarget;
	[SerializeField] string m_fadeCompleteCallFunction;
	
	[SerializeField] GameObject	m_touchHandler;

	public bool bStarted;
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnScreenTap( GameObject _obj )
	{
		if(bStarted == false)
			return;
		
		_obj.collider.enabled = false;
		m_touchHandler.SetActive(false);
		
		if( m_objFadeCompleteCallTarget != null && m_fadeCompleteCallFunction != string.Empty )
		{
			m_objFadeCompleteCallTarget.SendMessage(m_fadeCompleteCallFunction, SendMessageOptions.DontRequireReceiver );
		}
	}
}
