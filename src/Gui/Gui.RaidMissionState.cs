/*
 * Plays the raid mission banner effect. Setting CurrentState to COMPLETE or CONFRONT picks the
 * matching background sprite and starts a looping alpha pulse straight away. The two *_APPEAR
 * states also swap in the logo texture and run two coroutines side by side: one flashes, scales
 * and fades the logo, and the other grows the background and then hands off to the same loop.
 * Setting DEFAULT resets the transforms and stops any running tween or coroutine. Separately,
 * Update moves the two scrolling texture offsets every frame, and the background sprite's material
 * textures are supplied from outside and cleared on destroy.
 */
using UnityEngine;
using System.Collections;

namespace Gui
{
	/// <summary>
	/// レイドボス撃破、ボス討伐レイドミッションエリア
	/// </summary>
	public class RaidMissionState : MonoBehaviour
	{
		/// <summary>
		/// Implicit values are DEFAULT 0, COMPLETE 1 and CONFRONT 2, and the appear variants are
		/// pinned to 3 and 4.
		/// </summary>
		public enum missionState
		{
			// 通常
			DEFAULT,

			// 通常(定常状態遷移の結果)
			COMPLETE,
			CONFRONT,

			// 演出出現(過程を含む)
			COMPLETE_APPEAR = 3,
			CONFRONT_APPEAR = 4
		}

		/// <summary>
		/// オフィシャル表示用通常テクスチャ移動
		/// </summary>
		[SerializeField]
		UITextureOffsetControl scrollPlane;

		/// <summary>
		/// オフィシャル表示用テクスチャ(背景ループアニメ)移動
		/// </summary>
		[SerializeField]
		UITextureOffsetControl scrollLighting;

		/// <summary>
		/// 演出用背景ループ切り替えを行うためのID
		/// </summary>
		[SerializeField]
		UISprite ecBackEffectTypeID;

		/// <summary>
		/// オフィシャル表示用通常テクスチャスキュー終了時間
		/// </summary>
		[SerializeField]
		float scrollPlaneTimeOffset;

		/// <summary>
		/// オフィシャル表示用テクスチャ(背景ループアニメ)スキュー終了時間
		/// </summary>
		[SerializeField]
		float scrollLightTimeOffset;

		[SerializeField]
		Transform effectLayerTrans;

		[SerializeField]
		Transform effectScaleTrans;

		[SerializeField]
		Transform sequenceTrans;

		[SerializeField]
		UITexture logoTexture;

		/// <summary>
		/// レイド成功時の文字
		/// </summary>
		[SerializeField]
		Texture completeTexture;

		[SerializeField]
		Texture confrontTexture;

		/// <summary>
		/// 背景エフェクトの破片
		/// </summary>
		[SerializeField]
		ParticleSystem backEffect;

		[SerializeField]
		UISprite sprComlpeteRaid;
		
		/// <summary>
		/// Scales local x to 1 over 0.3 s with cubic ease-out. Because Init leaves sequenceTrans at
		/// scale (0,1,1), this grows it horizontally from nothing; both ScaleTo calls in
		/// AnimBackgroundCoroutine share this table.
		/// </summary>
		private Hashtable sequenceParam = iTween.Hash(
				"x", 1f
				, "easetype", iTween.EaseType.easeOutCubic
				, "islocal", true
				, "time", 0.3f
		);

		/// <summary>
		/// The enumerators are kept so that Init can stop an animation that is still running before
		/// a new one starts, or on a return to DEFAULT.
		/// </summary>
		private IEnumerator logoSequence;
		private IEnumerator backSequence;

		private missionState currentState;
		public missionState CurrentState
		{
			get { return currentState; }
			// Assigning the current value again does nothing, so re-setting an APPEAR state does
			// not replay it. The field starts at DEFAULT, so the first reset comes from Awake and
			// not from here.
			set
			{
				if (currentState == value)
				{
					return;
				}
				currentState = value;
				effectScaleTrans.gameObject.SetActive(value == missionState.COMPLETE_APPEAR || value == missionState.CONFRONT_APPEAR);
				if (value == missionState.DEFAULT)
				{
					Init();
				}
				else
				{
					ChangeState(value);
				}
			}
		}

		/// <summary>
		/// Puts the main and alpha textures on the background sprite's material; OnDestroy sets
		/// both back to null.
		/// </summary>
		public void SetBackgroundEffectTexture(Texture2D onMainTexture, Texture2D onAlphaTexture)
		{
			sprComlpeteRaid.material.SetTexture("_MainTex", onMainTexture);
			sprComlpeteRaid.material.SetTexture("_AlphaTex", onAlphaTexture);
		}

		void Awake()
		{
			Init();
		}

		void OnDestroy()
		{
			sprComlpeteRaid.material.SetTexture("_MainTex", null);
			sprComlpeteRaid.material.SetTexture("_AlphaTex", null);
		}

		/// <summary>
		/// Restores the pose the appear animation starts from: effect layer hidden, effect at scale
		/// 2 (the logo tween shrinks it to 1), and the sequence at x scale 0. iTween is stopped
		/// first so that a running ScaleTo cannot overwrite the reset scale.
		/// </summary>
		private void Init()
		{
			// 現在の処理停止
			iTween.Stop(sequenceTrans.gameObject);

			effectLayerTrans.gameObject.SetActive(false);

			// 変形反映
			effectScaleTrans.localScale = Vector3.one * 2f;
			sequenceTrans.localScale = Vector3.one - Vector3.right;

			if (logoSequence != null) StopCoroutine(logoSequence);
			if (backSequence != null) StopCoroutine(backSequence);
		}

