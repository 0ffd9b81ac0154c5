using UnityEngine;

/// <summary>
/// The open page of a kgHtmlView as a web view: the page that show opened (the top page), the
/// page shown now, and loading another page into the same area.
/// </summary>
public partial class kgHtmlView
{
	/// <summary>
	/// The URL that show opened last.
	/// </summary>
	private string m_topURL;

	/// <summary>
	/// The web view of the open page, or null while no page is open.
	/// </summary>
	public kgWebView m_kgWebView
	{
		get { return (HtmlView != null && HtmlView.isOpen) ? new kgWebView(this) : null; }
	}

	public class kgWebView
	{
		private readonly kgHtmlView m_owner;

		public kgWebView(kgHtmlView owner)
		{
			m_owner = owner;
		}

		/// <summary>The page that show opened.</summary>
		public string GetTopURL()
		{
			return m_owner.m_topURL;
		}

		/// <summary>The page shown now.</summary>
		public string GetCurrentURL()
		{
			return m_owner.HtmlView.url;
		}

		/// <summary>Shows url in the same area; the top page stays the one show opened.</summary>
		public void LoadURL(string url)
		{
			m_owner.open(url, m_owner.getScreenRect(m_owner.ࡀ));
		}
	}
}
