/*
 * Drives the result screen shown after troops are combined, stepping through a list of per-level
 * steps and then through skill level-ups. Init loads the steps and fills the labels, and Play
 * starts the sequence after a one-second wait. Next then works as a state machine keyed on
 * LevelUpCount and SkillLevelUpIndex: each level step tweens the experience counter and bar, shows
 * a level-up animation and waits for a tap, each skill level-up does the same, and a last tap runs
 * the caller's callback. Each tap handler clears the parent's touch trigger before advancing, so
 * it fires once. The skip button jumps to the last level step's final values.
 */
using UnityEngine;
using System;
using System.Collections;
using Share;

public class GUI_TownB_TroopsCombineResult : MonoBehaviour
{

		#region Unity Inspector Parameter

		[SerializeField]
	private Transform unitView;

	[SerializeField]
	private GameObject unitPrefab;

	[SerializeField]
	private UILabel labelLevel;

	[SerializeField]
	private UILabel labelSkillLevel;

	[SerializeField]
	private UILabel labelAttack;

	[SerializeField]
	private UILabel labelBasePopulation;
	
	[SerializeField]
	private UILabel labelPopulationLost;

	[SerializeField]
	private UILabel labelSortieGauge;

	[SerializeField]
	private UILabel labelTrainingExp;

	[SerializeField]
	private UILabel labelRestExp;

	[SerializeField]
	private UIProgressBar progressBarExp;

	[SerializeField]
	private Transform levelUpViews;

	[SerializeField]
	private Transform[] levelUpAnimObjs;

	[SerializeField]
	private Transform skillLevelUpViews;

	[SerializeField]
	private Transform[] skillLevelUpAnimObjs;

	[SerializeField]
	private GameObject imageAnimGreat;

	[SerializeField]
	private GameObject imageAnimSuper;

	[SerializeField]
	private GameObject touchPanel;

	[SerializeField]
	private UIButton changeButton;

	#endregion

	/// <summary>
	/// One entry per level passed during the combine, in order; element 0 supplies the "before"
	/// values the formatters show on the left of each arrow.
	/// </summary>
	TroopsLevelUpData[] Data;
	int SkillLevelUpCount;
	/// <summary>
	/// Index of the level step being shown; reaching Data.Length moves Next into the skill phase.
	/// </summary>
	int LevelUpCount;
	int SkillLevelUpIndex;
	/// <summary>
	/// Set by the skip button; once true, tweens stop early and each level step's final values are
	/// shown at once.
	/// </summary>
	bool FirstReleaseButtonPushed = false;
	int Cost = 0;
	Action Callback;

	GUI_TownB_UnitSimpleView UnitView;

	private Share.TroopsData TroopsData;

	/// <summary>
	/// True only during Play's one-second wait, so the skip button can start the sequence at once
	/// without the coroutine also calling Next.
	/// </summary>
	bool Skip = false;
	/// <summary>
	/// Total experience this combine consumes across all steps, summed in Init; SetRestExp
	/// subtracts the amount already shown from it.
	/// </summary>
	int Rest;

	public GUI_TownB_CreateAnimation CreateAnimation{
		get{
			return transform.parent.GetComponent<GUI_TownB_CreateAnimation>();
		}
	}

	/// <summary>
	/// Taps come from the parent's touch panel trigger, while the serialized touchPanel is only
	/// switched on and off here.
	/// </summary>
	public UIEventTrigger TouchEventTrigger{
		get{
			return CreateAnimation.TouchPanel.GetComponent<UIEventTrigger>();
		}
	}

	/// <summary>
	/// The unit view is built once here, so Init can reuse it each time the screen is shown.
	/// </summary>
	void Awake()
	{
		var obj = NGUITools.AddChild(unitView.gameObject, unitPrefab);
		UnitView = obj.GetComponent<GUI_TownB_UnitSimpleView>();
		UnitView.addDepth(3);

	}

	/// <summary>
	/// Each showing starts with no tap target and both level-up overlays hidden.
	/// </summary>
	void OnEnable()
	{
		touchPanel.SetActive(false);
		levelUpViews.gameObject.SetActive(false);
		skillLevelUpViews.gameObject.SetActive(false);
	}

