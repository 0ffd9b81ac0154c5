/*
 * Drives TelretiaSceneLoader through a two-scene load. Each scene builder only records its name,
 * so the built list shows which scenes came in and in what order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TelretiaSceneLoaderTests
{
	[Fact]
	public void LoadWaitsInTheDummySceneUntilDummyNextThenLoadsTheScenesAndEnds()
	{
		StandIn.Reset();
		List<string> built = new List<string>();
		foreach (string name in new[] { "DummyScene", "City_RS", "CityGui" }) {
			string n = name;
			StandIn.SceneBuilders[n] = () => built.Add(n);
		}
		// DontDestroyOnLoad keeps the host, and with it the loader, alive through the scene
		// changes the loader itself starts.
		GameObject host = new GameObject("TelretiaStayProc");
		Object.DontDestroyOnLoad(host);
		TelretiaSceneLoader loader = host.AddComponent<TelretiaSceneLoader>();

		loader.SetLoadSceneName("City_RS");
		loader.AddLoadSceneName("CityGui");
		Assert.True(loader.IsLoading());

		// Past the 0.1 s wait the dummy scene comes in, and the loader waits there for DummyNext.
		StandIn.Frames(60);
		Assert.Equal(new[] { "DummyScene" }, built);
		Assert.True(loader.IsLoading());

		loader.DummyNext();
		Assert.True(StandIn.RunUntil(() => !loader.IsLoading(), 60));
		Assert.Equal(new[] { "DummyScene", "City_RS", "CityGui" }, built);
		Assert.Equal("City_RS", Application.loadedLevelName);
	}
}
