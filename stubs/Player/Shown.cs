// Stand-in for the Unity player's prefabs: which parts a blank prefab holds hidden. An object that the code shows
// itself starts hidden, as its prefab holds it: the object of a class whose own code (its methods, its base
// classes') sets its gameObject active (SetActive(true), or SetActive of a show method's bool), and the part in a
// field that the class's show method sets active so.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Player
{
	internal static class Shown
	{
		private static readonly Dictionary<short, OpCode> s_OpCodes = new Dictionary<short, OpCode>();
		private static readonly Dictionary<Type, KeyValuePair<bool, HashSet<string>>> s_Known = new Dictionary<Type, KeyValuePair<bool, HashSet<string>>>();
		private static readonly MethodInfo s_GameObject = typeof(Component).GetProperty("gameObject").GetGetMethod();
		private static readonly MethodInfo s_SetActive = typeof(GameObject).GetMethod("SetActive");

		static Shown()
		{
			foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				OpCode op = (OpCode)f.GetValue(null);
				s_OpCodes[op.Value] = op;
			}
		}

		/// <summary>The class shows its own object.</summary>
		public static bool Itself(Type type)
		{
			return Scan(type).Key;
		}

		/// <summary>The class's show method shows the part in this field.</summary>
		public static bool Part(Type type, FieldInfo field)
		{
			return Scan(type).Value.Contains(field.Name);
		}

		private static KeyValuePair<bool, HashSet<string>> Scan(Type type)
		{
			KeyValuePair<bool, HashSet<string>> known;
			if (s_Known.TryGetValue(type, out known))
			{
				return known;
			}
			bool itself = false;
			HashSet<string> parts = new HashSet<string>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(flags))
				{
					bool show = method.Name.Equals("show", StringComparison.OrdinalIgnoreCase);
					ParameterInfo[] ps = method.GetParameters();
					bool flag = show && ps.Length > 0 && ps[0].ParameterType == typeof(bool);
					itself |= Read(method, flag, show ? parts : null);
				}
			}
			known = new KeyValuePair<bool, HashSet<string>>(itself, parts);
			s_Known[type] = known;
			return known;
		}

		/// <summary>Reads the method's code for "this.gameObject.SetActive(true)" (true: also the method's bool
		/// argument), and, given parts, adds the fields F of "this.F(.gameObject).SetActive(true)" to them.</summary>
		private static bool Read(MethodInfo method, bool flag, HashSet<string> parts)
		{
			MethodBody body;
			try
			{
				body = method.GetMethodBody();
			}
			catch (Exception)
			{
				return false;
			}
			if (body == null)
			{
				return false;
			}
			byte[] il = body.GetILAsByteArray();
			Module module = method.Module;
			List<KeyValuePair<OpCode, int>> code = new List<KeyValuePair<OpCode, int>>();
			for (int i = 0; i < il.Length;)
			{
				short value = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
				i += il[i] == 0xFE ? 2 : 1;
				OpCode op;
				if (!s_OpCodes.TryGetValue(value, out op))
				{
					return false;
				}
				int token = 0;
				switch (op.OperandType)
				{
					case OperandType.InlineNone: break;
					case OperandType.ShortInlineBrTarget:
					case OperandType.ShortInlineI:
					case OperandType.ShortInlineVar: i += 1; break;
					case OperandType.InlineVar: i += 2; break;
					case OperandType.InlineI8:
					case OperandType.InlineR: i += 8; break;
					case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
					default: token = BitConverter.ToInt32(il, i); i += 4; break;
				}
				code.Add(new KeyValuePair<OpCode, int>(op, token));
			}
			bool itself = false;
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
				bool viaGameObject = at >= 0 && IsCall(code[at].Key) && Is(module, code[at].Value, s_GameObject);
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
					itself = true;
				}
				else if (parts != null && code[at].Key == OpCodes.Ldfld && at >= 1 && code[at - 1].Key == OpCodes.Ldarg_0)
				{
					try
					{
						parts.Add(module.ResolveField(code[at].Value).Name);
					}
					catch (Exception)
					{
					}
				}
			}
			return itself;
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