	/// <summary>
	/// Must be called before Play; dat needs at least one element, since SetDefaultLabel reads
	/// Data[0] and Data[LevelUpCount].
	/// </summary>
	public void Init(Share.TroopsData troopsdata, TroopsLevelUpData[] dat, int skillLevelUpCount, SUCCESS_GRADE successGrade, Action callback = null)
	{
		TroopsData =  troopsdata;
		Cost = TroopsData.PLVMaster.Cost;
		UnitView.setDataFromTroopsInfo(TroopsData, false);
		LevelUpCount = 0;
		SkillLevelUpIndex = 0;

		Data = dat;
		SkillLevelUpCount = skillLevelUpCount;

		imageAnimGreat.SetActive(successGrade == SUCCESS_GRADE.GREAT);
		imageAnimSuper.SetActive(successGrade == SUCCESS_GRADE.SUPER);
		changeButton.gameObject.SetActive(true);
		FirstReleaseButtonPushed = false;

		// Example: steps with NowExp-StartExp of 300 and 200 give Rest = 500.
		Rest = 0;
		foreach(var d in dat)
		{
			Rest += (d.NowExp-d.StartExp);
		}

		SetDefaultLabel();

		Callback = callback;
	}

	/// <summary>
	/// Fills every label for step LevelUpCount with that step's starting values and resets the rest
	/// counter to the start of the step.
	/// </summary>
	void SetDefaultLabel()
	{
		var start = Data[LevelUpCount].NowExp;
		var end = Data[LevelUpCount].StartExp;
		var max = Data[LevelUpCount].MaxExp;

		labelLevel.text = 
			LevelFormat(Data[LevelUpCount].Level);
		
		labelSkillLevel.text = 
			GetCurrentSkillLevelText();
		
		labelAttack.text = 
			attackFormat(Data[LevelUpCount].Attack);

		labelBasePopulation.text = 
			basePopulationFormat(Data[LevelUpCount].BaseMaxPopulation);

		labelPopulationLost.text = 
			populationLostFormat(Data[LevelUpCount].PopulationLost);

		labelSortieGauge.text = 
			sortieGaugeFormat(Data[LevelUpCount].SortieGauge);

		labelTrainingExp.text = start.ToString();

		// All three values zero marks a step with no experience to show, so the counter is shown
		// as "--".
		if (start == 0 && end == 0 && max == 0)
		{
			labelTrainingExp.text = "--";
		}

		progressBarExp.value = 1f - (float)Data[LevelUpCount].NowExp / (float)Data[LevelUpCount].MaxExp;

		// A fraction of 0 counts every earlier step as fully consumed and the current one as not
		// started.
		SetRestExp(LevelUpCount, 0f);

		UnitView.setLevelAndCost (int.Parse (Data [LevelUpCount].Level), Cost);
	}

	/// <summary>
	/// Skip is set after the coroutine starts, but the coroutine's first step is a one-second wait,
	/// so it reads the new value.
	/// </summary>
	public void Play()
	{
		StartCoroutine(PlayCoroutine());
		Skip = true;
	}

	IEnumerator PlayCoroutine()
	{
		yield return new WaitForSeconds(1f);
		if (Skip)
		{
			Next();
		}
		Skip = false;
	}

