/*
 * Serializable struct of arrays that holds troop, guardian and crystal uidx values and weapon,
 * material and recipe numbers.
 */
using System;
using UnityEngine;

[Serializable]
public struct saveflags
{
	public long[] NewTroopsUidx;
	public long[] NewGuardiansUidx;
	public long[] NewCrystalUidx;
	
	public int[] NewWeaponNo;
	public int[] NewWeaponMaterialNo;
	public int[] NewEvolutionMaterialNo;
	public int[] NewRecipeNo;
}
