/*
 * Scene-wide tutorial overlay singleton loaded from the prefab path. It drives a text window that
 * opens and closes by fill animation and types text step by step, pooled hint icons placed on
 * screen, and a set of dialog windows each given callbacks before Show. Positions arrive either as
 * world points, projected through the main camera, or as screen fractions; both end up multiplied
 * by root.pixelSizeAdjustment into UI units. A full-screen collider feeds taps to OnClickScreen,
 * which either ends the typing or fires the pending continue callback.
 */
using UnityEngine;
using Gui;

[PrefabPath("GUI/Tutorial/Tutorial")]
public class GUI_Tutorial_Properties : SingletonMonoBehaviour<GUI_Tutorial_Properties>
{
	//=========================================================================
	// Property
	//=========================================================================

	public enum DIRECTION
	{
		TOP = 0,
		LEFT,
		RIGHT,
		BOTTOM,
	}

	public enum WINDOW_TYPE
	{
		BATTLE_END_DECISION = 0,
		ELEMENT_DIAGRAM,
		DAMAGE_INFO,
		RARITY_INFO,
		SP_SKILL_INFO,
		TROOPS_TYPE_INFO,
		CHARGE_INFO,
		COMBO_INFO,
		COMBO_INFO_B,
		DONT_SPAWN_AREA,
		TAP_OR_SWIPE_SPAWN,
	}


	//=========================================================================
	// Editor Property
	//=========================================================================

	[SerializeField] UIPanel m_rootPanel;
	[SerializeField] UIAtlas m_atlases;
	[SerializeField] UISprite m_clipSprite;
	[SerializeField] UILabel m_textLabel;
	[SerializeField] UISprite m_talkIconSprite;
	[SerializeField] BoxCollider m_boxCollider;

	[SerializeField] GUI_BattleB_ObjectPoolManager m_tapObjectManager;
	[SerializeField] GUI_BattleB_ObjectPoolManager m_tapSwipeObjectManager;
	[SerializeField] GUI_BattleB_ObjectPoolManager m_swipeObjectManager;
	[SerializeField] GUI_BattleB_ObjectPoolManager m_spSwipeObjectManager;
	[SerializeField] GUI_BattleB_ObjectPoolManager m_lookObjectManager;
	[SerializeField] GUI_BattleB_ObjectPoolManager m_advanceObjectManager;
	[SerializeField] GUI_BattleB_ObjectPoolManager m_recessionObjectManager;
	[SerializeField] GUI_BattleB_ObjectPoolManager m_lookRectObjectManager;

	[SerializeField] GUI_Tutorial_BaseWindow m_decisionWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_elementWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_damageWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_rarityWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_spWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_troopTypeWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_chargeWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_comboWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_comboPartyWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_deinySpawnWindow;
	[SerializeField] GUI_Tutorial_BaseWindow m_tapSwipeSpawnWindow;

	[SerializeField] GUI_Tutorial_UserNameInputWindow m_userNameInputWindow;
	[SerializeField] GUI_Tutorial_ReplyWindow m_userNameErrorWindow;
	[SerializeField] GUI_Tutorial_ReplyWindow m_confirmDownloadWindow;
	[SerializeField] GUI_Tutorial_ReplyWindow m_pushAlertWindow;
	[SerializeField] GUI_Tutorial_SelectPlaceWindow m_birthplaceWindow;
	[SerializeField] GUI_Tutorial_SelectPlaceWindow m_currentplaceWindow;
	[SerializeField] GUI_Tutorial_ReplyWindow m_confirmStartWindow;
	[SerializeField] GUI_Tutorial_ReplyWindow m_reConfirmStartWindow;
	[SerializeField] GUI_Tutorial_ReplyWindow m_howStartWindow;

	[SerializeField] GUI_Tutorial_BossChargeWindow m_bossChargeWindow;
	

	//=========================================================================
	// Field
	//=========================================================================

	public float textSpeed = 0.1f;

	//	false:éÊÇËç~ÇÎÇµÇƒÇ¢Ç»Ç¢>trueÅÀéÊÇËç~ÇÎÇµèÛë‘>false:éÊÇËç~ÇÎÇµÇƒÇ¢ÇÈ
	bool m_isSkip = false;