	/// <summary>
	/// Each call advances one stage: a level step (tween or skip jump), then one skill level-up per
	/// call, then the final tap that runs Callback.
	/// </summary>
	void Next()
	{
		if (LevelUpCount < Data.Length)
		{
			if (!FirstReleaseButtonPushed)
			{
				var max = Data[LevelUpCount].MaxExp;
				var start = Data[LevelUpCount].NowExp;
				var end = Data[LevelUpCount].StartExp;

				// A step with no experience change skips the tween; this also keeps NextUpdate
				// from dividing by a zero AtStartRestExp.
				if (start == end)
				{
					NextComplete();
				}
				else
				{
					float time;

					if (LevelUpCount + 1 < Data.Length)
					{
						time = 1f;
					}
					else
					{
						// The last step runs for the share of the bar it fills; for example, max
						// 10000 and end 2500 give 0.75 seconds, while earlier steps take one
						// second each.
						time = (float)(max-end) / (float)max;
					}

					iTween.ValueTo(gameObject, iTween.Hash(
						"from", start,
						"to", end,
						"time", time,
						"easetype", iTween.EaseType.linear,
						"onupdate", "NextUpdate",
						"oncomplete", "NextComplete")
					               );
				}
			}
			else
			{
				// Skip path: the labels are set for the last step, then its final experience
				// values overwrite the starting ones.
				LevelUpCount = Data.Length-1;
				SetDefaultLabel();
				SetRestExp(LevelUpCount, 1f);
				labelTrainingExp.text = Data[LevelUpCount].StartExp.ToString();
				progressBarExp.value = 1f - (float)Data[LevelUpCount].StartExp / (float)Data[LevelUpCount].MaxExp;
				
				// Setting the index past the end makes the next call enter the skill phase.
				LevelUpCount = Data.Length;
				touchPanel.SetActive(true);

				// The handler is attached a frame later so it is not attached during the current
				// frame's click dispatch.
				StartCoroutine(WaitNextFrameAction(() =>
					{
						EventDelegate.Set(TouchEventTrigger.onClick, () =>
							{
								EventDelegate.Set(TouchEventTrigger.onClick, (EventDelegate)null);
								levelUpViews.gameObject.SetActive(false);
								touchPanel.SetActive(false);
								Next();
							}
						);
					}
				));
			}
		}
		else if (SkillLevelUpIndex < SkillLevelUpCount)
		{
			// The index is raised before the text is rebuilt, so GetCurrentSkillLevelText shows
			// one more level on each pass.
			SkillLevelUpIndex++;
			skillLevelUpViews.gameObject.SetActive(true);
			
			levelUpAnim(skillLevelUpAnimObjs, () =>
			                 {
				labelSkillLevel.text = GetCurrentSkillLevelText();
				       
				EventDelegate.Set(TouchEventTrigger.onClick, () =>
				                  {
					EventDelegate.Set(TouchEventTrigger.onClick, (EventDelegate)null);
					skillLevelUpViews.gameObject.SetActive(false);
					touchPanel.SetActive(false);
					Next();
				});
				touchPanel.SetActive(true);
				
			}, true);
				                      
		}
		else
		{
			StartCoroutine(WaitNextFrameAction(() => 
				{
					EventDelegate.Set(TouchEventTrigger.onClick, () =>
						{
							EventDelegate.Set(TouchEventTrigger.onClick, (EventDelegate)null);
							touchPanel.SetActive(false);
							if (Callback != null)
								Callback();
						}
					);
				}
			));

			touchPanel.SetActive(true);
		}
	}

	/// <summary>
	/// Called by iTween for each value between NowExp and StartExp of the current step.
	/// </summary>
	void NextUpdate(float value)
	{
		// On skip, LevelUpCount is set to Length-2 so that NextComplete's increment lands on the
		// last step; with one step it goes from -1 to 0.
		if (FirstReleaseButtonPushed)
		{
			iTween.Stop(gameObject);
			progressBarExp.value = 1f - (float)Data[LevelUpCount].StartExp / (float)Data[LevelUpCount].MaxExp;
			LevelUpCount = Data.Length - 2;
			
			NextComplete();
			return;
		}

		labelTrainingExp.text = Mathf.Floor(value).ToString();

		float temp = 1f - ((float)value / Data[LevelUpCount].MaxExp);

		progressBarExp.value = temp;

		// The ratio goes from 0 to -1 over the tween; for example, NowExp 1000, StartExp 400 and
		// value 700 give -0.5, so half of this step counts as consumed.
		float tempResultRestValue = (value - Data[LevelUpCount].NowExp)/Data[LevelUpCount].AtStartRestExp;
		SetRestExp(LevelUpCount, -tempResultRestValue);
	}

	/// <summary>
	/// Ends a level step: it moves to the next step and shows the level-up overlay, or, after the
	/// last step, hides the skip button and waits for a tap to start the skill phase.
	/// </summary>
	void NextComplete()
	{
		LevelUpCount++;

		if (LevelUpCount < Data.Length)
		{
			Action action = () =>
			{
				SetDefaultLabel();
				if (FirstReleaseButtonPushed)
				{
					labelTrainingExp.text = Data[LevelUpCount].StartExp.ToString();
					progressBarExp.value = 1f - (float)Data[LevelUpCount].StartExp / (float)Data[LevelUpCount].MaxExp;
					SetRestExp(LevelUpCount, 1f);
				}

				EventDelegate.Set(TouchEventTrigger.onClick, () =>
				                  				               {
					EventDelegate.Set(TouchEventTrigger.onClick, (EventDelegate)null);
					levelUpViews.gameObject.SetActive(false);
					touchPanel.SetActive(false);

					Next ();
				}
				                  );

				touchPanel.SetActive(true);
			};

			// The level-up overlay is animated only when more than one step exists; otherwise the
			// labels are updated straight away.
			if (Data.Length > 1)
			{
				levelUpViews.gameObject.SetActive(true);
				levelUpAnim(levelUpAnimObjs, action, false);
			}
			else
				action();
		}
		else
		{
			changeButton.gameObject.SetActive(false);

			touchPanel.SetActive(true);
			EventDelegate.Set(TouchEventTrigger.onClick, () => 
				{
					EventDelegate.Set(TouchEventTrigger.onClick, (EventDelegate)null);
					touchPanel.SetActive(false);
					Next();
				}
			);
		}
	}

