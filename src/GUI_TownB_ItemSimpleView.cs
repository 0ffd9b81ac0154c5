/*
 * A list cell that shows one weapon, crystal, material, ticket or recipe: the name goes into the
 * word-wrapping label, and the icon and count go to obj_ItemInfoViewS. Each set method stores the
 * source object in userdata, passes it to the info view and sets the name. Weapons and recipes
 * also fill the equip-condition labels through setCondition; the other kinds hide that block.
 * isSelect tints treeView and the name and tells the info view whether it is in use. The depth
 * overrides keep the info view one step above the cell's own widget.
 */
using UnityEngine;
using System.Text;

public class GUI_TownB_ItemSimpleView : GUI_TownB_SimpleView {
	
	[SerializeField] kgConvertWordWrap wrap_Text; //=アイテム名のポジション調整用
	
	[SerializeField] UIWidget widget_Condition;
	[SerializeField] UILabel label_InfoText;
	[SerializeField] UILabel[] label_Condition;
	
	[SerializeField] GUI_TownB_ItemInfoViewS obj_ItemInfoViewS;
	
	bool isSelected = false;
	public bool isSelect {
		get{ return isSelected;}
		// Selection drives three things at once: the info view's isUsing flag, the treeView colour
		// taken from the info view's palette, and the name colour (white when selected, gray
		// otherwise).
		set{
			isSelected = value;
			obj_ItemInfoViewS.isUsing = isSelected;
			treeView.color = isSelected ? obj_ItemInfoViewS.Colors.Enable : obj_ItemInfoViewS.Colors.Disable;
            wrap_Text.color = isSelected ? Color.white : Color.gray;
		}
	}
	
	/// <summary>Whether a count of zero is drawn in the disabled colour; the item list turns it on for every reused cell.</summary>
	public bool isCountZeroTextColor { get; set; }
	
	public int count 
	{
		// Nothing is cached here, so this always reads the info view's current _storeNum.
		get{ return obj_ItemInfoViewS._storeNum;}
	}
	
	// 武器
	public void setWeapon( Share.WeaponParameterInformation obj, Share.SUCCESS_GRADE eGrade, int nNum, bool isMissingWeapon=true )
	{
		userdata = obj;
		obj_ItemInfoViewS.setWeapon( obj, eGrade,nNum,isMissingWeapon );
		wrap_Text.txt = obj.weaponName;
		
		setCondition(obj);
	}
	
	// 武器 (one weapon shown alone, e.g. the equipped one: NORMAL grade, no count box)
	public void setWeapon( Share.WeaponParameterInformation obj )
	{
		// Passes -1 as the count and keeps isMissingWeapon at its default of true.
		setWeapon( obj, Share.SUCCESS_GRADE.NORMAL, -1 );
	}
	
	// クリスタル
	public void setCrystal( Share.CrystalParameterInformation obj )
	{
		userdata = obj;
		wrap_Text.txt = obj.str_Name;
		obj_ItemInfoViewS.setCrystal( obj );
		// The block is hidden explicitly because setCondition turns it on, and the same cell may
		// have shown a weapon before.
		widget_Condition.gameObject.SetActive(false);
	}
	
	// 素材
	public void setItemMaterial( Share.ItemMaterialParameterInformation obj,int count )
	{
		userdata = obj;
		wrap_Text.txt = obj.name;
		obj_ItemInfoViewS.setItemMaterial( obj, count );
		widget_Condition.gameObject.SetActive(false);
	}
	
	// チケット
	public void setItemTicket( Share.TicketInformation obj, int count)
	{
		userdata = obj;
		wrap_Text.txt = obj.Name;
		obj_ItemInfoViewS.setItemTicket( obj, count );
		widget_Condition.gameObject.SetActive(false);
	}
	
