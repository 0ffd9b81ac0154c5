using System;

/// <summary>What a scene change through NowLoadingManager hands on: the call made as it starts.</summary>
public class NowLoadingData {
	public Action callback;
}

/// <summary>The main menu (the town) as a scene to load.</summary>
public class GameState_MainMenu {
	public const TelretiaStayProc.SceneType Scene = TelretiaStayProc.SceneType.City;
}

/// <summary>
/// Changes the scene behind the loading screen: calls the data's callback, then has the stay
/// process change to the scene the state type names (GameState_MainMenu: the town).
/// </summary>
public static class NowLoadingManager {
	public static void Load<T>(NowLoadingData data) {
		if (data != null && data.callback != null) {
			data.callback();
		}
		if (typeof(T) == typeof(GameState_MainMenu)) {
			TelretiaStayProc.Instance.ChangeScene(GameState_MainMenu.Scene, 0, null);
		}
	}
}
