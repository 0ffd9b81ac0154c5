/*
 * HP gauge showing an element or crown icon, an HP slider and an optional troops icon, scaled
 * through the inherited myTransform. Awake hides the widgets. The gauge appears the first time
 * targetHPPara is set below 1. SetTroopsIcon records troops data so later SetActive calls also
 * show the troops icon.
 */
using UnityEngine;

public class GUI_BattleB_HPGauge : GUI_WorldToScreenPointObject
{
	/// <summary>
	/// Set only by SetTroopsIcon; SetActive uses it to decide whether the troops icon may be shown.
	/// </summary>
	private bool deathCount;

	public UISprite elementTypeSprite;

	public UISlider hpSlider;

	public UISprite hpSliderColor;

	[SerializeField]
	private UISprite troopsIconSprite;

	[SerializeField]
	private UILabel troopsLevelLabel;

	private bool isActive;

	public bool isCrown
	{
		set
		{
			if (value)
			{
				elementTypeSprite.spriteName = "Crown_01";
			}
			else
			{
				elementTypeSprite.spriteName = GUI_SpriteName.Instance.GetElementType(Share.ELEMENT_TYPE.NONE);
			}
		}
	}

	public float scale
	{
		set
		{
			myTransform.localScale = Vector3.one * value;
		}
	}

	public Color color
	{
		get
		{
			return hpSliderColor.color;
		}
		set
		{
			hpSliderColor.color = value;
		}
	}

	public bool isInRange
	{
		get
		{
			return isActive;
		}
		private set
		{
			isActive = value;
		}
	}

	/// <summary>
	/// Hides the base member and toggles child widgets rather than this GameObject, then records
	/// the state in isInRange.
	/// </summary>
	public new void SetActive(bool flag)
	{
		elementTypeSprite.gameObject.SetActive(flag);
		hpSlider.foregroundWidget.gameObject.SetActive(flag);
		hpSlider.backgroundWidget.gameObject.SetActive(flag);
		troopsIconSprite.gameObject.SetActive(flag && deathCount);
		isInRange = flag;
	}

	public float targetHPPara
	{
		get
		{
			return hpSlider.value;
		}
		set
		{
			hpSlider.value = value;
			// Only values below 1 reveal the gauge; setting 1 later does not hide it.
			if (hpSlider.value < 1f)
			{
				SetActive(true);
			}
		}
	}

	/// <summary>
	/// Also resets the child widgets, so a later reactivation starts hidden until HP drops.
	/// </summary>
	public void Remove()
	{
		base.gameObject.SetActive(false);
		SetActive(false);
	}

	protected override void Awake()
	{
		base.Awake();
		SetActive(false);
	}

	public void SetTroopsIcon(Share.TroopsData enemyTroops)
	{
		if (enemyTroops != null)
		{
			troopsIconSprite.setTroopsIcon(enemyTroops.TroopsNo);
			troopsIconSprite.gameObject.SetActive(true);
			troopsLevelLabel.text = enemyTroops.Level.ToString();
			deathCount = true;
		}
	}
}
