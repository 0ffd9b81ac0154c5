/*
 * Full-screen fade that animates the panel alpha with iTween and calls back on completion. iTween
 * reaches FadeUpdate and FadeComplete by their method names. A single completeCallback slot holds
 * the pending callback, so starting a new fade replaces the one still waiting. The chained
 * variants run one fade and start the next from its callback.
 */
using UnityEngine;

public class GUI_BattleB_ColorFade : MonoBehaviour
{
	[SerializeField]
	private UIPanel m_panel;

	[SerializeField]
	private UISprite m_fade;

	[SerializeField]
	private System.Action completeCallback;

	public Color color
	{
		get
		{
			return m_fade.color;
		}
		set
		{
			m_fade.color = value;
		}
	}

	public void FadeOut(System.Action callback = null)
	{
		m_panel.gameObject.SetActive(true);
		completeCallback = callback;
		// FadeOut takes alpha from 0 to 1 over 0.3 s, covering the screen.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "easetype", iTween.EaseType.linear, "onupdate", "FadeUpdate", "oncomplete", "FadeComplete"));
	}

	public void FadeOutIn(System.Action outCallback = null, System.Action inCallback = null)
	{
		m_panel.gameObject.SetActive(true);
		completeCallback = outCallback;
		// Runs outCallback at full cover, then fades back in.
		FadeOut(delegate
		{
			if (outCallback != null)
			{
				outCallback();
			}
			FadeIn(inCallback);
		});
	}

	public void FadeIn(System.Action callback = null)
	{
		m_panel.gameObject.SetActive(true);
		completeCallback = callback;
		// FadeIn takes alpha from 1 to 0, revealing the screen.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "easetype", iTween.EaseType.linear, "onupdate", "FadeUpdate", "oncomplete", "FadeComplete"));
	}

	public void FadeInOut(System.Action inCallback = null, System.Action outCallback = null)
	{
		m_panel.gameObject.SetActive(true);
		completeCallback = inCallback;
		FadeIn(delegate
		{
			if (inCallback != null)
			{
				inCallback();
			}
			FadeOut(outCallback);
		});
	}

	private void FadeUpdate(float f)
	{
		m_panel.alpha = f;
	}

	private void FadeComplete()
	{
		if (completeCallback != null)
		{
			completeCallback();
		}
	}
}
