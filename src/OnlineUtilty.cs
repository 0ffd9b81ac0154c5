using System.Collections;

/// <summary>Runs several online coroutines side by side on TelretiaOnlineProc.</summary>
public static class OnlineUtilty
{
	/// <summary>Starts every routine at once and ends when all of them have ended.</summary>
	public static IEnumerator StartCoroutineMultipul(IEnumerator[] routines)
	{
		int running = routines.Length;
		foreach (IEnumerator routine in routines) {
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(RunAndCount(routine, () => running--));
		}
		while (running > 0) {
			yield return null;
		}
	}

	static IEnumerator RunAndCount(IEnumerator routine, System.Action onEnd)
	{
		yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(routine);
		onEnd();
	}
}
