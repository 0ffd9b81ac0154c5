/*
 * Cycles a label through an array of strings, either in order or at random. show stores the texts,
 * resets the position and starts a coroutine that shows one text at once and then another every
 * interval seconds. showNextText can also be called directly to advance early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_LoadB_ChangeText : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel textLabel;

	[SerializeField]
	private float interval;

	private string[] texts;

	private int index;

	private IEnumerator coroutine;

	private bool isRandom = true;

	private int lastIndex = -1;

	private void OnDisable()
	{
		this.coroutine = null;
	}

	public void show(string title, string[] texts, bool random = true)
	{
		this.texts = texts;
		this.index = 0;
		this.isRandom = random;
		if (this.titleLabel != null)
		{
			this.titleLabel.text = title;
		}
		this.coroutine = this.updateCoroutine();
		base.StartCoroutine(this.coroutine);
	}

	private IEnumerator updateCoroutine()
	{
		for (;;)
		{
			this.showNextText();
			yield return new WaitForSeconds(this.interval);
		}
	}

	public void showNextText()
	{
		int num = this.texts.Length;
		if (this.isRandom)
		{
			// Rerolls while the pick matches the previous one, unless there is only one text; with
			// three texts and lastIndex 1, only 0 or 2 can be shown. lastIndex carries over
			// between show calls.
			do
			{
				this.index = UnityEngine.Random.Range(0, num);
			}
			while (num > 1 && this.index == this.lastIndex);
			this.textLabel.text = this.texts[this.index];
			this.lastIndex = this.index;
		}
		else
		{
			// Shows the current text, then wraps the index, so three texts run 0, 1, 2, 0.
			this.textLabel.text = this.texts[this.index];
			this.index++;
			this.index %= num;
		}
	}
}
