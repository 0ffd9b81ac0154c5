/*
 * Runs a drag-to-pull gacha reveal. Play picks materials and effects from the draw type and each
 * card's rarity, fades out, runs SetupBG, fades back in and sets running. Update then moves
 * animState through Standby01, PullUp01 and PullUp01_play, and finally PullUp02. During PullUp01
 * the pull clip is scrubbed by the vertical drag. Releasing early starts revert, and reaching the
 * clip end lets it play out. After that, PullingUp times the sounds and a white fade, then calls
 * onEndAction. Update, dragging and the coroutines share animState, isDrag and running.
 */
using System;
using System.Collections;
using Gui;
using UnityEngine;

[PrefabPath("Gacha/GachaAnimation")]
public partial class GachaAnimation : SingletonMonoBehaviour<GachaAnimation>
{
	/// <summary>
	/// Projects the plane's lower and upper bound corners to screen space to get its on-screen
	/// height in pixels. That height is the drag needed for a full pull. For example, corners at
	/// y=200 and y=1000 give pullUpDistance 800.
	/// </summary>
	protected override void ChildAwake()
	{
		Transform transform = this.cardRollerBGMainPlane.transform;
		Vector3 extents = this.cardRollerBGMainPlane.bounds.extents;
		Vector3 bottom = this.camera.WorldToScreenPoint(transform.position - extents);
		Vector3 top = this.camera.WorldToScreenPoint(transform.position + extents);
		this.pullUpDistance = top.y - bottom.y;
	}

