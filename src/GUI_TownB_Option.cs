/*
 * Shows the options screen: it loads saved settings into two volume sliders and several on/off
 * toggles, and writes each user change back through OptionData. Awake connects each OnOffButton's
 * two UI buttons to its click event, then observeEvt subscribes the handlers. Start copies the
 * volumes into the sliders once, while OnEnable reloads every toggle, through GUI_Wait, each time
 * the screen is shown. Most toggles save locally and redraw at once, but the Lobi name setting
 * goes through a server call and redraws only on success.
 */
using System;
using Kayac.Lobi.SDK;
using UnityEngine;

[GUI_TownB_ContentsAttribute("GUI/Contents/Option")]
public class GUI_TownB_Option : GUI_TownB_Contents
{
	/// <summary>
	/// A pair of buttons drawn as one toggle, where the visible background shows which side is on.
	/// Clicks are passed on as true (on button) or false (off button) without changing the look, so
	/// each listener must set state itself.
	/// </summary>
	[Serializable]
	public class OnOffButton
	{
		[SerializeField]
		private UIButton m_onButton;

		[SerializeField]
		private UIButton m_offButton;

		[SerializeField]
		private UISprite m_onBG;

		[SerializeField]
		private UISprite m_offBG;

		private Action<bool> m_clickEvt;

		public bool state
		{
			get
			{
				// State is read from the display alone, so after setEnableState hides both
				// backgrounds it reads false.
				return m_onBG.gameObject.activeSelf;
			}
			set
			{
				bool flag = true;
				m_onBG.gameObject.SetActive(value == flag);
				m_offBG.gameObject.SetActive(value != flag);
			}
		}

		public event Action<bool> onClickEvt
		{
			add
			{
				m_clickEvt += value;
			}
			remove
			{
				m_clickEvt -= value;
			}
		}

		public OnOffButton()
		{
			// Starting with an empty handler lets initEvt's listeners call m_clickEvt with no null
			// check, even when nobody has subscribed.
			m_clickEvt = delegate(bool evt)
			{
			};
		}

		/// <summary>
		/// Each call adds another NGUI click listener, so a second call would make one click fire
		/// twice; Awake calls it once per button.
		/// </summary>
		public void initEvt()
		{
			UIEventListener.Get(m_onButton.gameObject).onClick += delegate
			{
				m_clickEvt(true);
			};
			UIEventListener.Get(m_offButton.gameObject).onClick += delegate
			{
				m_clickEvt(false);
			};
		}

		/// <summary>
		/// Turns both buttons' animations on or off and hides both backgrounds, so the toggle shows
		/// neither side until state is set.
		/// </summary>
		public void setEnableState(bool isOn)
		{
			m_onButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = isOn;
			m_offButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = isOn;
			m_onBG.gameObject.SetActive(false);
			m_offBG.gameObject.SetActive(false);
		}
	}

	[SerializeField]
	private UITable m_container;

	[Header("サウンド")]
	[SerializeField]
	private kgSlider m_bgmVolSlider;

	[SerializeField]
	private kgSlider m_seVolSlider;

	[Header("LobiREC")]
	[SerializeField]
	private UILabel m_lobiDisable;

	[SerializeField]
	private OnOffButton m_lobiRecOnOffButton;

	[SerializeField]
	private OnOffButton m_lobiGuidanceOnOffButton;

	[SerializeField]
	private OnOffButton m_lobiNameDisclosureOnOffButton;

	[SerializeField]
	private UILabel m_lobiGuidanceRead;

	[Header("バトル関係")]
	[SerializeField]
	private OnOffButton m_battleStagingOnOffButton;

	[SerializeField]
	private OnOffButton m_battleDefeatStagingOnOffButton;

	[SerializeField]
	private OnOffButton m_battleLineStagingOnOffButton;

	[Header("PUSH通知")]
	[SerializeField]
	private OnOffButton m_pushNotificationOnOffButton;

	[SerializeField]
	private UILabel m_pushNotificationDescription;

	private void Awake()
	{
		m_lobiRecOnOffButton.initEvt();
		m_lobiGuidanceOnOffButton.initEvt();
		m_lobiNameDisclosureOnOffButton.initEvt();
		m_battleStagingOnOffButton.initEvt();
		m_battleDefeatStagingOnOffButton.initEvt();
		m_battleLineStagingOnOffButton.initEvt();
		m_pushNotificationOnOffButton.initEvt();
		observeEvt();
	}

	private void Start()
	{
		// The volumes are loaded only once in the component's life, unlike the toggles, which
		// OnEnable reloads each time the screen is shown.
		m_bgmVolSlider.value = OptionData.GetBGMVol();
		m_seVolSlider.value = OptionData.GetSEVol();
	}

