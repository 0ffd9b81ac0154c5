/*
 * Chance-based stun, rolled only when its duration exceeds the unit's current stun time.
 */
using UnityEngine;

public class AttackEffectStun : AttackEffect {
	private int effectPercentage;
	public int EffectPercentage { get{ return effectPercentage; } private set { effectPercentage = value; } }
	private float effectTime;
	public float EffectTime { get{ return effectTime; } private set { effectTime = value; } }
	
	public AttackEffectStun( int _EffectPercentage, float _EffectTime ) {
		attackEffectType = EFFECT_TYPE.STUN;
		
		EffectPercentage = _EffectPercentage;
		EffectTime = _EffectTime;
	}
	
	public override bool Check( UnitBase unitBase )
	{
		if( unitBase == null ) {
			return false;
		}
		if( ( EffectTime > unitBase.GetStunEffectTime() ) )
		{
			// Draws 1 to 100 because the upper bound is exclusive for ints; EffectPercentage 25
			// stuns on 25 of the 100 possible draws, and 0 never stuns.
			int random = Random.Range( 1, 101 );
			if( EffectPercentage >= random ) {
				unitBase.StartStun( EffectTime );
				return true;
			}
		}
		return false;
	}

}
