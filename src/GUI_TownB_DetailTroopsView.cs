/*
 * Fills a side panel with one troop's details. Awake builds a single unit simple view from a
 * prefab and forwards its long press through longPressedEvt. setTroopsData then writes the rarity,
 * skill and experience rows and the stat labels. Its second overload compares current stats with
 * the stats a weapon would give and shows "before → after" values. Because setTroopsData writes
 * into the view that Awake creates, Awake must have run before data is set. The type property
 * switches the header text and the rate row between combining and equipping.
 */
using evrovel.unity;
using Share;
using System;
using UnityEngine;

/// <summary>
/// 右のサイドの家臣詳細情報
/// </summary>
public class GUI_TownB_DetailTroopsView : MonoBehaviour
{
	//--------------------------------------
	//! @brief Innerの扱うクラスや列挙型
	//--------------------------------------
	[Serializable]
	class Setup
	{
		/// <summary>
		/// Parent that setupSimpleView clears of all its children before creating the prefab
		/// instance under it.
		/// </summary>
		public UISprite parentSimpleView = null;
		public GUI_TownB_UnitSimpleView prefab = null;
	}

	/// <summary>
	/// ビュータイプの切り替え
	/// </summary>
	public enum ViewType
	{
		combine = 0,
		equipment = 1
	}

	//--------------------------------------
	//! @brief Inspectorでアタッチするもの
	//--------------------------------------

	[SerializeField] private Setup m_setup = null;

	/// <summary>
	/// Only the type setter updates the rate object and the header label; a value that reaches this
	/// field some other way leaves them as they were.
	/// </summary>
	[SerializeField] private ViewType m_type;
	//@内容
	[SerializeField] private UILabel m_changeLabel;
	[SerializeField] private UILabel m_rarityLabel;
	[SerializeField] private UILabel m_skillLabel;
	[SerializeField] private UILabel m_attackLabel;
	[SerializeField] private UILabel m_costLevelLabel;
	[SerializeField] private UILabel m_maxLabel;
	[SerializeField] private UILabel m_recoverLabel;
	[SerializeField] private UILabel m_speedLabel;
	[SerializeField] private GameObject m_rateObject;
	[SerializeField] private UILabel m_magicLabel;
	[SerializeField] private UIProgressBar m_levelBar;
	private GUI_TownB_UnitSimpleView m_simpleView;

	/// <summary>
	/// Raised from the lambda in observeEvt without a null check, so a handler should be attached
	/// before the simple view can be long-pressed.
	/// </summary>
	public event Action<TroopsData> longPressedEvt = null;		//< 長押しされた時の処理をいろんなとこに知らせる

	public ViewType type {
		get { return m_type;}
		set {
			m_type = value;
			// The rate row is visible only in combine mode.
			m_rateObject.SetActive (value == ViewType.combine);
			m_changeLabel.text = value == ViewType.combine ? "強化する武将" : "装備する武将";
		}
	}

	//--------------------------------------
	//! @brief 家臣表示の割り当て
	//--------------------------------------

	/// <summary>
	/// 家臣のデータを割り当てて表示
	/// </summary>
	public void setTroopsData(TroopsData data)
	{
		//@一般的な情報の割り当て処理
		updateBasicInfo (data);

		//@基本的なステータスの割り当て
		setParameter (m_attackLabel, data.Attack);
		// Stats with a bonus show it in parentheses when it is non-zero. For example, level 30
		// with bonus 5 reads "30(+5)" in green.
		setParameter (m_costLevelLabel, data.Level, data.bonusLevel);
		setParameter (m_maxLabel, data.PLVMaster.BasePopulation, data.bonusPopulation);
		setParameter (m_recoverLabel, data.PLVMaster.UsePopulation, data.bonusPopulationLost);
		setParameter (m_speedLabel, data.PLVMaster.SortieGauge, data.bonusSortieGauge);
	}

	/// <summary>
	/// 武器をシュミレートして家臣のデータを表示
	/// </summary>
	public void setTroopsData(TroopsData data, WeaponParameterInformation parameter)
	{
		updateBasicInfo (data);
		
		// With no weapon to simulate, plain values are shown and bonuses are ignored.
		if(parameter == null)
		{
			setParameter (m_attackLabel, data.Attack);
			setParameter (m_costLevelLabel, data.Level);
			setParameter (m_maxLabel, data.PLVMaster.BasePopulation);
			setParameter (m_recoverLabel, data.PLVMaster.UsePopulation);
			setParameter (m_speedLabel, data.PLVMaster.SortieGauge);
		}
		else
		{
			// Attack, base population and sortie gauge treat a rise as good. Population use passes
			// false, so a drop in it is shown in green.
			equipmentSimulate (m_attackLabel, data.Attack, data.GetAttackWithWeapon(parameter), true);
			// Level is not affected by a weapon and is always shown plainly here.
			setParameter (m_costLevelLabel, data.Level);
            			equipmentSimulate (m_maxLabel, data.PLVMaster.BasePopulation, data.GetBasePopulationWithWeapon(parameter), true);
			equipmentSimulate (m_recoverLabel, data.PLVMaster.UsePopulation, data.GetPopulationLostWithWeapon(parameter), false);
			equipmentSimulate (m_speedLabel, data.PLVMaster.SortieGauge, data.GetSortieGaugeWithWeapon(parameter), true);
		}
	}

	/// <summary>
	/// 起動
	/// </summary>
	private void Awake()
	{
		// Creates the simple view that updateBasicInfo writes into on every setTroopsData call.
		setupSimpleView ();
	}

