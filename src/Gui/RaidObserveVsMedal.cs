/*
 * Shows the player's vs medals as a count over 3, one icon per medal, a recovery countdown while
 * below 3, and the exchange ticket amount. While enabled it subscribes to
 * SharePlayerDB.PlayerUpdateEvt and redraws on each update. The reward button opens the VS_MEDAL
 * shop through Raid.checkTermEvent, passing the same action as both callbacks.
 */
using Share;
using System;
using System.Collections;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// vs攻撃権情報クラス
	/// </summary>
	public class RaidObserveVsMedal : MonoBehaviour
	{
		#region Inspector

		/// <summary>
		/// 引換券の所持数
		/// </summary>
		[SerializeField]
		private UILabel m_haveLabel;

		/// <summary>
		/// vsメダルスプライト
		/// </summary>
		[SerializeField]
		private UISprite[] m_medalSprite;

		/// <summary>
		/// 攻撃権所持数テキスト
		/// </summary>
		[SerializeField]
		private UILabel m_remainingNumLabel;

		/// <summary>
		/// 回復時間の表示
		/// </summary>
		[SerializeField]
		private UILabel m_recoveryTimeLabel;

		/// <summary>
		/// 回復までの時間テキスト
		/// </summary>
		[SerializeField]
		private UILabel m_recoveryTimeValueLabel;

		/// <summary>
		/// 表彰報酬交換所ボタン
		/// </summary>
		[SerializeField]
		private UIButton m_rewardButton;
		#endregion// Inspector

		public bool isGreyoutReward
		{
			// Both properties read and write the GUI_BasicButtonAnimation on the reward button,
			// looking it up on every access.
			get { return this.m_rewardButton.GetComponent<GUI_BasicButtonAnimation>().greyoutCollider; }
			set { this.m_rewardButton.GetComponent<GUI_BasicButtonAnimation>().greyoutCollider = value; }
		}

		/// <summary>
		/// Whether the medal area takes taps: its reward button is enabled with it, like Raid's
		/// sortie and challenge buttons.
		/// </summary>
		public bool _isEnableArea
		{
			get { return this.m_rewardButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled; }
			set { this.m_rewardButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = value; }
		}

		#region UnityMethod

		/// <summary>
		/// イベントを監視する
		/// </summary>
		private void Awake()
		{
			this.observeEvt();
		}

		/// <summary>
		/// Subscribes and then draws at once, so the display is current before the next player
		/// update arrives.
		/// </summary>
		private void OnEnable()
		{
			// プレイヤーデータの更新を監視
			SharePlayerDB.Instance.PlayerUpdateEvt += this.updateMedalInfo;

			// 表示はデータベースが更新するたび
			updateMedalInfo();
		}

		private void OnDisable()
		{

			// 監視を解除
			SharePlayerDB.Instance.PlayerUpdateEvt -= this.updateMedalInfo;
			// Clearing the reference lets the next updateMedalInfo start a fresh countdown after
			// the component is re-enabled.
			recoveryTimeCoroutine = null;
		}

		#endregion // UnityMethod

		/// <summary>
		/// イベントを監視する
		/// </summary>
		private void observeEvt()
		{
			UIEventListener.Get(this.m_rewardButton.gameObject).onClick +=
				(_) =>
				{
					Raid singleton = SingletonBase<Raid>.Instance;

					// ショップショートカット
					singleton.checkTermEvent(() =>
					{
						SingletonBase<GUI_TownB_MainContentController>.Instance.OpenShop(Share.SHOP_TYPE.VS_MEDAL);
					}, () =>
					{
						SingletonBase<GUI_TownB_MainContentController>.Instance.OpenShop(Share.SHOP_TYPE.VS_MEDAL);
					}, null);
				};
		}

		private void updateMedalInfo()
		{
			// メダル情報取得
			Share.SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();
			int medalCost = data.VsMedal;

			//色変更
			Color medalNumColor;
			// Counts above 3 turn cyan, while 3 or fewer stay white.
			if (medalCost <= 3)
			{
				medalNumColor = Color.white;
			}
			else
			{
				medalNumColor = Color.cyan;
			}

			// 攻撃回数を表示
			this.m_remainingNumLabel.text = string.Format("{0}{1}[-]/{2}", evrovel.unity.Utils.UILabelColorText(medalNumColor), medalCost, 3);

			// 攻撃回数に応じてメダルアイコンを変える
			for (var i = 0; i < m_medalSprite.Length; i++)
			{
				// Icon i is filled when i + 1 <= medalCost, so with 2 medals and 3 sprites the
				// first two are filled.
				m_medalSprite[i].spriteName = GUI_SpriteName.Instance.GetVsMedalIcon(i + 1 <= medalCost);
			}

			// 最大数に満たなければ回復時間を表示
			var isMedalMax = medalCost < 3;
			this.m_recoveryTimeLabel.gameObject.SetActive(isMedalMax);
			if (isMedalMax && this.recoveryTimeCoroutine == null)
			{
				this.recoveryTimeCoroutine = this.recoverObserve();
				this.StartCoroutine(this.recoveryTimeCoroutine);
			}

			// 引換券の数を取得
			m_haveLabel.text = ShareItemDB.Instance.GetVsMedalTicketStore().Amount.ToString();
		}

		/// <summary>
		/// 回復時間の表示をコルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator recoverObserve()
		{
			// The player data is read once when the coroutine starts, and the label is rewritten
			// every 0.1 seconds.
			Share.SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();
			WaitForSeconds wait = new WaitForSeconds(0.1f);

			while (true)
			{
				// 回復までの残り時間
				TimeSpan delta = data.LastVsMedalRecoverDate - ShareTime.Now;

				// Days are dropped and hours are folded into minutes, so 1 h 5 min 7 s shows
				// 65:07. Anything of 100 minutes or more shows 99:59.
				int min = delta.Hours * 60 + delta.Minutes;
				int sec = delta.Seconds;

				if (100 <= min)
				{
					min = 99;
					sec = 59;
				}

				// 文字列に反映
				this.m_recoveryTimeValueLabel.text = string.Format("{0:D2}:{1:D2}", min, sec);

				yield return wait;
			}
		}
		/// <summary>
		/// The running countdown, if any. While it is non-null, updateMedalInfo starts no other
		/// countdown.
		/// </summary>
		private IEnumerator recoveryTimeCoroutine;
	}
}
