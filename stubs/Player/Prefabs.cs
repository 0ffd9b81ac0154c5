// Stand-in for the Unity player's Resources folder: the prefabs are not here. The game names the prefab of each of
// its screens by a [Gui.PrefabPath("...")] attribute on the screen's class; for each such path this registers a
// builder (StandIn.ResourceBuilders) that makes a blank prefab: one object holding that class, whose serialized
// fields get the child objects they point at (Boot.Wire). A few prefabs that the code loads by path alone are
// listed with the class their callers take from them. No art: every widget is blank.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Prefabs
	{
		/// <summary>Prefabs loaded by path without an attribute: path, then the class the callers take from it.</summary>
		private static readonly string[,] ByPath =
		{
			{ "Sound/SoundPlayerPrefabTitle", "SoundPlayer" },
			{ "Sound/SoundPlayerPrefab", "SoundPlayer" },
		};

		public static void Register(Assembly game)
		{
			Type attribute = game.GetType("Gui.PrefabPathAttribute");
			PropertyInfo path = attribute.GetProperty("Path");
			foreach (Type type in game.GetTypes())
			{
				if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				{
					continue;
				}
				foreach (object a in type.GetCustomAttributes(attribute, false))
				{
					Add((string)path.GetValue(a), type);
				}
			}
			for (int i = 0; i < ByPath.GetLength(0); i++)
			{
				Type type = game.GetType(ByPath[i, 1]);
				if (type != null)
				{
					Add(ByPath[i, 0], type);
				}
			}
		}

		private static void Add(string path, Type type)
		{
			StandIn.ResourceBuilders[path] = () =>
			{
				GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				Component component = prefab.AddComponent(type);
				Boot.Wire(component, prefab.transform);
				return prefab;
			};
		}
	}
}
