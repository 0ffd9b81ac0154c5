/// <summary>The Lobi recording setting as the online procedures read it.</summary>
public static class ManagerLobiRecAPI
{
	public static bool isEnable()
	{
		return OptionData.IsLobiRecEnabled();
	}
}
