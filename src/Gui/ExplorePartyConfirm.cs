using System;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// 探索する部隊編成の確認UIView.
	/// </summary>
	public class ExplorePartyConfirm : ExploreParty
	{
		/// <summary>
		/// 回復される兵糧割合
		/// </summary>
		[SerializeField]
		private UILabel uxSustenance;

		/// <summary>
		/// 疲労回復した割合の文字列
		/// </summary>
		[SerializeField]
		private UILabel uxResilience;

		/// <summary>
		/// 族長枠のルート
		/// </summary>
		[SerializeField]
		private Transform uxChieftainSlot;

		/// <summary>
		/// 探索開始を決定した時のコールバック
		/// </summary>
		public Action OnClickAccept;

		/// <summary>
		/// 探索開始の編成UIに戻ってきた時のコールバック
		/// </summary>
		public Action OnClickEdit;
		

		/// <summary>
		/// 回復される兵糧割合
		/// </summary>
		public int Sustenance
		{
			// The value is shown as a whole percent, so 25 reads "25%".
			set
			{
				this.uxSustenance.text = value.ToString() + "%";
			}
		}

		/// <summary>
		/// 疲労回復した割合
		/// </summary>
		public int Resileince
		{
			set
			{
				this.uxResilience.text = value.ToString() + "%";
			}
		}

		/// <summary>
		/// 決定ボタン
		/// </summary>
		public void OnClickAcceptButton()
		{
			if (this.OnClickAccept != null)
			{
				this.OnClickAccept();
			}
		}

		/// <summary>
		/// 編集ボタン.
		/// </summary>
		public void OnClickEditButton()
		{
			if (this.OnClickEdit != null)
			{
				this.OnClickEdit();
			}
		}

		/// <summary>
		/// 族長が編成されているか
		/// </summary>
		public bool ChieftainEnable
		{
			set
			{
				// Inverted: the chieftain slot root is shown only when the flag is false.
				this.uxChieftainSlot.gameObject.SetActive(!value);
			}
		}
	}
}
