/*
 * Rotates banners on two Banner objects that trade front and back places. BannerMgr loads one
 * texture from an asset bundle, gives it to both banners, then keeps only banner infos whose end
 * time is still ahead. A timer coroutine and swipes change CurrentIndex, whose setter wraps, skips
 * inactive entries, stages the info on the back banner and swaps it forward. Clicking a Banner
 * opens a screen chosen by its info type.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using ShareTime = Share.ShareTime;

namespace Gui.home
{
	public class Banner : MonoBehaviour
	{
		private GameObject body;
		private UISprite backGround;
		private UIButton button;

		private Share.HomeBannerInformation info;
		public Share.HomeBannerInformation Info {
			get { return info; }
			private set { info = value; }
		}

		public void setInfo(Share.HomeBannerInformation info)
		{
			Info = info;
			// The sprite name is the button color as two digits, e.g. 3 gives "03".
			button.normalSprite = info.buttonColor.ToString("D2");
		}

		public void show(bool isShow = true)
		{
			body.SetActive(isShow);
		}

		public void hide()
		{
			show(false);
		}

		public void setTexture(Texture2D tex)
		{
			// The texture goes on the atlas material that Awake passed through Root.CopyAtlas; the
			// banner stays hidden until the manager shows it.
			backGround.atlas.spriteMaterial.SetTexture("_MainTex", tex);
			backGround.enabled = true;
			hide();
		}

		private void Awake()
		{
			body		= gameObject;

			button		= GetComponent<UIButton>();
			backGround	= GetComponent<UISprite>();
			Root.CopyAtlas(backGround);

			observeEvt();
		}

		private void observeEvt()
		{
			UIEventListener.Get(body).onClick += (go) => {
				var home = SingletonBase<GUI_TownB_MainContentController>.Instance;

				switch(Info.type) {
					case Share.HomeBannerType.GACHA:
						home.getContents<GUI_TownB_Gacha>().showGacha();
						break;
					case Share.HomeBannerType.PVP:
						SingletonBase<Home>.Instance.showPvp();
						break;
					case Share.HomeBannerType.QUEST:
						SingletonBase<Home>.Instance.showWorldMap();
						break;
					// Maintenance, information, collaboration and other banners all open the same
					// news page.
					case Share.HomeBannerType.MAINTENANCE:
						SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.show("おしらせ", TelretiaOnlineProc.URL_HOWTO_NEWS);
						break;
					case Share.HomeBannerType.INFORMATION:
						SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.show("おしらせ", TelretiaOnlineProc.URL_HOWTO_NEWS);
						break;
					case Share.HomeBannerType.COLLABORATION:
						SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.show("おしらせ", TelretiaOnlineProc.URL_HOWTO_NEWS);
						break;
					case Share.HomeBannerType.OTHER:
						SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.show("おしらせ", TelretiaOnlineProc.URL_HOWTO_NEWS);
						break;
					case Share.HomeBannerType.SHOP:
						home.Open<GUI_TownB_Shop>();
						break;
					case Share.HomeBannerType.EXPLORE:
						SingletonBase<Home>.Instance.homeMainUI.showExploreWithCheckProc();
						break;
					case Share.HomeBannerType.RAID:
						SingletonBase<Home>.Instance.showRaid();
						break;
				}
			};
		}
	}

	public class BannerMgr : MonoBehaviour
	{
		[SerializeField] Banner[] banners;
		[SerializeField, Range(1, 10)] private float changeTime = 5.0f;

		private float currentTime;

		/// <summary>
		/// Front++ wraps 1 to 0 through the modulo, and Back is the other slot, so starting at 1
		/// makes banner 0 the first to receive info.
		/// </summary>
		[System.NonSerialized] private int front = 1;
		public int Front {
			get { return front; }
			set { front = value % 2; }
		}

		public int Back {
			get { return (Front == 0)? 1 : 0; }
		}

		private int currentIndex;
		private int CurrentIndex {
			get { return currentIndex; }
			set
			{
				var prev	= currentIndex;
				currentIndex = value;

				// ローテーション用
				var max = infos.Length;
				if (currentIndex < 0) {
					currentIndex = max - 1;
				}
				if (max <= currentIndex) {
					currentIndex = 0;
				}

				if (!infos.Any(a => a.isActive)) {
					banners[0].hide();
					banners[1].hide();
					return;
				}

				// An inactive entry is skipped by stepping again in the same direction; because at
				// least one entry is active, the recursion ends there.
				if (!infos[currentIndex].isActive) {
					if (prev <= value) {
						CurrentIndex++;
					} else {
						CurrentIndex--;
					}
					return;
				}

				// The next info is staged on the hidden back banner; if it is the same object as
				// the front's, the front is simply shown again and no swap happens.
				banners[Back].setInfo(infos[currentIndex]);

				// 同じか？
				if (banners[Front].Info == banners[Back].Info) {
					banners[Front].show();
					return;
				}

				var direction = (prev < value)? GUI_TownB_EditView.Direction.left : GUI_TownB_EditView.Direction.right;
				swap(direction);
			}
		}

		private Share.HomeBannerInformation[] infos;

		public void updateBannerInfos()
		{
			var info = ShareHome.instance.GetBannerInfos();
			if(info == null || info.Length == 0)
			{
				if (mLoadTexCoroutine != null) {
					StopCoroutine(mLoadTexCoroutine);
				}
				// With no banners the manager deactivates itself, which also halts its coroutines.
				gameObject.SetActive(false);
				return;
			}

			// Only entries whose end time is still after the current time are kept; the rotation
			// skips those not started yet.
			infos = info.Where(a => ShareTime.Now < a.endDate).ToArray();
			if (infos.Length == 0) {
				if (mLoadTexCoroutine != null) {
					StopCoroutine(mLoadTexCoroutine);
				}
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);

			// Clearing isSwapping makes the first swap after a reload an instant show rather than
			// an animation.
			isSwapping = false;
			currentTime = 0f;
			CurrentIndex = 0;

			// The ticker is created once and kept, so OnEnable, run by SetActive(true) above, can
			// resume it after a deactivation.
			if (mLoadTexCoroutine == null) {
				mLoadTexCoroutine = changeBanner();
				StartCoroutine(mLoadTexCoroutine);
			}
		}

		private IEnumerator mLoadTexCoroutine;
		private WWW wwwObj;
		private AssetBundle bundle;

		private void Awake()
		{
			gesture = GetComponent<kgGesture>();

			observeEvt();

			editiveViews = new GUI_TownB_EditView[2];

			for (int i = 0; i < 2; i++) {
				editiveViews[i] = new GUI_TownB_EditView<Banner>(banners[i]);
			}
		}

		private void Start()
		{
			StartCoroutine(loadBannerAsync());
		}

		private void OnEnable()
		{
			if (mLoadTexCoroutine != null) {
				StartCoroutine(mLoadTexCoroutine);
			}
		}

		private void OnDestroy()
		{
			if(wwwObj != null) {
				wwwObj.Dispose();
			}
			if(bundle != null) {
				bundle.Unload(true);
				bundle = null;
			}
			Resources.UnloadUnusedAssets();
		}

		private IEnumerator loadBannerAsync()
		{
			// Any earlier bundle is freed first; on a download error the method only logs and
			// leaves the banners untouched.
			if(bundle != null) {
				bundle.Unload(true);
				bundle = null;
			}

			wwwObj = new WWW(SharePathManager.Instance.GetHomeBannerAssetBundlePath());

			yield return wwwObj;

			if (!string.IsNullOrEmpty(wwwObj.error)) {
				Debug.LogError(wwwObj.error);
				wwwObj.Dispose();
				wwwObj = null;
				yield break;
			}

			// The bundle's main asset is the texture shared by both banners, and rotation starts
			// only after it is applied.
			bundle = wwwObj.assetBundle;
			var tex = (bundle.mainAsset as Texture2D);

			wwwObj.Dispose();
			wwwObj = null;

			foreach(var banner in banners) { banner.setTexture(tex); }
			updateBannerInfos();
		}

		private void observeEvt()
		{
			foreach(var banner in banners) {
				UIEventListener.Get(banner.gameObject).onPress += onPressBanner;
			}

			gesture.swipeEvt += (d) =>
			{
				// Swipes are ignored while an animated swap holds isLocked; left advances and
				// right goes back.
				if (isLocked) {
					return;
				}
				switch (d) {
					case kgGesture.Direction.left:	CurrentIndex++; break;
					case kgGesture.Direction.right: CurrentIndex--; break;
				}
			};
		}

		private void onPressBanner(GameObject go, bool pressed)
		{
			if (pressed) { gesture.notifyPress(); }
		}

		IEnumerator changeBanner()
		{
			while (true) {
				currentTime += Time.deltaTime;
				// Each frame adds its frame time; once past changeTime seconds the index advances,
				// and an animated swap also restarts this wait.
				if (changeTime < currentTime) {
					currentTime = 0f;
					CurrentIndex++;
				}
				yield return null;
			}
		}


		private bool isSwapping;
		private kgGesture gesture;
		private bool isLocked;
		private GUI_TownB_EditView[] editiveViews;

		private void swap(GUI_TownB_EditView.Direction direction)
		{
			// The first swap only shows back and hides front; later ones animate and keep swipes
			// locked until the callback runs.
			if(!isSwapping) {
				banners[Back].show();
				banners[Front].hide();
				isSwapping = true;
				Front++;
				return;
			}

			isLocked = true;
			currentTime = 0f;
			GUI_TownB_EditView.Swap(editiveViews[Front], editiveViews[Back], direction, false, () => { isLocked = false; });
			Front++;
		}
	}
}
