/*
 * A world-anchored panel listing attacking and defending troops in fixed slot rows; both
 * write-only properties pass their array to SetData, which fills the slots in order.
 */
using UnityEngine;

public class GUI_BattleB_PreviewWallInfo : GUI_WorldToScreenPointObject
{
	[System.Serializable]
	private class WallUnitSlot
	{
		public UISprite unitImage;

		public UISprite elementType;
	}

	[SerializeField]
	private WallUnitSlot[] AttackSlots;

	[SerializeField]
	private WallUnitSlot[] DefenceSlots;

	public Share.TroopsData[] SetAttackData
	{
		set
		{
			SetData(AttackSlots, value);
		}
	}

	public Share.TroopsData[] SetDefenceData
	{
		set
		{
			SetData(DefenceSlots, value);
		}
	}

	private void SetData(WallUnitSlot[] aSlots, Share.TroopsData[] aList)
	{
		for (int i = 0; i < aSlots.Length; i++)
		{
			WallUnitSlot wallUnitSlot = aSlots[i];
			// Troops past the slot count are ignored, and slots past the array are hidden below;
			// with 3 slots and 2 troops, slot index 2 is hidden.
			if (i < aList.Length)
			{
				wallUnitSlot.unitImage.setTroopsIcon(aList[i].TroopsNo);
				wallUnitSlot.elementType.spriteName = GUI_SpriteName.Instance.GetElementType(aList[i].PLVMaster.ElementType);
			}
			wallUnitSlot.unitImage.gameObject.SetActive(i < aList.Length);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
