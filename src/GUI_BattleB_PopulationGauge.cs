/*
 * HUD gauge for population and SP in battle. Each setter stores its value and immediately updates
 * its label, bar or effect. ratioPopulation, ratioCost and mode also recolour the population bar
 * through CheckSortiePossible. mode additionally tints the active effect of every troop slot held
 * by the GUI_BattleB_Properties singleton.
 */
using System;
using UnityEngine;

public class GUI_BattleB_PopulationGauge : MonoBehaviour
{
	/// <summary>GUI_BattleB_Propertiesが持たせる値: 最大部隊数, バトル総時間, エストックと連続Box戦のフラグ, カウンターストック数, エストック率.</summary>
	public long maxCountValue;
	public float battleTotalTime;
	public bool isStockEstoc;
	public bool isContinueBox;
	public long stockCounter;
	public float cutEstocRate;

	public UISprite sortieUnitImage;

	[SerializeField]
	private UILabel PopulationLabel;

	[SerializeField]
	private UIProgressBar PopulationBar;

	[SerializeField]
	private GUI_BattleB_SortieSplit sortieSplit;

	private long _population;

	[SerializeField]
	[Range(0f, 1f)]
	private float _ratioPopulation;

	[SerializeField]
	[Range(0f, 1f)]
	private float _ratioCost;

	[SerializeField]
	private Share.SORTIE_MODE _mode;

	[SerializeField]
	private UISprite activeEffect;

	[SerializeField]
	private bool activeEffectFlag;

	[SerializeField]
	private UILabel SPLabel;

	[SerializeField]
	private UIProgressBar SPBar;

	private long _SP;

	[Range(0f, 1f)]
	[SerializeField]
	private float _SPRate;

	[SerializeField]
	private ParticleSystem particleFire;

	public long population
	{
		get
		{
			return _population;
		}
		set
		{
			_population = value;
			// "#,###0" gives grouped digits and at least one digit; for example, 1234 becomes
			// "1,234" and 0 becomes "0".
			PopulationLabel.text = $"{value:#,###0}";
		}
	}

	public float ratioPopulation
	{
		get
		{
			return _ratioPopulation;
		}
		set
		{
			_ratioPopulation = value;
			PopulationBar.value = value;
			CheckSortiePossible();
		}
	}

	public float ratioCost
	{
		get
		{
			return _ratioCost;
		}
		set
		{
			_ratioCost = value;
			// Passes the cost ratio to sortieSplit before the bar colour is rechecked.
			sortieSplit.SetSplit(value);
			CheckSortiePossible();
		}
	}

	public Share.SORTIE_MODE mode
	{
		get
		{
			return _mode;
		}
		set
		{
			_mode = value;
			// NORMAL gives white, ALERT and LIMIT give red, and any other value keeps white.
			Color @white = Color.white;
			switch (value)
			{
			case Share.SORTIE_MODE.NORMAL:
				@white = Color.white;
				break;
			case Share.SORTIE_MODE.ALERT:
				@white = Color.red;
				break;
			case Share.SORTIE_MODE.LIMIT:
				@white = Color.red;
				break;
			}
			CheckSortiePossible();
			GUI_BattleB_UnitSlot[] slots = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.troopsSlots;
			foreach (GUI_BattleB_UnitSlot gUI_BattleB_UnitSlot in slots)
			{
				gUI_BattleB_UnitSlot.activeEffect.color = @white;
			}
		}
	}

	/// <summary>
	/// The bar turns red when the population ratio is below the cost ratio or the mode is LIMIT,
	/// and cyan otherwise; for example, 0.4 against 0.5 is red, while 0.5 against 0.5 is cyan.
	/// </summary>
	private void CheckSortiePossible()
	{
		PopulationBar.foregroundWidget.color = ((!(_ratioPopulation >= _ratioCost) || _mode == Share.SORTIE_MODE.LIMIT) ? Color.red : Color.cyan);
	}

	public bool isActiveEffectFlag
	{
		get
		{
			return activeEffectFlag;
		}
		set
		{
			activeEffectFlag = value;
			activeEffect.gameObject.SetActive(value);
		}
	}

	public long SP
	{
		get
		{
			return _SP;
		}
		set
		{
			_SP = value;
			SPLabel.text = $"{value:#,###0}";
		}
	}

	public float SPRate
	{
		get
		{
			return _SPRate;
		}
		set
		{
			_SPRate = value;
			SPBar.value = value;
		}
	}

	/// <summary>
	/// The getter reports whether the particle system is playing; the setter plays it or stops it.
	/// </summary>
	public bool particleFireFlag
	{
		get
		{
			return particleFire.isPlaying;
		}
		set
		{
			if (value)
			{
				particleFire.Play();
			}
			else
			{
				particleFire.Stop();
			}
		}
	}
}
