using System.Reflection;
using UnityEngine;
using Xunit;

public class RootPrefabTests
{
	static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	static Transform Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.transform;
	}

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
		Gui.Root.Reference2D refs = new Gui.Root.Reference2D();
		foreach (string name in new[] { "_battleRoot", "_homeRoot", "_titleRoot", "_novelRoot", "_commonRoot" })
			SetField(refs, name, Child(go, name));
		SetField(root, "_2DReference", refs);
		SetField(root, "_3DReference", new Gui.Root.Reference3D());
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