	/// <summary>
	/// One-shot callback given to PlayText, run by the first screen click after the text has fully
	/// appeared.
	/// </summary>
	System.Action m_skipCallback;

	/// <summary>
	/// Shared iTween settings (0.4 s, local space, ease-out cubic) built once; MoveTextWindow
	/// writes the target position into it on each call.
	/// </summary>
	System.Collections.Hashtable m_ht;



#region Plopertyïœêîä÷òA

	public UIRoot root { get { return Gui.Root.Instance.uiRoot; } }

	public GUI_UserActionEventSetting eventSetting { get { return Gui.Root.Instance.userActionEventSetting; } }

	// Flags the tutorials set (DataDownload, TownTutorial, BattleTutorial); nothing here reads them yet.
	public bool RecordHideEnable { get; set; }
	public bool SetTextActive { get; set; }
	public bool isControlleds { get; set; }
	public bool isHideEnd { get; set; }

	#endregion

	#region äÑÇËçûÇ›

	protected override void ChildAwake()
	{
		// Must run before any MoveTextWindow call, which reads and writes this hashtable.
		m_ht = iTween.Hash("time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic);

		// Place-selection windows get their base depth from the root panel here, before any of
		// them is shown.
		InitDepth();
	}
	
	void Start()
	{
		// Sizes the tap collider to the whole screen in UI units, e.g. 1080x1920 with adjustment
		// 0.5 gives 540x960.
		m_boxCollider.size = new Vector3(Screen.width, Screen.height, 0) * root.pixelSizeAdjustment;
		// Centering at half the size puts the collider's corner on the local origin, so it spans
		// from (0,0) to (width,height).
		m_boxCollider.center = new Vector3(m_boxCollider.size.x * 0.5f, m_boxCollider.size.y * 0.5f, 0);
	}

	#endregion

	#region ê›íË

	public bool isEnableScreenCollider
	{
		
		get { return m_boxCollider.enabled; }
		set	{ m_boxCollider.enabled = value; }
	}

	#endregion

	#region ÉEÉCÉìÉhÉEèÛë‘ä«óù

	public void
	ShowTextWindow( System.Action cb = null )
	{
		StartCoroutine( TextWindowCoroutine( true, cb ) );
	}
	
	/// <summary>
	/// With isRelative, pos is a screen fraction converted to pixels first; either way it is then
	/// scaled into UI units.
	/// </summary>
	public void
	ShowTextWindow( Vector2 pos, bool isRelative, System.Action cb = null )
	{
		if ( isRelative == true )
		{
			pos = GetRelativePosition( pos );
		}
		
		m_clipSprite.transform.localPosition = pos * root.pixelSizeAdjustment;
		StartCoroutine( TextWindowCoroutine( true, cb ) );
	}

	public void
	HideTextWindow( System.Action cb = null )
	{
		StartCoroutine(TextWindowCoroutine(false, cb));
	}

	/// <summary>
	/// Animates the clip sprite's fill over 0.2 s, from 0 to 1 when opening or 1 to 0 when closing.
	/// </summary>
	System.Collections.IEnumerator TextWindowCoroutine(bool isOpen, System.Action cb)
	{
		float spendTime = 0.2f;
		float startTime = Time.time;
		float weight;
		while (Time.time < startTime + spendTime)
		{
			// Weight runs 0..1 over the duration, e.g. 0.1 s in gives 0.5.
			weight = (Time.time - startTime)/spendTime;
			m_clipSprite.fillAmount = isOpen ? weight : 1 - weight;
			yield return null;
		}

		// The loop can stop short of the end value, so the fill is snapped to exactly 1 or 0
		// before the callback.
		m_clipSprite.fillAmount = isOpen ? 1 : 0;

		if(cb != null)
			cb();
	}

	public void
	MoveTextWindow(Vector2 pos, bool isRelative, System.Action cb = null)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}

		// Position is converted the same way as ShowTextWindow, then tweened rather than set
		// directly.
		Vector3 v3 = pos * root.pixelSizeAdjustment;
		m_ht["position"] = v3;
		iTween.MoveTo(m_clipSprite.gameObject, m_ht);

