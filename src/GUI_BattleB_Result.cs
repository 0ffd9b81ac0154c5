/*
 * Drives the post-battle result screen as a tap-driven sequence. SetResultData fills the labels,
 * progress bars and reward slots, and StartResult plays the opening tweens. Each tap
 * (OnClickTapToNext) then calls Next, which walks through the kingdom rank-up, each unit level-up,
 * a message, the slide-in panels and the unit card reveal. It finishes with the versus-point
 * change before CloseResult reverses the tweens and fires the end callback. The shared fields
 * step, levelUpTroopsIndex, openTroopsIndex and tapToNextLabel.enabled carry the sequence position
 * between taps, and most steps re-enable the label only when their animation finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 戦闘結果、バトルの豪華リザルト画面。
/// </summary>
public class GUI_BattleB_Result : MonoBehaviour
{
	//--------------------------------------------Nullチェックゾーン(ここから)--------------------------------------------
	//Null許可理由：編集画面と実機のGUIに相違点があるため、実機のGUIで使用される部分のみ参照するようにしました。

	[SerializeField] private UIEventTrigger tapToNextTrigger;
	[SerializeField] private UISprite levelUpBackground;
	[SerializeField] private Animator animator;
	[SerializeField] private UILabel tapToNextLabel;

	//フィールド
	[SerializeField] private GUI_BattleB_ResultMessage resultMessage;
	[SerializeField] private UILabel fameGetLabel;
	[SerializeField] private UILabel fameNextLabel;
	[SerializeField] private UIProgressBar fameProgressBar;
	[SerializeField] private UILabel rankLabel;
	[SerializeField] private UISprite rankUpSprite;
	[SerializeField] private UILabel goldGetLabel;
	[SerializeField] private UILabel goldNowLabel;
	[SerializeField] private UIProgressBar extraProgressBar;
	[SerializeField] private GUI_BattleB_TroopsExpSlot[] troopsExpSlots;
	[SerializeField] private UILabel rankUpLevelLabel;
	[SerializeField] private UILabel[] rankUpInfoLabels;

	[SerializeField] private GUI_BattleB_TroopsExpSlot levelUpTroopsSlot;
	[SerializeField] private UILabel levelUpLevelLabel;
	[SerializeField] private UILabel levelUpSkillLevelLabel;
	[SerializeField] private UILabel levelUpAttackLabel;
	[SerializeField] private UILabel levelUpSortieLabel;
	[SerializeField] private UILabel levelUpNextExpLabel;
	[SerializeField] private UIProgressBar levelUpNextExpProgressBar;

	[SerializeField] private GUI_BattleB_TroopsGetSlot[] troopsGetSlots;
	private GUI_TownB_ItemInfoViewS[] itemInfoViews;

	[SerializeField] private Transform[] contents;

	[SerializeField] private UIWidget contentsWidget;
	[SerializeField] private UISprite[] fieldHeaders;
	[SerializeField] private UIPanel contentsPanel;
	[SerializeField] private GameObject navigatePrefab;
	[SerializeField] private GameObject layoutPrefab;

	private GUI_TownB_ContentsLayout contentsLayout;
	private GUI_TownB_Navigate navigate;
	private GUI_TownB_TroopsStatus troopsStatus;

	//getter
	private GUI_TownB_TroopsStatus TroopsStatus
	{
		get
		{
			if (troopsStatus == null)
			{
				GameObject go = NGUITools.AddChild(contentsPanel.gameObject, Resources.Load("GUI/Contents/TroopsStatus") as GameObject);
				troopsStatus = go.GetComponent<GUI_TownB_TroopsStatus>();
				troopsStatus.setupLayout(ContentsLayout, contentsPanel);
			}
			return troopsStatus;
		}
	}

	private GUI_TownB_ContentsLayout ContentsLayout
	{
		get
		{
			//生成されていない
			if (contentsLayout == null)
			{
				//タッチ管理用ゲームオブジェクトの生成と登録
				GameObject layout = NGUITools.AddChild(contentsPanel.gameObject, layoutPrefab);
				layout.name = "_Layout";
				contentsLayout = layout.GetComponent<GUI_TownB_ContentsLayout>();
				contentsLayout.setupLayout(contentsPanel);
			}
			return contentsLayout;
		}
	}

	/// <summary>
	/// Creating the navigator also attaches navigateTrigger, so navigateTrigger stays null until
	/// this getter has run once.
	/// </summary>
	private GUI_TownB_Navigate Navigate
	{
		get
		{
			//生成されていない
			if (navigate == null)
			{
				//ナビゲーター用ゲームオブジェクトの生成と登録
				GameObject navi = NGUITools.AddChild(contentsPanel.gameObject, navigatePrefab);
				navi.name = "_Navigate";
				navigate = navi.GetComponent<GUI_TownB_Navigate>();
				navigate.setupLayout(contentsPanel);
				navigateTrigger = Navigate.gameObject.AddComponent<UIEventTrigger>();
			}
			return navigate;
		}
	}

	[SerializeField] private GUI_BattleB_ColorFade colorFade;
	[SerializeField] private TweenPosition[] tweenPositions;
	[SerializeField] private TweenScale[] tweenScales;
	[SerializeField] private GameObject itemInfoPrefab;
	[SerializeField] private Transform itemInfoRoot;
	[SerializeField] private GUI_BattleB_VersusPointChange versusPointChange;

	//バトルリザルト
	private ShareBattleResult battleResult;
	private bool isKingdomRankUpShown;
	/// <summary>
	/// Sequence position: 0 covers the rank-up and level-ups, 1 slides in contents[3], 2 slides in
	/// contents[4] and 3 goes to the versus points.
	/// </summary>
	private int step;
	/// <summary>
	/// Scan start for the next leveled unit, moved one past the unit just shown.
	/// </summary>
	private int levelUpTroopsIndex;
	/// <summary>
	/// Set when neither unit nor item rewards exist, so Next skips the message and panels and jumps
	/// to ShowVersusPoint.
	/// </summary>
	private bool noGetField;
	private Hashtable tweenToTapToNextHash;
	private Hashtable tweenToTroopsHash;
	private bool isMessageShown;
	private UIEventTrigger navigateTrigger;
	private int openTroopsIndex;
	private bool isOpeningTroops;
	/// <summary>
	/// Set by a tap during the card reveal and never cleared, so every later card skips its 0.5
	/// second wait.
	/// </summary>
	private bool skipTroopsWait;

	[SerializeField] private Transform troopsExpRoot;
	[SerializeField] private GameObject troopsExpSlotPrefab;
	[SerializeField] private Transform troopsGetRoot;
	[SerializeField] private GameObject troopsGetSlotPrefab;

	/// <summary>
	/// Builds the 14 unit slots and 10 item views before any result data arrives, then builds the
	/// two iTween tables once for reuse; their oncomplete names are called by message on this
	/// gameObject.
	/// </summary>
	void Awake()
	{
		SetupTroopsView();
		SetUpItemView();
		tweenToTapToNextHash = iTween.Hash("x", 0f, "islocal", true, "time", 0.2f, "oncomplete", "OnCompleteTweenToTapToNext", "oncompletetarget", gameObject);
		tweenToTroopsHash = iTween.Hash("x", 0f, "islocal", true, "time", 0.2f, "oncomplete", "OnCompleteTweenToTroops", "oncompletetarget", gameObject);

		foreach (GUI_TownB_ItemInfoViewS slot in itemInfoViews)
		{
			slot.setStoreTitle("獲得数");
		}
	}
	
	//Null参照時ここから
	public void SetNullReference(UISprite tapToNextSprite, GUI_BattleB_ResultMessage message, UIPanel panel, GUI_BattleB_ColorFade fade, TweenPosition tweenPosition, TweenScale tweenScale)
	{
		tapToNextTrigger = tapToNextSprite.GetComponent<UIEventTrigger>();
		resultMessage = message;
		contentsPanel = panel;
		colorFade = fade;
		tweenPositions = new TweenPosition[] { GetComponent<TweenPosition>(), tweenPosition };
		tweenScales = new TweenScale[] { tweenScale };
	}
	//Null参照時ここまで

	public void SetResultData(ShareBattleResult result)
	{
		battleResult = result;
		StartCoroutine(SetResultDataCoroutine());
	}

	/// <summary>
	/// Gold and fame use "#,###0", so 1234567 shows as "1,234,567" and 0 as "0".
	/// </summary>
	IEnumerator SetResultDataCoroutine()
	{
		levelUpTroopsIndex = 0;
		fameGetLabel.text = battleResult.fameGet.ToString("#,###0");
		fameNextLabel.text = battleResult.fameNext.ToString("#,###0");
		fameProgressBar.value = battleResult.fameProgress;
		rankLabel.text = battleResult.rankNow.ToString();
		rankUpSprite.enabled = battleResult.levelUpKingdomRank != null;
		goldGetLabel.text = battleResult.goldGet.ToString("#,###0");
		goldNowLabel.text = battleResult.goldNow.ToString("#,###0");

		for (int i = 0; i < troopsExpSlots.Length; i++)
		{
			// Copies each unit's result into the expense slot with the same index, so
			// battleResult.troopsResult must have at least troopsExpSlots.Length entries.
			troopsExpSlots[i].troopsResult = battleResult.troopsResult[i];
		}

		//武将獲得情報の設定
		bool campTroops = SetGetTroopsField();
		//アイテム獲得情報の設定
		bool campItem = SetGetItemField();

		List<UISprite> activeHeaders = new List<UISprite>();
		if (campTroops)
		{
			activeHeaders.Add(fieldHeaders[0]);
		}
		if (campItem)
		{
			activeHeaders.Add(fieldHeaders[1]);
		}

		// Waits one frame after toggling the headers before reading their positions.
		yield return 0;

		// Stacks the active headers from the first header's y downward; with troops at y 0 and
		// height 40, the item header lands at -40, and with items alone it takes y 0.
		if (activeHeaders.Count > 0)
		{
			float positionY = fieldHeaders[0].transform.localPosition.y;
			for (int i = 0; i < activeHeaders.Count; i++)
			{
				Vector3 localPosition = activeHeaders[i].transform.localPosition;
				localPosition.y = positionY;
				activeHeaders[i].transform.localPosition = localPosition;
				positionY -= activeHeaders[i].height;
			}
		}
		else
		{
			noGetField = true;
		}
	}

	/// <summary>
	/// The tap handler is bound here, so taps before StartResult do nothing.
	/// </summary>
	public void StartResult(string[] messages)
	{
		EventDelegate.Set(tapToNextTrigger.onClick, OnClickTapToNext);

		resultMessage.stringArray = messages;

		foreach (TweenPosition component in tweenPositions) component.enabled = true;
		foreach (TweenScale component in tweenScales) component.enabled = true;
	}

	public void OnCompleteStartResult()
	{
		Next();
	}

	/// <summary>
	/// Each call advances one visible step; branches that start an animation return early and leave
	/// the label hidden until that animation's callback re-enables it.
	/// </summary>
	private void Next()
	{
		if (step == 0)
		{
			tapToNextLabel.enabled = false;

			animator.Play("Empty");

			// The rank-up is shown once, on the first call, before any unit level-up.
			if (battleResult.levelUpKingdomRank != null && !isKingdomRankUpShown)
			{
				LevelUpKingdomRankAnim();
				return;
			}

			// Shows the first leveled unit from levelUpTroopsIndex on; with units 1 and 3 leveled,
			// taps show 1 (index becomes 2), then 3 (index becomes 4), then the scan finds none.
			for (int index = levelUpTroopsIndex; index < battleResult.troopsResult.Length; index++)
			{
				if (battleResult.troopsResult[index].levelUpInfo == null) continue;

				levelUpTroopsIndex = index;
				ShareBattleResult.TroopsResult troopsResult = battleResult.troopsResult[index];
				levelUpTroopsSlot.slotIndex = index;
				levelUpTroopsSlot.troopsResult = troopsResult;
				ShareBattleResult.LevelUpTroopsInfo levelUpInfo = battleResult.troopsResult[index].levelUpInfo;
				// Each value is wrapped in an NGUI colour tag, which "[-]" closes.
				levelUpLevelLabel.text = "[504020]" + levelUpInfo.levelText + "[-]";
				levelUpSkillLevelLabel.text = "[504020]" + levelUpInfo.skillLevelText + "[-]";
				levelUpAttackLabel.text = "[504020]" + levelUpInfo.attackText + "[-]";
				levelUpSortieLabel.text = "[504020]" + levelUpInfo.sortieText + "[-]";
				levelUpNextExpLabel.text = "[504020]" + levelUpInfo.nextExpText + "[-]";
				levelUpNextExpProgressBar.value = levelUpInfo.nextExpProgress;
				LevelUpTroopsAnim();
				return;
			}
			levelUpBackground.gameObject.SetActive(false);
			// Falling through to the end re-enables the label, so the player taps once more to
			// leave the level-up phase.
			step = 1;
		}
		else if (!noGetField)
		{
			tapToNextLabel.enabled = false;

			// The first tap here shows the next message and slides the earlier panels out; the
			// last slide's completion calls Next again, which finds step 1 and moves contents[3]
			// in without another tap.
			if (!isMessageShown)
			{
				resultMessage.Next();
				isMessageShown = true;

				HideBeforeContent();
				return;
			}

			if (step == 1)
			{
				// contents[3] arriving starts OnCompleteTweenToTroops and the card reveal; if it
				// is inactive, the step passes straight on.
				if (contents[3].gameObject.activeSelf)
				{
					iTween.MoveTo(contents[3].gameObject, tweenToTroopsHash);
					step++;
					return;
				}
				else
				{
					step++;
				}
			}

			if (step == 2)
			{
				if (contents[4].gameObject.activeSelf)
				{
					iTween.MoveTo(contents[4].gameObject, tweenToTapToNextHash);
					step++;
					return;
				}
				else
				{
					step++;
				}
			}

			if (step == 3)
			{
				ShowVersusPoint();
				return;
			}
		}
		else
		{
			ShowVersusPoint();
			return;
		}

		tapToNextLabel.enabled = true;
	}

	/// <summary>
	/// Slides contents 0, 1 and 2 left at delays of 0, 0.1 and 0.2 seconds; only the last one calls
	/// Next, so Next runs once after all three have started.
	/// </summary>
	private void HideBeforeContent()
	{
		//左TOなのと、3つ目のコンテンツが最後なので
		for (int i = 0; i < 3; i++)
		{
			if (i < 2)
			{
				iTween.MoveTo(contents[i].gameObject, iTween.Hash("x", -920f, "islocal", true, "time", 0.2f, "delay", 0.1f * i));
			}
			else
			{
				iTween.MoveTo(contents[i].gameObject, iTween.Hash("x", -920f, "islocal", true, "time", 0.2f, "delay", 0.1f * i, "oncomplete", "Next", "oncompletetarget", gameObject));
			}
		}
	}

	/// <summary>
	/// During the versus-point display a tap calls versusPointChange.Skip instead of Next; its
	/// completion callback closes the result.
	/// </summary>
	private void ShowVersusPoint()
	{
		if (battleResult.getVersusPoint != null)
		{
			EventDelegate.Set(tapToNextTrigger.onClick, versusPointChange.Skip);
			levelUpBackground.gameObject.SetActive(true);
			versusPointChange.Show(battleResult.getVersusPoint, () =>
			{
				ShareAction.Instance.GameAction(Share.ACTION.TAP, "NextResult");
				levelUpBackground.gameObject.SetActive(false);
				CloseResult();
			}, null);
		}
		else
		{
			CloseResult();
		}
	}

	private void CloseResult()
	{
		// Unbinding first stops further taps from calling Next while the screen closes.
		EventDelegate.Set(tapToNextTrigger.onClick, (EventDelegate)null);
		StartCoroutine(CloseResultCoroutine());
	}

	IEnumerator CloseResultCoroutine()
	{
		foreach (TweenPosition component in tweenPositions)
		{
			// onFinished is cleared so the reversed tweens don't fire the callbacks they had when
			// playing forward.
			component.onFinished.Clear();
			component.PlayReverse();
		}

		foreach (TweenScale component in tweenScales)
		{
			component.delay = 0f;
			component.onFinished.Clear();
			component.PlayReverse();
		}

		yield return new WaitForSeconds(1f);

		// After the fixed one-second wait for the reversed tweens, control leaves this screen
		// through the shared properties callback.
		EventDelegate.Execute(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.resultEndCallback);
	}

	private void OnCompleteTweenToTapToNext()
	{
		tapToNextLabel.enabled = true;
	}

	/// <summary>
	/// Called after contents[3] slides in and again after every card, so the cards open one at a
	/// time until openTroopsIndex reaches getTroops.Length or troopsGetSlots.Length.
	/// </summary>
	private void OnCompleteTweenToTroops()
	{
		if (openTroopsIndex < battleResult.getTroops.Length && openTroopsIndex < troopsGetSlots.Length)
		{
			isOpeningTroops = true;

			StartCoroutine(OpenTroops());
		}
		else
		{
			isOpeningTroops = false;

			tapToNextLabel.enabled = true;
		}
	}

	/// <summary>
	/// A new unit's card opens, waits 0.5 seconds, then shows that unit's status screen, and the
	/// next card starts only after that screen is closed. A known unit's card opens and the chain
	/// moves on at once. Each pass starts a fresh coroutine through OnCompleteTweenToTroops rather
	/// than looping.
	/// </summary>
	IEnumerator OpenTroops()
	{
		if (!skipTroopsWait)
		{
			// Shows the label during the wait so a tap can reach OnClickTapToNext and set
			// skipTroopsWait.
			tapToNextLabel.enabled = true;
			yield return new WaitForSeconds(0.5f);
		}

		if (troopsGetSlots[openTroopsIndex].isNew)
		{
			troopsGetSlots[openTroopsIndex].Open();
			yield return new WaitForSeconds(0.5f);

			OpenTroopsStatus(troopsGetSlots[openTroopsIndex].troopsData,
				delegate {
					openTroopsIndex++;
					OnCompleteTweenToTroops();
				});
		}
		else
		{
			troopsGetSlots[openTroopsIndex].Open();

			openTroopsIndex++;
			OnCompleteTweenToTroops();
		}		
	}

	private void LevelUpKingdomRankAnim()
	{
		ShareBattleResult.LevelUpKingdomRank rankUp = battleResult.levelUpKingdomRank;

		levelUpBackground.gameObject.SetActive(true);

		// Info labels beyond rankUp.infoTexts.Length are hidden; with 2 texts and 4 labels, labels
		// 2 and 3 are switched off.
		rankUpLevelLabel.text = rankUp.beforAfterLevelText;

		for (int i = 0; i < rankUpInfoLabels.Length; i++)
		{
			if (rankUp.infoTexts.Length > i)
			{
				rankUpInfoLabels[i].gameObject.SetActive(true);

				rankUpInfoLabels[i].text = "[504020]" + rankUp.infoTexts[i] + "[-]";
			}
			else
			{
				rankUpInfoLabels[i].gameObject.SetActive(false);
			}
		}

		// Marks the rank-up as shown before the animation, so the next Next call goes on to the
		// unit level-ups.
		isKingdomRankUpShown = true;

		StartCoroutine(PlayAnim("RankUp_01", OnCompleteRankUpAnim, 1f));
		ShareAction.Instance.GameAction(Share.ACTION.OTHER, "KingdomRankUp");
	}
	
	private void LevelUpTroopsAnim()
	{
		levelUpBackground.gameObject.SetActive(true);
		
		// Moves the scan one past the unit just filled in by Next.
		levelUpTroopsIndex++;

		StartCoroutine(PlayAnim("LevelUp_01", OnCompleteRankUpAnim, 1f));
		ShareAction.Instance.GameAction(Share.ACTION.OTHER, "TroopsLevelUp");
	}

	/// <summary>
	/// At most troopsGetSlots.Length (14) units are shown; extra entries get no slot and are not
	/// revealed by OnCompleteTweenToTroops.
	/// </summary>
	private bool SetGetTroopsField()
	{
		ShareBattleResult.GetTroops[] getTroops = battleResult.getTroops;

		// A null or empty array hides the unit header, and the method returns false without
		// touching the slots.
		bool hasTroops = getTroops != null && getTroops.Length > 0;
		fieldHeaders[0].gameObject.SetActive(hasTroops);
		if (!hasTroops) return hasTroops;

		for (int i = 0; i < troopsGetSlots.Length; i++)
		{
			if (i < getTroops.Length)
			{
				troopsGetSlots[i].gameObject.SetActive(true);
				troopsGetSlots[i].isNew = getTroops[i].isNew;
				troopsGetSlots[i].troopsData = getTroops[i].troopsData;
			}
			else
			{
				troopsGetSlots[i].gameObject.SetActive(false);
			}
		}

		return hasTroops;
	}

	/// <summary>
	/// A null array of any reward kind counts as empty. Slots are filled in a fixed order:
	/// materials, then weapons, crystals and tickets. With 2 materials and 1 weapon, the weapon
	/// goes in slot 2.
	/// </summary>
	private bool SetGetItemField()
	{
		ShareBattleResult.GetEvolutionMaterials[] materials = battleResult.getEvolutionMaterials != null ? battleResult.getEvolutionMaterials : new ShareBattleResult.GetEvolutionMaterials[0];
		ShareBattleResult.GetWeapons[] weapons = battleResult.getWeapons != null ? battleResult.getWeapons : new ShareBattleResult.GetWeapons[0];
		ShareBattleResult.GetCrystal[] crystals = battleResult.getCrystal != null ? battleResult.getCrystal : new ShareBattleResult.GetCrystal[0];
		ShareBattleResult.GetTicket[] tickets = battleResult.getTickets != null ? battleResult.getTickets : new ShareBattleResult.GetTicket[0];

		int itemCount = weapons.Length + materials.Length + crystals.Length + tickets.Length;
		bool hasItems = itemCount > 0;
		fieldHeaders[1].gameObject.SetActive(hasItems);
		if (itemCount == 0) return hasItems;

		for (int i = 0; i < itemInfoViews.Length; i++)
		{
			// Each view's parent is toggled, so whole item cells beyond itemCount are hidden.
			itemInfoViews[i].transform.parent.gameObject.SetActive(i < itemCount);
		}

		int slotIndex = 0;

		for (int i = 0; i < materials.Length; i++)
		{
			GUI_TownB_ItemInfoViewS view = itemInfoViews[slotIndex];
			view.setItemMaterial(materials[i].itemMaterialParameterInformation, materials[i].length, true);
			slotIndex++;
		}

		for (int i = 0; i < weapons.Length; i++)
		{
			GUI_TownB_ItemInfoViewS view = itemInfoViews[slotIndex];
			view.setWeapon(weapons[i].weaponParameterInformation, weapons[i].successGrade, weapons[i].length, true);
			slotIndex++;
		}

		for (int i = 0; i < crystals.Length; i++)
		{
			GUI_TownB_ItemInfoViewS view = itemInfoViews[slotIndex];
			view.setCrystal(crystals[i]);
			slotIndex++;
		}

		for (int i = 0; i < tickets.Length; i++)
		{
			GUI_TownB_ItemInfoViewS view = itemInfoViews[slotIndex];
			view.setItemTicket(tickets[i].ticketInformation, tickets[i].length, true);
			slotIndex++;
		}

		return hasItems;
	}

	public void OnCompleteRankUpAnim()
	{
		tapToNextLabel.enabled = true;
	}

	public void OnCompleteLevelUpAnim()
	{
		tapToNextLabel.enabled = true;
	}

	/// <summary>
	/// Taps are ignored while the label is hidden, which keeps a step from starting before the
	/// previous animation ends. During the card reveal a tap only sets skipTroopsWait and doesn't
	/// advance.
	/// </summary>
	public void OnClickTapToNext()
	{
		if (!tapToNextLabel.enabled) return;

		if (isOpeningTroops)
		{
			skipTroopsWait = true;
			return;
		}

		tapToNextLabel.enabled = false;

		Next();
		ShareAction.Instance.GameAction(Share.ACTION.TAP, "NextResult");
	}

	/// <summary>
	/// Enables the animator and waits two frames before playing the state. It then waits until the
	/// state becomes current and again until it is left. Both loops share one elapsed counter, so
	/// with timeout 1 onComplete fires after about one second at most, even if the state never
	/// starts.
	/// </summary>
	IEnumerator PlayAnim(string stateName, System.Action onComplete, float timeout = 3f)
	{
		animator.enabled = true;

		yield return 0;
		yield return 0;

		animator.Play(stateName);

		// A paused animator is forced to normal speed so the state can advance.
		if (animator.speed == 0f)
		{
			animator.speed = 1f;
		}

		float elapsed = 0f;
		while (!IsPlaying(stateName) && elapsed < timeout)
		{
			yield return null;

			elapsed += Time.deltaTime;
		}

		while (IsPlaying(stateName) && elapsed < timeout)
		{
			yield return null;

			elapsed += Time.deltaTime;
		}

		onComplete();
	}

	/// <summary>
	/// The first delegate opens the navigator and status view for the unit, and the second binds
	/// its close. Both the back button and a tap on the navigator lead to
	/// OnClickTroopsStatusBackButton with the caller's onClosed.
	/// </summary>
	public void OpenTroopsStatus(Share.TroopsData troopsData, System.Action onClosed)
	{
		colorFade.FadeOutIn(delegate {
			Navigate.topMenuButton.gameObject.SetActive(false);
			Navigate.Push("武将ステータス");
			Navigate.gameObject.SetActive(true);
			TroopsStatus.ShowTroopsDataOutsideTown(troopsData);
			ShareAction.Instance.GameAction(Share.ACTION.OTHER, "ResultGetTroopsOpenStatus");
		},
		delegate {
			// Reading Navigate here creates navigateTrigger if needed, so the next line has a
			// trigger to bind.
			EventDelegate.Set(Navigate.backButton.onBack, () => OnClickTroopsStatusBackButton(onClosed));
			EventDelegate.Set(navigateTrigger.onClick, () => OnClickTroopsStatusBackButton(onClosed));
		});
	}

	private void OnClickTroopsStatusBackButton(System.Action onClosed)
	{
		// Both close paths are unbound before the fade, so a second press can't start another
		// close; onClosed runs as the fade's completion.
		EventDelegate.Set(Navigate.backButton.onBack, (EventDelegate)null);
		EventDelegate.Set(navigateTrigger.onClick, (EventDelegate)null);

		ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
		colorFade.FadeOutIn(delegate
		{
			Navigate.Pop();
			Navigate.gameObject.SetActive(false);
			TroopsStatus.hide();
		}, onClosed);
	}

#region View処理

	private void SetupTroopsView()
	{
		// Fixed at 14 slots, built as children of troopsGetRoot from the prefab and named by
		// index.
		troopsGetSlots = new GUI_BattleB_TroopsGetSlot[14];

		for (int i = 0; i < troopsGetSlots.Length; i++)
		{
			GameObject slotObject = NGUITools.AddChild(troopsGetRoot.gameObject, troopsGetSlotPrefab);
			slotObject.name = "TroopsGetSlot_" + i;
			GUI_BattleB_TroopsGetSlot slot = slotObject.GetComponent<GUI_BattleB_TroopsGetSlot>();
			troopsGetSlots[i] = slot;
		}
	}

	private void SetUpItemView()
	{
		itemInfoViews = new GUI_TownB_ItemInfoViewS[10];

		for (int i = 0; i < itemInfoViews.Length; i++)
		{
			// The view component sits on a child, so SetGetItemField toggles the view's parent to
			// hide a whole cell.
			GameObject campInfo = NGUITools.AddChild(itemInfoRoot.gameObject, itemInfoPrefab);
			//コンポーネントを取得
			itemInfoViews[i] = campInfo.GetComponentInChildren<GUI_TownB_ItemInfoViewS>();
		}
	}
#endregion

#region アニメーション
	/// <summary>
	/// Checks only base layer 0 and tests whether the current state's name matches.
	/// </summary>
	private bool IsPlaying(string stateName)
	{
		return animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
	}
#endregion
}
