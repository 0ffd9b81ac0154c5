/*
 * Plays a timed list of effect prefabs at this object's position. StartEffect resets the clock and
 * slots. While Playing, Update instantiates each slot as a child once its StartDelay has passed
 * and plays its sound. EndEffect either destroys instances at once or, with its default argument,
 * enters AliveWaiting, where Update calls it every frame to release each slot after its StopDelay.
 * nCreatedEffects counts live instances, and the state returns to None when it reaches zero.
 */
using UnityEngine;
using System.Collections;

public class SwipeBossEffect : MonoBehaviour
{
	[System.Serializable]
	public class EffectSet
	{
		//エフェクト
		public GameObject Effect;

		//エフェクトの名前の文字部分
		public string EffectBaseName;

		//開始時間（この時間後にエフェクトを開始）
		public float StartDelay;

		//終了時間（この時間後にエフェクトを停止）
		public float StopDelay;

		//永続エフェクトとして、新規追加かどうか
		public bool NoDetach;

		//エフェクトと一緒に鳴らす音
		public string WithSE;
	}

	//エフェクトの状態
	private enum EffectStat
	{
		None,
		Playing,
		Stopping,
		AliveWaiting,	//永続エフェクト表示中
		Stopped,        //使わなくなった
	}


	public EffectSet[] Effects;
	private GameObject[] CreateEffect;
	/// <summary>
	/// Marks the slots spawned in this play, so a slot whose instance has gone is not spawned
	/// again.
	/// </summary>
	private bool[] SlotStarted;

	private float TimeCount;
	private int nCreatedEffects;
	private bool IsPaused;
	private EffectStat EffectState;

	//属性キー
	Share.ELEMENT_TYPE m_Element;

	void Awake()
	{
		CreateEffect = new GameObject[Effects.Length];
		SlotStarted = new bool[Effects.Length];
		
		EffectState = EffectStat.None;

		nCreatedEffects = 0;

		IsPaused = false;
	}

	void Update()
	{
		if (IsPaused) return;

		if (EffectState == EffectStat.Playing)
		{
			//エフェクト出力
			for (int i = 0; i < CreateEffect.Length; i++)
			{
				if (!CreateEffect[i] && !SlotStarted[i] && Effects[i].StartDelay <= TimeCount)
				{
					SlotStarted[i] = true;
					// A slot without a prefab is still marked as started and only plays its sound.
					if (Effects[i].Effect != null)
					{
						CreateEffect[i] = (GameObject)Instantiate(Effects[i].Effect, transform.position, transform.rotation);
						CreateEffect[i].transform.parent = transform;
						nCreatedEffects++;
					}

					//音を鳴らす
					if (Effects[i].WithSE != string.Empty)
					{
						SingletonMonoBehaviour<SoundPlayer>.I.PlaySE(Effects[i].WithSE, false, true, false);
					}
				}
			}
		}
		else if (EffectState == EffectStat.AliveWaiting)
		{
			EndEffect(2);
			//終了まで放置
		}

		// The clock advances in every state except paused. Playing and AliveWaiting are the only
		// states that read it.
		TimeCount += Time.deltaTime;

	}

	public void StartEffect()
	{
		//初期化 ヤな感じだけど肩代わり
		if (EffectState != EffectStat.None)
		{
			// Instances from a previous play are detached and faded out by StopEffectCo, which
			// decrements nCreatedEffects when each is gone. The count is not reset here.
			for (int i = 0; i < CreateEffect.Length; i++)
			{
				//永続化エフェクトを切り離した場合は自動的に停止する
				if (CreateEffect[i])
				{
					//エフェクト消去
					CreateEffect[i].transform.parent = null;
					StartCoroutine("StopEffectCo", CreateEffect[i]);
					CreateEffect[i] = null;
				}
			}
		}

		//エフェクト開始
		TimeCount = 0.0f;
		EffectState = EffectStat.Playing;
		IsPaused = false;
		for (int i = 0; i < CreateEffect.Length; i++)
		{
			CreateEffect[i] = null;
			SlotStarted[i] = false;
		}
	}