	private void OnEnable()
	{
		bool enableLobiRecSupported = LobiRecBridge.IsSupported();
		m_lobiDisable.gameObject.SetActive(!enableLobiRecSupported);
		// These labels are switched on before the deferred block, so its Reposition lays the table
		// out with them present; the block then hides the guidance and push labels again when
		// their toggles are on.
		m_lobiGuidanceRead.gameObject.SetActive(true);
		m_pushNotificationDescription.gameObject.SetActive(true);
		Gui.SingletonBase<GUI_Wait>.Instance.WaitForFrame(delegate
		{
			m_container.Reposition();
			m_lobiRecOnOffButton.setEnableState(enableLobiRecSupported);
			// When LobiREC is unsupported, the toggle keeps both backgrounds hidden from
			// setEnableState, so it shows neither side.
			if (enableLobiRecSupported)
			{
				m_lobiRecOnOffButton.state = OptionData.IsLobiRecEnabled();
			}
			m_lobiGuidanceOnOffButton.state = OptionData.IsLobiGuidanceEnabled();
			m_lobiNameDisclosureOnOffButton.state = OptionData.IsLobiPlayerNameShow();
			m_lobiGuidanceRead.gameObject.SetActive(!m_lobiNameDisclosureOnOffButton.state);
			m_battleStagingOnOffButton.state = OptionData.GetBattleStaging(OptionData.STAGING_TYPE.START);
			m_battleDefeatStagingOnOffButton.state = OptionData.GetBattleStaging(OptionData.STAGING_TYPE.DEFEAT);
			m_battleLineStagingOnOffButton.state = OptionData.GetBattleStaging(OptionData.STAGING_TYPE.LINE);
			m_pushNotificationOnOffButton.state = OptionData.GetPushNotification();
			m_pushNotificationDescription.gameObject.SetActive(!m_pushNotificationOnOffButton.state);
		}, 1);
	}

	private void observeEvt()
	{
		m_bgmVolSlider.onChanged += delegate(float vol)
		{
			OptionData.SetBGMVol(vol);
		};
		m_seVolSlider.onChanged += delegate(float vol)
		{
			OptionData.SetSEVol(vol);
		};
		m_battleStagingOnOffButton.onClickEvt += delegate(bool flg)
		{
			OptionData.SetBattleStaging(flg, OptionData.STAGING_TYPE.START);
			m_battleStagingOnOffButton.state = flg;
		};
		m_lobiRecOnOffButton.onClickEvt += delegate(bool flg)
		{
			OptionData.SetLobiRecEnabled(flg);
			m_lobiRecOnOffButton.state = flg;
		};
		m_lobiGuidanceOnOffButton.onClickEvt += delegate(bool flg)
		{
			OptionData.SetLobiGuidanceEnabled(flg);
			m_lobiGuidanceOnOffButton.state = flg;
		};
		m_lobiNameDisclosureOnOffButton.onClickEvt += delegate(bool flg)
		{
			// Only a real change reaches the server, and the saved value is not written here. The
			// toggle and the guidance label change only after a zero result code; any other code
			// shows the common server error and leaves the toggle as it was.
			if (OptionData.IsLobiPlayerNameShow() != flg)
			{
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
				ShareFactoryDB.INSTANCE.UpdateLobiRecPlayerNameSettingAsync(flg, delegate(Share.SERVER_CODE code)
				{
					Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
					if (code != 0)
					{
						Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.showServerCommonError(0, code, null);
					}
					else
					{
						m_lobiNameDisclosureOnOffButton.state = flg;
						m_lobiGuidanceRead.gameObject.SetActive(!flg);
					}
				});
			}
		};
		m_battleDefeatStagingOnOffButton.onClickEvt += delegate(bool flg)
		{
			OptionData.SetBattleStaging(flg, OptionData.STAGING_TYPE.DEFEAT);
			m_battleDefeatStagingOnOffButton.state = flg;
		};
		m_battleLineStagingOnOffButton.onClickEvt += delegate(bool flg)
		{
			OptionData.SetBattleStaging(flg, OptionData.STAGING_TYPE.LINE);
			m_battleLineStagingOnOffButton.state = flg;
		};
		m_pushNotificationOnOffButton.onClickEvt += delegate(bool flg)
		{
			OptionData.SetPushNotification(flg);
			m_pushNotificationOnOffButton.state = flg;
			m_pushNotificationDescription.gameObject.SetActive(!flg);
		};
	}

	/// <summary>
	/// All four anchors target the parent panel, so this screen stretches with it.
	/// </summary>
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel parentPanel)
	{
		UIWidget component = GetComponent<UIWidget>();
		component.leftAnchor.target = parentPanel.transform;
		component.rightAnchor.target = parentPanel.transform;
		component.bottomAnchor.target = parentPanel.transform;
		component.topAnchor.target = parentPanel.transform;
	}
}
