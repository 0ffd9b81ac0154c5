/*
 * Shows one obtained troop as icon, element, attack type and rarity sprites. Awake blanks the
 * three type sprites, and Open fills all four from troopsData, which must be set beforehand. Clear
 * blanks all four again.
 */
using UnityEngine;

public class GUI_BattleB_TroopsGetSlot : MonoBehaviour {

	//==============================
	// パラメーター
	//==============================
	#region -- パラメーター --
	[SerializeField]
	private UISprite m_troopsIconSprite = null;					// 部隊アイコンスプライト
	[SerializeField]
	private UISprite m_troopsTypeSprite = null;					// 部隊の属性タイプスプライト
	[SerializeField]
	private UISprite m_troopsAttackTypeSprite = null;			// 部隊の攻撃タイプスプライト
	[SerializeField]
	private UISprite m_troopsStarSprite = null;					// 部隊星スプライト
	public Share.TroopsData troopsData;
	public bool isNew;
	#endregion パラメーター
	//==============================
	// 関数
	//==============================
	#region -- 関数 --
	// 初期化
	private void Awake()
	{	
		// The icon is left as authored here; only Clear also resets it.
		m_troopsTypeSprite.spriteName = "none";
		m_troopsAttackTypeSprite.spriteName = "none";
		m_troopsStarSprite.spriteName = "none";
	}
	
	// 表示
	public void Open()
	{
		// The icon is taken from the master TroopsID; a null troopsData fails on this line.
		m_troopsIconSprite.setTroopsIcon( troopsData.PLVMaster.TroopsID );
		m_troopsTypeSprite.spriteName = GUI_SpriteName.Instance.GetElementType( troopsData.PLVMaster.ElementType );
		m_troopsAttackTypeSprite.spriteName = GUI_SpriteName.Instance.GetAttackType( troopsData.PLVMaster.AttackType );
		m_troopsStarSprite.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber( troopsData.PLVMaster.Rarity );
	}
	
	// 消去
	public void Clear()
	{
		m_troopsIconSprite.spriteName = "none";
		m_troopsTypeSprite.spriteName = "none";
		m_troopsAttackTypeSprite.spriteName = "none";
		m_troopsStarSprite.spriteName = "none";
	}
	#endregion 関数

}