	private void Update()
	{
		// enableSwitch is a GameObject, so this test uses Unity's null check on it, not whether it
		// is active.
		if (!this.enableSwitch)
		{
			return;
		}
		// running becomes true only after Play's fade-in completes, and false once the pull
		// finishes, so input is ignored during fades and the reveal.
		if (!this.running)
		{
			return;
		}
		// A drag starts only when the ray's nearest hit is touchArea, so any collider in front of
		// it blocks the press.
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = this.camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity))
			{
				if (raycastHit.collider == this.touchArea)
				{
					this.isDrag = true;
					this.dragStartPoint = Input.mousePosition;
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			this.isDrag = false;
		}
		switch (this.animState)
		{
		// On the first frame of a drag, freeze the PullUp01 clip at speed 0 so dragging() can set
		// its time directly.
		case GachaAnimation.AnimState.Standby01:
			this.arrow.gameObject.SetActive(true);
			if (this.isDrag)
			{
				this.animState = GachaAnimation.AnimState.PullUp01;
				this.animFn(delegate(Animation a)
				{
					a.Stop();
					// Clip names come from the enum names, so every Animation in anims needs clips
					// named exactly after these states.
					AnimationState animationState = a[this.animState.ToString()];
					animationState.speed = 0f;
					a.wrapMode = WrapMode.Once;
					a.Play(animationState.name);
				});
				this.arrow.Play("A_Yajirusi02");
				this.arrow.speed = 0f;
			}
			break;
		case GachaAnimation.AnimState.PullUp01:
		{
			if (this.isDrag)
			{
				this.dragging();
			}
			else
			{
				// A new revert coroutine starts on each frame that reaches this branch while
				// animState is still PullUp01.
				base.StartCoroutine(this.revert());
			}
			break;
		}
		// The clip now runs at speed 1 from wherever dragging() left it. When an Animation stops
		// playing, it starts PullUp02. The new state has no case, so this branch finishes only
		// once.
		case GachaAnimation.AnimState.PullUp01_play:
		{
			this.arrow.gameObject.SetActive(false);
			this.isDrag = false;
			bool finished = false;
			this.animFn(delegate(Animation a)
			{
				if (!a.isPlaying)
				{
					finished = true;
					this.animState = GachaAnimation.AnimState.PullUp02;
					a.Play(this.animState.ToString());
				}
			});
			if (finished)
			{
				if (this.gacha_type == Share.GACHA_TYPE.ONE)
				{
					this.cardObject_One.gameObject.SetActive(true);
				}
				else
				{
					this.cardObject_Ten.gameObject.SetActive(true);
				}
				this.running = false;
				this.cardRoller.Play("move");
				base.StartCoroutine(this.PullingUp());
			}
			break;
		}
		}
	}

	private void OnDestroy()
	{
		this.cardBack.material = null;
	}

	/// <summary>
	/// turnGachaData_s must hold at least one entry, because index 0 is read in the single case.
	/// Single versus many is decided by the number of entries, not by type. The materials are
	/// chosen by type.
	/// </summary>
	public void Play(Share.GACHA_TYPE type, Share.TurnGachaData[] turnGachaData_s, Action backToTownAction = null, Action changeUpdateTextsAction = null)
	{
		this.gacha_type = type;
		this.animState = GachaAnimation.AnimState.Standby01;
		this.animFn(delegate(Animation a)
		{
			a.wrapMode = WrapMode.Loop;
		});
		this.arrow.Play("A_Yajirusi01");
		this.arrow.speed = 1f;
		this.turnGachaData_s = turnGachaData_s;
		// This overwrites the serialized isManyGacha value on every Play.
		this.isManyGacha = (this.turnGachaData_s.Length > 1);
		this.effect.material = ((type != Share.GACHA_TYPE.ONE) ? this.effectMat_10 : this.effectMat_1);
		this.flash_back.material = ((type != Share.GACHA_TYPE.ONE) ? this.backMat_10 : this.backMat_1);
		// For ONE, the ray blur gets rayBlurMatNew_10.
		this.flash_rayBlur.material = ((type != Share.GACHA_TYPE.ONE) ? this.rayBlurMat_10 : this.rayBlurMatNew_10);
		this.flash_radiation.material = ((type != Share.GACHA_TYPE.ONE) ? this.radiationMat_10 : this.radiationMat_1);
		this.cardObject_One.gameObject.SetActive(false);
		this.cardObject_Ten.gameObject.SetActive(false);
		int i;
		if (this.isManyGacha)
		{
			for (i = 0; i < this.objCards.Length; i++)
			{
				MeshRenderer meshRenderer = this.objCards[i];
				// Cards with no matching data are hidden. For example, 3 entries and 10 objCards
				// show cards 0 to 2 and hide 3 to 9.
				if (this.turnGachaData_s.Length <= i)
				{
					meshRenderer.gameObject.SetActive(false);
				}
				else
				{
					meshRenderer.gameObject.SetActive(true);
					meshRenderer.material = this.GetRarityMaterial(this.turnGachaData_s[i].rarity);
					this.AddEffect(meshRenderer, this.turnGachaData_s[i].rarity);
				}
			}
		}
		else
		{
			MeshRenderer cardObject = this.cardObject;
			cardObject.material = this.GetRarityMaterial(this.turnGachaData_s[0].rarity);
			this.AddEffect(cardObject, this.turnGachaData_s[0].rarity);
		}
		this.onEndAction = backToTownAction;
		// Order: fade to black, update texts, run SetupBG, raise the frame rate, hide the town
		// GUI, enable the switch, fade in, and only then accept input.
		this.fade.FadeOut(0.2f, delegate
		{
			if (changeUpdateTextsAction != null)
			{
				changeUpdateTextsAction();
			}
			base.StartCoroutine(this.SetupBG(type, delegate
			{
				FrameRate.Set(FPS.BEST);
				if (SingletonMonoBehaviour<GUI_TownB_Properties>.I != null)
				{
					SingletonMonoBehaviour<GUI_TownB_Properties>.I.gameObject.SetActive(false);
					SingletonMonoBehaviour<GUI_TownB_Properties>.I.isGacha00 = false;
				}
				this.enableSwitch.SetActive(true);
				this.fade.FadeIn(0.2f, delegate
				{
					this.running = true;
				});
			}));
		});
	}

	private Material GetRarityMaterial(Share.RARITY rarity)
	{
		// HN shares the N material and UR uses cardMat_SSR. Any other rarity gets a null material.
		switch (rarity)
		{
		case Share.RARITY.N:
			return this.cardMat_N;
		case Share.RARITY.HN:
			return this.cardMat_N;
		case Share.RARITY.R:
			return this.cardMat_R;
		case Share.RARITY.SR:
			return this.cardMat_SR;
		case Share.RARITY.UR:
			return this.cardMat_SSR;
		default:
			return null;
		}
	}

	private void AddEffect(MeshRenderer obj, Share.RARITY raity)
	{
		// Clears earlier effects first, so repeated Play calls don't stack them. Rarities other
		// than R, SR and UR leave the card with no effect.
		evrovel.unity.Utils.DestroyAllChildren(obj);
		GameObject gameObject = null;
		switch (raity)
		{
		case Share.RARITY.R:
			gameObject = (UnityEngine.Object.Instantiate(this.effectPrefab._E_R01) as GameObject);
			break;
		case Share.RARITY.SR:
			gameObject = (UnityEngine.Object.Instantiate(this.effectPrefab._E_SR01) as GameObject);
			break;
		case Share.RARITY.UR:
			gameObject = (UnityEngine.Object.Instantiate(this.effectPrefab._E_UR01) as GameObject);
			break;
		default:
			return;
		}
		// The effect is parented to the card with an identity local transform, so it follows the
		// card exactly.
		Transform component = gameObject.GetComponent<Transform>();
		component.parent = obj.transform;
		component.localPosition = Vector3.zero;
		component.localRotation = Quaternion.Euler(Vector3.zero);
		component.localScale = Vector3.one;
	}

	/// <summary>
	/// Runs act on every Animation in anims, and does nothing if the array is null. Callers capture
	/// locals in act to read results back, such as the finished flags.
	/// </summary>
	private void animFn(Action<Animation> act)
	{
		if (this.anims == null)
		{
			return;
		}
		foreach (Animation obj in this.anims)
		{
			act(obj);
		}
	}

	/// <summary>
	/// Plays PullUp01 and the arrow backwards at speed -1, and polls once per frame. When any
	/// clip's time reaches 0 or less, it loops Standby01 again and restarts the arrow.
	/// </summary>
	private IEnumerator revert()
	{
		this.animFn(delegate(Animation a)
		{
			a.wrapMode = WrapMode.Once;
			AnimationState animationState = a[GachaAnimation.AnimState.PullUp01.ToString()];
			animationState.speed = -1f;
		});
		this.arrow.speed = -1f;
		bool finish = false;
		for (;;)
		{
			this.animFn(delegate(Animation a)
			{
				AnimationState animationState = a[GachaAnimation.AnimState.PullUp01.ToString()];
				if (animationState.time <= 0f)
				{
					finish = true;
				}
			});
			if (finish)
			{
				break;
			}
			yield return null;
		}
		this.animFn(delegate(Animation a)
		{
			a.wrapMode = WrapMode.Loop;
			a.Play(GachaAnimation.AnimState.Standby01.ToString());
		});
		this.animState = GachaAnimation.AnimState.Standby01;
		this.arrow.Play("A_Yajirusi01");
		this.arrow.speed = 1f;
		yield break;
	}

	private void dragging()
	{
		// Unity screen y grows upward, so dragDistance is positive when the pointer moves below
		// its start point. Moving above the start point moves the start point with it and counts
		// as 0.
		Vector3 dragDelta = this.dragStartPoint - Input.mousePosition;
		float dragDistance = dragDelta.y;
		if (dragDistance < 0f)
		{
			this.dragStartPoint = Input.mousePosition;
			dragDistance = 0f;
		}
		bool reachedEnd = false;
		// Maps drag pixels onto clip seconds, with 0.8333333 as the end time. For example,
		// pullUpDistance 800 and a 400 px drag give 0.4166667. The time isn't clamped, but any
		// value at or past the end triggers the switch below.
		float animTime = dragDistance / this.pullUpDistance * 0.8333333f;
		this.animFn(delegate(Animation a)
		{
			AnimationState animationState = a[GachaAnimation.AnimState.PullUp01.ToString()];
			animationState.time = animTime;
			if (animationState.time >= 0.8333333f)
			{
				reachedEnd = true;
			}
		});
		// The same value is passed as the arrow's normalized time.
		this.arrow.Play("A_Yajirusi02", 0, animTime);
		if (reachedEnd)
		{
			// Past the end, the clip is released to play on at normal speed, and Update finishes
			// it in PullUp01_play.
			this.animState = GachaAnimation.AnimState.PullUp01_play;
			this.animFn(delegate(Animation a)
			{
				AnimationState animationState = a[GachaAnimation.AnimState.PullUp01.ToString()];
				animationState.speed = 1f;
			});
		}
	}

	/// <summary>
	/// Shows the card animation group for the draw, using index 1 for many and 0 for single. It
	/// emits one sakura particle after pullUpWait and schedules the hit sound at +0.5 s and the
	/// result sound at +2 s. It then waits out the rest of the total time before the white fade.
	/// </summary>
	private IEnumerator PullingUp()
	{
		SingletonMonoBehaviour<SoundPlayer>.I.PlaySE("SE_031_throw", false, true, false);
		Animation anim = null;
		if (this.cardAnimation != null)
		{
			anim = ((!this.isManyGacha) ? this.cardAnimation[0] : this.cardAnimation[1]);
			if (anim != null)
			{
				anim.transform.parent.gameObject.SetActive(true);
			}
		}
		yield return new WaitForSeconds(this.pullUpWait);
		this.sakura.Emit(1);
		base.StartCoroutine(this.Wait(delegate
		{
			SingletonMonoBehaviour<SoundPlayer>.I.PlaySE("SE_031_hit", false, true, false);
		}, 0.5f));
		string se = (!this.isManyGacha) ? "SE_035" : "SE_036";
		base.StartCoroutine(this.Wait(delegate
		{
			SingletonMonoBehaviour<SoundPlayer>.I.PlaySE(se, false, true, false);
		}, 2f));
		// For 10 cards: 5 + 0.090909 × 8 ≈ 5.727 s. The wait below subtracts pullUpWait because
		// that much has already elapsed, so it is 4.677 s. For a single card: 4.7 − 1.05 = 3.65 s.
		float wait = (!this.isManyGacha) ? this.pullUp_1_Wait : (this.pullUp_10_Wait + this.pullUp_10_AddWait * (float)(this.turnGachaData_s.Length - 2));
		yield return new WaitForSeconds(wait - this.pullUpWait);
		// The fade and onEndAction run only if the state is still PullUp02.
		if (this.animState == GachaAnimation.AnimState.PullUp02)
		{
			float fadeWait = (!this.isManyGacha) ? this.fadeWait_1 : this.fadeWait_10;
			this.fade.FadeOut(fadeWait, Color.white, delegate
			{
				FrameRate.Set(FPS.BASIC);
				if (SingletonMonoBehaviour<GUI_TownB_Properties>.I != null)
				{
					SingletonMonoBehaviour<GUI_TownB_Properties>.I.gameObject.SetActive(true);
				}
				anim.transform.parent.gameObject.SetActive(false);
				if (this.onEndAction != null)
				{
					this.onEndAction();
				}
				this.enableSwitch.SetActive(false);
				this.fade.FadeIn(0.2f, null);
			});
		}
		else
		{
			yield break;
		}
		yield break;
	}

	/// <summary>
	/// Runs action after waitTime. Each call is its own coroutine, so the scheduled sounds overlap
	/// PullingUp's own waits.
	/// </summary>
	private IEnumerator Wait(Action action, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		action();
		yield break;
	}

	[SerializeField]
	private MeshRenderer cardObject;

	[SerializeField]
	private MeshRenderer[] objCards;

	[SerializeField]
	private MeshRenderer cardBack;

	[SerializeField]
	private MeshRenderer flash_back;

	[SerializeField]
	private MeshRenderer flash_rayBlur;

	[SerializeField]
	private MeshRenderer effect;

	[SerializeField]
	private MeshRenderer flash_radiation;

	[SerializeField]
	private Material cardMat_N;

	[SerializeField]
	private Material cardMat_R;

	[SerializeField]
	private Material cardMat_SR;

	[SerializeField]
	private Material cardMat_SSR;

	[SerializeField]
	private Material effectMat_1;

	[SerializeField]
	private Material effectMat_10;

	[SerializeField]
	private Material backMat_1;

	[SerializeField]
	private Material backMat_10;

	[SerializeField]
	private Material rayBlurMatNew_10;

	[SerializeField]
	private Material rayBlurMat_10;

	[SerializeField]
	private Material radiationMat_1;

	[SerializeField]
	private Material radiationMat_10;

	[SerializeField]
	private GachaFade fade;

	[SerializeField]
	private Animator arrow;

	[SerializeField]
	private ParticleSystem sakura;

	[SerializeField]
	private GachaAnimation.EffectPrefab effectPrefab;

	[SerializeField]
	private Animator cardObject_One;

	[SerializeField]
	private Animator cardObject_Ten;

	[SerializeField]
	private Animation[] anims;

	[SerializeField]
	private Animation[] cardAnimation;

	[SerializeField]
	private Camera camera;

	[SerializeField]
	private Animator cardRoller;

	[SerializeField]
	private Collider touchArea;

	[SerializeField]
	private MeshRenderer cardRollerBGMainPlane;

	/// <summary>
	/// The delay before the particle burst. It is also part of, not added to, the total wait.
	/// </summary>
	[SerializeField]
	[Range(0f, 3f)]
	private float pullUpWait = 1.05f;

	[SerializeField]
	private bool isManyGacha;

	[SerializeField]
	[Range(0f, 10f)]
	private float pullUp_1_Wait = 4.7f;

	[SerializeField]
	[Range(0f, 10f)]
	private float pullUp_10_Wait = 5f;

	/// <summary>
	/// Extra seconds for each card beyond two in a multi-card draw.
	/// </summary>
	[SerializeField]
	private float pullUp_10_AddWait = 0.090909f;

	[SerializeField]
	private float fadeWait_1 = 0.7f;

	[SerializeField]
	private float fadeWait_10 = 0.7f;

	private GachaAnimation.AnimState animState;

	private bool isDrag;

	private Vector3 dragStartPoint;

	public GameObject enableSwitch;

	private bool running;

	private int wait;

	private Share.GACHA_TYPE gacha_type;

	private float pullUpDistance;

	private Texture2D _beamTex;

	private Texture2D _levelText;

	private Share.TurnGachaData[] turnGachaData_s;

	private Action onEndAction;

	/// <summary>
	/// The state names double as animation clip names.
	/// </summary>
	public enum AnimState
	{
		Standby01,
		PullUp01,
		PullUp01_play,
		PullUp02
	}

	public enum Crystals
	{
		one,
		ten
	}

	[Serializable]
	private class EffectPrefab
	{
		public GameObject _E_R01;

		public GameObject _E_SR01;

		public GameObject _E_UR01;
	}
}
