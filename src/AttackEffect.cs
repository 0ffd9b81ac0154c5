/*
 * Base type for status effects an attack may apply; subclasses set the effect type in their
 * constructors and override Check to apply themselves to a unit.
 */
using UnityEngine;

public class AttackEffect {

	public enum EFFECT_TYPE
	{
		STUN,
		BLOWN,
		CONFUSION,
	};
	private EFFECT_TYPE attack_effect_type;
	public EFFECT_TYPE attackEffectType{ get { return attack_effect_type; } protected set { attack_effect_type = value; } }

	/// <summary>効果の見た目: 掛かった時に出すエフェクトのリソース名(Models/Effects/以下, 空なら出さない).</summary>
	public class EffectParam
	{
		public string EffectResourceName = "";
	}
	private EffectParam effect_data = new EffectParam();
	public EffectParam EffectData { get { return effect_data; } }
	
	/*
	 * virtual
	 */
	public virtual bool Check( UnitBase unitBase )
	{
		// The base effect never applies.
		return false;
	}

}
