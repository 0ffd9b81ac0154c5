using UnityEngine;

public class GUI_BattleB_ScoutParamView : GUI_WorldToScreenPointObject
{
	// Rarity
	[SerializeField]
	private UISprite rarity_sprite_ ;

	// Rarity
	public Share.RARITY Rarity
	{
		// Write-only: the rarity is applied to the sprite, not stored.
		set
		{
			rarity_sprite_.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber( value ) ;
		}
	}

	// Unit Lv
	[SerializeField]
	private UILabel label_Lv_ ;

	// Unit Lv
	public int Level
	{
		set
		{
			// A level of 12 displays as "Lv.12".
			label_Lv_.text = "Lv." + value.ToString() ;;
		}
	}

	// Hide
	public void Hide()
	{
		// Simply deactivate our game object
		gameObject.SetActive( false ) ;
	}
}
