/*
 * Base for battle popup windows that scale in with a TweenScale and handle the back button while
 * visible. Enabling pushes a back notifier onto BackObserver.config, and disabling pops it, so
 * show and hide calls must pair.
 */
using UnityEngine;

[RequireComponent(typeof(TweenScale))]
public class GUI_BattleB_BaseWindow : MonoBehaviour
{
	private GUI_BattleB_Properties m_battleProperties;

	private BackNotifier m_notifier;

	protected System.Action backAction;

	[SerializeField]
	private TweenScale m_tweenScale;

	/// <summary>
	/// Created lazily. When triggered it runs whatever backAction the subclass has set at that
	/// moment.
	/// </summary>
	private BackNotifier notifier
	{
		get
		{
			if (this.m_notifier == null)
			{
				this.m_notifier = new BackNotifier(delegate
				{
					if (this.backAction != null)
					{
						this.backAction();
					}
				}, false, 0.5f);
			}
			return this.m_notifier;
		}
	}

	[SerializeField]
	protected GUI_BattleB_Properties battleProperties
	{
		get
		{
			if (m_battleProperties == null)
			{
				m_battleProperties = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance;
			}
			return m_battleProperties;
		}
	}

	public void Show(bool flag = true, bool isAnim = true)
	{
		if (!flag)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			m_tweenScale.enabled = isAnim;
			// Without animation the tween is switched off and the window snaps straight to its
			// final scale.
			if (!isAnim)
			{
				base.transform.localScale = m_tweenScale.to;
			}
			base.gameObject.SetActive(true);
		}
	}

	public virtual void Hide()
	{
		Show(false, true);
	}

	protected virtual void Awake()
	{
		// Pins the scale to the tween's end value once it finishes.
		m_tweenScale.SetOnFinished(delegate
		{
			base.transform.localScale = m_tweenScale.to;
		});
	}

	protected virtual void OnEnable()
	{
		BackObserver.config.Push(notifier);
	}

	protected virtual void OnDisable()
	{
		BackObserver.config.Pop();
		// Rewinds and re-enables the tween so the next activation plays the scale-in again.
		m_tweenScale.ResetToBeginning();
		m_tweenScale.enabled = true;
	}

	/// <summary>
	/// Unity's editor reset gives the default scale-in from 0.8 to 1.
	/// </summary>
	private void Reset()
	{
		m_tweenScale = GetComponent<TweenScale>();
		m_tweenScale.from = new Vector3(0.8f, 0.8f, 1f);
		m_tweenScale.to = new Vector3(1f, 1f, 1f);
	}
}
