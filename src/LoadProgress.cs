/*
 * Shows the shared Gui.Load loading screen on Start and removes it after Finish. Finish hides the
 * screen and sets a one-second timer, and Update then destroys this object. DontDestroyOnLoad
 * keeps the object alive across scene loads so the screen can span a scene change. The show
 * callback invokes onFadeEvtAtOnce and then clears it, so its subscribers run at most once per
 * show. Finish and DisableUserAction use the Gui.Load instance fetched in Start, so they must run
 * after Start.
 */
using System;
using UnityEngine;

public class LoadProgress : MonoBehaviour
{
	public GameObject LoadGUI;
	private Gui.Load _load;
	private GUI_LoadB _guiLoad;
	private float _timer;
	private bool _isFinish;
	public event Action onFadeEvtAtOnce;

	private void Awake()
	{
		this.gameObject.name = "LoadGUIObj";
	}

	private void Start()
	{
		this._load = Gui.SingletonBase<Gui.Load>.Instance;
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
		// -1 is passed as the general number when a tutorial is playing, when troop info is not
		// available, or when the chosen number has no troop entry.
		int num = -1;
		if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial && ShareTroopsDB.Instance.GetInfos() != null)
		{
			// Tutorial step 9 or higher picks from the regular list; lower steps pick from the
			// tutorial list.
			if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.TutorialStep >= 9)
			{
				num = LoadingGeneralData.GetLoadingGeneralNo();
			}
			else
			{
				num = LoadingGeneralData.GetLoadingGeneralTutorialNo();
			}
			if (ShareTroopsDB.instance.GetTroopsInfoByNo(num) == null)
			{
				num = -1;
			}
		}
		// The two trailing arguments are the general number chosen above and 0.
		this._load.show(Gui.LOAD_TYPE.LOADING, delegate
		{
			if (this.onFadeEvtAtOnce != null)
			{
				this.onFadeEvtAtOnce();
			}
			this.onFadeEvtAtOnce = null;
		}, num, 0);
		this._isFinish = false;
	}

	private void Update()
	{
		// The countdown runs only after Finish sets _isFinish. The object is destroyed on the
		// first frame at which the summed deltaTime reaches the 1 second set there.
		if (this._isFinish && (this._timer -= Time.deltaTime) <= 0f)
		{
			this._load = null;
			this.LoadGUI = null;
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	public void Finish(Action onLogoOut = null)
	{
		this._timer = 1f;
		// onLogoOut runs from the hide callback. The destroy timer is armed on the same call and
		// does not wait for that callback.
		this._load.hide(delegate
		{
			if (onLogoOut != null)
			{
				onLogoOut();
			}
		});
		this._isFinish = true;
	}

	public void DisableUserAction()
	{
		this._load.DisableUserAction();
	}

	public void SetVisibleNote(bool isVisible)
	{
	}

	private string[] GetTipsList()
	{
		if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
		{
			return null;
		}
		TipsTextData.TipsTextParam[] tipsTextParam = TipsTextData.GetTipsTextParam();
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		for (int i = 0; i < tipsTextParam.Length; i++)
		{
			list.Add(tipsTextParam[i].text);
		}
		return list.ToArray();
	}

	private int GetTroopsNo(bool isTutorial = false)
	{
		if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
		{
			return 0;
		}
		if (isTutorial)
		{
			return LoadingGeneralData.GetLoadingGeneralTutorialNo();
		}
		return LoadingGeneralData.GetLoadingGeneralNo();
	}

	private Share.TroopsInformation[] GetTroopsList(bool isTutorial = false)
	{
		if (SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
		{
			return null;
		}
		LoadingGeneralData.LoadingGeneralParam[] array;
		if (isTutorial)
		{
			array = LoadingGeneralData.GetLoadingGeneralTutorialParams();
		}
		else
		{
			array = LoadingGeneralData.GetLoadingGeneralParams();
		}
		// The result has one slot per parameter entry, in the same order. A slot stays null
		// wherever the troop lookup finds no match for that No.
		Share.TroopsInformation[] array2 = new Share.TroopsInformation[array.Length];
		for (int i = 0; i < array2.Length; i++)
		{
			array2[i] = ShareTroopsDB.instance.GetTroopsInfoByNo(array[i].No);
		}
		return array2;
	}
}
