using UnityEngine;
using Xunit;

public class RootPrefabTests
{
	[Fact]
	public void SetupPrefabLoadsByPrefabPathUnderTheTaggedRootOnceAndDestroyRemovesIt()
	{
		StandIn.Reset();
		StandIn.ResourceBuilders["GUI/Title/Title"] = () => {
			GameObject prefab = new GameObject("Title");
			prefab.transform.localPosition = new Vector3(0f, 5f, 0f);
			prefab.AddComponent<Gui.Title>();
			return prefab;
		};

		// The scene's root object: its serialized roots are wired before it wakes.
		GameObject go = new GameObject("GuiRoot");
		go.SetActive(false);
		Gui.Root root = go.AddComponent<Gui.Root>();
		Gui.Root.Reference2D refs = Wire.GuiRoot(root);
		go.SetActive(true);

		Gui.Title title = root.setupPrefab<Gui.Title>();
		Assert.NotNull(title);
		Assert.Same(refs.titleRoot, title.transform.parent);
		Assert.Equal(new Vector3(0f, 5f, 0f), title.transform.localPosition);
		// A second setup finds the screen already under the root instead of making another.
		Assert.Same(title, root.setupPrefab<Gui.Title>());
		Assert.Equal(1, refs.titleRoot.childCount);
		// A type without a PrefabPath is not set up.
		Assert.Null(root.setupPrefab<GUI_UserActionEventSetting>());

		root.destroyPrefab<Gui.Title>();
		StandIn.Frame();
		Assert.Null(Gui.Root.FindComponentInChildren<Gui.Title>(root.transform));
		Assert.Equal(0, refs.titleRoot.childCount);
	}
}
