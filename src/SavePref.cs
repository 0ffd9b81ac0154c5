using UnityEngine;

/// <summary>Writes the saved preferences out.</summary>
public static class SavePref
{
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
