using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Adding a DummyScene component loads the scene at build index one. With the names set to
/// DummyScene then Title, that is Title, whose builder records it.
/// </summary>
public class DummySceneTests
{
	[Fact]
	public void BootSceneHandsStartUpOnToTheSceneAtBuildIndexOne()
	{
		StandIn.Reset();
		List<string> built = new List<string>();
		List<string> names = new List<string>(StandIn.SceneNames);
		StandIn.SceneNames.Clear();
		StandIn.SceneNames.AddRange(new[] { "DummyScene", "Title" });
		StandIn.SceneBuilders["Title"] = () => built.Add("Title");
		try {
			new GameObject("DummyScene").AddComponent<DummyScene>();

			Assert.True(StandIn.RunUntil(() => built.Count > 0, 10));
			Assert.Equal("Title", Application.loadedLevelName);
		} finally {
			StandIn.SceneNames.Clear();
			StandIn.SceneNames.AddRange(names);
		}
	}
}
