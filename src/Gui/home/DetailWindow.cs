/*
 * Holds serialized heading and value labels addressed by row index, and shows or hides the window
 * by toggling its GameObject.
 */
namespace Gui.home
{
	using UnityEngine;

	public class DetailWindow : MonoBehaviour
	{
		[SerializeField]
		private UILabel[] m_headingLabels;

		[SerializeField]
		private UILabel[] m_valueLabels;

		public void setHeading(int idx, string text)
		{
			this.m_headingLabels[idx].text = text;
		}

		public void setValue(int idx, string text)
		{
			this.m_valueLabels[idx].text = text;
		}

		/// <summary>
		/// Deactivating the GameObject also stops a sibling component's Update, and reactivating it
		/// runs that component's OnEnable again.
		/// </summary>
		public void show(bool visible = true)
		{
			this.gameObject.SetActive(visible);
		}

		public void hide()
		{
			this.show(false);
		}
	}
}