	public void EndEffect(int EffectTimingType = 0)
	{
		//EffectKeep系をここにまとめる
		if (EffectState == EffectStat.Playing)
		{

			//永続エフェクトならその必要無し
			if (EffectTimingType == 0)
			{
				// TimeCount restarts so that each slot's StopDelay is measured from this call.
				EffectState = EffectStat.AliveWaiting;
				TimeCount = 0.0f;
			}
			else
			{
				// Any nonzero argument makes the loop below stop, clear and destroy every instance
				// at once.
				EffectState = EffectStat.Stopping;
			}
		}

		//instantiated子オブジェクトをデストロイする
		for (int i = 0; i < CreateEffect.Length; i++)
		{
			if (CreateEffect[i])
			{
				//スプレッショットのエフェクト対応
				ParticleSystem[] partmp = CreateEffect[i].GetComponentsInChildren<ParticleSystem>();

				//永続エフェクトの場合は条件が異なる
				if (EffectState == EffectStat.AliveWaiting)
				{
					//永続終了時間に達したか？
					if (Effects[i].StopDelay <= TimeCount)
					{
						//親オブジェクトからは切り離しておく
						if (Effects[i].NoDetach == false)
						{
							// With NoDetach false, the instance is unparented so it stays in place
							// while it fades.
							CreateEffect[i].transform.parent = null;
						}

						StartCoroutine("StopEffectCo", CreateEffect[i]);
						CreateEffect[i] = null;
					}
				}
				else if (EffectState == EffectStat.Stopping)
				{
					//親オブジェクトに引っ付いたものは放置、それ以外は新規生成と見なしそれに属する子パーティクルを削除
					for (int j = 0; j < partmp.Length; j++)
					{
						partmp[j].Stop(true);
						partmp[j].Clear(true);
					}
					Destroy(CreateEffect[i]);
					CreateEffect[i] = null;
					nCreatedEffects--;
				}

			}
		}//エフェクト終了





		//エフェクトがすべて消滅した場合
		if (nCreatedEffects <= 0)
		{
			//初期化
			EffectState = EffectStat.None;
		}
	}

	public void SetPauseParticle(bool bActive)
	{
		// Pausing also halts Update, so the clock and spawning stop. While the state is None,
		// nothing changes.
		if (EffectState != EffectStat.None)
		{
			IsPaused = bActive;

			//現在の表示を維持する
			for (int i = 0; i < CreateEffect.Length; i++)
			{
				if (CreateEffect[i])
				{
					//スプレッショットのエフェクト対応
					ParticleSystem[] partmp = CreateEffect[i].GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem part in partmp)
					{
						if (bActive)
						{
							if (part != null) part.Pause(true);
						}
						else
						{
							//現在の表示を維持するならば、これいらなくね？，エフェクトのタイミングを再生時間に後退させてしまうので
							if (part != null) part.Play(true);
						}
					}
				}
			}

		}
	}


	/// <summary>
	/// 各パーティクルの生き残り確認
	/// </summary>
	IEnumerator StopEffectCo(GameObject ChkObject)
	{

		ParticleSystem[] partmp = ChkObject.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < partmp.Length; i++)
		{
			partmp[i].Stop(true);
		}
		bool Survive;
		while (true)
		{
			Survive = false;
			for (int i = 0; i < partmp.Length; i++)
			{
				// This polls once per frame until no particle system has live particles, then
				// destroys the instance and decrements the count.
				if (partmp[i].IsAlive())
				{
					Survive = true;
					break;	//1つでも残っていれば終了
				}
			}//個別チェック終了
			if (!Survive)
			{
				Destroy(ChkObject);
				nCreatedEffects--;
				break;
			}

			yield return 0;
		}

	}


	/// <summary>
	/// 所定要素に基づくテクスチャパスを登録する(引数は要素コードではなく略号)
	/// </summary>
	public void SetElementKey(string paramKey)
	{
		//予約語"Mu"は"Re"と等価にする
		if (paramKey == "Mu") { paramKey = "Re"; }
		// The loader runs on the TelretiaAssetBundle singleton rather than on this component. "Mu"
		// is loaded with the "Re" suffix.
		SingletonMonoBehaviour<TelretiaAssetBundle>.I.StartCoroutine(LoadEffectAsset(paramKey));
	}


	/// <summary>
	/// テクスチャの事前ロード処理
	/// </summary>
	IEnumerator LoadEffectAsset(string paramElmKey)
	{
        for (int i = 0; i < Effects.Length; i++)
        {
            // Only slots with no prefab and a base name are loaded, from the base name with the
            // key appended directly. The loads are synchronous, so the coroutine finishes in its
            // first step.
            if (Effects[i].Effect == null && Effects[i].EffectBaseName != string.Empty) 
            {
                //文字部分とキーを合わせた名称からエフェクトパスを作る(キャッシュ)
                string AssetPath = Effects[i].EffectBaseName + paramElmKey;

                //エフェクトをロードする、アイコンみたいにフォルダ構成がバラバラでも良いようにする
                Effects[i].Effect = (GameObject)TelretiaAssetBundle.Load(AssetPath);
            }
        }
		yield break;
	}





}
