namespace Share
{
	/// <summary>
	/// 合成確認の警告種別: what the troops-combine confirm warns about before the materials are
	/// used up (ShareCombine.CheckCombine gives it, GUI_TownB_ConfirmTroopsCombine.show shows it).
	/// NONE is no warning.
	/// </summary>
	public enum COMBLINE_TROOPS_ALERT
	{
		NONE,
		/// <summary>素材に★3以上のレア武将が含まれる</summary>
		RARE_TROOPS,
		/// <summary>素材に★3以上のレア武具が含まれる</summary>
		RARE_WEAPON,
		RARE_TROOPS_AND_RARE_WEAPON,
		/// <summary>素材に武具が含まれる</summary>
		WEAPON,
		RARE_TROOPS_AND_WEAPON,
		/// <summary>素材に限界突破した武将が含まれる</summary>
		EXCEED_LIMIT_TROOPS,
		/// <summary>限界突破の上限を超える数の武将が含まれる</summary>
		EXCEED_LIMIT_OVER,
	}
}
