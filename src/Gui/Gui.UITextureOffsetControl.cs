/*
 * Gives a UITexture its own copy of its material in Awake and exposes Offset. Setting Offset
 * writes the texture offset named offsetName into both that copy and the draw call's dynamic
 * material, and does nothing while no draw call exists. The getter returns the serialized
 * inspector field, which the setter does not update. OnValidate pushes the inspector value through
 * the setter.
 */
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// uitextureのオフセット操作
	/// </summary>
	[RequireComponent(typeof(UITexture))]
	public class UITextureOffsetControl : MonoBehaviour
	{
		[SerializeField]
		UITexture target;

		[SerializeField]
		string offsetName;

		[SerializeField]
		Vector2 offset;

		Material instance;

		void Awake()
		{
			instance = new Material(target.material);
			target.material = instance;
		}

		public Vector2 Offset
		{
			get { return offset; }
			set
			{
				if (target.drawCall == null)
				{
					return;
				}
				if (instance != null)
				{
					instance.SetTextureOffset(offsetName, value);
				}
				target.drawCall.dynamicMaterial.SetTextureOffset(offsetName, value);
			}
		}

		void Reset()
		{
			target = GetComponent<UITexture>();
		}

		void OnValidate()
		{
			Offset = offset;
		}
	}
}
