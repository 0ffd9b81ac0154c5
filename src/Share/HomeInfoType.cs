namespace Share
{
	public enum HomeInfoType
	{
		/// <summary>
		/// JEWEL starts at 1, then the list jumps to 10 for GACHA, leaving 5 to 9 undefined; values
		/// after GACHA follow on from 10 (SHOP 11 ... EXPLORE 14).
		/// </summary>
		JEWEL = 1,
		VS_MEDAL,
		STAMINA,
		EXPANSION_FRAME,
		/// <summary>The first home information kind (ShareHome.GetHomeInfo refuses the sale kinds below it).</summary>
		POPUP_ADVERTISEMENT = 9,
		GACHA = 10,
		SHOP,
		QUEST,
		PVP,
		EXPLORE
	}
}
