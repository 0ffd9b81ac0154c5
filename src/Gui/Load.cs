/*
 * Shows a full-screen loading panel as a singleton. show() blocks user input, picks the label text
 * and progress bar by LOAD_TYPE, and for non-login loads fetches a troop portrait and its stats
 * before sliding a mask in. updateProgress() moves the bar during downloads. hide() slides the
 * mask out, releases the portrait, closes the panel and restores input unless DisableUserAction()
 * was called first. A shared counter, hideCount_, lets a hide() cancel portrait display still
 * pending from an earlier show(), and the dot animation on the label runs as the one coroutine
 * held in textAnimCoroutine_.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Share;

namespace Gui
{
	[PrefabPath("GUI/Load/Load")]
	public class Load : SingletonBase<Load>
	{
		/// <summary>
		/// Serialized group of widgets for the troop portrait and its name, nickname, element,
		/// attack type and rarity.
		/// </summary>
		[System.Serializable]
		private class TroopsRef
		{
			public UISprite troopsImage;

			[SerializeField] private Transform m_param;
			[SerializeField] private UILabel m_name;
			[SerializeField] private UILabel m_skillTitle;
			[SerializeField] private UISprite m_element;
			[SerializeField] private UISprite m_attackType;
			[SerializeField] private UISprite m_rarity;

			public TroopsRef()
			{
			}

			public void SetParam(int id)
			{
				// Any id of -1 or below hides the whole parameter block and skips the database
				// lookup.
				bool active = (id > -1);

				m_param.gameObject.SetActive(active);
				if (!active) return;

				TroopsInformation info = ShareTroopsDB.instance.GetTroopsInfoByNo(id);

				m_name.text = info.Detail.Name;
				m_skillTitle.text = info.Detail.NickName;

                m_element.spriteName      = GUI_SpriteName.Instance.GetElementType(info.PLVMaster.ElementType);
                m_attackType.spriteName   = GUI_SpriteName.Instance.GetAttackType(info.PLVMaster.AttackType);
                m_rarity.width            = GetRarityWidth(info.PLVMaster.Rarity);
            }

            /// <summary>
            /// Width grows by 98 per rarity step, e.g. N gives 98 and R gives 294; a rarity without
            /// a case gives a width of 0.
            /// </summary>
            private int GetRarityWidth(RARITY rarity)
            {
                switch (rarity)
                {
                    case RARITY.N:
                        {
                            return 98;
                        }
                    case RARITY.HN:
                        {
                            return 196;
                        }
                    case RARITY.R:
                        {
                            return 294;
                        }
                    case RARITY.SR:
                        {
                            return 392;
                        }
                    case RARITY.UR:
                        {
                            return 490;
                        }
                    default:
                        {
                            return 0;
                        }
                }
            }
		}
		//=========================================================================================
		// @public
		//=========================================================================================
		public bool IsShow
		{
			get
			{
				// Stays true through the hide animation, since the panel is only deactivated when
				// that animation ends.
				return panel_.gameObject.activeSelf;
			}
		}

		//=========================================================================================
		// @private
		//=========================================================================================
		[SerializeField] private UIPanel panel_;
		[SerializeField] private UILabel loadingLabel_;
		[SerializeField] private UILabel descriptionLabel_;
		[SerializeField] private UIProgressBar progressBar_;
		[SerializeField] private UILabel progressLabel_;
		[SerializeField] private UITexture maskSprite_;
		[SerializeField] private UITexture loginMaskSprite_;
		[SerializeField] private UITexture specialBackGround_;
		[SerializeField] private TroopsRef troopsRef_;
		[SerializeField] private Texture2D defaultMainTexture_;
		[SerializeField] private Texture2D defaultAlphaTexture_;

		private string loadingText_;
		private int maxProgress_;
		private int troopsId_;
		private IEnumerator textAnimCoroutine_;
		private int hideCount_;
		private bool useActionWasDisabled_;

		protected override void Awake()
		{
			base.Awake();

			Material troopsMaterial = troopsRef_.troopsImage.material;
			if (null == troopsMaterial.GetTexture("_MainTex"))
				troopsMaterial.SetTexture("_MainTex", defaultMainTexture_);
			if (null == troopsMaterial.GetTexture("_AlphaTex"))
				troopsMaterial.SetTexture("_AlphaTex", defaultAlphaTexture_);
				
			Root.CopyAtlas(troopsRef_.troopsImage);
		}

		/// <summary>
		/// One-shot flag: the next hide() leaves user input disabled and clears the flag when its
		/// animation finishes.
		/// </summary>
		public void DisableUserAction()
		{
			useActionWasDisabled_ = true;
		}

		public void updateProgress(int progress)
		{
			// E.g. progress 30 with maxProgress_ 120 gives a bar value of 0.25 and the text "30 /
			// 120"; with maxProgress_ at 0 the float division yields Infinity or NaN instead of
			// throwing.
			progressBar_.value = (float)progress / (float)maxProgress_;
			progressLabel_.text = progress + " / " + maxProgress_;
		}
		
		public void show(LOAD_TYPE type, System.Action completeCallback = null, int troopsId = -1, int maxProgress = 0)
		{
			// ユーザー操作を無効
			GUI_UserActionEventSetting.SetUseAction(false);

			panel_.gameObject.SetActive(true);
			// Set before SetLabel, which writes maxProgress_ into the progress label for
			// downloads.
			maxProgress_ = maxProgress;
			SetLabel(type);
			progressBar_.gameObject.SetActive(type == LOAD_TYPE.DOWNLOAD);
			progressBar_.value = 0f;

			bool isLogin = (type == LOAD_TYPE.LOGIN);
			// Login shows its own background and hides loginMaskSprite_; every other type does the
			// reverse.
			loginMaskSprite_.gameObject.SetActive(!isLogin);
			specialBackGround_.gameObject.SetActive(isLogin);

			troopsRef_.SetParam(troopsId);

			if (isLogin)
			{
				troopsRef_.troopsImage.gameObject.SetActive(false);

				// If the text animation is already running from an earlier show(), neither the
				// mask animation nor completeCallback runs again.
				if(null == textAnimCoroutine_)
				{
					textAnimCoroutine_ = TextAnim();
					StartCoroutine(textAnimCoroutine_);

					ShowAnim(completeCallback);
				}
			}
			else
			{
				// Without a troop, the default portrait is drawn at 80% size.
				troopsRef_.troopsImage.transform.localScale = (troopsId > -1) ? Vector3.one : Vector3.one * 0.8f;

				// Snapshot of the hide counter, captured by the closure below so the delayed
				// display can tell whether a hide() came after this call.
				int hideCount = hideCount_;
				System.Action loadCallback = delegate()
				{
					// Waits one frame after the texture is set before showing the portrait; a hide()
					// in the meantime cancels it.
					SingletonBase<GUI_Wait>.Instance.WaitForFrame(() =>
					{
						if (hideCount != hideCount_) return;

						troopsRef_.troopsImage.gameObject.SetActive(true);

						if (null == textAnimCoroutine_)
						{
							textAnimCoroutine_ = TextAnim();
							StartCoroutine(textAnimCoroutine_);

							ShowAnim(completeCallback);
						}
					}, 1);
				};

				if (troopsId > -1)
				{
					TroopsImageLoader tiLoader = SingletonBase<TroopsImageLoader>.Instance;

					// Frees the portrait loaded by the previous show(); troopsId_ is 0 before any
					// load and after a hide.
					tiLoader.releaseImage(troopsId_);
					tiLoader.loadImage(troopsId, delegate(TroopsImageTextures textures)
					{
						// Recorded only once loading completes, so the next show() or hide()
						// releases this id.
						troopsId_ = troopsId;

						SetTroopsTexture(textures.tex, textures.sleeve);

						loadCallback();
					});
				}
				else
				{
					SetTroopsTexture(defaultMainTexture_, defaultAlphaTexture_);
					loadCallback();
				}
			}
		}

		/// <summary>
		/// Both texture slots of the portrait material are replaced together; Awake fills them with
		/// the defaults if they start empty.
		/// </summary>
		private void SetTroopsTexture(Texture2D mainTexture, Texture2D alphaTexture)
		{
			troopsRef_.troopsImage.material.SetTexture("_MainTex", mainTexture);
			troopsRef_.troopsImage.material.SetTexture("_AlphaTex", alphaTexture);
		}

		public void hide(System.Action completeCallback = null)
		{										
			System.Action cb = completeCallback;
		
			// textAnimCoroutine_ is null while a non-login show() still waits for its portrait.
			if (null != textAnimCoroutine_) StopCoroutine(textAnimCoroutine_);
			textAnimCoroutine_ = null;
			// Invalidates any portrait display still queued by show(), because its snapshot no
			// longer matches.
			hideCount_++;

			HideAnim(() =>
			{
				panel_.gameObject.SetActive(false);
				troopsRef_.troopsImage.gameObject.SetActive(false);

				if (cb != null) cb();

				if (!useActionWasDisabled_)
				{
					// ユーザー操作を有効
					GUI_UserActionEventSetting.SetUseAction(true);
				}
				useActionWasDisabled_ = false;
			});
		}

		private void SetLabel(LOAD_TYPE type)
		{
			// A type without a case keeps the previous loadingText_.
			switch (type)
			{
				case LOAD_TYPE.LOADING:			loadingText_ = "LOADING";		break;
				case LOAD_TYPE.LOGIN:			loadingText_ = "LOGIN";			break;
				case LOAD_TYPE.CONNECTION:		loadingText_ = "CONNECTING";	break;
				case LOAD_TYPE.DOWNLOAD:		loadingText_ = "更新データのダウンロード中";	break;
			}

			// The download label's left anchor moves 70 units left, other types keep 0;
			// UpdateAnchors applies the change at once.
			loadingLabel_.leftAnchor.absolute = (type == LOAD_TYPE.DOWNLOAD) ? -70 : 0;
			loadingLabel_.UpdateAnchors();

			descriptionLabel_.text = "通信環境の良いところでプレイしてください。\nデータが破損する場合があります。";

			if (type == LOAD_TYPE.DOWNLOAD)
			{
				descriptionLabel_.text += "\n通信状態により時間がかかる場合があります。";
				progressLabel_.text = "0 / " + maxProgress_;
			}
		}

		private void ShowAnim(System.Action completeCallback = null)
		{
			StartCoroutine(MaskAnim(completeCallback, true));
		}

		private void HideAnim(System.Action completeCallback = null)
		{
			StartCoroutine(MaskAnim(completeCallback, false));
		}

		/// <summary>
		/// Slides the mask by moving uvRect.x over 0.5 s of real time, so timeScale has no effect:
		/// showing goes from 0 to 0.5, hiding from 0.5 to 1.0. E.g. 0.25 s into a hide, rate is 0.5
		/// and x is 0.75.
		/// </summary>
		IEnumerator MaskAnim(System.Action completeCallback, bool min)
		{
			float time = 0.5f;
			float startTime = Time.realtimeSinceStartup;

			var rect = maskSprite_.uvRect;

			while (Time.realtimeSinceStartup - startTime < time)
			{
				float rate = (Time.realtimeSinceStartup - startTime) / time;

				rect.x = (min ? 0.5f * rate : 0.5f + 0.5f * rate);
				maskSprite_.uvRect = rect;
			
				yield return 0;
			}

			// Snaps to the exact end value, since the loop exits before rate reaches 1.
			rect.x = (min ? 0.5f : 1.0f);
			maskSprite_.uvRect = rect;

			if (!min)
			{
				// Only hiding releases the portrait and resets troopsId_, so a later show()
				// releases 0.
				SingletonBase<TroopsImageLoader>.Instance.releaseImage(troopsId_);
				troopsId_ = 0;
			}

			// Waits one more frame after the final position before invoking the callback.
			yield return null;

			if (null != completeCallback) completeCallback();
		}

		/// <summary>
		/// Cycles the label through zero to three trailing dots every 0.2 s, e.g. LOADING,
		/// LOADING., LOADING.., LOADING..., then repeats until hide() stops it.
		/// </summary>
		IEnumerator TextAnim()
		{
			int count = 0;
			var array = new string[]{"", ".", "..", "..."};
			int length = array.Length;

			for (;;)
			{
				loadingLabel_.text = loadingText_ + array[count % length];
				count++;
				yield return new WaitForSeconds(0.2f);
			}
		}
	}

}
