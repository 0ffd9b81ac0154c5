/*
 * Knockback effect: Check starts a blow on the unit with the stored duration and distance when
 * that duration beats the unit's current one.
 */
using UnityEngine;

public class AttackEffectBlow : AttackEffect {
	private float effectTime;
	public float EffectTime { get{ return effectTime; } private set { effectTime = value; } }
	
	private float distance;
	public float Distance { get { return distance; } private set { distance = value; } }
	
	public AttackEffectBlow( float _EffectTime, float _Distance ) {
		attackEffectType = EFFECT_TYPE.BLOWN;
		
		EffectTime = _EffectTime;
		Distance = _Distance;
	}
	
	public override bool Check( UnitBase unitBase )
	{
		if( unitBase == null )
		{
			return false;
		}
		// Strict comparison: equal or shorter durations do nothing, so 1.0 against a current 1.5
		// returns false.
		if( ( EffectTime > unitBase.GetBlowEffectTime() ) )
		{
			unitBase.StartBlow( EffectTime, Distance );
			return true;
		}
		return false;
	}
}