	/// <summary>
	/// GUI_TownB_UnitSimpleViewの生成処理
	/// </summary>
	private void setupSimpleView()
	{
		// Clearing first leaves exactly one simple view under the parent.
		Utils.DestroyAllChildren (m_setup.parentSimpleView);
		m_simpleView = Gui.Root.InstantiatePrefab (m_setup.prefab.gameObject, m_setup.parentSimpleView.transform).GetComponent<GUI_TownB_UnitSimpleView> ();
		m_simpleView.transform.localPosition = Vector3.zero;
		m_simpleView.name = m_setup.prefab.name;
		m_simpleView.addDepth (5);
		m_simpleView.addButtonComponent ();
		m_simpleView.Type = GUIEnum.UnitSimpleViewType.withWeapon;

		observeEvt ();
	}

	/// <summary>
	/// 長押しなどのイベントの監視
	/// </summary>
	private void observeEvt()
	{
		// userdata is cast with as, so handlers receive null when it is not a TroopsData.
		m_simpleView.onLongPressed += (ui) => { longPressedEvt(ui.userdata as TroopsData); };
	}

	/// <summary>
	/// 基本情報の割り当て
	/// </summary>
	private void updateBasicInfo(TroopsData data)
	{
		//@家臣ビューの情報を入れとく
		m_simpleView.setDataFromTroopsInfo (data, false);

		TroopsInformation info = data;

		//@レアリティ
		string rarity = data.isDecideRarity == true ? "最大" : data.PLVMaster.Rarity.ToString ();
		// Rarity 3 with a maximum of 5 reads "3/5". A decided rarity reads "最大/5" in the max
		// color.
		m_rarityLabel.text = string.Format ("{0}/{1}", rarity, data.maxTroopRarity);
		if (data.isDecideRarity) {
			m_rarityLabel.color = Gui.Pallet.max;
		} else if (data.isRareRarity) {
			m_rarityLabel.color = Gui.Pallet.rare;
		} else {
			m_rarityLabel.color = Gui.Pallet.normal;
		}

		//@スキル
		var skill = info.SpecialAttackParam;
		// A missing skill, or one whose consumeCount is 0, is shown as "--/--".
		if(skill != null && skill.consumeCount != 0)
		{
			m_skillLabel.color = data.isLevelMaxSkill == true ? Gui.Pallet.max : Gui.Pallet.normal;
			m_skillLabel.text = string.Format ("{0}/{1}", data.SkillLevel, skill.SkillMaxLevel);
		}
		else
		{
			m_skillLabel.color = Gui.Pallet.normal;
			m_skillLabel.text = "--/--";
		}

		//@経験値
		if(data.IsMaxLevel == false)
		{
			m_magicLabel.text = data.Exp.ToString ();
			var request = ShareTroopsDB.Instance.GetTotalExpRequireNextLevelUp (data.PLVMaster.Rarity, data.TroopsNo, data.Level);
			// A required amount of 0 is replaced by 10000 so the division below cannot divide by
			// zero.
			if(request == 0){
				//@0除算の回避
				request = 10000;
			}
			// The bar shows one minus the ratio. Exp 300 with a requirement of 1000 gives 0.7.
			m_levelBar.value = 1f - (float)data.Exp / (float)request;
		}
		else
		{
			m_magicLabel.text = "--";
			// At max level the experience reads "--" and the bar is empty.
			m_levelBar.value = 0f;
		}
	}

	/// <summary>
	/// ステータスの割り当て
	/// </summary>
	private void setParameter(UILabel label, int parameter)
	{
		label.color = Gui.Pallet.normal;
		label.text = parameter.ToString ();
	}
	private void setParameter(UILabel label, int parameter, int bonus)
	{
		// A non-zero bonus is shown in green with its sign, so bonus -3 reads "12(-3)".
		label.color = bonus != 0 ? Gui.Pallet.greenL55 : Gui.Pallet.normal;
		string prefix = bonus != 0 ? "{0}({1:+#;-#})" : "{0}";
		label.text = string.Format (prefix, parameter, bonus);
	}

	/// <summary>
	/// ステータスのシュミレートを割り当て
	/// </summary>
	private void equipmentSimulate(UILabel label, int now, int change, bool isPlusIsGood = true)
	{
		// An unchanged value is shown plainly, with no arrow.
		if (now == change) {
			label.color = Gui.Pallet.normal;
			label.text = now.ToString ();
			return;
		}

		// The sign of the difference picks the color. With isPlusIsGood true, a rise uses greenL55
		// and a fall uses down; with false, the colors swap.
		int def = change - now;
		string prefix = Utils.UILabelColorText(Gui.Pallet.normal);
		Color colorChange = isPlusIsGood == true ? Gui.Pallet.down : Gui.Pallet.greenL55;
		Color colorContinue = isPlusIsGood == true ? Gui.Pallet.greenL55 : Gui.Pallet.down;
		if(0 < def)
		{
			prefix = Utils.UILabelColorText(colorContinue);
		}
		else if(def < 0)
		{
			prefix = Utils.UILabelColorText(colorChange);
		}
        
		label.color = Color.white;
		// NGUI color tags are used here. For 100 → 120, the 100 is written in the normal color and
		// the 120 in the chosen color, and the two [-] close both pushed colors.
		label.text = string.Format("{0}{1}　→　{2}{3}[-][-]", Utils.UILabelColorText(Gui.Pallet.normal), now, prefix, change);
	}
}
