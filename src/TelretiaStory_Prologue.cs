/*
 * Waits until TelretiaStayProc has finished loading, then plays the numbered-1 scenario and, when
 * it ends, the stage 1 text; if m_nTlNextIndex is already 2 or more, both are skipped. PrologueEnd
 * then closes the novel GUI, sets quest battle mode, advances the index and tutorial step,
 * switches to the battle scene and sends checkpoint 101.
 */
using System;
using System.Collections;
using UnityEngine;

public class TelretiaStory_Prologue : MonoBehaviour
{
	private IEnumerator Start()
	{
		// Polling once per frame keeps the index check below from reading state before loading
		// completes.
		while (SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsLoading())
		{
			yield return null;
		}
		// An index of 0 or 1 plays the scenes; 2 or more goes straight to PrologueEnd.
		if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.m_nTlNextIndex < 2)
		{
			GameDataHolder.Instance.SetupNewGameData(false, 1);
			Gui.Root.Instance.setupNovel();
			scenarioScene = base.gameObject.AddComponent<ScenarioScene>();
			scenarioScene.SetScenarioNumber(1, PrologueCallback, true, ScenarioScene.ScenarioFade.E_END_TYPE_1, GUI_Novel_Properties.NOVEL_BACKGROUND.GACHA_HOLE, default(Color));
		}
		else
		{
			PrologueEnd();
		}
	}

	private void PrologueCallback(ScenarioScene.ScenarioStat status, Action callarg)
	{
		if (status == ScenarioScene.ScenarioStat.E_End)
		{
			Gui.Root.Instance.setupNovel();
			// The finished component is only disabled, not removed, before a new one is added for
			// the stage text.
			scenarioScene.enabled = false;
			scenarioScene = base.gameObject.AddComponent<ScenarioScene>();
			scenarioScene.SetStageTextNumber(1, Stage1Callback, true, ScenarioScene.ScenarioFade.E_END_TYPE_1, GUI_Novel_Properties.NOVEL_BACKGROUND.WORLD_MAP, default(Color), false);
		}
		// callarg runs for every status, not only E_End, so the scenario always gets its
		// continuation.
		if (callarg != null)
		{
			callarg();
		}
	}

	private void Stage1Callback(ScenarioScene.ScenarioStat status, Action callarg)
	{
		if (status == ScenarioScene.ScenarioStat.E_End)
		{
			PrologueEnd();
		}
		if (callarg != null)
		{
			callarg();
		}
	}

	private void PrologueEnd()
	{
		Gui.Root.Instance.destroyNovel();
		SingletonMonoBehaviour<TelretiaStayProc>.Instance.SetBattleMode(TelretiaStayProc.TelretiaBattleMode.Quest);
		SingletonMonoBehaviour<TelretiaStayProc>.Instance.m_nTlNextIndex++;
		// The first battle is the tutorial's battle 2 (the prologue is 1).
		SingletonMonoBehaviour<TelretiaStayProc>.Instance.TutorialStep++;
		SingletonMonoBehaviour<TelretiaStayProc>.Instance.ChangeScene(TelretiaStayProc.SceneType.Battle, 1, null);
		TelretiaOnlineProc.SendTutorialCheckPoint(101);	// end of the prologue (tutorial 1)
	}

	private ScenarioScene scenarioScene;
}
