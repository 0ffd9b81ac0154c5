/*
 * Base for tutorial windows: each enable registers a back handler that sends OnClick to the back
 * button, and grows the window from 0.9 to full scale in 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class GUI_Tutorial_BaseWindow : MonoBehaviour {
	public Transform trans;
	protected virtual void Awake() {
	}

	private BackNotifier backNotifier;
	[SerializeField]
	[FormerlySerializedAs("mzb")]
	private GameObject backButton;
	protected virtual void OnEnable() {
		if (backNotifier == null) {
			backNotifier = new BackNotifier(delegate () { 
				if (backButton != null) { 
					backButton.SendMessage("OnClick");
				}
			}, false, 0.5f);
		}
		BackObserver.config.Push(backNotifier);

		trans.localScale = Vector3.one * 0.9f;
		iTween.ScaleTo(this.gameObject, iTween.Hash(
			"scale", Vector3.one,
			"islocal", true,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutCubic));
	}
	/// <summary>
	/// Reverses the Push made in OnEnable; the handler itself is built once and reused on later
	/// enables.
	/// </summary>
	protected virtual void OnDisable() {
		BackObserver.config.Pop();
	}
	public void Show() {
		this.gameObject.SetActive(true);
	}
	public void Hide() {
		this.gameObject.SetActive(false);
	}
}
