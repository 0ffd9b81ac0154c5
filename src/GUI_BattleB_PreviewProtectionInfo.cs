/*
 * A world-anchored info label for one troop: the write-only SetData fills its icon, rarity, attack
 * type, element and level, and SetCT sets the CT text separately.
 */
using UnityEngine;

public class GUI_BattleB_PreviewProtectionInfo : GUI_WorldToScreenPointObject
{
	[SerializeField]
	private UILabel TextTroopCT;

	[SerializeField]
	private UISprite SpriteIcon;

	[SerializeField]
	private UISprite SpriteRarity;

	[SerializeField]
	private UISprite SpriteAttack;

	[SerializeField]
	private UISprite SpriteAttribute;

	[SerializeField]
	private UILabel TextLevel;

	protected override void Awake()
	{
		base.Awake();
	}

	public Share.TroopsData SetData
	{
		set
		{
			SpriteIcon.setTroopsIcon(value.TroopsNo);
			// Sprite names come from the troop's PLVMaster values, looked up through
			// GUI_SpriteName.
			SpriteRarity.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber(value.PLVMaster.Rarity);
			SpriteAttack.spriteName = GUI_SpriteName.Instance.GetAttackType(value.PLVMaster.AttackType);
			SpriteAttribute.spriteName = GUI_SpriteName.Instance.GetElementType(value.PLVMaster.ElementType);
			// Level 5 shows as Lv.5.
			TextLevel.text = "Lv." + value.Level;
		}
	}

	public int SetCT
	{
		set
		{
			TextTroopCT.text = value.ToString();
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
