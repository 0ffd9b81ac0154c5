using System;
using UnityEngine;

/// <summary>
/// More of TelretiaStayProc's state: the title and download flow numbers, the tutorial state and
/// the mode flags.
/// </summary>
public partial class TelretiaStayProc
{
	/// <summary>The scene the game is in, as ChangeScene last set it.</summary>
	public SceneType sceneType { get { return curSceneType; } }

	/// <summary>On when the title scene must be set up again before it runs.</summary>
	public static bool needSceneInit = false;

	// Title and download flow
	public bool isNewVersion = false;
	public bool isNewGame = false;
	public bool bStartDownload = false;
	public bool bDlLv2 = false;
	public bool bHoldProgress = false;
	public bool isEventAvailableMoveScene = false;

	// Tutorial
	/// <summary>On while the tutorial is being played.</summary>
	public bool IsPlayingTutorial = false;
	/// <summary>How far the prologue has gone.</summary>
	public int m_nTlNextIndex = 0;
	public bool playFromFirst = false;

	// Modes
	public bool isOffline = false;
	public bool isLoginProc = false;
	public bool isReplayMode = false;
	public bool breadGoTelretia = false;
	public bool isManyUserWaitDialog = false;
	public bool IsStaying = false;
	public bool IsConnected = false;
	public bool CalledFromOtherApplication = false;
	public bool isRecEnabled = false;
	/// <summary>What the battle asks: online unless offline, a preview shows
	/// a defense without fighting, a continued battle, the debug start, the BGM fade of a troops cut-in and the
	/// second battle of the day (the town sets it).</summary>
	public bool enableOnline { get { return !isOffline; } }
	public bool isPreviewMode = false;
	public bool isContinue = false;
	public bool isDebug = false;
	public bool isTroopsCutInBGMFade = false;
	public bool IsSecondBattleTime = false;

	/// <summary>The battle's debug switches: stop the time count, sortie without cost.</summary>
	[Serializable]
	public class DebugData
	{
		public bool stopCount;
		public bool noCost;
	}
	public DebugData debugData = new DebugData();

	public bool plk = false;
	/// <summary>An object hidden while an error dialog is up.</summary>
	public GameObject fhh = null;
}
