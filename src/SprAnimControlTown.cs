using UnityEngine;

/// <summary>
/// Sprite animation of a town character: plays the named clip and turns the sprite (the
/// billboard child) to face the camera whatever way the character's body is turned.
/// </summary>
public class SprAnimControlTown : MonoBehaviour
{
	[SerializeField] Animation m_animation;
	[SerializeField] Transform m_billboard;

	public void StartAnim(string animName)
	{
		if (m_animation != null)
		{
			m_animation.Play(animName);
		}
	}

	public void RotBillboard()
	{
		if (m_billboard != null && Camera.main != null)
		{
			m_billboard.rotation = Camera.main.transform.rotation;
		}
	}
}
