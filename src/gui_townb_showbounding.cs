/*
 * ポップアップ表示
 */
using UnityEngine;
using System;
using System.Collections;

public class GUI_TownB_ShowBounding : MonoBehaviour {
	/// ローカル変数
	private	Vector3			m_defaultScale;
	private	Action			m_onComplete			= () => {};

	/// メソッド
	public	event Action	onComplete
	{
		add    { m_onComplete += value; }
		remove { m_onComplete -= value; }
	}

	/// <summary>
	/// On each enable the current scale is saved and shrunk to 90%, then iTween grows it back over
	/// 0.2 s and calls callOnComplete, which fires the onComplete subscribers.
	/// </summary>
	private void	OnEnable()
	{
		Transform trans		= transform;
		m_defaultScale				= trans.localScale;
		trans.localScale		*= 0.9f;

		Hashtable args		= iTween.Hash(
								"scale",	m_defaultScale,
								"islocal",	true,
								"time",		0.2f,
								"easetype",	iTween.EaseType.easeOutCubic,
								"oncomplete","callOnComplete"); 
		iTween.ScaleTo(gameObject, args);
	}
	private void	OnDisable()
	{
		// Restoring the saved scale means that a disable during the tween does not make the next
		// enable start from a shrunk size.
		transform.localScale = m_defaultScale;
	}

	private void	callOnComplete() { m_onComplete(); }
}
