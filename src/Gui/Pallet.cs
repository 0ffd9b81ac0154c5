using UnityEngine;

namespace Gui
{
	public class Pallet
	{
		/// <summary>
		/// Same colour as MasterNameColorFor.
		/// </summary>
		public static Color MasterNameColor
		{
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

		/// <summary>
		/// The sea and sky dialog colours are both cyan.
		/// </summary>
		public static Color MasterDialogColorSea
		{
            get { return Color.cyan; }
		}
		
		public static Color MasterDialogColorSky
		{
            get { return Color.cyan; }
        }
		
		public static Color RankingColor
		{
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
		
		public static Color LevelColor
		{
			get { return Color.red; }
		}
	}
}