		// The callback is run by a separate timer of the same length as the tween, not by iTween
		// itself.
		if (cb != null)
			StartCoroutine(InvokeAfterCoroutine((float)m_ht["time"], cb));
	}

	System.Collections.IEnumerator InvokeAfterCoroutine(float delay, System.Action cb)
	{
		yield return new WaitForSeconds(delay);
		cb();
	}

	public void
	PlayText(string text = null, System.Action cb = null)
	{
		// Empty or null text clears the label and hides the continue icon; cb is ignored and any
		// earlier callback is kept.
		if(text == string.Empty || text == null)
		{
			m_talkIconSprite.gameObject.SetActive(false);
			m_textLabel.text = string.Empty;
		}
		else
		{
			m_talkIconSprite.gameObject.SetActive(false);
			// The continue icon appears only once typing finishes, which is also what makes
			// OnClickScreen treat the next tap as continue.
			StartCoroutine(PlayTextCoroutine(text, () => m_talkIconSprite.gameObject.SetActive(true)));
			m_skipCallback = cb;
		}
	}

	/// <summary>
	/// Reveals text one step per textSpeed seconds, treating a bracketed markup tag as one step.
	/// Each step shows the first cnt - 1 characters, e.g. for "ab[x]cd" the steps show "", "a",
	/// "ab[x]", "ab[x]c", then the full text.
	/// </summary>
	System.Collections.IEnumerator PlayTextCoroutine(string text, System.Action cb)
	{
		// Cleared here so a skip from earlier text does not end this one at once.
		m_isSkip = false;

		int cnt = 0;
		string str;

		bool inside = false;

		// Ends early when a click sets m_isSkip; the full text is shown after the loop in either
		// case.
		while(cnt < text.Length && m_isSkip == false)
		{
			// The label is rebuilt each step inside an NGUI color tag that [-] closes.
			m_textLabel.text = "[50401F]";

			str = text.Substring(cnt++, 1);

			if(str == "[")
			{
				inside = true;
			}

			if(str == "]")
			{
				inside = false;
				// After a closing bracket the counter moves one more character, so the step shows
				// the text through that bracket.
				cnt += 1;
			}

			// Inside a tag no step is shown, unless the text ends before the closing bracket.
			if(inside && cnt < text.Length)
				continue;

			m_textLabel.text += text.Substring(0, cnt - 1);
			m_textLabel.text += "[-]";

			yield return new WaitForSeconds(textSpeed);
		}
		
		m_textLabel.text = "[50401F]" + text + "[-]";

		if(cb != null)
			cb();
	}

	/// <summary>
	/// A tap while the continue icon is visible runs the pending callback; a tap while text is
	/// still typing only ends the typing.
	/// </summary>
	public void
	OnClickScreen()
	{
		if (m_talkIconSprite.gameObject.activeSelf == true)
		{
			if(m_skipCallback != null)
			{
				// The field is cleared before the call so a callback that starts new text and sets
				// a new one keeps it.
				System.Action cb = m_skipCallback;
				m_skipCallback = null;
				cb();
			}
		}else
		{
			if(m_isSkip == false)
			{
				m_isSkip = true;
			}
		}
	}

	#endregion

	#region ÉIÉuÉWÉFÉNÉgÉvÅ[Éãä÷òA

	/// <summary>
	/// Vector3 overloads take world positions projected through the main camera; Vector2 overloads
	/// take UI positions or, with isRelative, screen fractions. Tap and Look icons point BOTTOM
	/// unless given a direction.
	/// </summary>
	public GUI_Tutorial_Object
	AddTap(Vector3 pos, GUI_Tutorial_Properties.DIRECTION d = GUI_Tutorial_Properties.DIRECTION.BOTTOM)
	{
		return AddIcon(m_tapObjectManager, GetPixelSizeAdjustmentScreenPosition(pos), d);
	}

	public GUI_Tutorial_Object
	AddTap(Vector2 pos, bool isRelative, GUI_Tutorial_Properties.DIRECTION d = GUI_Tutorial_Properties.DIRECTION.BOTTOM)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}

		return AddIcon(m_tapObjectManager, (Vector3)(pos * root.pixelSizeAdjustment), d);
	}

	public GUI_Tutorial_Object
	AddTapSwipe(Vector3 pos)
	{
		return AddIcon(m_tapSwipeObjectManager, GetPixelSizeAdjustmentScreenPosition(pos));
	}

	public GUI_Tutorial_Object
	AddTapSwipe(Vector2 pos, bool isRelative)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}

		return AddIcon(m_tapSwipeObjectManager, (Vector3)(pos * root.pixelSizeAdjustment));
	}

	public GUI_Tutorial_Object
	AddSwipe(Vector3 pos)
	{
		return AddIcon(m_swipeObjectManager, GetPixelSizeAdjustmentScreenPosition(pos));
	}

	public GUI_Tutorial_Object
	AddSwipe(Vector2 pos, bool isRelative)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}

		return AddIcon(m_swipeObjectManager, (Vector3)(pos * root.pixelSizeAdjustment));
	}

	public GUI_Tutorial_Object
	AddSPSwipe(Vector3 pos)
	{
		return AddIcon(m_spSwipeObjectManager, GetPixelSizeAdjustmentScreenPosition(pos));
	}

	public GUI_Tutorial_Object
	AddSPSwipe(Vector2 pos, bool isRelative)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}

		return AddIcon(m_spSwipeObjectManager, (Vector3)(pos * root.pixelSizeAdjustment));
	}

	public GUI_Tutorial_Object
	AddLook(Vector3 pos, GUI_Tutorial_Properties.DIRECTION d = GUI_Tutorial_Properties.DIRECTION.BOTTOM)
	{
		return AddIcon(m_lookObjectManager, GetPixelSizeAdjustmentScreenPosition(pos), d);
	}

	public GUI_Tutorial_Object
	AddLook(Vector2 pos, bool isRelative, GUI_Tutorial_Properties.DIRECTION d = GUI_Tutorial_Properties.DIRECTION.BOTTOM)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}
		
		return AddIcon(m_lookObjectManager, (Vector3)(pos * root.pixelSizeAdjustment), d);
	}
	
	public GUI_Tutorial_Object
	AddLookSquare(Vector3 pos, Vector2 size)
	{
		GameObject go = m_lookRectObjectManager.GetInstance(true);
		go.transform.localPosition = GetPixelSizeAdjustmentScreenPosition(pos);

		GUI_Tutorial_SliceObject obj = go.GetComponent<GUI_Tutorial_SliceObject>();
		// The rectangle size is scaled into UI units just like the position.
		obj.size = size * root.pixelSizeAdjustment;

		return obj;
	}

	public GUI_Tutorial_Object
	AddLookSquare(Vector2 pos, bool isRelative, Vector2 size)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}

		GameObject go = m_lookRectObjectManager.GetInstance(true);
		go.transform.localPosition = (Vector3)(pos * root.pixelSizeAdjustment);

		GUI_Tutorial_SliceObject obj = go.GetComponent<GUI_Tutorial_SliceObject>();
		obj.size = size * root.pixelSizeAdjustment;

		return obj;
	}

	public GUI_Tutorial_Object
	AddAdvance(Vector3 pos)
	{
		return AddIcon(m_advanceObjectManager, GetPixelSizeAdjustmentScreenPosition(pos));
	}

	public GUI_Tutorial_Object
	AddAdvance(Vector2 pos, bool isRelative)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}
		
		return AddIcon(m_advanceObjectManager, (Vector3)(pos * root.pixelSizeAdjustment));
	}

	public GUI_Tutorial_Object
	AddRecession(Vector3 pos)
	{
		return AddIcon(m_recessionObjectManager, GetPixelSizeAdjustmentScreenPosition(pos));
	}

	public GUI_Tutorial_Object
	AddRecession(Vector2 pos, bool isRelative)
	{
		if (isRelative == true)
		{
			pos = GetRelativePosition(pos);
		}
		
		return AddIcon(m_recessionObjectManager, (Vector3)(pos * root.pixelSizeAdjustment));
	}

	#endregion

	#region ÉEÉBÉìÉhÉEä÷òA

	public void
	ShowWindow( WINDOW_TYPE type, Vector2 pos, bool isRelative)
	{
		if ( isRelative == true )
		{
			pos = GetRelativePosition( pos );
		}

		GUI_Tutorial_BaseWindow window = GetWindowInstance( type );

		window.trans.localPosition = pos * root.pixelSizeAdjustment;
		
		window.Show();
	}

	public void
	HideWindow(WINDOW_TYPE type)
	{
		GUI_Tutorial_BaseWindow window = GetWindowInstance(type);
		window.Hide();
	}

	public void
	ShowUserNameInputWindow(System.Action<string> cb)
	{
		m_userNameInputWindow.callback = cb;
		m_userNameInputWindow.Show();
	}

	public void
	HideUserNameInputWindow()
	{
		m_userNameInputWindow.Hide();
	}

	public void
	ShowUserNameErrorWindow(System.Action cb)
	{
		m_userNameErrorWindow.callbackAccept = cb;
		m_userNameErrorWindow.Show();
	}

	public void
	HideUserNameErrorWindow()
	{
		m_userNameErrorWindow.Hide();
	}

	public void
	ShowConfirmDownloadWindow(System.Action cb)
	{
		m_confirmDownloadWindow.callbackAccept = cb;
		m_confirmDownloadWindow.Show();
	}

	public void
	HideConfirmDownloadWindow()
	{
		m_confirmDownloadWindow.Hide();
	}

	public void
	ShowSettingPushAlertWindow(System.Action cb1, System.Action cb2)
	{
		m_pushAlertWindow.callbackAccept = cb1;
		m_pushAlertWindow.callbackReply = cb2;
		m_pushAlertWindow.Show();
	}

	public void
	HideSettingPushAlertWindow()
	{
		m_pushAlertWindow.Hide();
	}


	public void
	ShowSettingBirthplaceWindow(System.Action<Share.AREA> cb)
	{
		m_birthplaceWindow.callback = cb;
		m_birthplaceWindow.Show();
	}

	public void
	HideSettingBirthplaceWindow()
	{
		m_birthplaceWindow.Hide();
	}

	public void
	ShowSettingCurrentplaceWindow(System.Action<Share.AREA> cb)
	{
		m_currentplaceWindow.callback = cb;
		m_currentplaceWindow.Show();
	}

	public void
	HideSettingCurrentplaceWindow()
	{
		m_currentplaceWindow.Hide();
	}

	public void
	ShowConfirmStartTutorialWindow(System.Action cb1, System.Action cb2)
	{
		m_confirmStartWindow.callbackAccept = cb1;
		m_confirmStartWindow.callbackReply = cb2;
		m_confirmStartWindow.Show();
	}

	public void
	HideConfirmStartTutorialWindow()
	{
		m_confirmStartWindow.Hide();
	}

	public void
	ShowReConfirmStartTutorialWindow(System.Action cb1, System.Action cb2)
	{
		m_reConfirmStartWindow.callbackAccept = cb1;
		m_reConfirmStartWindow.callbackReply = cb2;
		m_reConfirmStartWindow.Show();
	}

	public void
	HideReConfirmStartTutorialWindow()
	{
		m_reConfirmStartWindow.Hide();
	}

	public void
	ShowHowStartTutorialWindow(System.Action cb)
	{
		m_howStartWindow.callbackAccept = cb;
		m_howStartWindow.Show();
	}

	public void
	HideHowStartTutorialWindow()
	{
		m_howStartWindow.Hide();
	}

	public void
	ShowBossChargeWindow(System.Action cb)
	{
		m_bossChargeWindow.callbackHide = cb;
		m_bossChargeWindow.Show();
	}

	public void
	HideBossChargeWindow()
	{
		m_bossChargeWindow.Hide();
	}

	#endregion

	#region ì‡ïîèàóù

	/// <summary>
	/// Takes an instance from the pool and places it; the pooled prefab must carry a
	/// GUI_Tutorial_Object.
	/// </summary>
	GUI_Tutorial_Object AddIcon(GUI_BattleB_ObjectPoolManager m, Vector3 pos)
	{
		GameObject go = m.GetInstance(true);
		go.transform.localPosition = pos;
		
		return go.GetComponent<GUI_Tutorial_Object>();
	}

	/// <summary>
	/// The prefab must carry a GUI_Tutorial_DirectionObject, whose setter rotates it and moves its
	/// label.
	/// </summary>
	GUI_Tutorial_Object
	AddIcon(GUI_BattleB_ObjectPoolManager m, Vector3 pos,
		GUI_Tutorial_Properties.DIRECTION direction)
	{
		GameObject go = m.GetInstance(true);
		go.transform.localPosition = pos;
		
		GUI_Tutorial_DirectionObject obj = go.GetComponent<GUI_Tutorial_DirectionObject>();
		obj.direction = direction;

		return obj;
	}

	Vector3 GetPixelSizeAdjustmentScreenPosition(Vector3 worldPosition)
	{
		// With no main camera the icon is placed at (100,100,100) instead of projecting.
		if(Camera.main == null)
			return Vector3.one * 100;

		// Projects to screen pixels, scales x and y into UI units and flattens z to 0.
		Vector3 pos = Camera.main.WorldToScreenPoint(worldPosition);

		float rate = root.pixelSizeAdjustment;
		pos.x *= rate;
		pos.y *= rate;
		pos.z = 0;

		return pos;
	}

	/// <summary>
	/// Maps each listed window type to its serialized window; an unlisted value returns null.
	/// </summary>
	GUI_Tutorial_BaseWindow GetWindowInstance(WINDOW_TYPE s)
	{
		GUI_Tutorial_BaseWindow result = null;

		switch (s)
		{
			case WINDOW_TYPE.BATTLE_END_DECISION:
				result = m_decisionWindow;
				break;
			case WINDOW_TYPE.ELEMENT_DIAGRAM:
				result = m_elementWindow;
				break;
			case WINDOW_TYPE.DAMAGE_INFO:
				result = m_damageWindow;
				break;
			case WINDOW_TYPE.RARITY_INFO:
				result = m_rarityWindow;
				break;
			case WINDOW_TYPE.SP_SKILL_INFO:
				result = m_spWindow;
				break;
			case WINDOW_TYPE.TROOPS_TYPE_INFO:
				result = m_troopTypeWindow;
				break;
			case WINDOW_TYPE.CHARGE_INFO:
				result = m_chargeWindow;
				break;
			case WINDOW_TYPE.COMBO_INFO:
				result = m_comboWindow;
				break;
			case WINDOW_TYPE.COMBO_INFO_B:
				result = m_comboPartyWindow;
				break;
			case WINDOW_TYPE.DONT_SPAWN_AREA:
				result = m_deinySpawnWindow;
				break;
			case WINDOW_TYPE.TAP_OR_SWIPE_SPAWN:
				result = m_tapSwipeSpawnWindow;
				break;
			default:
				break;
		}

		return result;
	}

	/// <summary>
	/// Turns screen fractions into pixels, e.g. (0.5, 0.25) on 1280x720 gives (640, 180).
	/// </summary>
	Vector2 GetRelativePosition(Vector2 pos)
	{
		return new Vector2(Screen.width * pos.x, Screen.height * pos.y);
	}

	/// <summary>
	/// Reads and writes the auto-quest flag on the shared user-action event settings.
	/// </summary>
	public bool isAutoBattle
	{
		get
		{
			return eventSetting.isAutoQuest;
		}
		set
		{
			eventSetting.isAutoQuest = value;
		}
	}
	#endregion

	/**
	*	É`ÉÖÅ[ÉgÉäÉAÇÃèÛãµÇ…ëŒâûÇ∑ÇÈÇΩÇﬂÇÃÇ‡ÇÃÅB
	*/
	#region Depthê›íË

	void InitDepth()
	{
		InitDepth(m_birthplaceWindow, m_rootPanel.depth);
		InitDepth(m_currentplaceWindow, m_rootPanel.depth);
	}

	void InitDepth(GUI_Tutorial_SelectPlaceWindow window, int baseDepth)
	{
		// Looks up the area-selection component under the window and gives it the root panel's
		// depth as its base.
		var component = Gui.Root.FindComponentInChildren<GUI_TownB_AreaSelection>(window.transform);
		component.setBaseDepth(baseDepth);
	}

	#endregion
}
