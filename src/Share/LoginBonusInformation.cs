/*
 * Holds one login-bonus state as a Unity-serializable record: the constructor sets all four
 * fields, and afterwards only the login flag can change through its property, while the campaign
 * ID, receivable day and item array stay read-only.
 */
using UnityEngine;

namespace Share {
	[System.Serializable]
	public class LoginBonusInformation {
		#region variables

		/// <summary>
		/// ログイン中かどうか
		/// </summary>
		[SerializeField]
		bool isLogin;

		/// <summary>
		/// 最後に受け取ったキャンペーンのID
		/// </summary>
		[SerializeField]
		int lastCampaignId;

		/// <summary>
		/// 最後に受け取ったキャンペーンの受け取り可能日
		/// </summary>
		[SerializeField]
		int lastReceivableDay;

		/// <summary>
		/// ログインキャンペーン情報
		/// </summary>
		[SerializeField]
		LoginBonusItemInformation[] items;

		#endregion

		#region constructors

		/// <summary>
		/// constructor
		/// </summary>
		public LoginBonusInformation(
			bool isLogin,
			int lastCampaignId,
			int lastReceivableDay,
			LoginBonusItemInformation[] items
		)
		{
			this.isLogin = isLogin;
			this.lastCampaignId = lastCampaignId;
			this.lastReceivableDay = lastReceivableDay;
			this.items = items;
		}

		#endregion

		#region accessors

		public bool IsLogin {
			get {
				return isLogin;
			}
			set {
				isLogin = value;
			}
		}
		public int LastCampaignId {
			get {
				return lastCampaignId;
			}
		}
		public int LastReceivableDay {
			get {
				return lastReceivableDay;
			}
		}
		/// <summary>
		/// Returns the stored array itself rather than a copy, so changes to its elements are seen
		/// by every holder of this object.
		/// </summary>
		public LoginBonusItemInformation[] Items {
			get {
				return items;
			}
		}
		#endregion
	}
}
