// Stand-in for NGUI's EventDelegate (the NGUI plug-in): a callback kept in a list (a button's onClick, a tween's
// onFinished...); Execute calls every callback of the list in order, Set replaces what the list holds. One made from a
// target and its method's name (as a prefab's button holds it) calls that method of the target, which a copy of the
// prefab points at its own copy.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback mCallback;
	private UnityEngine.MonoBehaviour mTarget;
	private string mMethodName;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(UnityEngine.MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	// Lets an EventDelegate stand where a Callback is taken (and makes Set(list, null) pick the
	// EventDelegate form).
	public static implicit operator Callback(EventDelegate del)
	{
		if (del == null) return null;
		return () => del.Execute();
	}

	public bool Execute()
	{
		if (mMethodName != null)
		{
			if (mTarget == null) return false;
			mTarget.GetType().GetMethod(mMethodName, System.Type.EmptyTypes).Invoke(mTarget, null);
			return true;
		}
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A callback may change the list (Set it anew, clear it): go through what it held when called.
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}
}
