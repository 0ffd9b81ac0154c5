/*
 * Drives the text overlay of the gacha reveal. On enable it hides the three rarity widgets and the
 * message label and notes whether GachaOpen holds a message. PlayRarityTextAnimation shows the
 * widget for R, SR or UR and pops its child transforms in with staggered elastic scaling.
 * PlayMessageAnimation fades that widget out over 0.2 s, types the message one character at a
 * time, and then calls GachaOpen.OnCompleteAnimation so the closing click is allowed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GachaOpenEvent : MonoBehaviour {
	[SerializeField]
	private GachaOpen _gachaOpen;

	/// <summary>
	/// メッセージ表示があるかどうか
	/// </summary>
	private bool _hasMessage = false;

	[SerializeField]
	private UIWidget _rareTextWidget;
	
	[SerializeField]
	private UIWidget _superRareTextWidget;

	[SerializeField]
	private UIWidget _ultraRareTextWidget;

	[SerializeField]
	private Transform[] _rareTextChildren;

	[SerializeField]
	private Transform[] _superRareTextChildren;

	[SerializeField]
	private Transform[] _ultraRareTextChildren;

	private UIWidget _currentRarityWidget;

	[SerializeField]
	private UILabel _messageLabel;

	private void OnEnable () {

		_rareTextWidget.gameObject.SetActive(false);
		_superRareTextWidget.gameObject.SetActive(false);
		_ultraRareTextWidget.gameObject.SetActive(false);

		_messageLabel.text = string.Empty;
		_messageLabel.gameObject.SetActive(false);

		// The message is checked only here, so GachaOpen.message must already be set when this
		// object is enabled; a message set later is not typed.
		_hasMessage = !String.IsNullOrEmpty(_gachaOpen.message);
	}

	private void OnComplete () {}

	void PlayRarityTextAnimation()
	{
		// Rarity is read from the GachaOpen singleton, while the message comes from the serialized
		// _gachaOpen reference.
		switch(SingletonMonoBehaviour<GachaOpen>.instance.openRarity) {
		case Share.RARITY.R:
			RarityTextAnimation(_rareTextWidget, _rareTextChildren);
			break;
		case Share.RARITY.SR:
			RarityTextAnimation(_superRareTextWidget, _superRareTextChildren);
			break;
		case Share.RARITY.UR:
			RarityTextAnimation(_ultraRareTextWidget, _ultraRareTextChildren);
			break;
		default:
			// For N, HN or any other rarity no widget is shown, and the null makes
			// MessageAnimation skip its fade.
			_currentRarityWidget = null;
			break;
		}
	}

	void PlayMessageAnimation()
	{
		StartCoroutine(MessageAnimation());
	}

	void RarityTextAnimation(UIWidget w, Transform[] ts)
	{
		_currentRarityWidget = w;
		_currentRarityWidget.gameObject.SetActive(true);
		_currentRarityWidget.alpha = 1f;
		
		for (int i = 0; i < ts.Length; i++) {
			var t = ts[i];
			t.localScale = Vector3.zero;
			// Each child grows from 0 to 1 over 1 s, and child i starts i*0.05 s late, so the
			// third child (i=2) starts 0.1 s after the first.
			Hashtable hash = iTween.Hash("scale", Vector3.one, "time", 1f, "islocal", true, "delay", i*0.05f, "easetype", iTween.EaseType.easeOutElastic);
			iTween.ScaleTo(t.gameObject, hash);
		}
	}
	
	IEnumerator MessageAnimation()
	{
		if (_currentRarityWidget != null) {
			float time = 0f;
			float fadeTime = 0.2f;
			while (time < fadeTime) {
				time += Time.deltaTime;
				// The fade is linear: at time 0.1 of 0.2 s the alpha is 0.5. The last frame can
				// pass fadeTime, so alpha is then set to exactly 0 afterwards.
				_currentRarityWidget.alpha = 1f - (time/fadeTime);
				yield return null;
			}
			_currentRarityWidget.alpha = 0f;
		}

		// Without a message, the click collider is enabled as soon as the fade ends.
		if (!_hasMessage) {
			_gachaOpen.OnCompleteAnimation();
			yield break;
		}

		// メッセージを一文字ずつ、表示する
		_messageLabel.text = string.Empty;
		_messageLabel.AssumeNaturalSize();
		_messageLabel.gameObject.SetActive(true);

		string str = _gachaOpen.message;
		// i is incremented inside Substring, so the prefixes run from length 1 to the full length;
		// "abc" shows "a", "ab" and "abc" 0.05 s apart, and the label is resized to each one.
		for (int i = 0, imax = str.Length; i < imax;) {
			var char_i = str.Substring(0, ++i);
			_messageLabel.text = char_i;
			_messageLabel.AssumeNaturalSize();
			yield return new WaitForSeconds(0.05f); // 各文字の表示の時間間隔
		}

		_gachaOpen.OnCompleteAnimation();
		
	}
	
}
