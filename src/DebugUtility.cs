/// <summary>Debug output of the online procedures; goes to the game's Debug.</summary>
public static class DebugUtility
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}
}
