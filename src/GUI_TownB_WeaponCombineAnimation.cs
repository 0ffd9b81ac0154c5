/*
 * Plays the weapon-combination sequence on screen. Play fades out, resets the visuals, shows one
 * icon per material and runs a 1.5 s value tween that drives PlayUpdate to spiral the icons
 * inward. The tween then calls AnimSuccess, which reveals the weapon view and pops in the text
 * images for the success grade one after another. A tap on the overlay during the spiral skips
 * straight to the reveal. A final tap fades out, hides mBasic and runs the completion callback
 * stored by Play. Awake must create the item view before Play is called.
 */
using System.Collections;
using System;
using UnityEngine;

public class GUI_TownB_WeaponCombineAnimation : MonoBehaviour
{
	[SerializeField] private Transform mBasic;
	[SerializeField] private UISprite[] mMaterialIcon;
	[SerializeField] private UISprite[] mMaterialBg;
	[SerializeField] private ParticleSystem[] mMeteriaParticles;
	[SerializeField] 	private UISprite[]	mSuccessSprite;
	[SerializeField] private Transform[] mSuccessImages;
	[SerializeField] 	private Transform[]	mSuccessImages2;
	[SerializeField] 	private Transform[]	mSuccessImages3;
	[SerializeField] 	private UILabel		mSuccessLabel;
	[SerializeField] 	private ParticleSystem	mAppearEffect;
	[SerializeField] 	private Transform	mWeaponDetailPosition;
	[SerializeField] 	private GameObject	mWeaponItemPrefab;

	private GUI_TownB_ItemSimpleView mWeaponItemView;
	private Share.SUCCESS_GRADE mSuccessGrade;
	private Share.ItemMaterialParameterInformation[] mItemMaterialParams;
	/// <summary>
	/// Filled in Play with the transforms of the first N material icons, one per material, and used
	/// by PlayUpdate and ShowAppearEffect.
	/// </summary>
	private Transform[] mIconArray;
	private bool mSkipAnim;
	private Action mCallback;
	private int	mCount;

	/// <summary>
	/// RADIUS is the icons' starting radius and also the divisor for customRadiusRate; SPIN is two
	/// full turns in degrees over the whole tween.
	/// </summary>
	const	float	RADIUS = 640f;
	const	float	SPIN = 720f;
	/// <summary>
	/// Icon scale runs from INIT_SCALE + SCALE (5) down to INIT_SCALE (1) as the tween goes from 0
	/// to 1.
	/// </summary>
	const   float   SCALE = 4;
	const   float   INIT_SCALE = 1;

	/// <summary>
	/// For example, a manual width of 1280 gives a rate of 2, so the spiral starts 1280 units out.
	/// </summary>
	private float customRadiusRate{
		get{
			return this.uiRoot.manualWidth / RADIUS;
		}
	}

	public UIRoot uiRoot{
		get{
			if(Gui.Root.Instance == null) 
				return SingletonMonoBehaviour<GUI_TownB_Properties>.Instance.GetComponent<UIRoot>();
			else
				return Gui.Root.Instance.uiRoot;
		}
	}

	public GUI_TownB_CreateAnimation mainUI{
		get{
			return transform.parent.GetComponent<GUI_TownB_CreateAnimation>();
		}
	}

	public UIEventTrigger overlayButton{
		get{
			return mainUI.TouchPanel.GetComponent<UIEventTrigger>();
		}
	}

	public GUI_TownB_Fade transitionFade{
		get{
			return Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.fade;
		}
	}

	private void	Awake()
	{
		// ウェポンプレファブ生成
		GameObject weaponObj = NGUITools.AddChild(mWeaponDetailPosition.gameObject, mWeaponItemPrefab);
		mWeaponItemView = weaponObj.GetComponent<GUI_TownB_ItemSimpleView>();
	}

