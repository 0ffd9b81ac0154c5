/*
 * Shows a row of bullet icons, toggling each one's visibility against a count. Alignment centres a
 * reference icon on a grid sized by that count.
 */
using UnityEngine;

public partial class GUI_BattleB_BulletIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite[] bulletIcons;

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private GameObject m_icon;

	public Vector3 positionOffcet;

	private int m_bulletCount = 10;

	public int bulletCount
	{
		get
		{
			return m_bulletCount;
		}
		set
		{
			// Always touches exactly ten entries, so bulletIcons needs at least ten elements.
			for (int i = 0; i < 10; i++)
			{
				bulletIcons[i].gameObject.SetActive(i <= value);
			}
			m_bulletCount = value;
		}
	}

	private void Alignment()
	{
		float num = (float)m_grid.cellWidth * (float)m_bulletCount;
		Vector3 localPosition = m_icon.transform.localPosition;
		// Left edge of the row plus half a cell. With cellWidth 40 and 10 bullets: -400*0.5 + 20 =
		// -180.
		localPosition.x = (0f - num) * 0.5f + (float)m_grid.cellWidth * 0.5f;
		m_icon.transform.localPosition = localPosition;
	}

	public void Remove()
	{
		base.gameObject.SetActive(false);
	}
}
