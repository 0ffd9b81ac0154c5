/*
 * Shows one attack-type icon beside a damage-rate bar, and each property setter pushes its new
 * value straight to the sprite or the progress bar.
 */
using Gui;
using evrovel.unity;
using UnityEngine;

public class GUI_TownB_PvpAttackRateView : MonoBehaviour
{
	[SerializeField] Share.ATTACK_ICON_TYPE m_AttackType;
	public Share.ATTACK_ICON_TYPE AttackType { get { return m_AttackType; } set { m_AttackType = value; _spriteType.spriteName = GUI_SpriteName.Instance.GetAttackType(m_AttackType); } }

	[SerializeField, Range(0f, 1f)] float m_DamageRate;
	/// <summary>
	/// The Range attribute limits only Inspector edits, so code can still pass values outside 0 to
	/// 1 to the bar.
	/// </summary>
	public float DamageRate { get { return m_DamageRate; } set { m_DamageRate = value; _progressBar.value = value; } }

	[SerializeField] UISprite _spriteType;
	[SerializeField] UIProgressBar _progressBar;

	// Use this for initialization
	void Start () { }
	
	// Update is called once per frame
	void Update () { }
}
