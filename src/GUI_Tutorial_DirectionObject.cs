/*
 * Tutorial marker that points in one of four directions by rotating its arrow about Z and moving
 * its optional label to a fixed offset for that direction.
 */
using UnityEngine;

public class GUI_Tutorial_DirectionObject : GUI_Tutorial_Object
{
	//=========================================================================
	// [SerializeField]
	//=========================================================================
	
	[SerializeField] Transform m_label;
	[SerializeField] Transform m_direction;
	[SerializeField] GUI_Tutorial_Properties.DIRECTION m_currentDirection;

	
	//=========================================================================
	// Property
	//=========================================================================

	public GUI_Tutorial_Properties.DIRECTION direction
	{
		get { return m_currentDirection; }
		set
		{
			m_currentDirection = value;
			// Effects happen only through this setter; a value set in the inspector is stored but
			// not applied until the setter runs. TOP is 0 degrees, LEFT 90, RIGHT -90, BOTTOM 180.
			// m_label is null-checked, m_direction is not, so the arrow must be assigned.
			switch (value)
			{
				case GUI_Tutorial_Properties.DIRECTION.TOP:
					m_direction.eulerAngles = Vector3.zero;
					
					if(m_label != null)					// GUIDE_666_xxx
						m_label.localPosition = new Vector3(-18, 148, 0);
					break;

				case GUI_Tutorial_Properties.DIRECTION.LEFT:
					m_direction.eulerAngles = Vector3.forward * 90f;
					
					if(m_label != null)					// GUIDE_637_xxx
						m_label.localPosition = new Vector3(-169, -18, 0);
					break;

				case GUI_Tutorial_Properties.DIRECTION.RIGHT:
					m_direction.eulerAngles = Vector3.forward * -90f;
					
					if(m_label != null)					// GUIDE_XXX_xxx
						m_label.localPosition = new Vector3(164, 20, 0);
					break;

				case GUI_Tutorial_Properties.DIRECTION.BOTTOM:
					m_direction.eulerAngles = Vector3.forward * 180f;
					
					if(m_label != null)					// GUIDE_409_xxx
						m_label.localPosition = new Vector3(15, -142, 0);
					break;

			}
		}
	}
}
