/*
 * Waits a frame, collects garbage, runs finalizers, collects again to free what they released,
 * waits another frame, then calls LoaderDummyNext.
 */
using UnityEngine;
using System.Collections;

public class DummySceneLauncher : MonoBehaviour 
{
	IEnumerator Start()
	{
		yield return(null);
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		yield return(null);

		SingletonMonoBehaviour<TelretiaStayProc>.Singleton.LoaderDummyNext();
	}
}
