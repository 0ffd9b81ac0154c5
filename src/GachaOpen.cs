/*
 * Runs the gacha reveal. Play disables the click collider and picks a sound effect and particle
 * material by rarity. It then fades the white board out, raises the frame rate and loads the
 * shared background once, then the troop image, whose textures go onto both illustration materials
 * before the effect is shown and the "Summon" state plays. The overlay calls OnCompleteAnimation
 * when its text is done, which re-enables the collider. OnClickComplete then fades out, restores
 * the frame rate, releases the held image, hides the effect, runs the stored completion action and
 * fades back in after half a second. _troopsImageId records the image currently held, so it can be
 * released on close or before the next load.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ガチャの演出を管理するクラス。
/// このクラスにガチャの演出に必要なコンポーネントが含まれるため、プレハブ化して使うのがオススメ
/// </summary>
[Gui.PrefabPath("Gacha/GachaOpen")]
public class GachaOpen : SingletonMonoBehaviour<GachaOpen>
{

    [SerializeField]
    private GameObject _gachaEffect = null;

	[SerializeField]
	private Animator _animator = null;

	/// <summary>
	/// ガチャ演出に使う白板のフェードを管理するクラス
	/// </summary>
	[SerializeField]
	private GachaFade _whiteBoardForMask = null;
	
	[SerializeField]
	private MeshRenderer _illust = null;
	
	[SerializeField]
	private MeshRenderer _illustPerson = null;
	
	[SerializeField]
	private ParticleSystem _rarityEffectParticle = null;
	
	[SerializeField]
	private Material _rarityEffectMaterialN = null;
	
	[SerializeField]
	private Material _rarityEffectMaterialR = null;
	
	[SerializeField]
	private Material _rarityEffectMaterialSR = null;
	
	[SerializeField]
	private Material _rarityEffectMaterialUR = null;
	
	[SerializeField]
	private BoxCollider _clickCollider = null;
	
	[SerializeField]
	private MeshRenderer _condensationPlaneLeft = null;
	
	[SerializeField]
	private MeshRenderer _condensationPlaneRight = null;
	
	private Action _onComplete = null;
	private Texture2D _textureIllust = null;
	private Texture2D _textureIllustMask = null;
	
	// ガチャで入手する武器の情報
	public Share.RARITY openRarity;
	public string message;

	private Texture2D _bg;
	private int _troopsImageId = 0;
	private int _loadedTroopsImageId = 0;
	private IEnumerator _coroutine;

	// Use this for initialization
	void Start()
	{
		// This cancels the parents' scaling: with a local scale of 1 under a parent scaled by 2,
		// lossyScale is 2 and the local scale becomes 0.5, so the world scale ends up at 1.
		var scale = transform.lossyScale;
		transform.localScale = new Vector3(1f/scale.x, 1f/scale.y, 1f/scale.z);
	}

	void OnDestroy()
	{
		// This drops the cached background and detaches it from both condensation plane materials.
		_bg = null;
		_condensationPlaneLeft.material.mainTexture = null;
		_condensationPlaneRight.material.mainTexture = null;
	}

	public void Play(int troopsImageId, Share.RARITY arg_rarity, string arg_message, System.Action perform = null, System.Action action = null)
	{
		// The collider stays off until OnCompleteAnimation turns it back on.
		_clickCollider.enabled = false;
		// SE_032 is the default for every rarity other than SR and UR.
		var se = "SE_032";
		switch (arg_rarity) {
			case Share.RARITY.SR:
				se = "SE_033";
				break;
			case Share.RARITY.UR:
				se = "SE_034";
				break;
		}
		openRarity = arg_rarity;
		message = arg_message;
		// ガチャで提供する武器のレア度に応じてエフェクトの色を変更
		switch (arg_rarity) {
		case Share.RARITY.N:
			_rarityEffectParticle.renderer.material = _rarityEffectMaterialN;
			break;
		case Share.RARITY.HN:
			_rarityEffectParticle.renderer.material = _rarityEffectMaterialN;
			break;
		case Share.RARITY.R:
			_rarityEffectParticle.renderer.material = _rarityEffectMaterialR;
			break;
		case Share.RARITY.SR:
			_rarityEffectParticle.renderer.material = _rarityEffectMaterialSR;
			break;
		case Share.RARITY.UR:
			_rarityEffectParticle.renderer.material = _rarityEffectMaterialUR;
			break;
		}

		// All loading starts only after the 0.15 s fade-out has finished; perform runs before the
		// background and image requests.
		_whiteBoardForMask.FadeOut(0.15f, () => {

			FrameRate.Set(FPS.BEST);
			if (perform != null)
				perform();
			
			InitBg(()=>{
				Gui.SingletonBase<Gui.TroopsImageLoader>.Instance.loadImage(troopsImageId, (data) => {
					// This releases the image held from an earlier reveal before the new one is
					// recorded at the end of this callback.
					Gui.SingletonBase<Gui.TroopsImageLoader>.Instance.releaseImage(_troopsImageId);
					_troopsImageId = 0;

					// The sound plays 0.5 s after the image arrives, through the Wait coroutine.
					this.StartCoroutine(Wait(()=>{
						SingletonMonoBehaviour<SoundPlayer>.instance.PlaySE(se, false, true, false);
					}, 0.5f));
					
					_textureIllust = data.texture;
					_textureIllustMask = data.sleeve;
					ReplaceTexture();
					
					_gachaEffect.SetActive(true);
					// action is stored and runs from OnClickComplete, or straight away from the
					// error callback below.
					_onComplete = action;
					
					// _animatorコンポーネントには再生させたいモーションのステートが全てまとめられています。
					// ガチャ演出でコライダーを無効にして、演出中にユーザーが画面をタップできないようにしています。
					_animator.Play("Summon");
					_whiteBoardForMask.FadeIn(0.02f);
					
					// This records the loaded image so that OnClickComplete or the next Play can
					// release it.
					_troopsImageId = troopsImageId;
				}, (ErrorMash) => {
					
					// On a load error it is logged, the screen and frame rate are restored and the
					// completion action runs.
					Debug.LogError(ErrorMash);
					FrameRate.Set(FPS.BASIC);
					_whiteBoardForMask.FadeIn(0.2f);
					if (action != null)
						action();
					
				});
			});
		});
	}

	/**
	 * 背景テクスチャをセットする。<br />
	 * @param a テクスチャをセットした後に呼ぶ
	 */
	void InitBg(System.Action a) {
		System.Action action = a;
		// The background is fetched only once; while _bg is cached, later calls run the callback
		// at once, without a request.
		if (_bg != null) {
			action();
			return ;
		}
		
		Gui.SingletonBase<Gui.SharedTexture>.Instance.getBgTextureAsync("TroopsImageNormalBG", (bg) => {
			_bg = bg;
			_condensationPlaneLeft.material.mainTexture = bg;
			_condensationPlaneRight.material.mainTexture = bg;
			action();
		});
	}

	/// <summary>
	/// The textures are applied only when both the illustration and its mask are loaded; each
	/// renderer that is present gets the same _MainTex and _MaskTex pair.
	/// </summary>
	void ReplaceTexture()
	{
		if (_textureIllust != null && _textureIllustMask != null)
		{
			if (_illust != null)
			{
				_illust.renderer.material.SetTexture("_MainTex", _textureIllust);
				_illust.renderer.material.SetTexture("_MaskTex", _textureIllustMask);
			}
			if (_illustPerson != null)
			{
				_illustPerson.renderer.material.SetTexture("_MainTex", _textureIllust);
				_illustPerson.renderer.material.SetTexture("_MaskTex", _textureIllustMask);
			}
		}
	}
	
	/// <summary>
	/// This enables the animator, starts the state and sets speed to 1 if it was 0. It then waits
	/// for the state to become current and then to leave. Both loops share one limitTime budget, so
	/// with the default of 3 s a state that never starts ends the wait after 3 s.
	/// </summary>
	IEnumerator PlayAnim(string stateName, Action dispose, float limitTime = 3f)
	{
		_animator.enabled = true;
		_animator.Play(stateName);
		if (_animator.speed == 0f) {
			_animator.speed = 1f;
		}
		float time = 0f;
		float limit = limitTime;
		while (!IsPlaying(stateName) && time < limit) {
			time += Time.deltaTime;
			yield return null;
		}
		
		while (IsPlaying(stateName) && time < limit) {
			time += Time.deltaTime;
			yield return null;
		}
	}

    
    /// <summary>
    /// This re-enables the click collider that Play disabled, once the overlay text has finished.
    /// </summary>
    public void OnCompleteAnimation()
    {
        _clickCollider.enabled = true;
    }

    public void OnClickComplete()
    {
        // The collider is turned off again while the closing fade runs.
        _clickCollider.enabled = false;

        _whiteBoardForMask.FadeOut(0.2f, ()=>{
			FrameRate.Set(FPS.BASIC);
			// This frees the image loaded in Play and clears the id so it is not released twice.
			Gui.SingletonBase<Gui.TroopsImageLoader>.Instance.releaseImage(_troopsImageId);
			_troopsImageId = 0;
			
            _gachaEffect.SetActive(false);

            if (_onComplete != null) {
                _onComplete();
            }

            // The fade-in begins 0.5 s after the completion action has run.
            StartCoroutine(Wait(()=>{
                _whiteBoardForMask.FadeIn(0.2f,()=>{
                    
                });
            }, 0.5f));
        });
    }
	
	bool IsPlaying(string state)
	{
		// Only layer 0's current state is checked, and states in transition or on other layers are
		// ignored.
		return _animator.GetCurrentAnimatorStateInfo(0).IsName(state);
	}
	
	IEnumerator Wait(Action handler, float sec)
	{
		// WaitForSeconds counts in scaled time, so the handler runs once after sec seconds of game
		// time.
		yield return new WaitForSeconds(sec);
		handler();
	}

}
