/*
 * Spawns a list of effect prefabs as children of this object and ends them either by waiting for
 * their particles to die or by stopping them at once. SetEffectPaths accepts paths only while
 * idle; StartEffect destroys old instances and enters Playing, Update then loads each missing
 * instance and plays a sound per spawn, and one-shot mode moves on to AliveWaiting in the same
 * frame. AliveWaiting is polled each frame until every instance is gone, and disabling the object
 * forces a stop.
 */
using UnityEngine;
using System;
using System.Linq;

public class CityFactoryLevelUpEffect : MonoBehaviour
{
	[System.Serializable]
	public class EffectSettingProperties
	{
		public string Path = string.Empty;
	}
	public EffectSettingProperties[] EffectSettings = null;


	/// <summary>
	/// One slot per EffectSettings entry, at the same index.
	/// </summary>
	GameObject[] effs = null;


	/// <summary>
	/// Counts live instances: raised per spawn, lowered per destroy; reaching 0 returns the state
	/// to None.
	/// </summary>
	private int activeCount = 0;
	private bool isPause = false;

	enum EffectStat
	{
		None = 0,
		Playing,
		Stopping,
		AliveWaiting,
		Stopped,
	}

	private EffectStat stat = EffectStat.None;
	
	private bool isPlayOneShot = false;
	public bool IsPlayOneShot { get { return isPlayOneShot; } set { isPlayOneShot = value; } }



	//===============================================
	private void Start()
	{
		// When the component is added and SetEffectPath is called in the same frame, Start runs
		// later and resets the state to None, so playback begins with StartEffect.
		effs = new GameObject[EffectSettings.Length];
		stat = EffectStat.None;
		activeCount = 0;
		isPause = false;
	}

	//===============================================
	private void Update()
	{
		if(isPause) { return; }

		if(stat == EffectStat.Playing)
		{
			for(int i = 0; i < effs.Length; i++)
			{
				if(effs[i] == null)
				{
					string path = EffectSettings[i].Path;
					var original = TelretiaAssetBundle.Load(path);
					if(original == null) { continue; }
					effs[i] = Instantiate(
						original,
						transform.position , transform.rotation) as GameObject;

					if(effs[i] != null)
					{
						effs[i].transform.parent = transform;
						activeCount ++;

						SoundPlayer.Instance.PlaySE_UI(OutGameSettingsManager.SeListUI.A3_011);
					}
				}
			}

			if(IsPlayOneShot)
			{
				EndEffect();
			}
		}
		else if(stat == EffectStat.AliveWaiting)
		{
			// EndEffect switches state only while Playing, so here the force value is not used:
			// this polls each frame and destroys each instance once its particles have died.
			EndEffect(2);
		}
	}


	public void SetEffectPaths(string[] _effectPaths)
	{
		string[] paths = _effectPaths;
		if(stat != EffectStat.None) { return; }

		// Null or empty paths are dropped, so the settings array can be shorter than the input.
		if(paths != null && paths.Length > 0)
		{
			EffectSettings = Enumerable.Range(0, paths.Length).Select(i =>
				{
					string p = paths[i];
					if(string.IsNullOrEmpty(p)) { return null; }
					return new EffectSettingProperties(){
						Path = p
					};
				}).Where( ep => ep != null).ToArray();

			stat = EffectStat.Playing;

			effs = new GameObject[EffectSettings.Length];
		}
	}

	public void SetEffectPath(string _effectPath)
	{
		SetEffectPaths(new string[]{_effectPath});
	}

	public void StartEffect()
	{
		stat = EffectStat.Playing;
		activeCount = 0;
		isPause = false;
		for(int i = 0; i < effs.Length; i++)
		{
			if(effs[i] != null)
			{
				Destroy(effs[i]);
			}
			effs[i] = null;
		}
	}


	public void EndEffect(int _force = 0)
	{
		if(stat == EffectStat.Playing)
		{
			// 0 waits until particles die; any other value stops and clears them, and each
			// instance is destroyed within the same call.
			if(_force == 0)	//0 は寿命まで破棄しない
			{
				stat = EffectStat.AliveWaiting;
			}
			else	//0以外の値 は破棄指令
			{
				stat = EffectStat.Stopping;
			}
		}

		for(int i = 0; i < effs.Length; i++)
		{
			if(effs[i] != null)
			{
				var systems = effs[i].GetComponentsInChildren<ParticleSystem>();
				bool is_stopping = false;
				for(int j = 0; j < systems.Length; j++)
				{
					if(stat == EffectStat.AliveWaiting)
					{
						if(systems[j].IsAlive() == true)
						{
							is_stopping = true;
							break;
						}
					}
					else if(stat == EffectStat.Stopping)
					{
						////////Particleはちゃんと止めたいので
						systems[j].Stop(true);
						systems[j].Clear(true);
					}
				}

				// An instance with no live particle system, or none at all, is destroyed straight
				// away.
				if(!is_stopping)
				{
					Destroy(effs[i]);
					effs[i] = null;
					activeCount --;
				}
			}
		}

		if(activeCount <= 0)
		{
			stat = EffectStat.None;
		}
	}

	public void SetPauseParticle(bool isOn)
	{
		if(stat != EffectStat.None)
		{
			// While paused, Update neither spawns nor polls.
			isPause = isOn;
			for(int i = 0; i < effs.Length; i++)
			{
				if(effs[i] != null)
				{
					var systems = effs[i].GetComponentsInChildren<ParticleSystem>();
					foreach(var sys in systems)
					{
						if(isOn){
							sys.Pause(true);
						}
						else{
							sys.Play(true);
						}
					}
				}
			}
		}
	}

	//===============================================
	private void OnDisable()
	{
		if(stat != EffectStat.None)
		{
			EndEffect(1);
		}
	}
}