	/// <summary>
	/// Pops each target from zero scale, staggered by 0.05 seconds per index; only the last
	/// target's tween gets callback.Method.Name as its oncomplete message, sent to this component's
	/// GameObject, and the others get an empty name.
	/// </summary>
	void levelUpAnim(Transform[] targetObjs, Action callback ,bool isSkillLevelUp = false)
	{
		for (int i = 0; i < targetObjs.Length; i++)
		{
			var target = targetObjs[i];
			target.localScale = new Vector3(0f ,0f ,1f);
			string functionName = i == targetObjs.Length-1 ? callback.Method.Name : string.Empty;

			iTween.ScaleTo(target.gameObject, iTween.Hash(
				"x", 1f,
				"y", 1f,
				"time", 0.2f,
				"delay", 0.05f * i,
				"islocal", true,
				"oncomplete", functionName,
				"oncompletetarget", this.gameObject,
				"easetype", iTween.EaseType.easeOutBack)
			               );
		}

		ShareAction.Instance.GameAction(ACTION.SSA03_OPEN, isSkillLevelUp ? "SPLevelUp" : "TroopsLevelUp");
	}

	/// <summary>
	/// Next runs while FirstReleaseButtonPushed is still false, so a tween starts normally and the
	/// first NextUpdate then jumps it to the end.
	/// </summary>
	public void OnClickSkipButton()
	{
		if (Skip)
		{
			Skip = false;
			Next();
		}
		FirstReleaseButtonPushed = true;
		changeButton.gameObject.SetActive(false);

		// Runs whichever tap handler is waiting, so one press also moves past the current wait.
		EventDelegate.Execute(TouchEventTrigger.onClick);
	}

	/// <summary>
	/// Delays an action by one frame.
	/// </summary>
	IEnumerator WaitNextFrameAction(Action action)
	{
		yield return null;
		action();
	}

	#region Formatter

	/// <summary>
	/// Builds "start→current / max" in NGUI color tags, with the start taken from Data[0]; any
	/// level at or above MaxLevel is shown as the literal max marker, and isChange colors every
	/// number.
	/// </summary>
	string LevelFormat(string levelNow)
	{
		string beforeValue = string.Empty;
		int nowLevel = int.Parse(Data [0].Level);
		string levelAssetString;
		if (nowLevel >= TroopsData.MaxLevel) {
			levelAssetString = "最大";
		} else
			levelAssetString = nowLevel.ToString ();
		string levelAsset = levelAssetString;
		string resultValue = int.Parse(levelNow) >= TroopsData.MaxLevel ? "最大" : levelNow;

		if (TroopsData.isChange)
		{
			if (LevelUpCount > 0)
			{
				beforeValue = "[" + "0066FF" + "]" + levelAsset + "[-]" +"→[" + "0066FF" + "]" + resultValue + "[-] / [" + "0066FF" + "]" + TroopsData.MaxLevel + "[-]";
			}
			else
			{
				beforeValue = "[" + "0066FF" + "]" + levelAsset + "[-] / [" + "0066FF" + "]" + TroopsData.MaxLevel + "[-]";
			}
		}
		else
		{
			if (LevelUpCount > 0)
			{
				beforeValue = levelAsset + "→[" + "0066FF" + "]" + resultValue + "[-] / " + TroopsData.MaxLevel;
			}
			else
			{
				beforeValue = levelAsset + " / " + TroopsData.MaxLevel;
			}
		}
		return "["  + "504020" + "]" + beforeValue + "[-]";
	}

	string attackFormat(string attack)
	{
		string beforeValue = string.Empty;
		if (LevelUpCount > 0)
		{
			beforeValue = Data[0].Attack + "→[" + "0066FF" + "]" + attack + "[-]";
		}
		else
		{
			beforeValue = attack;
		}
		return "["  + "504020" + "]" + beforeValue + "[-]";
	}

	/// <summary>
	/// Unlike attack and sortie gauge, the arrow is shown only when the value differs from the
	/// first step.
	/// </summary>
	string basePopulationFormat(string population)
	{
		string beforeValue = string.Empty;
		string firstValue = Data[0].BaseMaxPopulation.ToString();
		if (LevelUpCount > 0 && firstValue != population)
		{
			beforeValue = Data[0].BaseMaxPopulation + "→[" + "0066FF" + "]" + population + "[-]";
		}
		else
		{
			beforeValue = population;
		}
		return "["  + "504020" + "]" + beforeValue + "[-]";
	}

