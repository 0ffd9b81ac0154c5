/*
 * Damage number popup that plays a pop-in scale and shake each time it is enabled, then
 * deactivates itself after one second. damageValue only writes the label text.
 */
using System.Collections;
using UnityEngine;

public class GUI_BattleB_DamagePop : MonoBehaviour
{
	public UILabel label;

	public Transform trans;

	private Transform m_LabelTrans;

	public Vector3 emitPosition;

	public Vector3 emitScale = Vector3.one;

	private void Awake()
	{
		trans = base.transform;
		m_LabelTrans = label.transform;
	}

	private void OnEnable()
	{
		// Starts small, grows to 1.5 within 0.1 s, then settles to 1 over the next 0.1 s through a
		// delayed second tween.
		m_LabelTrans.localScale = Vector3.one * 0.1f;
		iTween.ScaleTo(label.gameObject, iTween.Hash("scale", Vector3.one * 1.5f, "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(label.gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", 0.1f, "delay", 0.1f, "easetype", iTween.EaseType.linear));
		// Shakes the whole popup up to 20 units on x and y for 0.2 s.
		iTween.ShakePosition(base.gameObject, iTween.Hash("amount", new Vector3(20f, 20f, 0f), "islocal", true, "time", 0.2f));
		StartCoroutine(Disable());
	}

	public int damageValue
	{
		set
		{
			label.text = value.ToString();
		}
	}

	private IEnumerator Disable()
	{
		yield return new WaitForSeconds(1f);
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
	}
}