	// レシピ
	public void setRecipe( Share.WeaponRecipeParameterInformation obj_recipe, bool isNeedMaterial )
	{
		userdata = obj_recipe;
		obj_ItemInfoViewS.setRecipe(obj_recipe, isNeedMaterial);
		wrap_Text.txt = obj_recipe.WeaponInfo.weaponName;
		setCondition(obj_recipe.WeaponInfo);
	}
	
	/// <summary>
	/// Turns the condition block on, then shows either one no-condition line or one label per slot
	/// for slots 0 and 1. It expects at least two entries in both obj.Conditions and
	/// label_Condition. A slot whose type is NONE hides its label. Otherwise the text is the
	/// numbered prefix plus a name from ShareTroopsDB, chosen by type. For example, slot 0 with
	/// ELEMENT gives the "装備条件1：" prefix followed by ElementStr of the Condition value. A type
	/// outside the three cases gets only the prefix.
	/// </summary>
	public void setCondition(Share.WeaponParameterInformation obj)
	{
		widget_Condition.gameObject.SetActive(true);
		if (obj.isNoCondition()) {
			var condition = label_Condition[0];
			condition.gameObject.SetActive(true);
			condition.text = "装備条件：無し";
			var condition2 = label_Condition[1];
			// The second label is hidden so a condition left over from an earlier weapon doesn't
			// stay visible.
			condition2.gameObject.SetActive(false);
			return;
		}
		for (int i = 0; i < 2; i++) {
			var c = obj.Conditions[i];
			var l = label_Condition[i];
			if (c.TypeEnum == Share.WEAPON_CONDITION_TYPE.NONE) {
				l.gameObject.SetActive(false);
				continue;
			}
			l.gameObject.SetActive (true);
			
			var stringBuilder = new System.Text.StringBuilder ();
			
			stringBuilder.AppendFormat ("装備条件{0}：", i + 1);
			
			var troopsDB = ShareTroopsDB.instance;
			switch (c.TypeEnum) {
				//属性
			case Share.WEAPON_CONDITION_TYPE.ELEMENT :
				stringBuilder.Append (troopsDB.ElementStr ((Share.ELEMENT_TYPE)c.Condition));
				break;
				//攻撃タイプ
			case Share.WEAPON_CONDITION_TYPE.ATTACK_TYPE :
				stringBuilder.Append (troopsDB.AttackIconStr ((Share.ATTACK_ICON_TYPE)c.Condition));
				break;
				//職種
			case Share.WEAPON_CONDITION_TYPE.TROOPS_TYPE :
				stringBuilder.Append (troopsDB.TroopsTypeStr ((Share.TROOPS_TYPE)c.Condition));
				break;
			}
			
			l.text = stringBuilder.ToString ();
		}
	}
	
	/// <summary>
	/// A null or empty string hides the label entirely instead of showing a blank line.
	/// </summary>
	public void setInfoText(string text)
	{
		if(string.IsNullOrEmpty(text))
		{
			label_InfoText.gameObject.SetActive(false);
			return;
		}
		
		label_InfoText.gameObject.SetActive(true);
		label_InfoText.text = text;
	}
	
	public override void setDepth( int nDepth )
	{
		base.setDepth( nDepth );
		// The info view sits one above nDepth so it draws over the cell background.
		obj_ItemInfoViewS.setDepth( nDepth+1 );
	}
	
	public override void addDepth( int nDepth )
	{
		base.addDepth( nDepth );
		// This recomputes the info view depth from treeView.depth plus one rather than shifting it
		// by nDepth.
		obj_ItemInfoViewS.setDepth( treeView.depth + 1);
	}
	
	/// <summary>
	/// Unlike addDepth, this shifts every part by nDepth: the base widgets, the name text's
	/// addDepth and the info view's own addDepthWithFont.
	/// </summary>
	public void addDepthWithFont( int nDepth )
	{
		base.addDepth( nDepth );
		wrap_Text.addDepth += nDepth;
		obj_ItemInfoViewS.addDepthWithFont( nDepth );
	}

}
