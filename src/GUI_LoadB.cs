/*
 * Shows a loading overlay in two modes, a basic message or a progress bar with a counted label,
 * each with optional rotating tips. When a Load singleton instance exists, each obsolete public
 * method forwards its call to that instance and the local overlay is left untouched. Otherwise
 * show fades the panel alpha from 0 to 1 over half a second through iTween callbacks, and hide
 * fades it back to 0. Hiding turns user action off when the fade starts, and onHide turns it back
 * on at the end unless DisableUserAction was called, then clears the per-show flags and restores
 * the depth and positions captured in Awake. SetVisibleNote only affects a later show, because
 * show reads the flag when it runs.
 */
using UnityEngine;
using Gui;

public class GUI_LoadB : MonoBehaviour
{
	[SerializeField]
	private UIPanel panel;

	[SerializeField]
	private UISprite basicSprite;

	[SerializeField]
	private GUI_LoadB_ChangeText basicText;

	[SerializeField]
	private GUI_LoadB_ChangeText tipsText;

	[SerializeField]
	private UISprite progressSprite;

	[SerializeField]
	private GUI_LoadB_ChangeText progressText;

	[SerializeField]
	private UIProgressBar progressBar;

	[SerializeField]
	private UILabel progressLabel;

	[SerializeField]
	private UISprite tapSprite;

	[SerializeField]
	private GameObject noteObject;

	[SerializeField]
	private GameObject contentRoot;

	[SerializeField]
	private float progressTipsPosY = 35f;

	private int depth;

	private int defaultDepth;

	private int maxProgress;

	private bool isVisibleNote = true;

	private Transform progressTransform;

	private Vector3 defaultProgressPosition;

	private bool isUserActionDisabled;

	private Vector3 defaultContentPosition;

	private Vector3 defaultBasicTextPosition;

	/// <summary>
	/// Keeps the cached value and the panel's draw depth in step; reset sets it back to
	/// defaultDepth.
	/// </summary>
	public int Depth
	{
		get
		{
			return this.depth;
		}
		set
		{
			this.depth = value;
			this.panel.depth = value;
		}
	}

	public Color TapColor
	{
		get
		{
			return this.tapSprite.color;
		}
		set
		{
			this.tapSprite.color = value;
		}
	}

	/// <summary>
	/// Captures the positions that reset and the note shift in show return to; progressSprite and
	/// basicText are read without a null check, while contentRoot may be unassigned.
	/// </summary>
	private void Awake()
	{
		this.progressTransform = this.progressSprite.transform;
		this.defaultProgressPosition = this.progressTransform.localPosition;
		if (this.contentRoot != null)
		{
			this.defaultContentPosition = this.contentRoot.transform.localPosition;
		}
		this.defaultBasicTextPosition = this.basicText.transform.localPosition;
		this.observeEvt();
	}

	/// <summary>
	/// Restores depth and positions so the next show starts from the Awake layout; unlike onHide it
	/// leaves the note flag and the sprites' active states as they are.
	/// </summary>
	private void OnDisable()
	{
		this.reset();
	}

	[System.Obsolete("Don't use.")]
	public void DisableUserAction()
	{
		if (SingletonBase<Load>.Instance != null)
		{
			SingletonBase<Load>.Instance.DisableUserAction();
		}
		else
		{
			this.isUserActionDisabled = true;
		}
	}

	public void SetVisibleNote(bool visible)
	{
		this.isVisibleNote = visible;
	}

	[System.Obsolete("Don't use.")]
	public void showBasic(string title, string[] texts, string[] tips = null)
	{
		if (SingletonBase<Load>.Instance != null)
		{
			// A title containing "LOGIN" selects the login type and any other title means generic
			// loading; texts and tips are not passed on in this branch.
			LOAD_TYPE loadType = LOAD_TYPE.LOADING;
			if (title.Contains("LOGIN"))
			{
				loadType = LOAD_TYPE.LOGIN;
			}
			SingletonBase<Load>.Instance.show(loadType, null, -1, 0);
		}
		else
		{
			this.show();
			this.basicSprite.gameObject.SetActive(true);
			this.basicText.show(title, texts, false);
			this.showTips(tips);
		}
	}

	[System.Obsolete("Don't use.")]
	public void hideBasic()
	{
		if (SingletonBase<Load>.Instance != null)
		{
			SingletonBase<Load>.Instance.hide(null);
		}
		else
		{
			this.hide();
		}
	}

