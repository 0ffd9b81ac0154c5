/// <summary>
/// Settings of the out-of-battle screens: the UI sound numbers that SoundPlayer.PlaySE_UI plays as "SE_" + three digits.
/// </summary>
public static class OutGameSettingsManager
{
	/// <summary>UI効果音の番号.</summary>
	public static class SeListUI
	{
		/// <summary>施設レベルアップ (SE_011).</summary>
		public const int A3_011 = 11;
	}
}
