/*
 * Small troop badge with four sprites: icon, rarity, attack type and element. Both setData
 * overloads fill them the same way. The TroopsData overload reads rarity from PLVMaster.Rarity,
 * while the TroopsInformation overload reads its own rarity value. A null argument sets all four
 * sprites to "none".
 */
using UnityEngine;
using Share;

public class GUI_TownB_SmallUnitView : MonoBehaviour {

	//! @note Inspectorでアタッチしてもらうやーつら
	[SerializeField] UISprite m_troopIcon;		//< 家臣のアイコン
	[SerializeField] UISprite m_rarity;			//< レアリティ
	[SerializeField] UISprite m_attackType;		//< どんな攻撃かっていう属性デスね
	[SerializeField] UISprite m_elementType;	//< どんな属性かってデスね

	//@基本情報の割り当て
	public void setData(TroopsData data)
	{
		GUI_SpriteName name = GUI_SpriteName.Instance;
		
		// A null troop blanks all four sprites instead of reading from data.
		if (data != null) {
			GUI_UISpriteExtension.setTroopsIcon (m_troopIcon, data.TroopsNo);
			m_rarity.spriteName = name.GetUnitRarityNumber(data.PLVMaster.Rarity);
			m_attackType.spriteName = name.GetAttackType(data.PLVMaster.AttackType);
			m_elementType.spriteName = name.GetElementType(data.PLVMaster.ElementType);
		}
		else
		{
			m_troopIcon.spriteName = "none";
			m_rarity.spriteName = "none";
			m_attackType.spriteName = "none";
			m_elementType.spriteName = "none";
		}
		
	}
	/// <summary>
	/// Same as the TroopsData overload, except that rarity comes from data.rarity rather than from
	/// PLVMaster.
	/// </summary>
	public void setData(TroopsInformation data)
	{
		GUI_SpriteName name = GUI_SpriteName.Instance;
		
		if (data != null) {
			GUI_UISpriteExtension.setTroopsIcon (m_troopIcon, data.TroopsNo);
			m_rarity.spriteName = name.GetUnitRarityNumber(data.rarity);
			m_attackType.spriteName = name.GetAttackType(data.PLVMaster.AttackType);
			m_elementType.spriteName = name.GetElementType(data.PLVMaster.ElementType);
		}
		else
		{
			// The same "none" blanking as the other overload applies to a null TroopsInformation.
			m_troopIcon.spriteName = "none";
			m_rarity.spriteName = "none";
			m_attackType.spriteName = "none";
			m_elementType.spriteName = "none";
		}
		
	}

	//@起動時
	void Start ()
	{
		 
	}
	
	//@更新
	void Update ()
	{
		 
	}
}