	[System.Obsolete("Don't use.")]
	public void showProgress(string title, string[] texts, int max, string[] tips = null)
	{
		if (SingletonBase<Load>.Instance != null)
		{
			// Only max reaches Load; the title, texts and tips are not passed on.
			SingletonBase<Load>.Instance.show(LOAD_TYPE.DOWNLOAD, null, -1, max);
		}
		else
		{
			this.show();
			this.progressSprite.gameObject.SetActive(true);
			this.progressText.show(title, texts, false);
			this.maxProgress = max;
			// Starts the bar empty, e.g. max 20 gives value 0 and the label "0 / 20".
			this.updateProgress(0);
			// Without tips the progress group stays at its Awake position; with tips it moves to y
			// = progressTipsPosY (35 by default) and keeps its x and z.
			if (tips == null || tips.Length == 0)
			{
				this.progressTransform.localPosition = this.defaultProgressPosition;
			}
			else
			{
				this.showTips(tips);
				Vector3 v = this.progressTransform.localPosition;
				this.progressTransform.localPosition = new Vector3(v.x, this.progressTipsPosY, v.z);
			}
		}
	}

	[System.Obsolete("Don't use.")]
	public void hideProgress()
	{
		if (SingletonBase<Load>.Instance != null)
		{
			SingletonBase<Load>.Instance.hide(null);
		}
		else
		{
			this.hide();
		}
	}

	[System.Obsolete("Don't use.")]
	public void updateProgress(int current)
	{
		if (SingletonBase<Load>.Instance != null)
		{
			SingletonBase<Load>.Instance.updateProgress(current);
		}
		else
		{
			// For example, current 5 and max 20 give a bar value of 0.25 and the label "5 / 20";
			// with max 0 the float division gives NaN or Infinity and does not throw.
			this.progressBar.value = (float)current / (float)this.maxProgress;
			this.progressLabel.text = current + " / " + this.maxProgress;
		}
	}

	private void observeEvt()
	{
		// A tap advances the tips early only while they are shown; the tip coroutine keeps running
		// on its own interval.
		UIEventListener.Get(this.tapSprite.gameObject).onClick += delegate(GameObject go)
		{
			if (this.tipsText.gameObject.activeSelf)
			{
				this.tipsText.showNextText();
			}
		};
	}

	private void show()
	{
		if (this.noteObject != null)
		{
			this.noteObject.SetActive(this.isVisibleNote);
			// Hiding the note shifts the content and basic text 50 units below their Awake
			// positions; reset puts them back.
			if (!this.isVisibleNote)
			{
				Vector3 localPosition = this.defaultContentPosition;
				localPosition.y -= 50f;
				this.contentRoot.transform.localPosition = localPosition;
				localPosition = this.defaultBasicTextPosition;
				localPosition.y -= 50f;
				this.basicText.transform.localPosition = localPosition;
			}
		}
		this.tapSprite.gameObject.SetActive(true);
		// iTween calls onUpdateFade by name with each interpolated alpha, then sends onFade when
		// the half-second tween ends.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			0f,
			"to",
			1f,
			"time",
			0.5f,
			"onupdate",
			"onUpdateFade",
			"oncomplete",
			"onFade"
		}));
	}

	private void hide()
	{
		// Input stays blocked during the fade-out and is only turned back on in onHide.
		GUI_UserActionEventSetting.SetUseAction(false, null);
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			1f,
			"to",
			0f,
			"time",
			0.5f,
			"onupdate",
			"onUpdateFade",
			"oncomplete",
			"onHide"
		}));
	}

	private void onUpdateFade(float alpha)
	{
		this.panel.alpha = alpha;
	}

	private void onHide()
	{
		// The flag lasts for a single hide: it is read here and then cleared, so the next cycle
		// turns user action back on.
		if (!this.isUserActionDisabled)
		{
			GUI_UserActionEventSetting.SetUseAction(true, null);
		}
		this.isUserActionDisabled = false;
		this.isVisibleNote = true;
		this.reset();
		this.tapSprite.gameObject.SetActive(false);
		this.basicSprite.gameObject.SetActive(false);
		this.progressSprite.gameObject.SetActive(false);
		this.tipsText.gameObject.SetActive(false);
	}

	private void reset()
	{
		this.Depth = this.defaultDepth;
		this.progressTransform.localPosition = this.defaultProgressPosition;
		if (this.contentRoot != null)
		{
			this.contentRoot.transform.localPosition = this.defaultContentPosition;
		}
		this.basicText.transform.localPosition = this.defaultBasicTextPosition;
	}

	/// <summary>
	/// Tips play in random order with no immediate repeat, and the tips object stays inactive when
	/// there are none.
	/// </summary>
	private void showTips(string[] tips)
	{
		if (tips == null || tips.Length == 0)
		{
			return;
		}
		this.tipsText.gameObject.SetActive(true);
		this.tipsText.show(string.Empty, tips, true);
	}
}
