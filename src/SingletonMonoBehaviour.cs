using UnityEngine;

/// <summary>
/// Base of the game's single-instance components. The first component of T to wake up becomes the
/// instance; later copies keep running their ChildAwake, which decides whether they go away
/// (they read the first one through instance). Instance, instance, I and Singleton are the
/// names the callers use for the same lookup; until a T has woken it finds one in the scene.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = (T)FindObjectOfType(typeof(T));
			}
			return _instance;
		}
	}

	public static T instance {
		get { return Instance; }
	}

	public static T I {
		get { return Instance; }
	}

	public static T Singleton {
		get { return Instance; }
	}

	protected virtual void Awake()
	{
		if (_instance == null) {
			_instance = this as T;
		}
		ChildAwake();
	}

	protected virtual void ChildAwake()
	{
	}
}