		/// <summary>
		/// New enumerators are created on every call because an iterator-method enumerator cannot
		/// be rewound once it has run.
		/// </summary>
		private void AnimAppear()
		{
			// 初期化
			Init();

			// 演出用を生成
			logoSequence = AnimLogoCoroutine();
			backSequence = AnimBackgroundCoroutine();

			// 出力
			StartCoroutine(logoSequence);
			StartCoroutine(backSequence);
		}

		/// <summary>
		/// ロゴアニメーション
		/// </summary>
		/// <returns></returns>
		private IEnumerator AnimLogoCoroutine()
		{
			// フェードイン(白)
			TweenAlpha alpha = TweenAlpha.Begin(effectScaleTrans.gameObject, 0.2f, 1f);
			alpha.from = 0f;
			// The timeline is a 0.2 s fade-in, then a 0.15 s shrink from 2 to 1. The two waits add
			// up to 0.38 s, which is when the shard burst fires and when the background coroutine
			// starts its scale-up.
			yield return new WaitForSeconds(0.22f);

			// 拡大
			TweenScale scale = TweenScale.Begin(effectScaleTrans.gameObject, 0.15f, Vector3.one);
			scale.method = UITweener.Method.EaseInQuint;
			yield return new WaitForSeconds(0.16f);

			// 破片を飛ばす
			backEffect.Play();

			// エフェクト縮小
			scale = TweenScale.Begin(effectScaleTrans.gameObject, 0.5f, Vector3.one * 1.5f);
			scale.method = UITweener.Method.EaseOutCubic;

			// フェードアウト
			TweenAlpha.Begin(effectScaleTrans.gameObject, 0.5f, 0f);
			effectLayerTrans.gameObject.SetActive(true);
		}

		/// <summary>
		/// 背景アニメーション
		/// </summary>
		/// <returns></returns>
		private IEnumerator AnimBackgroundCoroutine()
		{
			// The 0.38 s matches the logo coroutine's 0.22 s plus 0.16 s waits, so the background
			// grows at the moment of the burst.
			yield return new WaitForSeconds(0.38f);

			// 中央の状態を大きくして
			iTween.ScaleTo(sequenceTrans.gameObject, sequenceParam);

			// 正面のレイヤーを大きくする
			iTween.ScaleTo(effectLayerTrans.gameObject, sequenceParam);

			// 中央の演出完全非表示
			sprComlpeteRaid.alpha = 1f;
			// The sprite is snapped to full alpha and then fades out over 1 s after a 0.3 s delay.
			// The 2 s wait below lets that fade finish before the loop starts.
			var ta = TweenAlpha.Begin(sprComlpeteRaid.gameObject, 1f, 0f);
			ta.style = UITweener.Style.Once;
			ta.delay = 0.3f;

			yield return new WaitForSeconds(2f);

			// エフェクトぺらぺら
			AnimBackgroundLoop();
		}
		
		/// <summary>
		/// ループアニメーション
		/// </summary>
		private void AnimBackgroundLoop()
		{
			// Forces the final pose itself, so it also works when COMPLETE or CONFRONT call it
			// directly without the appear animation. The alpha then ping-pongs between 0 and 1 at
			// 2 s per leg.
			effectLayerTrans.gameObject.SetActive(true);
			sequenceTrans.localScale = Vector3.one;
			TweenAlpha alpha = TweenAlpha.Begin(sprComlpeteRaid.gameObject, 2f, 1f);
			alpha.from = 0f;
			alpha.method = UITweener.Method.EaseInOut;
			alpha.style = UITweener.Style.PingPong;
		}

		void Update()
		{
			Vector2 scroll = Vector2.right;
			// The modulo gives a value in [0,2); squared it lies in [0,4), so x falls from 1
			// towards -3 and jumps back every 2 s. For example, a time plus offset of 1.5 gives 1
			// - 2.25 = -1.25. Each plane's offset shifts its phase.
			scroll.x = 1f - Mathf.Pow((Time.time + scrollPlaneTimeOffset) % 2f, 2f);
			scrollPlane.Offset = scroll;

			scroll = Vector2.right;
			scroll.x = 1f - Mathf.Pow((Time.time + scrollLightTimeOffset) % 2f, 2f);
			scrollLighting.Offset = scroll;
		}

		private void ChangeState(missionState nextState)
		{
			// 通常時成功状態遷移のエフェクトマスク
			bool isShowEffect = nextState == missionState.COMPLETE || nextState == missionState.COMPLETE_APPEAR;
			backEffect.gameObject.SetActive(isShowEffect);
			scrollPlane.gameObject.SetActive(isShowEffect);
			scrollLighting.gameObject.SetActive(isShowEffect);

			switch (nextState)
			{
				case missionState.COMPLETE:
					{
						ecBackEffectTypeID.spriteName = "Complete";
						AnimBackgroundLoop();
						break;
					}
				case missionState.COMPLETE_APPEAR:
					{
						ecBackEffectTypeID.spriteName = "Complete";
						logoTexture.mainTexture = completeTexture;
						AnimAppear();
						break;
					}
				case missionState.CONFRONT:
					{
						ecBackEffectTypeID.spriteName = "Confront";
						AnimBackgroundLoop();
						break;
					}
				case missionState.CONFRONT_APPEAR:
					{
						ecBackEffectTypeID.spriteName = "Confront";
						logoTexture.mainTexture = confrontTexture;
						AnimAppear();
						break;
					}
				// DEFAULT lands here, but the CurrentState setter sends it to Init instead.
				default:
					break;
			}
		}

		private void AddDepth(int depth)
		{
			// Passing true includes inactive children, so widgets that are hidden at the time are
			// shifted as well.
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>(true);
			foreach (var w in widgets)
			{
				w.depth += depth;
			}
		}
	}
}
