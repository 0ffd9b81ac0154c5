/*
 * Displays one troop's picture on a pair of meshes. Its textures are loaded through the root's
 * TroopsImageLoader, and the previous troop's image is released when the picture changes or the
 * object is destroyed. It also shrinks the picture while pressed, drives an optional particle
 * effect, and dims both materials by how far back along local z the object sits.
 */
using UnityEngine;

namespace Gui
{
	public class HomeTroopsImage : MonoBehaviour
	{
		public int TroopsId { get { return _troopsId; } set { _troopsId = value; } }

		[SerializeField]
		private int _troopsId;

		[SerializeField]
		private MeshRenderer imgFront;
		[SerializeField]
		private MeshRenderer imgBack;
		[SerializeField]
		private MeshRenderer troopsRoom;

		private Material mainTexOne;
		private Material mainTexTwo;

		/// <summary>
		/// Set only once a load succeeds, so it names the image this object must release; 0 means
		/// nothing is held.
		/// </summary>
		private int loadingTroopsId;
		private Transform gTransform;
		private Transform cachedTransform
		{
			get
			{
				if (gTransform == null)
				{
					gTransform = transform;
				}
				return gTransform;
			}
		}

		private Share.TroopsData _troopsData;
		public Share.TroopsData troops { get { return _troopsData; } private set { _troopsData = value; } }

		private bool _onTouched;
		public bool pressed
		{
			get
			{
				return _onTouched;
			}
			set
			{
				if (troops == null)
				{
					_onTouched = false;
					return;
				}

				_onTouched = value;

				// Pressing shrinks the picture to 90 percent of the scale read in Awake, so 2
				// becomes 1.8. Stopping the running tween first keeps two scale tweens from
				// competing.
				float scale = value ? baseScale * 0.9f : baseScale;

				//タッチ表示
				var go = imgFront.gameObject;
				iTween.Stop(go);
				iTween.ScaleTo(
					go,
					iTween.Hash(
						"x", scale,
						"y", scale,
						"time", 0.1f
					)
				);
			}
		}

		[SerializeField]
		private GameObject effect;
		[SerializeField]
		private GameObject effectObj;
		private float baseScale;

		private ParticleSystem[] _effects;
		private ParticleSystem[] particles
		{
			get
			{
				if (_effects == null)
				{
					//ないなら取得
					_effects = effectObj.GetComponentsInChildren<ParticleSystem>();
				}
				return _effects;
			}
		}

		private Collider boxCollider;

		public void updateImg(Share.TroopsData data)
		{
			troops = data;
			// Null data is treated as id 0, which clears the picture and hides the effect.
			updateImg(data == null ? 0 : data.PLVMaster.TroopsID);
		}

		private void updateImg(int id)
		{
			int troopsId = id;
			_troopsId = troopsId;

			var loader = Root.Instance.GetComponent<TroopsImageLoader>();

			if (loadingTroopsId != 0)
			{
				loader.releaseImage(loadingTroopsId);
			}

			// Textures are cleared and the meshes hidden until the load callback fills them in.
			mainTexOne.SetTexture("_MainTex", null);
			mainTexOne.SetTexture("_AlphaTex", null);
			imgFront.gameObject.SetActive(false);
			imgBack.gameObject.SetActive(false);

			loadingTroopsId = 0;

			//IDが無い場合は画像を読まない
			if (troopsId == 0)
			{
				hideEffect();
				return;
			}

			loader.loadImage(troopsId,
				(textures) =>
				{
					loadingTroopsId = troopsId;

					mainTexOne.SetTexture("_MainTex", textures.tex);
					mainTexOne.SetTexture("_AlphaTex", textures.sleeve);
					imgFront.gameObject.SetActive(true);
					imgBack.gameObject.SetActive(true);
				},
				(error) => Debug.LogError(error)
			);
		}

		public void showEffect(bool play = true)
		{
			// IDが未設定の間は出さない
			if (TroopsId == 0)
			{
				// 停止処理
				foreach (var item in particles)
				{
					item.Stop();
					item.Clear();
				}

				effectObj.gameObject.SetActive(false);
				return;
			}


			effectObj.gameObject.SetActive(true);

			foreach (var item in particles)
			{
				// With play false the systems are stopped, but the effect object stays active.
				if (play)
				{
					//停止中なら再生
					if (item.isStopped)
					{
						item.Play();
					}
				}
				else
				{
					item.Stop();
				}
			}
		}

		public void hideEffect()
		{
			showEffect(false);
		}

		private void Awake()
		{
			baseScale = imgFront.transform.localScale.x;

			setupEffect();

			// Renderer.material gives this renderer its own material instance, so the tint set in
			// Update affects only this object.
			mainTexOne = imgFront.material;
			mainTexTwo = troopsRoom.material;
			mainTexOne.SetTexture("_MainTex", null);
			mainTexOne.SetTexture("_AlphaTex", null);
			imgFront.gameObject.SetActive(false);
			imgBack.gameObject.SetActive(false);

			boxCollider = GetComponent<BoxCollider>();
		}

		private void Update()
		{
			var dis = cachedTransform.localPosition.z;
			// a = (60 - z) / 80: z = -20 gives full brightness 1, and z = 20 gives 0.5. The
			// collider is on only when a is exactly 1, so dimmed objects cannot be touched.
			var a = (-dis + 10 + 50) / 80;
			mainTexOne.SetColor("_Color", new Color(a, a, a, 1f));
			mainTexTwo.SetColor("_Color", new Color(a, a, a, 1f));
			boxCollider.enabled = a == 1f;
		}

		private void OnDestroy()
		{
			if (loadingTroopsId != 0)
			{
				var loader = Root.Instance.GetComponent<TroopsImageLoader>();
				loader.releaseImage(loadingTroopsId);
			}
		}

		private void setupEffect()
		{
			if (effectObj == null)
			{
				//生成
				effectObj = Root.InstantiatePrefab(effect, transform);
			}
		}
	}
}
