using UnityEngine;

/// <summary>The loading screen (LoadProgress) as the download code reaches it.</summary>
public static class LoadProgressManager
{
	/// <summary>Hides the loading screen's picture, if a loading screen is up.</summary>
	public static void HideLoadProgressImage()
	{
		LoadProgress loadProgress = Object.FindObjectOfType<LoadProgress>();
		if (loadProgress != null && loadProgress.LoadGUI != null) {
			loadProgress.LoadGUI.SetActive(false);
		}
	}
}
