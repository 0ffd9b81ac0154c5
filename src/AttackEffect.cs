using UnityEngine;

/// <summary>
/// Base type for status effects an attack may apply; Check tries to apply one to a unit and returns
/// whether it did.
/// </summary>
public class AttackEffect {

	public enum EFFECT_TYPE
	{
		STUN,
		BLOWN,
		CONFUSION,
	};
	private EFFECT_TYPE attack_effect_type;
	public EFFECT_TYPE attackEffectType{ get { return attack_effect_type; } protected set { attack_effect_type = value; } }
	
	/*
	 * virtual
	 */
	public virtual bool Check( UnitBase unitBase )
	{
		return false;
	}

}
