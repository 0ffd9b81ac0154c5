using System;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// A downloaded banner: the asset bundle holding its picture and its HTML page, and its
	/// index (or a callback that is told the index when the banner is chosen).
	/// </summary>
	public class BannerData : IDisposable
	{
		AssetBundle m_bundle;
		int m_index;
		Action<int, SERVER_CODE> m_onSelect;

		public BannerData(AssetBundle bundle, int index)
		{
			m_bundle = bundle;
			m_index = index;
		}

		public BannerData(AssetBundle bundle, Action<int, SERVER_CODE> onSelect)
		{
			m_bundle = bundle;
			m_onSelect = onSelect;
		}


		/// <summary>the banner's picture: the bundle's main asset</summary>
		public Texture2D texture { get { return (m_bundle != null) ? m_bundle.mainAsset as Texture2D : null; } }

		/// <summary>the banner's page: the text of the bundle's "html" asset, or null</summary>
		public string htmlBody
		{
			get
			{
				TextAsset html = (m_bundle != null) ? m_bundle.Load("html", typeof(TextAsset)) as TextAsset : null;
				return (html != null) ? html.text : null;
			}
		}

		/// <summary>Tells the selection callback that this banner was chosen.</summary>
		public void Select(SERVER_CODE code)
		{
			if (m_onSelect != null)
			{
				m_onSelect(m_index, code);
			}
		}

		/// <summary>Unloads the bundle with everything loaded from it.</summary>
		public void Dispose()
		{
			if (m_bundle != null)
			{
				m_bundle.Unload(true);
				m_bundle = null;
			}
		}
	}
}
