/*
 * Makes a lighting sweep across a texture. During the first second of each offsetTime cycle the x
 * offset falls from 1 to -1 as 1 - 2t². For example, at half a second into the cycle it is 0.5.
 * For the rest of the cycle it stays at 1.
 */
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// UVの見え方を変えます
	/// </summary>
	[RequireComponent(typeof(UITextureOffsetControl))]
	public class TweenUVScrollLighting : MonoBehaviour
	{
		[SerializeField]
		UITextureOffsetControl controller;

		[SerializeField]
		float offsetTime = 3f;

		void Awake()
		{
			controller.Offset = Vector3.right;
		}

		void Update()
		{
			var scroll = Vector2.right;
			scroll.x = Time.time % offsetTime > 1f ? 1f : 1f - Mathf.Pow(Time.time % 1f, 2f) * 2f;
			controller.Offset = scroll;
		}

		void Reset()
		{
			controller = GetComponent<UITextureOffsetControl>();
		}
	}
}
