/*
 * A ScriptableObject asset holding three serialized lookup arrays for the UI: battle slot sprite
 * settings, region sprite-to-material name pairs, and skill icon sprite names. The constructor
 * sizes each array to a fixed length, and the nested element classes are plain serializable
 * records filled through their constructors or through the inspector.
 */
using System;
using UnityEngine;

public class GUI_Database : ScriptableObject
{
	public GUI_Database() {
		// The arrays are allocated with fixed lengths, but every element starts null; an entry has
		// to be assigned before code reads its fields.
		battleSlotParams = new BattleSlotParams[ 302 ];
		regionMaterialParams = new RegionMaterialParams[ 6 ];
		skillIconParams = new SkillIconParams[ 5 ];
	}

	[Serializable]
	public class RegionMaterialParams
	{
		/// <summary>
		/// Pairs a sprite name with a material name. The constructor sets both fields in that
		/// order.
		/// </summary>
		public string	spriteName = "";
		public string name = "";

		// Constructor
		public RegionMaterialParams( string spName, string matName )
		{
			spriteName = spName;
			this.name = matName;
		}
	}

	[Serializable]
	public class SkillIconParams
	{
		/// <summary>
		/// Each sprite comes as a normal and a gray name. The constructor takes them in the order
		/// fix, fixGray, background, backgroundGray, icon.
		/// </summary>
		public string	fix = "";
		public string	fixGray = "";
		public string	background = "";
		public string	backgroundGray = "";
		public string	icon = "";

		// Constructor
		public SkillIconParams( string f, string fd, string bg, string bgd, string icon )
		{
			fix = f;
			fixGray = fd;
			background = bg;
			backgroundGray = bgd;
			this.icon = icon;
		}
	}

	[Serializable]
	public class BattleSlotParams
	{
		/// <summary>
		/// The atlas reference defaults to null and the length to 0 until the constructor or
		/// serialized data sets them.
		/// </summary>
		public UIAtlas uiAtlas = null;
		public int slotLength = 0;
		public string normalSpriteName = "";
		public string disableSpriteName = "";
		public string typeSpriteName = "";

		// Constructor
		public BattleSlotParams( UIAtlas atlas, int length, string normalSpName, string disableSpName, string typeSpName )
		{
			uiAtlas = atlas;
			slotLength = length;
			normalSpriteName = normalSpName;
			disableSpriteName = disableSpName;
			typeSpriteName = typeSpName;
		}
	}

	// Vars
	public BattleSlotParams[] battleSlotParams = null;
	// ランキング地域マテリアル
	public RegionMaterialParams[] regionMaterialParams = null;
	public SkillIconParams[] skillIconParams = null;
}
