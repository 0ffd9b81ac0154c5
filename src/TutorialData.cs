using UnityEngine;

/// <summary>
/// The tutorial's set-up asset (GameData/TutorialData): the first party, guardian, troops, weapon and crystal
/// that the new-game tutorial hands out, the step a test start skips to, and the town's headlines.
/// </summary>
public class TutorialData : ScriptableObject
{
	const string AssetPath = "GameData/TutorialData";

	/// <summary>Troop numbers of the tutorial's quest rewards.</summary>
	public int[] gxp = new int[0];
	/// <summary>The first guardian's number.</summary>
	public int gxq;
	/// <summary>The first party.</summary>
	public CommonData.TroopsPartyParam ࢫ;
	/// <summary>The tutorial step to start from (0: from the beginning), with the tutorial flags to set with it.</summary>
	public int ࡲ;
	public Share.NewGameTutorialData qel;
	public Share.PvpTutorialData ࡅ;

	public int TutorialWeaponNo;
	public int TutorialRecipeNo;
	public int TutorialCrystalNo;
	public string[] Headlines = new string[0];

	/// <summary>The asset, or null when the build holds none.</summary>
	public static TutorialData LoadAsset()
	{
		return Resources.Load<TutorialData>(AssetPath);
	}

	public static int GetTutorialGetCrystalNo()
	{
		TutorialData data = LoadAsset();
		return (data != null) ? data.TutorialCrystalNo : 0;
	}

	public static int GetTutorialWeaponNo(out int recipeNo)
	{
		TutorialData data = LoadAsset();
		recipeNo = (data != null) ? data.TutorialRecipeNo : 0;
		return (data != null) ? data.TutorialWeaponNo : 0;
	}

	public static string[] GetHeadlines()
	{
		TutorialData data = LoadAsset();
		return (data != null) ? data.Headlines : new string[0];
	}
}