	string populationLostFormat(string populationLost)
	{
		string beforeValue = string.Empty;
		string firstValue = Data[0].PopulationLost.ToString();
		if (LevelUpCount > 0 && firstValue != populationLost)
		{
			beforeValue = Data[0].PopulationLost + "→[" + "0066FF" + "]" + populationLost + "[-]";
		}
		else
		{
			beforeValue = populationLost;
		}
		return "["  + "504020" + "]" + beforeValue + "[-]";
	}

	string sortieGaugeFormat(string sortieGauge)
	{
		string beforeValue = string.Empty;
		if (LevelUpCount > 0)
		{
			beforeValue = Data[0].SortieGauge + "→[" + "0066FF" + "]" + sortieGauge + "[-]";
		}
		else
		{
			beforeValue = sortieGauge;
		}
		return "["  + "504020" + "]" + beforeValue + "[-]";
	}

	/// <summary>
	/// Sums AtStartRestExp for steps 0 to levelUp, taking only the fraction atRestExp of the last
	/// one; for example, steps of 300 and 200 with levelUp 1 and 0.5 give 400, so with Rest 500 the
	/// label reads 100.
	/// </summary>
	void SetRestExp(int levelUp, float atRestExp = 1f)
	{
		float value = 0;
		for (int i = 0; i <= levelUp; i++)
		{
			value += (Data[i].AtStartRestExp*(i == levelUp?atRestExp:1f));
		}
		labelRestExp.text = Mathf.Floor(Rest - value).ToString();
	}

	/// <summary>
	/// The index is clamped because LevelUpCount equals Data.Length during the skill phase.
	/// </summary>
	string GetCurrentSkillLevelText()
	{
		if (TroopsData.SpecialAttackParam == null)
			return "[" + "504020" + "]" + "--" + "[-]";

		int lv = LevelUpCount;
		if (lv >= Data.Length)
			lv = Data.Length - 1;

		int beforeLevelAsset = int.Parse (Data [lv].MaximumSkillLevel);
		// Example: MaximumSkillLevel "5", two skill level-ups and index 1 give "3→4".
		string resultLevelAsset = (beforeLevelAsset - SkillLevelUpCount + SkillLevelUpIndex).ToString();
		int startLevelAsset = beforeLevelAsset - SkillLevelUpCount;
		string beforeValue = string.Empty;
		if (SkillLevelUpIndex > 0)
		{
			beforeValue = startLevelAsset.ToString() + "→[" + "0066FF" + "]" + resultLevelAsset + "[-]";
		}
		else
		{
			beforeValue = startLevelAsset.ToString();
		}
		return "["  + "504020" + "]" + beforeValue + "[-]";
	}
	#endregion

	/// <summary>
	/// One level step: display strings for that level plus the experience range its tween runs
	/// over, from NowExp to StartExp.
	/// </summary>
	public class TroopsLevelUpData
	{
		public string Level;
		public string MaximumSkillLevel;
		public string Attack;
		public string BaseMaxPopulation;
		public string PopulationLost;
		public string SortieGauge;
		public int NowExp;
		public int StartExp;
		public int MaxExp;

		[Obsolete("Don't use.")]
		public TroopsLevelUpData(string level = "1",
		                         string maximumSkillLevel = "1",
		                   string attack = "10",
		                   string sortieGauge = "100",
		                   int nowExp = 1000,
		                   int startExp = 0,
		                   int maxExp = 10000
		) {
			Level = level;
			MaximumSkillLevel = maximumSkillLevel;
			Attack = attack;
			SortieGauge = sortieGauge;
			NowExp = nowExp;
			StartExp = startExp;
			MaxExp = maxExp;
			BaseMaxPopulation = "0";
			PopulationLost = "0";
		}
		
		public TroopsLevelUpData(string level = "1",
		                         string maximumSkillLevel = "1",
		                   string attack = "10",
		                   string basePopulation = "0",
		                   string populationLost = "0",
		                   string sortieGauge = "100",
		                   int nowExp = 1000,
		                   int startExp = 0,
		                   int maxExp = 10000
		                         ) {
			Level = level;
			MaximumSkillLevel = maximumSkillLevel;
			Attack = attack;
			BaseMaxPopulation = basePopulation;
			PopulationLost = populationLost;
			SortieGauge = sortieGauge;
			NowExp = nowExp;
			StartExp = startExp;
			MaxExp = maxExp;
		}
		/// <summary>
		/// The experience this step consumes, the amount its tween runs down by.
		/// </summary>
		public int AtStartRestExp
		{
			get
			{
				return NowExp - StartExp;
			}
		}

	}

}
