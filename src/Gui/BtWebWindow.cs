using evrovel.unity;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// ウエブの共通ウインドウ
	/// </summary>
	public class BtWebWindow : MonoBehaviour
	{
	

		/// <summary>
		/// The URL.
		/// </summary>
		[SerializeField]
		private string _urlTemplate;
	
		/// <summary>
		/// パラメーターを加えたURL
		/// </summary>
		[SerializeField]
		private string _url;

		#region プロパティー

		/// <summary>
		/// テンプレートURL
		/// </summary>
		/// <value>The URL template.</value>
		public string webUrlTemplate { 
			get {
				return _urlTemplate;
			}
		}

		/// <summary>
		/// パラメーターを加えたURL
		/// </summary>
		public string webUrl { 
			get {
				return _url;
			}
		}

		#endregion

		/// <summary>
		/// Both strings are stored as given. Nothing here builds the full URL from the template.
		/// </summary>
		public void set (string url, string contentD)
		{
			_urlTemplate = url;
			_url = contentD;
		}

		private void Awake ()
		{
		}

	}
}
