using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScenarioSceneTests
{
	/// <summary>
	/// Public and non-public instance members, used both to list the screen's fields and to reach
	/// its private fields and tap handler.
	/// </summary>
	const BindingFlags Fields = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

	// The novel screen's prefab is not here: each widget it refers to gets an object of its own.
	static GUI_Novel_Properties BuildNovelScreen()
	{
		GameObject go = new GameObject("Novel");
		// The object stays inactive while its fields are wired, so it only wakes when activated at
		// the end, with every reference already in place.
		go.SetActive(false);
		GUI_Novel_Properties novel = go.AddComponent<GUI_Novel_Properties>();
		UIAtlas atlas = new GameObject("atlas").AddComponent<UIAtlas>();
		// One atlas, with a material whose shader is null, is shared by every sprite the loop
		// creates.
		atlas.spriteMaterial = new Material((Shader)null);
		foreach (FieldInfo f in typeof(GUI_Novel_Properties).GetFields(Fields)) {
			// Only fields marked SerializeField whose type is a Component are wired; a public
			// field without the attribute is skipped.
			if (f.GetCustomAttributes(typeof(SerializeField), false).Length == 0 || !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
			GameObject child = new GameObject(f.Name);
			child.transform.parent = go.transform;
			// A Transform cannot be added as a component, so a Transform field gets the child's
			// own transform.
			Component c = f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType);
			UISprite sprite = c as UISprite;
			if (sprite != null) sprite.atlas = atlas;
			UITexture texture = c as UITexture;
			if (texture != null) texture.material = new Material((Shader)null);
			f.SetValue(novel, c);
		}
		// Small text and frame times let each line type out and each frame slide in after only a
		// few frames of the run.
		novel.textSpeed = 0.01f;
		novel.frameInTime = 0.05f;
		novel.frameOutTime = 0.05f;
		go.SetActive(true);
		return novel;
	}

	static StoryTextData.TextParam Line(int speaker, string name, int left, int right, string text)
	{
		// In this test a speaker of -1 marks a line that holds only commands.
		return new StoryTextData.TextParam { CharecterNo = speaker, CharecterName = name, FairyVisible = left, CharecterVisible = right, Text = text };
	}

	[Fact]
	public void ScenarioRunsItsCommandsAndLinesInOrderAndEndsWithFinishedThenEnd()
	{
		StandIn.Reset();
		StandIn.ResourceBuilders["GameData/StoryTextDataAsset"] = () => {
			StoryTextData data = (StoryTextData)ScriptableObject.CreateInstance(typeof(StoryTextData));
			data.scenarioTexts = new[] { new StoryTextData.TextSet { TextNo = 7, param = new[] {
				Line(-1, "", 0, 0, "[BGM=5][BGCOLOR=(1+0.5+0)]"),
				Line(1, "Hero", 1, 0, "Hello there!"),
				Line(-1, "", 1, 0, "[WAIT=0.1][SE=3]"),
				Line(9, "", 1, 9, "Farewell"),
			} } };
			// Speaker 9 has an empty name in its line, so this table entry (name Sage, image 90)
			// is what supplies it.
			data.charecters = new[] { new StoryTextData.CharecterBasicInfo { CharecterNo = 9, CharecterName = "Sage", ImageNo = 90 } };
			return data;
		};
		// The music the story plays (5) and the default music it goes back to (2).
		foreach (string bgm in new[] { "BGM_005", "BGM_002" })
			StandIn.ResourceBuilders["Sound/BGM/" + bgm] = () => new AudioClip { name = bgm };
		foreach (Type t in new[] { typeof(BackObserver), typeof(GUI_Wait), typeof(Gui.TroopsImageLoader), typeof(Gui.SharedTexture), typeof(SoundPlayer) })
			new GameObject(t.Name).AddComponent(t);
		// The sound player's prefab lists no preloaded clips.
		SoundPlayer sound = UnityEngine.Object.FindObjectOfType<SoundPlayer>();
		sound.SEAudioClips = new SoundPlayer.AudioClipInfo[0];
		sound.BGMAudioClips = new SoundPlayer.BGMAudioClipInfo[0];
		sound.Init(SoundPlayer.VOLUME_TYPE.TITLE);
		// The portraits (ids 0 and 90) are already in the image loader's cache: nothing to download.
		Gui.TroopsImageLoader loader = Gui.SingletonBase<Gui.TroopsImageLoader>.Instance;
		// Entries in the loader's private dictionaries, with a reference count of 1, mark
		// portraits 0 and 90 as already loaded.
		foreach (int id in new[] { 0, 90 }) {
			((System.Collections.IDictionary)typeof(Gui.TroopsImageLoader).GetField("_imageDict", Fields).GetValue(loader))[id] = new Gui.TroopsImageTextures();
			((System.Collections.IDictionary)typeof(Gui.TroopsImageLoader).GetField("_refCountDict", Fields).GetValue(loader))[id] = 1;
		}
		GUI_Novel_Properties novel = BuildNovelScreen();
		UILabel message = (UILabel)typeof(GUI_Novel_Properties).GetField("messageLabel", Fields).GetValue(novel);
		UILabel rightName = (UILabel)typeof(GUI_Novel_Properties).GetField("rightName", Fields).GetValue(novel);
		UISprite colorBG = (UISprite)typeof(GUI_Novel_Properties).GetField("colorBG", Fields).GetValue(novel);
		MethodInfo tap = typeof(GUI_Novel_Properties).GetMethod("OnClickBackground", Fields);

		List<ScenarioScene.ScenarioStat> stats = new List<ScenarioScene.ScenarioStat>();
		List<string> shown = new List<string>();
		ScenarioScene scene = new GameObject("Scenario").AddComponent<ScenarioScene>();
		// Each status is recorded, and the continuation is called when one is passed, so the
		// scenario goes on past that status.
		scene.SetScenarioNumber(7, (stat, next) => {
			stats.Add(stat);
			if (next != null) next();
		});

		// Each poll records a newly shown message once, taps the background to advance, and stops
		// once E_End has been reported, within 3000.
		bool ended = StandIn.RunUntil(() => {
			if (message.text.Length > 0 && !shown.Contains(message.text)) shown.Add(message.text);
			tap.Invoke(novel, null);
			return stats.Contains(ScenarioScene.ScenarioStat.E_End);
		}, 3000);

		Assert.True(ended);
		// The command-only first line set the background colour before the story.
		Assert.Equal(new Color(1f, 0.5f, 0f), colorBG.color);
		// The full lines were shown in order.
		string hello = "Hello there!";
		Assert.Contains(hello, shown);
		Assert.True(shown.IndexOf(hello) < shown.IndexOf("Farewell"));
		// The speaker off the left side takes the name from the character table.
		Assert.Equal("Sage", rightName.text);
		// E_Finished must be the status just before the closing E_End.
		Assert.Equal(ScenarioScene.ScenarioStat.E_Finished, stats[stats.Count - 2]);
		Assert.Equal(ScenarioScene.ScenarioStat.E_End, stats[stats.Count - 1]);
		// The story's music (5) gave way to the default music (2) at the end.
		Assert.StartsWith("BGM_002", ((AudioSource)typeof(SoundPlayer).GetField("_audioBGM", Fields).GetValue(sound)).clip.name);
	}
}
