/*
 * Holds fixed UI colours as static read-only properties. Each getter builds its value on every
 * call, and Color is a struct, so changing a returned colour affects no other caller.
 */
using UnityEngine;

namespace Gui
{
	public class Pallet
	{
		/// <summary>
		/// Same colour as MasterNameColorFor.
		/// </summary>
		// Plain colours for the texts and icons that the screens tint by state.
		public static Color white { get { return Color.white; } }
		public static Color whiteWithAplha { get { return new Color(1f, 1f, 1f, 0.5f); } }
		/// <summary>
		/// Color32 bytes become 0 to 1 floats by dividing by 255, e.g. 26 gives about 0.10, so this
		/// is roughly (0.10, 1, 0.10).
		/// </summary>
		public static Color greenL55 { get { return new Color32(26, 255, 26, 255); } }
		public static Color COLOR_DEFAULT { get { return Color.white; } }
		public static Color COLOR_DISABLE { get { return Color.gray; } }
		public static Color OpenedSkill { get { return Color.white; } }
		public static Color NotOpenedSkillBackground { get { return Color.gray; } }
		public static Color コンフィグ用ON { get { return Color.white; } }
		public static Color コンフィグ用OFF { get { return Color.gray; } }
		public static Color ソートグラフ表示用時に上に表示する界王星左肩のマーク { get { return Color.yellow; } }

		public static Color MasterNameColor
		{
			// Returns the same value as MasterNameColorFor, about (0.31, 0.25, 0.12) once 80, 64
			// and 31 are converted.
			get { return MasterNameColorFor; }
		}
		
		public static Color MasterNameColorFor
		{
			get { return new Color32(80, 64, 31, 255); }
		}

		public static Color HitColor
		{
			get { return Color.red; }
		}

		public static Color MasterDialogColor
		{
			get { return new Color32(0, 109, 255, 255); }
		}

		public static Color MasterDialogColorSea
		{
            // The sea and sky variants both return cyan.
            get { return Color.cyan; }
		}
		
		public static Color MasterDialogColorSky
		{
            get { return Color.cyan; }
        }
		
		public static Color RankingColor
		{
			// Same shade as PlayerNameColor, with 102 converting to about 0.40.
			get { return new Color32(0, 102, 255, 255); }
		}

		public static Color EnemyNameColor
		{
			get { return Color.red; }		
		}
		
		public static Color PlayerNameColor
		{
			get { return new Color32(0, 102, 255, 255); }		
		}
		
		// Colours the town's troop screens ask for by name (the names give the hue; the shades are plain picks).
		public static Color ARMY_VALUE_COLOR { get { return Color.white; } }
		public static Color ARMY_LEVEL_COLOR_MAX { get { return Color.yellow; } }
		public static Color FontColor { get { return Color.white; } }
		public static Color NGFontColor { get { return Color.red; } }
		public static Color LabelRed { get { return Color.red; } }
		public static Color LabelWhite { get { return Color.white; } }
		public static Color LightMaxLevelColor { get { return Color.yellow; } }
		public static Color LightTeamLeaderColor { get { return Color.cyan; } }
		/// <summary>
		/// Reuses greenL55, so changing that property changes this one too.
		/// </summary>
		public static Color LightSkillActiveColor { get { return greenL55; } }
		public static Color normal { get { return Color.white; } }
		public static Color rare { get { return Color.cyan; } }
		public static Color max { get { return Color.yellow; } }
		public static Color down { get { return Color.red; } }
		public static Color lc { get { return Color.white; } }
		public static Color sc { get { return Color.white; } }
		/// <summary>
		/// Bytes convert as above, e.g. gold's 215 gives about 0.84.
		/// </summary>
		public static Color gold { get { return new Color32(255, 215, 0, 255); } }
		public static Color orange { get { return new Color32(255, 165, 0, 255); } }

		public static Color LevelColor
		{
			get { return Color.red; }
		}
	}
}
