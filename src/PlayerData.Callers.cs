public partial class PlayerData
{
	public partial class TroopsDataMini
	{
		/// <summary>A new troop record of the kind troopsNo at level 1.</summary>
		public static TroopsDataMini Create(int troopsNo)
		{
			return new TroopsDataMini() { TroopsNo = troopsNo, Level = 1 };
		}
	}
}
