/*
 * Shows the player's VS medal count out of 3, one icon per medal, a recovery countdown while the
 * count is below 3, and the ticket count. OnEnable subscribes updateMedalInfo to player updates
 * and refreshes once; OnDisable unsubscribes. updateMedalInfo starts or stops the countdown
 * coroutine to match the count. The shop button opens the VS medal shop.
 */
using System.Collections;
using UnityEngine;

using evrovel.unity;
using ShareTime = Share.ShareTime;

public class GUI_TownB_VSMedal : MonoBehaviour
{
	// [IN] アタッチ対象
	[SerializeField] private UILabel recoveryTimeLabel;
	[SerializeField] private UIGrid uiGrid;
	[SerializeField] private UISprite[] medalImages;
	[SerializeField] private UILabel vsMedalLabel;
	[SerializeField] private UIButton shopButton;
	[SerializeField] private UISprite spriteAnnounce;
	[SerializeField] private UILabel vsMedalTicketNumLabel;

	// [OTHER] PT 回復タイムカウンタコルーチン動作中か否か
	protected bool isCounterStart;

	// 回復タイムカウンタコルーチン
	private IEnumerator counter;

	/// <summary>
	/// Visibility is the active state of the recovery label's parent. The setter stops any running
	/// tween and slides spriteAnnounce to y -94.3 when shown or -61.45 when hidden. The slide takes
	/// 0.5 s, except during OnEnable's first refresh, when the time is 0 and the sprite jumps.
	/// </summary>
	public virtual bool isShowRecoveryTime
	{
		get
		{
			return recoveryTimeLabel.transform.parent.gameObject.activeSelf;
		}
		protected set
		{
			recoveryTimeLabel.transform.parent.gameObject.SetActive(value);
			var yPos = value ? -94.3f : -61.45f;

			if (spriteAnnounce != null)
			{
				iTween.Stop(spriteAnnounce.gameObject);
				iTween.MoveTo(spriteAnnounce.gameObject, iTween.Hash("y", yPos,
															"time", isCounterStart ? 0.5f : 0f,
															"isLocal", true,
															"easetype", iTween.EaseType.easeOutQuad));
			}
		}
	}

	public void show(bool active = true)
	{
		gameObject.SetActive(active);
	}

	public void hide()
	{
		show(false);
	}

	#region Unity message

	private void Awake()
	{
		observeEvt();
	}

	protected virtual void OnEnable()
	{
		// Kept false during the first refresh so the initial layout is applied without animation.
		isCounterStart = false;

		// プレイヤー情報更新の購読
		SharePlayerDB.Instance.PlayerUpdateEvt += updateMedalInfo;

		updateMedalInfo();

		isCounterStart = true;
	}

	protected virtual void OnDisable()
	{
		// プレイヤー情報更新の購読解除
		SharePlayerDB.Instance.PlayerUpdateEvt -= updateMedalInfo;

		// Dropping the reference lets the next refresh start a fresh countdown.
		counter = null;
	}
	#endregion Unity message

	#region 内部処理

	/// <summary>
	/// 監視するイベントを登録する
	/// </summary>
	private void observeEvt()
	{
		if (shopButton != null)
		{
			UIEventListener listener = UIEventListener.Get(shopButton.gameObject);
			listener.onClick += delegate(GameObject obj){
				GUI_TownB_MainContentController mainContentController = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
				mainContentController.OpenShop(Share.SHOP_TYPE.VS_MEDAL);
			};
		}
	}

	/// <summary>
	/// 勲章情報の更新
	/// </summary>
	private void updateMedalInfo()
	{
		var player = SharePlayerDB.Instance.GetPlayerData();

		// 所持数
		var _haveMedal = player.VsMedal;

		// Counts above 3 are shown in cyan; the label reads, for example, 2/3.
		Color lNum = _haveMedal <= 3 ? Color.white : Color.cyan;
		vsMedalLabel.text = string.Format("{0}{1}[-]/{2}", Utils.UILabelColorText(lNum), _haveMedal, 3);

		// Icon i is filled when i+1 is at most the count; with 2 medals and three icons, the first
		// two are filled.
		for (int i = 0; i < medalImages.Length; i++)
		{
			// メダルアイコンの更新
			medalImages[i].spriteName = GUI_SpriteName.Instance.GetVsMedalIcon((i + 1) <= _haveMedal);
		}

		// The countdown is shown only while the count is below 3.
		isShowRecoveryTime = _haveMedal < 3;


		// 回復タイム
		if (counter != null && !isShowRecoveryTime)
		{
			StopCoroutine(counter);
			counter = null;
		}
		else if (isShowRecoveryTime && counter == null)
		{
			counter = recoverObserve();
			StartCoroutine(counter);
		}

		// チケット所持数更新
		if (vsMedalTicketNumLabel != null)
		{
			vsMedalTicketNumLabel.text = ShareItemDB.instance.GetVsMedalTicketStore().num.ToString();
		}
	}

	/// <summary>
	/// 回復タイムを見え書く
	/// </summary>
	IEnumerator recoverObserve()
	{
		// The player object is fetched once, and its recovery date is read every 0.1 s.
		var player = SharePlayerDB.Instance.GetPlayerData();
		var waitOneDeciSecond = new WaitForSeconds(0.1f);
		while (true)
		{
			// 回復タイムの更新
			var diff	= player.LastVsMedalRecoverDate - ShareTime.Now;
			// Despite the name, this holds total minutes (hours × 60 + minutes), and days in the
			// span are not added. For example, 1 h 5 m 7 s shows 65:07, and 100 minutes or more
			// are clamped to 99:59.
			var _hour	= (diff.Hours * 60) + diff.Minutes;
			var _sec	= diff.Seconds;

			#region 100分以上になることがあるので補正を入れた
			if (100 <= _hour)
			{
				_hour = 99;
			    _sec = 59;
			}
			#endregion

			recoveryTimeLabel.text = string.Format ("{0:D2}:{1:D2}", _hour, _sec);
			yield return waitOneDeciSecond;
		}
	}
	#endregion 内部処理
}
