/*
 * Holds a battle time value and mirrors it into a label with two decimals, and passes a color
 * through to that label.
 */
using UnityEngine;

public class GUI_BattleB_BattleTime : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private float m_time;

	[SerializeField]
	private Color m_color = Color.white;

	public float time
	{
		get
		{
			return m_time;
		}
		set
		{
			m_time = value;
			// Formats with two decimals, e.g. 3.5 shows as "3.50".
			m_label.text = value.ToString("F2");
		}
	}

	public Color color
	{
		get
		{
			return m_label.color;
		}
		set
		{
			m_label.color = value;
		}
	}
}
