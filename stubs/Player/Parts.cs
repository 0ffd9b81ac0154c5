// Stand-in for the Unity player's prefabs: how a blank prefab holds the parts its code reads, read from that code.
// An object that the code shows itself starts hidden, as its prefab holds it: the object of a class whose own code
// (its methods, its base classes') sets its gameObject active (SetActive(true), or SetActive of the bool of a
// show method that another class's code calls), and the part in a field that the class's show method sets active so. A part whose parent the class's
// code reads (field.transform.parent) stands under a group of its own.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Player
{
	internal static class Parts
	{
		private static readonly Dictionary<short, OpCode> s_OpCodes = new Dictionary<short, OpCode>();
		private static readonly Dictionary<Type, Read> s_Known = new Dictionary<Type, Read>();
		private static readonly MethodInfo s_Transform = typeof(Component).GetProperty("transform").GetGetMethod();
		private static readonly MethodInfo s_Parent = typeof(Transform).GetProperty("parent").GetGetMethod();
		private static readonly MethodInfo s_GameObject = typeof(Component).GetProperty("gameObject").GetGetMethod();
		private static readonly MethodInfo s_OwnGameObject = typeof(GameObject).GetProperty("gameObject").GetGetMethod();
		private static readonly MethodInfo s_SetActive = typeof(GameObject).GetMethod("SetActive");

		static Parts()
		{
			foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				OpCode op = (OpCode)f.GetValue(null);
				s_OpCodes[op.Value] = op;
			}
		}

		/// <summary>The methods that the game's code makes a delegate of.</summary>
		private static HashSet<MethodBase> s_Delegated;

		/// <summary>The methods that the code of another class than their own names.</summary>
		private static readonly HashSet<MethodBase> s_JoinedFromOutside = new HashSet<MethodBase>();

		/// <summary>The code of another class than the method's own names it (a call of a class's own hide does not
		/// count for the show it calls).</summary>
		private static bool JoinedFromOutside(MethodInfo method)
		{
			Joined(method.Module);
			return s_JoinedFromOutside.Contains(method);
		}

		/// <summary>The game's code joins the method itself: makes a delegate of it (a button's onClick, an
		/// EventDelegate) or calls it from another class; a plain call of its own class's (a swipe paging as its arrow
		/// does) leaves it to the prefab's button.</summary>
		public static bool Joined(MethodInfo method)
		{
			Joined(method.Module);
			return s_Delegated.Contains(method) || s_JoinedFromOutside.Contains(method);
		}

		/// <summary>Reads, once, the code of the module's assembly for the methods it names and the fields it copies.</summary>
		private static void Joined(Module module)
		{
			if (s_Delegated == null)
			{
				s_Delegated = new HashSet<MethodBase>();
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				Type[] types;
				try
				{
					types = module.Assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type == null)
					{
						continue;
					}
					foreach (MethodBase m in type.GetMethods(all))
					{
						List<KeyValuePair<OpCode, int>> code = Code(m);
						for (int index = 0; index < code.Count; index++)
						{
							KeyValuePair<OpCode, int> op = code[index];
							if (op.Key == OpCodes.Ldftn || op.Key == OpCodes.Ldvirtftn || op.Key == OpCodes.Call || op.Key == OpCodes.Callvirt)
							{
								try
								{
									MethodBase called = m.Module.ResolveMethod(op.Value);
									if (IsCall(op.Key))
									{
										ReadCopies(code, m.Module, index, called);
									}
									else
									{
										s_Delegated.Add(called);
									}
									Type caller = type;
									while (caller.IsNested && caller.DeclaringType != null && caller.Name.StartsWith("<", StringComparison.Ordinal))
									{
										caller = caller.DeclaringType;
									}
									if (!caller.IsSubclassOf(called.DeclaringType) && caller != called.DeclaringType)
									{
										s_JoinedFromOutside.Add(called);
									}
								}
								catch (Exception)
								{
								}
							}
						}
					}
				}
			}
		}

		private static readonly HashSet<FieldInfo> s_Copied = new HashSet<FieldInfo>();

		/// <summary>The game's code copies the part in this field: passes it (or its gameObject or transform) as the
		/// original of a copy, a called method's parameter named original or prefab (Object.Instantiate, NGUITools.AddChild).</summary>
		public static bool Copied(FieldInfo field)
		{
			Joined(field.Module);
			return s_Copied.Contains(field);
		}

		/// <summary>Reads the fields that the call at i copies (its original or prefab argument) into s_Copied.</summary>
		private static void ReadCopies(List<KeyValuePair<OpCode, int>> code, Module module, int i, MethodBase called)
		{
			ParameterInfo[] ps = called.GetParameters();
			for (int k = 0; k < ps.Length; k++)
			{
				if (ps[k].Name != "original" && ps[k].Name != "prefab")
				{
					continue;
				}
				int at = Producer(code, module, i - 1, ps.Length - k);
				// a local holding it: the value last stored there
				int local = Local(code, at, "ldloc");
				for (int j = at - 1; local >= 0 && j >= 0; j--)
				{
					if (Local(code, j, "stloc") == local)
					{
						at = Producer(code, module, j - 1, 1);
						break;
					}
				}
				if (at > 0 && IsCall(code[at].Key) && (Is(module, code[at].Value, s_GameObject) || Is(module, code[at].Value, s_Transform)))
				{
					at = Producer(code, module, at - 1, 1);
				}
				if (at >= 0 && code[at].Key == OpCodes.Ldfld)
				{
					try
					{
						s_Copied.Add(module.ResolveField(code[at].Value));
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>The index of the local variable that the instruction at loads or stores (kind "ldloc" or "stloc"), or -1.</summary>
		private static int Local(List<KeyValuePair<OpCode, int>> code, int at, string kind)
		{
			if (at < 0 || !code[at].Key.Name.StartsWith(kind, StringComparison.Ordinal) || code[at].Key.Name.StartsWith("ldloca", StringComparison.Ordinal))
			{
				return -1;
			}
			string name = code[at].Key.Name;
			return name.Length == kind.Length + 2 && char.IsDigit(name[name.Length - 1]) ? name[name.Length - 1] - '0' : code[at].Value;
		}

		private static MethodBase Resolve(Module module, int token)
		{
			try
			{
				return module.ResolveMethod(token);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>The instruction that pushed the value standing depth places from the top of the stack after the
		/// instruction at, read back over straight loads, field reads, casts and calls; -1 where it cannot be told.</summary>
		private static int Producer(List<KeyValuePair<OpCode, int>> code, Module module, int at, int depth)
		{
			for (int i = at; i >= 0; i--)
			{
				OpCode op = code[i].Key;
				int pops = 0;
				int pushes = 1;
				if (op == OpCodes.Ldfld || op == OpCodes.Ldflda || op == OpCodes.Castclass || op == OpCodes.Isinst || op == OpCodes.Box || op == OpCodes.Unbox_Any)
				{
					pops = 1;
				}
				else if (IsCall(op) || op == OpCodes.Newobj)
				{
					MethodBase called = Resolve(module, code[i].Value);
					if (called == null)
					{
						return -1;
					}
					pops = called.GetParameters().Length + (called.IsStatic || op == OpCodes.Newobj ? 0 : 1);
					MethodInfo method = called as MethodInfo;
					pushes = method != null && method.ReturnType == typeof(void) ? 0 : 1;
				}
				else if (!(op.Name.StartsWith("ldarg", StringComparison.Ordinal) || op.Name.StartsWith("ldloc", StringComparison.Ordinal) || op.Name.StartsWith("ldc.", StringComparison.Ordinal)
					|| op == OpCodes.Ldnull || op == OpCodes.Ldstr || op == OpCodes.Ldsfld || op == OpCodes.Ldtoken))
				{
					return -1;
				}
				if (depth <= pushes)
				{
					return i;
				}
				depth += pops - pushes;
			}
			return -1;
		}

		/// <summary>What a class's code does with its object and parts.</summary>
		private sealed class Read
		{
			public bool ShowsItself;
			public readonly HashSet<string> Shown = new HashSet<string>();
			public readonly HashSet<string> ParentRead = new HashSet<string>();
		}

		/// <summary>The class shows its own object.</summary>
		public static bool ShowsItself(Type type)
		{
			return (Scan(type).ShowsItself && Array.IndexOf(ShownInTheirPrefab, type.FullName) < 0) || Array.IndexOf(ShownByOthers, type.FullName) >= 0;
		}

		/// <summary>The classes that show their object themselves and yet stand shown in their prefab (the treasure box: its
		/// first Play reads the frames its sprite animation counted at its start, OpenTreasureBox.PlayCoroutine's delayTime).</summary>
		private static readonly string[] ShownInTheirPrefab = { "Gui.OpenTreasureBox" };

		/// <summary>The classes whose object another class's code shows (GameTitle: title.newVersion.gameObject.SetActive(true)).</summary>
		private static readonly string[] ShownByOthers = { "GUI_TitleB_NewVersion" };

		/// <summary>The class's show method shows the part in this field.</summary>
		public static bool Shown(Type type, FieldInfo field)
		{
			return Scan(type).Shown.Contains(field.Name);
		}

		/// <summary>The class's code reads the parent of the part in this field.</summary>
		public static bool ParentRead(Type type, FieldInfo field)
		{
			return Scan(type).ParentRead.Contains(field.Name);
		}

		private static Read Scan(Type type)
		{
			Read known;
			if (s_Known.TryGetValue(type, out known))
			{
				return known;
			}
			known = new Read();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(flags))
				{
					bool show = method.Name.Equals("show", StringComparison.OrdinalIgnoreCase);
					ParameterInfo[] ps = method.GetParameters();
					bool flag = show && ps.Length > 0 && ps[0].ParameterType == typeof(bool);
					ReadCode(method, flag, show, known);
				}
			}
			s_Known[type] = known;
			return known;
		}

		/// <summary>Reads the method's code for "this.gameObject.SetActive(true)" (flag: also the method's bool
		/// argument), for a show method the fields F of "this.F(.gameObject).SetActive(true)", and the fields F of
		/// "this.F.transform.parent".</summary>
		private static void ReadCode(MethodInfo method, bool flag, bool show, Read read)
		{
			List<KeyValuePair<OpCode, int>> code = Code(method);
			Module module = method.Module;
			for (int i = 0; i + 2 < code.Count; i++)
			{
				if (code[i].Key == OpCodes.Ldarg_0 && code[i + 1].Key == OpCodes.Ldfld && IsCall(code[i + 2].Key) && Is(module, code[i + 2].Value, s_Transform)
					&& i + 3 < code.Count && IsCall(code[i + 3].Key) && Is(module, code[i + 3].Value, s_Parent))
				{
					Add(read.ParentRead, module, code[i + 1].Value);
				}
			}
			for (int i = 0; i + 1 < code.Count; i++)
			{
				if (!IsCall(code[i + 1].Key) || !Is(module, code[i + 1].Value, s_SetActive))
				{
					continue;
				}
				OpCode arg = code[i].Key;
				if (arg != OpCodes.Ldc_I4_1 && !(flag && arg == OpCodes.Ldarg_1))
				{
					continue;
				}
				int at = i - 1;
				bool viaGameObject = at >= 0 && IsCall(code[at].Key) && (Is(module, code[at].Value, s_GameObject) || Is(module, code[at].Value, s_OwnGameObject));
				if (viaGameObject)
				{
					at--;
				}
				if (at < 0)
				{
					continue;
				}
				if (viaGameObject && code[at].Key == OpCodes.Ldarg_0)
				{
					// a show method that only its own class's code calls (its hide) never shows it
					read.ShowsItself |= arg == OpCodes.Ldc_I4_1 || JoinedFromOutside(method) || JoinedFromOutside(method.GetBaseDefinition());
				}
				else if (show && code[at].Key == OpCodes.Ldfld && at >= 1 && code[at - 1].Key == OpCodes.Ldarg_0)
				{
					Add(read.Shown, module, code[at].Value);
				}
			}
		}

		private static void Add(HashSet<string> fields, Module module, int token)
		{
			try
			{
				fields.Add(module.ResolveField(token).Name);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>The method's code: each instruction and its token or variable index (0 when it has none); empty when it
		/// cannot be read.</summary>
		private static List<KeyValuePair<OpCode, int>> Code(MethodBase method)
		{
			List<KeyValuePair<OpCode, int>> code = new List<KeyValuePair<OpCode, int>>();
			MethodBody body;
			try
			{
				body = method.GetMethodBody();
			}
			catch (Exception)
			{
				return code;
			}
			if (body == null)
			{
				return code;
			}
			byte[] il = body.GetILAsByteArray();
			for (int i = 0; i < il.Length;)
			{
				short value = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
				i += il[i] == 0xFE ? 2 : 1;
				OpCode op;
				if (!s_OpCodes.TryGetValue(value, out op))
				{
					return code;
				}
				int token = 0;
				switch (op.OperandType)
				{
					case OperandType.InlineNone: break;
					case OperandType.ShortInlineBrTarget:
					case OperandType.ShortInlineI: i += 1; break;
					case OperandType.ShortInlineVar: token = il[i]; i += 1; break;
					case OperandType.InlineVar: token = BitConverter.ToUInt16(il, i); i += 2; break;
					case OperandType.InlineI8:
					case OperandType.InlineR: i += 8; break;
					case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
					default: token = BitConverter.ToInt32(il, i); i += 4; break;
				}
				code.Add(new KeyValuePair<OpCode, int>(op, token));
			}
			return code;
		}

		private static bool IsCall(OpCode op)
		{
			return op == OpCodes.Call || op == OpCodes.Callvirt;
		}

		private static bool Is(Module module, int token, MethodInfo method)
		{
			try
			{
				MethodBase m = module.ResolveMethod(token);
				return m.Name == method.Name && m.DeclaringType == method.DeclaringType;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
