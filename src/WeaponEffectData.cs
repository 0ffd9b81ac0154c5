using UnityEngine;

/// <summary>
/// 武器のエフェクト: 強化武器を持った部隊に付けるエフェクトと、そのパーティクルのリソース名
/// (Models/Effects/以下、空なら付けない). 武将のデータ(PlayerGeneralData.WeaponEffParam)から部隊へ写し、
/// SwipeTeam.MakeWeaponEffGOが作る.
/// </summary>
public class WeaponEffectData
{
	[System.Serializable]
	public class WEParam
	{
		public string EffectName = "";
		public string ParticleName = "";
	}
}
