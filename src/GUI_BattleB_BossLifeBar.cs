/*
 * Drives the boss life bar display. Each property stores its backing field and pushes the value
 * straight to its widget: the bar fill, the frame visibility, the name label, the element icon and
 * the extra sprite's visibility. Values set only in the inspector do not reach the widgets until
 * the matching property is assigned.
 */
using UnityEngine;

public class GUI_BattleB_BossLifeBar : MonoBehaviour
{
	/// <summary>撃破バーを表示するか(GUI_BattleB_Properties.isVisibleBreakGage).</summary>
	public bool isVisibleBreakLife;

	[SerializeField]
	public Transform cacheTransform;

	[SerializeField]
	private UIProgressBar m_lifeBar;

	[SerializeField]
	[Range(0f, 1f)]
	private float m_lifePercentage;

	[SerializeField]
	private UISprite m_bossFrame;

	[SerializeField]
	private GUI_BattleB_Properties.LifeGaugeType m_gaugeType;

	[SerializeField]
	private UILabel m_nameLabel;

	[SerializeField]
	private string m_bossName;

	[SerializeField]
	private UISprite m_typeIcon;

	[SerializeField]
	private Share.ELEMENT_TYPE m_elementType;

	[SerializeField]
	private UISprite m_motherEarthSprite;

	[SerializeField]
	private bool m_isMotherEarth;

	public float lifePercentage
	{
		get
		{
			return m_lifePercentage;
		}
		set
		{
			m_lifePercentage = value;
			// Expected in 0 to 1, matching the inspector range and the progress bar's value.
			m_lifeBar.value = value;
		}
	}

	public GUI_BattleB_Properties.LifeGaugeType gaugeType
	{
		get
		{
			return m_gaugeType;
		}
		set
		{
			m_gaugeType = value;
			// NORMAL hides the boss frame and BOSS shows it. Any other value leaves the frame as
			// it was.
			switch (value)
			{
			case GUI_BattleB_Properties.LifeGaugeType.NORMAL:
				m_bossFrame.gameObject.SetActive(false);
				break;
			case GUI_BattleB_Properties.LifeGaugeType.BOSS:
				m_bossFrame.gameObject.SetActive(true);
				break;
			}
		}
	}

	public string bossName
	{
		get
		{
			return m_bossName;
		}
		set
		{
			m_bossName = value;
			m_nameLabel.text = value;
		}
	}

	public Share.ELEMENT_TYPE elementType
	{
		get
		{
			return m_elementType;
		}
		set
		{
			m_elementType = value;
			// The sprite name comes from the shared sprite name lookup for this element.
			m_typeIcon.spriteName = GUI_SpriteName.Instance.GetElementType(value);
		}
	}

	public bool isMotherEarth
	{
		get
		{
			return m_isMotherEarth;
		}
		set
		{
			m_isMotherEarth = value;
			m_motherEarthSprite.gameObject.SetActive(value);
		}
	}
}
