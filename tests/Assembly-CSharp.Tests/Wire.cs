using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the scene files would have set on a screen's parts, done by hand: a serialized field (private or public,
/// declared on the class or a base class) and a child object under a part.
/// </summary>
public static class Wire
{
	public static void Field(object target, string name, object value)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (field != null)
			{
				field.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>The GUI root's parents for its screens (Gui.Root's serialized Reference2D), each a child of the root's
	/// object, and an empty Reference3D: to be set before the root wakes.</summary>
	public static Gui.Root.Reference2D GuiRoot(Gui.Root root)
	{
		Gui.Root.Reference2D refs = new Gui.Root.Reference2D();
		foreach (string name in new[] { "_battleRoot", "_homeRoot", "_titleRoot", "_novelRoot", "_commonRoot" })
		{
			Field(refs, name, Child(root.gameObject, name).transform);
		}
		Field(root, "_2DReference", refs);
		Field(root, "_3DReference", new Gui.Root.Reference3D());
		return refs;
	}
}
