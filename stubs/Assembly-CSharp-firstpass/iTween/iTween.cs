// Stand-in for the iTween plug-in: MoveTo/MoveBy/ScaleTo/RotateBy/ShakePosition/ValueTo put an iTween component on
// the object that moves its transform (or a value) from where it is to the arguments' target over "time" seconds
// of Time.deltaTime after "delay", eased by "easetype", looping by "looptype". "onstart", "onupdate" and
// "oncomplete" name methods sent to the object (or to "...target") with "...params" (onupdate gets the value);
// "oncomplete" may also be a delegate. Argument names are read without regard to case. A move, scale,
// rotate or shake that starts stops the running ones of the same kind on the object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	private enum Kind
	{
		Move,
		MoveBy,
		Scale,
		RotateBy,
		Shake,
		Value,
	}

	private static readonly List<iTween> s_Tweens = new List<iTween>();

	private string _name;
	private float time;
	private float delay;
	private bool isPaused;

	private Kind mKind;
	private Hashtable mArgs;
	private EaseType mEase = EaseType.easeOutExpo;
	private LoopType mLoop = LoopType.none;
	private bool mLocal;
	private float mPercent;
	private bool mReverse;
	private bool mStarted;
	private float mDelayLeft;
	private Vector3 mFrom;
	private Vector3 mTo;
	private Vector3[] mPath;
	private Vector3 mShakeAmount;
	private Vector3 mShakeBase;
	private object mValueFrom;
	private object mValueTo;

	// ---- building the argument table ----

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	// ---- launchers ----

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }

	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null || args == null) return;
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Init(clean, kind);
	}

	private void Init(Hashtable args, Kind kind)
	{
		mArgs = args;
		mKind = kind;
		_name = args.ContainsKey("name") ? args["name"] as string : null;
		time = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
		delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
		mDelayLeft = delay;
		mLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		if (args.ContainsKey("easetype")) mEase = ParseEnum<EaseType>(args["easetype"], mEase);
		if (args.ContainsKey("looptype")) mLoop = ParseEnum<LoopType>(args["looptype"], mLoop);
		s_Tweens.Add(this);
	}

	private static T ParseEnum<T>(object v, T fallback) where T : struct
	{
		if (v is T) return (T)v;
		string s = v as string;
		if (s != null)
		{
			foreach (T e in Enum.GetValues(typeof(T)))
			{
				if (string.Equals(e.ToString(), s, StringComparison.OrdinalIgnoreCase)) return e;
			}
		}
		return fallback;
	}

	private static float ToFloat(object v) { return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture); }

	// ---- running ----

	void Update()
	{
		if (mArgs == null || isPaused) return;
		float dt = Time.deltaTime;
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
		}
		if (!mStarted) Begin();
		if (this == null || !enabled || mArgs == null) return;

		float step = time > 0f ? dt / time : 1f;
		mPercent += mReverse ? -step : step;

		bool done = false;
		if (mPercent >= 1f || mPercent <= 0f)
		{
			switch (mLoop)
			{
				case LoopType.loop:
					mPercent = mPercent >= 1f ? mPercent - 1f : mPercent;
					break;
				case LoopType.pingPong:
					mReverse = !mReverse;
					mPercent = Mathf.Clamp01(mPercent);
					break;
				default:
					mPercent = Mathf.Clamp01(mPercent);
					done = true;
					break;
			}
		}
		Apply(mPercent, done);
		if (done) Complete();
	}

	private void Begin()
	{
		mStarted = true;
		// A tween of the transform that starts takes over from the running ones of the same kind on the object.
		if (mKind != Kind.Value)
		{
			foreach (iTween other in GetComponents<iTween>())
			{
				// iTween first compares the arguments and, when they match the running tween's,
				// drops the new tween instead. Here the older tween of the same kind is always
				// disposed.
				if (other != this && other.mStarted && other.mArgs != null && other.mKind == mKind) other.Dispose();
			}
		}
		Transform t = transform;
		switch (mKind)
		{
			case Kind.Move:
				mFrom = mLocal ? t.localPosition : t.position;
				if (mArgs.ContainsKey("path"))
				{
					Vector3[] nodes = mArgs["path"] as Vector3[];
					if (nodes == null)
					{
						Transform[] ts = mArgs["path"] as Transform[];
						if (ts != null)
						{
							nodes = new Vector3[ts.Length];
							for (int i = 0; i < ts.Length; i++) nodes[i] = ts[i].position;
						}
					}
					if (nodes != null && nodes.Length > 0)
					{
						mPath = new Vector3[nodes.Length + 1];
						mPath[0] = mFrom;
						Array.Copy(nodes, 0, mPath, 1, nodes.Length);
						mTo = nodes[nodes.Length - 1];
					}
					else mTo = mFrom;
				}
				else mTo = TargetVector(mFrom, "position", false);
				break;
			case Kind.MoveBy:
				mLocal = true;
				mFrom = t.localPosition;
				// The space argument is not read, so the amount is always turned by the object's
				// local rotation and added to its local position.
				mTo = mFrom + t.localRotation * AmountVector();
				break;
			case Kind.Scale:
				mFrom = t.localScale;
				mTo = TargetVector(mFrom, "scale", true);
				break;
			case Kind.RotateBy:
				mFrom = t.localEulerAngles;
				mTo = mFrom + AmountVector() * 360f;
				break;
			case Kind.Shake:
				mShakeBase = mLocal ? t.localPosition : t.position;
				mShakeAmount = AmountVector();
				break;
			case Kind.Value:
				mValueFrom = mArgs["from"];
				mValueTo = mArgs["to"];
				break;
		}
		Callback("onstart", null);
	}

	private Vector3 AmountVector()
	{
		Vector3 v = Vector3.zero;
		if (mArgs.ContainsKey("amount")) v = (Vector3)mArgs["amount"];
		if (mArgs.ContainsKey("x")) v.x = ToFloat(mArgs["x"]);
		if (mArgs.ContainsKey("y")) v.y = ToFloat(mArgs["y"]);
		if (mArgs.ContainsKey("z")) v.z = ToFloat(mArgs["z"]);
		return v;
	}

	private Vector3 TargetVector(Vector3 from, string key, bool scale)
	{
		Vector3 to = from;
		if (mArgs.ContainsKey(key))
		{
			object v = mArgs[key];
			Transform tt = v as Transform;
			if (tt != null) to = scale ? tt.localScale : (mLocal ? tt.localPosition : tt.position);
			else to = (Vector3)v;
		}
		if (mArgs.ContainsKey("x")) to.x = ToFloat(mArgs["x"]);
		if (mArgs.ContainsKey("y")) to.y = ToFloat(mArgs["y"]);
		if (mArgs.ContainsKey("z")) to.z = ToFloat(mArgs["z"]);
		return to;
	}

	private void Apply(float percent, bool done)
	{
		Transform t = transform;
		float e = Ease(mEase, percent);
		switch (mKind)
		{
			case Kind.Move:
			case Kind.MoveBy:
				Vector3 p = mPath != null ? PathPoint(e) : Vector3.LerpUnclamped(mFrom, mTo, e);
				if (mLocal) t.localPosition = p; else t.position = p;
				break;
			case Kind.Scale:
				t.localScale = Vector3.LerpUnclamped(mFrom, mTo, e);
				break;
			case Kind.RotateBy:
				t.localEulerAngles = Vector3.LerpUnclamped(mFrom, mTo, e);
				break;
			case Kind.Shake:
				Vector3 pos = mShakeBase;
				if (!done)
				{
					float left = 1f - percent;
					pos += new Vector3(
						UnityEngine.Random.Range(-mShakeAmount.x, mShakeAmount.x) * left,
						UnityEngine.Random.Range(-mShakeAmount.y, mShakeAmount.y) * left,
						UnityEngine.Random.Range(-mShakeAmount.z, mShakeAmount.z) * left);
				}
				if (mLocal) t.localPosition = pos; else t.position = pos;
				break;
			case Kind.Value:
				Callback("onupdate", ValueAt(e));
				break;
		}
	}

	/// <summary>
	/// iTween moves along a Catmull-Rom curve through the nodes, but here the path is straight
	/// segments, each given an equal share of the eased progress whatever its length. For example,
	/// with 3 segments and e = 0.5, f is 1.5, i is 1, and the point lies halfway from mPath[1] to
	/// mPath[2].
	/// </summary>
	private Vector3 PathPoint(float e)
	{
		int segments = mPath.Length - 1;
		if (segments <= 0) return mPath[0];
		float f = Mathf.Clamp01(e) * segments;
		int i = Mathf.Min((int)f, segments - 1);
		return Vector3.Lerp(mPath[i], mPath[i + 1], f - i);
	}

	private object ValueAt(float e)
	{
		if (mValueFrom is Vector3) return Vector3.LerpUnclamped((Vector3)mValueFrom, (Vector3)mValueTo, e);
		if (mValueFrom is Vector2) { Vector2 a2 = (Vector2)mValueFrom, b2 = (Vector2)mValueTo; return a2 + (b2 - a2) * e; }
		if (mValueFrom is Color) { Color ac = (Color)mValueFrom, bc = (Color)mValueTo; return ac + (bc - ac) * e; }
		// Rect values, which iTween's ValueTo interpolates, reach this float branch, and
		// Convert.ToSingle throws on them.
		float a = ToFloat(mValueFrom);
		float b = ToFloat(mValueTo);
		return a + (b - a) * e;
	}

	private void Complete()
	{
		mArgs.Remove("onupdate");
		Hashtable args = mArgs;
		mArgs = null;
		s_Tweens.Remove(this);
		Destroy(this);
		CallbackFrom(args, "oncomplete", null);
	}

	private void Callback(string key, object value)
	{
		if (mArgs != null) CallbackFrom(mArgs, key, value);
	}

	private void CallbackFrom(Hashtable args, string key, object value)
	{
		if (!args.ContainsKey(key)) return;
		object param = args.ContainsKey(key + "params") ? args[key + "params"] : value;
		object cb = args[key];
		Delegate d = cb as Delegate;
		if (d != null)
		{
			if (d.Method.GetParameters().Length == 0) d.DynamicInvoke();
			else d.DynamicInvoke(param);
			return;
		}
		string method = cb as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = args.ContainsKey(key + "target") ? args[key + "target"] as GameObject : null;
		if (receiver == null) receiver = gameObject;
		if (receiver == null) return;
		if (param != null) receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	void OnDestroy() { s_Tweens.Remove(this); }

	// ---- stopping ----

	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (!includechildren || target == null) return;
		foreach (Transform child in target.transform) Stop(child.gameObject, true);
	}

	public static void StopByName(GameObject target, string name)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (t._name == name) t.Dispose();
		}
	}

	public static void StopByName(string name)
	{
		foreach (iTween t in s_Tweens.ToArray())
		{
			if (t._name == name) t.Dispose();
		}
	}

	public static void Pause(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.isPaused = true;
	}

	public static void Resume(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.isPaused = false;
	}

	private void Dispose()
	{
		mArgs = null;
		s_Tweens.Remove(this);
		Destroy(this);
	}

	// ---- easing ----

	private static float Ease(EaseType type, float t)
	{
		const float c1 = 1.70158f;
		const float c2 = c1 * 1.525f;
		const float c3 = c1 + 1f;
		const float c4 = 2f * Mathf.PI / 3f;
		const float c5 = 2f * Mathf.PI / 4.5f;
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
			case EaseType.easeInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 5f) / 2f;
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
			case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
			case EaseType.easeOutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
			case EaseType.easeInOutBack:
				return t < 0.5f
					? (Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2)) / 2f
					: (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t;
				return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * c4);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
			case EaseType.easeInOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f
					? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * c5)) / 2f
					: (Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * c5)) / 2f + 1f;
		}
		return t;
	}

	private static float BounceOut(float t)
	{
		const float n1 = 7.5625f;
		const float d1 = 2.75f;
		if (t < 1f / d1) return n1 * t * t;
		if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
		if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
		t -= 2.625f / d1;
		return n1 * t * t + 0.984375f;
	}
}
