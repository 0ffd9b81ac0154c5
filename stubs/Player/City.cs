// Stand-in for the Unity player's town scene "City_RS" (TelretiaStayProc.citySceneNames[0], loaded by
// ChangeScene(SceneType.City)): the scene file is not written; it holds what the town code finds in it by name.
// The town's screens are not scene objects: CityMain.Start has the GUI root (kept from the boot scene) make them
// from their prefabs (Root.setupHome), and it builds the facilities itself under "DynamicObjects".
using UnityEngine;

namespace Player
{
	public sealed partial class Boot
	{
		/// <summary>The town scene: the town's camera (Camera.main: the taps' rays, the balloons' screen points),
		/// "DynamicObjects" (CityMain.DynamicObjectsParent: GameObject.Find; the ground, facilities and NPCs are made
		/// under it), and "CityMain" (CityMain; TelretiaStayProc waits for GameObject.Find("CityMain") to be initialized).</summary>
		private void BuildCity()
		{
			Say("building scene City_RS: Main Camera (Camera), DynamicObjects, CityMain (CityMain)");
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			new GameObject("DynamicObjects");
			Make("CityMain", "CityMain");
		}
	}
}
