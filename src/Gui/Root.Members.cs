using UnityEngine;

namespace Gui
{
	/// <summary>
	/// The state that the battle, town and home screens keep on Root under the names they read.
	/// </summary>
	public partial class Root
	{
		/// <summary>Battle state shared between the battle GUI and the battle logic.</summary>
		public class BattleState
		{
			// Set false when a skill cut-in starts and true when it ends (GUI_BattleB_Properties).
			public bool isEndedSkillAnimation;
		}

		/// <summary>Switches of the town effects.</summary>
		public class ConfigurationCommand
		{
			// Off while the login bonus plays its item tween (GUI_TownB_AlertLoginBonus).
			public bool isEnableEvolutionEffect = true;
		}

		/// <summary>The side menu's action flag.</summary>
		public class SideMenu
		{
			// True while the side menu may act (GUI_TownB_EditParty turns it off during its move).
			public bool isAction = true;
		}

		/// <summary>The dialog queue check.</summary>
		public class Validator
		{
			// Off for the length of the gacha animation (GUI_TownB_Gacha).
			public bool isValidate = true;
		}

		/// <summary>The screen touch mode.</summary>
		public class TouchController
		{
			// True while a text field may take input (GUI_TownB_MsgBody).
			public bool isTextInputMode = true;
		}

		/// <summary>The real-world texture updates.</summary>
		public class TextureData
		{
			// Paused while a troops portrait loads (GUI_TownB_TroopsStatus).
			public bool isUpdateRealWorldTexture = true;
		}

		/// <summary>The home screen's button lock.</summary>
		public class HomeUI
		{
			// Set true while a debug action command runs and false again 0.2 s later (DebugMenu).
			public bool isLockHomeButtons = false;
		}

		/// <summary>Objects the battle takes from Root.</summary>
		[System.Serializable]
		public class CacheData
		{
			// The swipe cursor that SwipeBattle moves.
			public GameObject cursorOBJ;
		}

		public BattleState battleState = new BattleState();
		public ConfigurationCommand configurationCommand = new ConfigurationCommand();
		public HomeUI homeUI = new HomeUI();
		[SerializeField]
		public CacheData cacheData = new CacheData();

		public static SideMenu sideMenu = new SideMenu();
		public static Validator QueueValidator = new Validator();
		public static TouchController ScreenTouchController = new TouchController();
		public static TextureData textureData = new TextureData();

		/// <summary>The panel of a full screen window shown over the town, or null when none is shown.</summary>
		public static UIPanel fullscreenPanel
		{
			get {
				var window = FindObjectOfType<GUI_TownB_FullScreenWindow> ();
				return (window != null && window.gameObject.activeInHierarchy) ? window.GetComponent<UIPanel> () : null;
			}
		}
	}
}
