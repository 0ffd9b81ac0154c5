/*
 * Stack entry for back-key handling: the action to run, whether it may run in the tutorial, and
 * the lockout seconds applied when popped, 0.5 by default.
 */
using UnityEngine;


/// <summary>
/// アンドロイドのバックキー押された時の場所を制御
/// </summary>
public class BackNotifier {

	public System.Action action {
		get;
		private set;
	}

	public bool isNeedTutorial {
		get;
		private set;
	}

	public float workForceTime {
		get;
		private set;
	}


	public BackNotifier(System.Action funcPointer, bool isNeedTutorial_, float workForceTime_ = 0.5f) {
		action = funcPointer;
		isNeedTutorial = isNeedTutorial_;
		workForceTime = workForceTime_;
	}
}
