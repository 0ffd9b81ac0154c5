/*
 * Shows one tournament opponent in a list: the leader troops' icon and attributes, level, name,
 * ranking, power and a friend marker. set fills the display and stores the action for the match
 * button. Awake subscribes the button once, and that handler calls whatever action the latest set
 * call stored. Calling set again on the same view therefore rebinds the button without adding
 * another listener.
 */
using UnityEngine;
using Share;
using System;


namespace Gui
{
	/// <summary>大会プレイヤー表示用ウジェット</summary>
	public class PvpPlayerView : MonoBehaviour
	{
		//---------- Editor アサイン

		// 友達表示
		[SerializeField]
		private UISprite spriteFriend;

		// 攻撃部隊
		[Serializable]
		private class Troops
		{
			[SerializeField]
			private UISprite spriteIcon;
			[SerializeField]
			private UISprite spriteRarity;
			[SerializeField]
			private UISprite spriteAttackType;
			[SerializeField]
			private UISprite spriteElement;

			#region 公開メソッド
			
			/// <summary>
			/// The icon is always set. If the troops number has no info, the rarity, attack type
			/// and element sprites are cleared.
			/// </summary>
			public void set(int troopsNo)
			{
				// アイコン
				spriteIcon.setTroopsIcon(troopsNo);

				GUI_SpriteName spName = GUI_SpriteName.Instance;
				
				// 基礎データ参照
				TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(troopsNo);
				if (null != info)
				{
					spriteRarity.spriteName = spName.GetUnitRarityNumber(info.PLVMaster.Rarity);
					this.spriteAttackType.spriteName = spName.GetAttackType( info.PLVMaster.AttackType );
					this.spriteElement.spriteName = spName.GetElementType( info.PLVMaster.ElementType);
				}
				else
				{
					// レアリティなしに
					spriteRarity.spriteName = string.Empty;
					this.spriteAttackType.spriteName = string.Empty;
					this.spriteElement.spriteName = string.Empty;
				}	
			}
			
			#endregion
		}
		// 攻撃部隊
		[SerializeField]
		private Troops troops;

		// レベル
		[SerializeField]
		private UILabel labelLevel;

		// プレイヤー名
		[SerializeField]
		private UILabel labelName;

		// 大会順位
		[SerializeField]
		private UILabel labelLeagueRanking;

		// 戦力
		[SerializeField]
		private UILabel labelPower;

		// 決闘の確認へ
		[SerializeField]
		private UIButton toMatchBt;

		public UIButton goToBattleBt { get { return this.toMatchBt; } }
		public UIButton mConfirmBtn { get { return this.toMatchBt; } }	// CityMain's tutorial pointer

		//---------- 全般処理


		// 押されたとき
		private Action confirmDuelAction;

		#region 公開メソッド

		/// <summary>画面表示</summary>
		public void set(Share.PvpPlayer pvpPlayer, Action confirmDuelAction)
		{
			// 誰かの編成を表示してあげる
			// (あの人誰だっけ、レベルどれくらいかな見てあげよう)
			this.troops.set( pvpPlayer.leaderTroopsId );
			this.labelLevel.text = pvpPlayer.lv.ToString();
			this.labelName.text = pvpPlayer.name;
			// A ranking of zero or less shows "--". Otherwise it is grouped by thousands, so 1500
			// becomes "1,500位".
			if (pvpPlayer.ranking <= 0)
			{
				this.labelLeagueRanking.text = "--";
			}
			else
			{
				this.labelLeagueRanking.text = string.Format("{0:#,###}位", pvpPlayer.ranking);
			}
			// Zero or negative power shows "--". Positive values get thousands separators, so
			// 98765 becomes "98,765".
			if (pvpPlayer.power <= 0)
			{
				this.labelPower.text = "--";
			}
			else
			{
				this.labelPower.text = string.Format("{0:#,###0}", pvpPlayer.power);
			}
			// Replaces any earlier action, so only the most recent set call decides what the
			// button does.
			this.confirmDuelAction = confirmDuelAction;

			// The friend marker is visible only when the player's uuid is in the friend list.
			this.spriteFriend.gameObject.SetActive( ShareFriendDB.Instance.IsFriend(pvpPlayer.uuid) );
		}

		#endregion

		#region 非公開メソッド

		/// <summary>Awake</summary>
		private void Awake()
		{
			// Subscribes once per instance. Because the handler reads confirmDuelAction when
			// clicked, later set calls need no resubscription.
			this.observeEvt();
		}

		/// <summary>ゲジェット登録</summary>
		private void observeEvt()
		{
			// to match bt
			UIEventListener.Get(this.toMatchBt.gameObject).onClick += (GameObject obj) => {
				// A click before set has stored an action, or after a null one was stored, does
				// nothing.
				if (this.confirmDuelAction != null)
				{
					this.confirmDuelAction();
				}
			};
		}
		
		#endregion

	}
}