	private	void InitWeaponCreate()
	{
		// アイテムを表示させないように
		this.mBasic.gameObject.SetActive(true);
		this.mSuccessLabel.alpha = 0;

		// 装備詳細見えなくする
		this.mWeaponItemView.gameObject.SetActive(false);

		// モノ見えなくする
		foreach (var monoIcon in mMaterialIcon)
			monoIcon.gameObject.SetActive(false);

		// アニメーション見えなくする
		foreach(var anim in this.mSuccessImages)
			anim.gameObject.SetActive(false);
		foreach(var anim in this.mSuccessImages2)
			anim.gameObject.SetActive(false);
		foreach(var anim in this.mSuccessImages3)
			anim.gameObject.SetActive(false);
	}

	// 元になる素材,作成された装備持参
	public void	Play(Share.ItemMaterialParameterInformation[] itemMaterials, Share.WeaponParameterInformation weapon, Share.SUCCESS_GRADE success, Action startAct, Action completeAct)
	{
		FrameRate.Set(FPS.BEST);

		mSuccessGrade = success;

		// Everything is reset inside the fade-out callback, so the screen changes while it is
		// covered.
		this.transitionFade.fadeout(0.2f, () => { 
			// ふぇーどが終わって初めて消してOK
			if(startAct != null) startAct();
			this.InitWeaponCreate();
			this.transitionFade.fadeIn(0.2f);
			mItemMaterialParams = itemMaterials;
			// 作成開始
			mIconArray = new Transform[mItemMaterialParams.Length];
			// mMaterialIcon must have at least as many entries as there are materials, or indexing
			// fails.
			for (int i = 0; i < mItemMaterialParams.Length; i++)
			{
				mMaterialIcon[i].gameObject.SetActive(true);
				mMaterialIcon[i].spriteName = GUI_SpriteName.Instance.GetWeaponMaterialIcon(mItemMaterialParams[i].MaterialNo);
				mMaterialIcon[i].MakePixelPerfect();
				mIconArray[i] = mMaterialIcon[i].transform;
			}
			// 装備詳細できてる
			mWeaponItemView.setWeapon(weapon, success, -1, true);

			// iTween calls PlayUpdate by name with values from 0 to 1, then calls AnimSuccess.
			iTween.ValueTo(
				gameObject,
				iTween.Hash(
					"from",			0.0f,
					"to",			1.0f,
					"time",			1.5f,
					"onupdate",	"PlayUpdate",
					"oncomplete","AnimSuccess",
					"easetype",iTween.EaseType.easeOutSine));

				// ボタンタップで最後までスキップ
				// TweenPositionにすでにタップできなくするコンポーネントが仕込まれているぽい
				EventDelegate.Set(overlayButton.onClick, delegate(){
					// The handler clears itself so a second tap cannot start the reveal twice;
					// stopping the tween keeps AnimSuccess from also firing on completion.
					EventDelegate.Set(overlayButton.onClick, null);
					mSkipAnim = true;
					iTween.Stop(this.gameObject);
					AnimSuccess();
				});
		});

		// 処理終了後の周りのアイテムのアニメーション
		this.mCallback = delegate() {
			FrameRate.Set(FPS.BASIC);
			completeAct();
		};
	}

	/// <summary>
	/// Worked example with 4 icons at v = 0.5: spin is 360, so icon 1 sits at 90 + 360 = 450
	/// degrees (straight up), at radius 320 times the rate, with scale 1 + 4 - 2 = 3.
	/// </summary>
	private	void PlayUpdate(float v)
	{
		float radius = RADIUS - RADIUS * v;
		float spin = SPIN * v;
		var length = mIconArray.Length;
		for (int i = 0; i < mIconArray.Length; i++)
		{
			var icon = mIconArray[i];
			// customRadiusRate is the UIRoot manual width relative to RADIUS, so the spin radius scales
			// with it; at v = 0.5 the radius is 320 times that rate.
			var r = radius * customRadiusRate;
			var s = ((360f / length) * i + spin) * Mathf.PI / 180.0f;
			var x = r * Mathf.Cos(s);
			var y = r * Mathf.Sin(s);
			var scale = INIT_SCALE + SCALE - SCALE * v;
			icon.localScale = new Vector3(scale, scale, 1);
			icon.localPosition = new Vector3(x, y, 0);
			icon.gameObject.SetActive(true);
		}
	}

