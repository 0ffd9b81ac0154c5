/*
 * Stretches and positions the battle header's progress bars and icons to fit the current screen
 * width, then removes itself. The screen width is converted to UI units through the root's pixel
 * size adjustment. An icon scale is derived from how narrow the screen is, and every bar width and
 * the boss icon position subtract the icon's scaled width. The layout runs once from Start.
 */
using UnityEngine;

public class GUI_BattleB_AspectScaleAdjustment : MonoBehaviour
{
	[SerializeField]
	private UIProgressBar m_progressBar;

	[SerializeField]
	private UISprite m_progressBarBack;

	[SerializeField]
	private UISprite m_progressBarBaseSprite;

	[SerializeField]
	private UIProgressBar m_bossProgressBar;

	[SerializeField]
	private UISprite m_bossProgressBarBaseSprite;

	[SerializeField]
	private Transform m_playerIconTransform;

	[SerializeField]
	private Transform m_playerIconAnchor;

	[SerializeField]
	private Transform m_bossIconAnchor;

	private float m_baseScale = 1.6f;

	private void Start()
	{
		AdjustmentScale();
		if (Application.isPlaying)
		{
			Object.Destroy(this);
		}
	}

	private void AdjustmentScale()
	{
		float scale;
		// Uses the shared root when it exists; otherwise it looks up the nearest UIRoot among the
		// parents.
		if (Gui.Root.Instance == null)
		{
			UIRoot uIRoot = NGUITools.FindInParents<UIRoot>(base.gameObject);
			scale = uIRoot.pixelSizeAdjustment;
		}
		else
		{
			scale = Gui.Root.Instance.uiRoot.pixelSizeAdjustment;
		}
		float num = (float)Screen.width / (float)Screen.height;
		float num2 = m_baseScale / num;
		// Narrow screens enlarge the icons and wide ones never shrink them. For 1024x768, the
		// aspect is 1.333, 1.6/1.333 gives 1.2, and 270*1.2 = 324 units are reserved. At 1136x640,
		// 1.6/1.775 is below 1, so the scale stays 1.
		float num3 = Mathf.Max(num2, 1f);
		m_playerIconAnchor.localScale = new Vector3(num3, num3, 1f);
		float num4 = 270f * num3;
		Vector3 localPosition = m_bossIconAnchor.localPosition;
		// With an adjustment of 1 at 1024 wide: boss icon x = 1024-324-55 = 645, player blur =
		// 1024-200-324 = 500, inner bar 489, back 560. The boss blur is 650 and its inner bar 470.
		localPosition.x = (float)Screen.width * scale - num4 - 55f * scale;
		m_bossIconAnchor.localPosition = localPosition;
		m_progressBar.barBlur.width = (int)((float)Screen.width * scale - 200f - num4);
		m_progressBar.progressBar.width = m_progressBar.barBlur.width - 11;
		m_progressBarBack.width = m_progressBar.barBlur.width + 60;
		m_progressBarBaseSprite.width = m_progressBar.progressBar.width;
		m_bossProgressBar.barBlur.width = (int)((float)Screen.width * scale - 50f - num4);
		m_bossProgressBar.progressBar.width = m_bossProgressBar.barBlur.width - 180;
		m_bossProgressBarBaseSprite.width = m_bossProgressBar.progressBar.width;
		localPosition = m_playerIconTransform.localPosition;
		// Moves the player icon to the inner bar's offset within the bar, plus half its width.
		localPosition.x = m_progressBar.transform.localPosition.x + m_progressBar.progressBar.transform.localPosition.x + (float)m_progressBar.progressBar.width * 0.5f;
		m_playerIconTransform.localPosition = localPosition;
	}
}
