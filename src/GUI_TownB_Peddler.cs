/*
 * A popup for a timed sale offer of an evolution material. show fills the labels from a
 * BonusNpcData, makes the sprite and background visible and starts a one-second countdown
 * coroutine; hide stops the countdown and hides them. Tapping buy checks the storage limit, then
 * opens a purchase confirmation and checks the player's jewels against the price. While a dialog
 * is open the background color is swapped, and one shared callback restores it. When the countdown
 * reaches zero, any open confirmation is closed and a sale-ended alert raises onTimeUp.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Share;
using UnityEngine;

[Obsolete("Don't Use")]
public class GUI_TownB_Peddler : MonoBehaviour
{
	[SerializeField]
	private UISprite m_peddlerSprite;

	[SerializeField]
	private UILabel m_buyLimitLabel;

	[SerializeField]
	private UISprite m_itemIcon;

	[SerializeField]
	private UILabel m_timeLabel;

	[SerializeField]
	private UILabel m_crystlaNameLabel;

	[SerializeField]
	private UILabel m_priceLebel;

	[SerializeField]
	private UISprite m_buyingButton;

	[SerializeField]
	private UISprite m_sellingSprite;

	[SerializeField]
	private UISprite m_BG;

	[SerializeField]
	private ShareDummyData m_shareData;

	private string m_timeLimitTextFormat;

	private string m_sellingTextFormat;

	private string m_limitTextFormat;

	private string m_priceTextFormat;

	private string[] m_timeFormat;

	private Share.ItemMaterialParameterInformation m_evolutionInfo;

	private int m_buyingNum;

	private TimeSpan m_timeLimit;

	private int m_priceValue;

	private IEnumerator m_timeUpdateCoroutine;

	private Color m_tmpBGColor;

	private Action m_timeUpEvt;

	private Action<Share.SERVER_CASTLE_CODE, Share.SERVER_CODE> m_buyEvent;

	public ShareDummyData shareData
	{
		get
		{
			return m_shareData;
		}
	}

	public bool isActive
	{
		get
		{
			return m_peddlerSprite.gameObject.activeSelf;
		}
	}

	public event Action onTimeUp
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			m_timeUpEvt += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			m_timeUpEvt -= value;
		}
	}

	public event Action<Share.SERVER_CASTLE_CODE, Share.SERVER_CODE> onBuy
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			m_buyEvent += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			m_buyEvent -= value;
		}
	}

	/// <summary>
	/// Both events start with empty handlers, so raising them or passing them as callbacks never
	/// meets null.
	/// </summary>
	public GUI_TownB_Peddler()
	{
		m_timeUpEvt = delegate
		{
		};
		m_buyEvent = delegate
		{
		};
	}

	private void Awake()
	{
		m_timeLimitTextFormat = "×{0}";
		// These are the formats ShareUtils.ToTimeString uses to draw the remaining time.
		// m_priceTextFormat groups thousands, so a price of 1234 shows as ×1,234.
		m_timeFormat = new string[4] { "{0} 日 {1} 時間", "{1}:{2:d2}:{3:d2}", "{2}:{3:d2}", "00:{3:d2}" };
		m_limitTextFormat = "残り時間 {0}";
		m_sellingTextFormat = "{0}　{1}個";
		// The background's editor color is kept so the buy flow can put it back after changing it.
		m_tmpBGColor = m_BG.color;
		m_priceTextFormat = "×{0:#,###0}";
		observeEvt();
	}

	private void OnDisable()
	{
		// Clearing the reference keeps hide from stopping an enumerator left over from an earlier
		// show.
		m_timeUpdateCoroutine = null;
	}

	public void show(Share.BonusNpcData data)
	{
		// Only PEDDLER NPC data is accepted; anything else throws before any field changes.
		if (data.npcType != Share.BONUS_NPC_TYPE.PEDDLER)
		{
			throw new ArgumentException("NpcType が BONUS_NPC_TYPE.PEDDLER ではありません。", "peddler");
		}
		m_peddlerSprite.gameObject.SetActive(true);
		m_BG.gameObject.SetActive(true);
		m_evolutionInfo = ShareItemDB.instance.GetEvolutionMaterialInfoByNo(data.itemMaterialID);
		m_buyingNum = data.itemMaterialNum;
		m_buyLimitLabel.text = string.Format(m_timeLimitTextFormat, m_buyingNum);
		m_itemIcon.spriteName = GUI_SpriteName.Instance.GetEvolutionMaterialIcon(m_evolutionInfo.MaterialNo);
		m_crystlaNameLabel.text = string.Format(m_sellingTextFormat, m_evolutionInfo.name, m_buyingNum);
		m_priceValue = data.costJewel;
		m_priceLebel.text = string.Format(m_priceTextFormat, m_priceValue);
		// The remaining time is taken once from the server clock here, then counted down locally
		// one second per tick.
		m_timeLimit = data.endTime - ShareTime.Now;
		m_timeUpdateCoroutine = timeUpdateCoroutine();
		StartCoroutine(m_timeUpdateCoroutine);
	}

	public void hide()
	{
		if (m_timeUpdateCoroutine != null)
		{
			StopCoroutine(m_timeUpdateCoroutine);
		}
		m_peddlerSprite.gameObject.SetActive(false);
		m_BG.gameObject.SetActive(false);
	}

	private void observeEvt()
	{
		ShareAction shareAction = ShareAction.Instance;
		UIEventListener.Get(m_sellingSprite.gameObject).onClick += delegate
		{
			hide();
		};
		UIEventListener.Get(m_BG.gameObject).onClick += delegate
		{
			shareAction.GameAction(Share.ACTION.CLOSE);
			hide();
		};
		UIEventListener.Get(m_buyingButton.gameObject).onClick += delegate
		{
			m_BG.color = new Color32(0, 0, 0, 1);
			Action restoreColor = delegate
			{
				m_BG.color = m_tmpBGColor;
			};
			// The storage limit is checked before the confirm dialog, so a full inventory ends the
			// flow with an alert whose callback restores the color.
			bool isStoreOver = ShareItemDB.Instance.IsStoreOverItemData(Share.ITEM_TYPE.EVOLUTION_MATERIAL, m_evolutionInfo.MaterialNo, m_buyingNum);
			if (isStoreOver)
			{
				GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				alert.show("所持数が限界です", "アイテムの最大所持数を超えてしまうため\nこれ以上購入することはできません。", restoreColor);
				return;
			}
			GUI_TownB_AlertConfirmBuy confirmBuy = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
			confirmBuy.basicWindow.onClose += restoreColor;
			confirmBuy.show(m_evolutionInfo, m_buyingNum, m_priceValue, delegate
			{
				Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
				// The jewel check runs inside the confirm callback, against the current player
				// data. When jewels are short, the shortage dialog gets restoreColor for its close
				// handler and for both of its callbacks.
				if (playerData.jewel < m_priceValue)
				{
					shareAction.GameAction(Share.ACTION.TAP);
					GUI_TownB_AlertLackJewel lackJewel = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertShortage;
					lackJewel.basicWindow.onClose += restoreColor;
					lackJewel.show(restoreColor, restoreColor);
					return;
				}
				m_BG.color = m_tmpBGColor;
			}, restoreColor);
		};
	}

	private IEnumerator timeUpdateCoroutine()
	{
		while (true)
		{
			// A second is taken off before the first draw, so a limit of 90 seconds first shows 89
			// seconds. The loop ends on the tick where the limit reaches zero or below.
			m_timeLimit -= new TimeSpan(0, 0, 1);
			string timeText = ShareUtils.ToTimeString(m_timeLimit, m_timeFormat);
			m_timeLabel.text = string.Format(m_limitTextFormat, timeText);
			if (m_timeLimit <= TimeSpan.Zero)
			{
				timeUpProc();
				yield break;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private void timeUpProc()
	{
		GUI_TownB_AlertWindowEx.Contents contents = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents;
		// Any open confirmation is closed before the sale-ended alert, and m_timeUpEvt serves as
		// both the alert's close handler and its callback.
		contents.alertConfirmBuy.hide();
		hide();
		GUI_TownB_AlertBasic alert = contents.alertBasicC;
		alert.basicWindow.onClose += m_timeUpEvt;
		alert.show("セール終了", "今回のスペシャルセールは終了しました。", m_timeUpEvt);
	}
}