	private	void AnimSuccess()
	{
		// 装備出現
		StartCoroutine(AnimSuccessCoroutine());
	}
	
	/// <summary>
	/// Waits for the appear effect and picks the grade's text images. It shrinks them, then shows
	/// one every 0.05 s with an elastic scale-up. After a further 0.5 s it calls CompleteCreate.
	/// </summary>
	private	IEnumerator AnimSuccessCoroutine()
	{
		// アニメーション
		yield return ShowAppearEffect();
		Transform[] textTranforms = GetTextTranforms();
		
		float		textScale;
		int			index;
		
		index = 0;
		textScale = 0;
		
		// A lower start scale gives a bigger pop: SUPER grows from 0 and NORMAL from 0.7.
		switch(mSuccessGrade)
		{
		case Share.SUCCESS_GRADE.NORMAL:
			textScale = 0.7f;
			ShareAction.instance.GameAction(Share.ACTION.SUCCESS, "Normal");
			break;
		case Share.SUCCESS_GRADE.GREAT:
			textScale = 0.4f;
			ShareAction.instance.GameAction(Share.ACTION.SUCCESS, "Great");
			break;
		case Share.SUCCESS_GRADE.SUPER:
			textScale = 0;
			ShareAction.instance.GameAction(Share.ACTION.SUCCESS, "Super");
			break;
		}
		
		// 見える前にスケールを小さい状態にしておく
		foreach(Transform text in textTranforms)
			text.localScale = new Vector3(textScale, textScale, 1);
		
		GameObject	go;
		
		// 順次表示
		while( index < textTranforms.Length)
		{
			go = textTranforms[index].gameObject;
			go.SetActive(true);
			iTween.ScaleTo(
				go,
				iTween.Hash(
					"x",		1.0f,
					"y",		1.0f,
					"time",		0.5f,
					"islocal",	true,
					"easetype",	iTween.EaseType.easeOutElastic));
			index++;
			yield return new WaitForSeconds(0.05f);
		}
		
		// タイミングおかしくなるので一旦0.5秒待ち
		yield return new WaitForSeconds(0.5f);

		CompleteCreate();
		yield break;
	}

	private YieldInstruction ShowAppearEffect()
	{
		// Clearing the overlay handler makes taps do nothing while the result is being revealed.
		EventDelegate.Set(overlayButton.onClick, null);

		foreach(Transform icon in mIconArray)
			icon.gameObject.SetActive(false);

		mAppearEffect.Play();

		mWeaponItemView.transform.localScale = new Vector3(0, 0, 1);
		mWeaponItemView.gameObject.SetActive(true);
		iTween.ScaleTo(
			mWeaponItemView.gameObject,
			iTween.Hash(
				"x", 1f, "y", 1f, 
				"time", 0.5f, "islocal", true, 
				"easetype", iTween.EaseType.easeOutElastic)
		);
		// A skipped animation waits zero seconds, so the text starts at once.
		return new WaitForSeconds(mSkipAnim ? 0 : 0.5f);
	}

	private	Transform[] GetTextTranforms()
	{
		switch(mSuccessGrade)
		{
		case Share.SUCCESS_GRADE.NORMAL:
			return this.mSuccessImages;
		case Share.SUCCESS_GRADE.GREAT:
			return this.mSuccessImages2;
		case Share.SUCCESS_GRADE.SUPER:
			return this.mSuccessImages3;
		default:
			return null;
		}
	}

	private	void CompleteCreate()
	{
		// Fades the label in, then arms one last overlay tap. That tap clears itself, fades out,
		// hides mBasic and runs mCallback under the fade.
		TweenAlpha.Begin(mSuccessLabel.gameObject, 0.2f, 1.0f);
		EventDelegate.Set(overlayButton.onClick, delegate(){
			EventDelegate.Set(overlayButton.onClick, null);

			this.transitionFade.fadeout(0.2f, () => { 
				mBasic.gameObject.SetActive(false);
				this.mCallback();
				this.transitionFade.fadeIn(0.2f);
			});
		});
	}
}
