/*
 * Floating popup that rises from emitPosition while fading in, then rises further and fades out
 * before deactivating. The m_isRemove flag makes the exit animation run at most once per Play.
 */
using System.Collections;
using UnityEngine;

public class GUI_BattleB_ChargePopup : MonoBehaviour
{
	public UISprite sprite;

	public Transform trans;

	public Vector3 emitPosition;

	private bool m_isRemove;

	public void Play()
	{
		StartCoroutine(StartPop());
	}

	private IEnumerator StartPop()
	{
		// Waits one frame before resetting state and placing the popup.
		yield return null;
		m_isRemove = false;
		trans.localPosition = emitPosition;
		iTween.MoveTo(base.gameObject, iTween.Hash("y", emitPosition.y + 30f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
		TweenAlpha.Begin(base.gameObject, 0.2f, 1f);
		// Stays visible for 1.2 s after the 0.2 s rise begins, then exits on its own.
		yield return new WaitForSeconds(1.2f);
		Remove();
	}

	public void Remove()
	{
		// Guards against a double exit when Remove is called both externally and from StartPop.
		if (!m_isRemove)
		{
			m_isRemove = true;
			StartCoroutine(RemoveAnim());
		}
	}

	private IEnumerator RemoveAnim()
	{
		iTween.MoveTo(base.gameObject, iTween.Hash("y", emitPosition.y + 60f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));
		TweenAlpha.Begin(base.gameObject, 0.2f, 0f);
		yield return new WaitForSeconds(0.2f);
		base.gameObject.SetActive(false);
	}
}
