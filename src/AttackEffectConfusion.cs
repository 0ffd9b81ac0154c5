/*
 * Chance-based confusion: Check rolls only when its duration beats the unit's current confusion
 * time, then starts confusion with the duration and move range.
 */
using UnityEngine;

public class AttackEffectConfusion : AttackEffect {
	private int effectPercentage;
	public int EffectPercentage { get{ return effectPercentage; } private set { effectPercentage = value; } }
	private float effectTime;
	public float EffectTime { get{ return effectTime; } private set { effectTime = value; } }
	private float rangeMovePower;
	public float RangeMovePower { get{ return rangeMovePower; } private set { rangeMovePower = value; } }
	
	public AttackEffectConfusion( int _EffectPercentage, float _EffectTime, float _RangeMovePower ) {
		attackEffectType = EFFECT_TYPE.CONFUSION;
		
		EffectPercentage = _EffectPercentage;
		EffectTime = _EffectTime;
		RangeMovePower = _RangeMovePower;
	}
	
	public override bool Check( UnitBase unitBase )
	{
		if( unitBase == null ) {
			return false;
		}
		if( ( EffectTime > unitBase.GetConfusionEffectTime() ) )
		{
			// Integer Random.Range excludes the upper bound, so this draws 1 to 100; a percentage
			// of 30 succeeds on draws 1 to 30, 0 never succeeds and 100 or more always does.
			int random = Random.Range( 1, 101 );
			if( EffectPercentage >= random ) {
				unitBase.StartConfusion( EffectTime, RangeMovePower );
				return true;
			}
		}
		return false;
	}
}
