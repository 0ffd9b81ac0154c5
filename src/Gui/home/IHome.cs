using System;

namespace Gui
{
	/// <summary>
	/// The home screen that the town, world map and battle screens talk to. Gui.Root.home hands
	/// out Gui.Home, or GUI_TownB_Properties when no Home is present; both implement it.
	/// </summary>
	public interface IHome
	{
		/// <summary>Whether the main screen takes the player's input.</summary>
		bool isMainScreenInputable { get; set; }

		/// <summary>The quest type chosen on the world map.</summary>
		Share.QUEST_TYPE challengeQuestType { get; set; }

		/// <summary>The helper chosen for the next sortie.</summary>
		Share.HelperTroopsData helperTroopsData { get; set; }

		GUI_TownB_WorldMap worldMap { get; }

		/// <summary>World map quest category, stage and sortie party; read by CityMain to start the battle.</summary>
		int categoryIndex { get; set; }
		int selectedIndex { get; set; }
		int troopsIndex { get; set; }
		bool isStartupCompleteBattleResult { get; set; }
		string[] headline { get; set; }
		bool IsDisplayedSomething { get; }

		/// <summary>The player's (castle's) name shown in the header.</summary>
		string userName { get; set; }

		/// <summary>The queue of windows waiting to open, that CityMain registers (GameDataHolder.mQueue).</summary>
		System.Collections.Generic.Queue<Action> WindowStocker { get; set; }

		/// <summary>The controller of the town's content screens.</summary>
		GUI_TownB_MainContentController mainContentController { get; }

		void ShowWorldMap(bool isOpenQuest, Share.HelperTroopsData[] helpers, Action<bool> callOnComplete = null, bool bCheckStoreOver = true);

		void HideWorldMap();

		void ShowDefenseContent(int factoryIndex);

		void ShowPartyCostOverAlert(int needPartyNum);

		void ShowHelperInfo(int members, int leaders, int plusFriendPoint, Action onClose);

		void ShowDefenseInfo(int attackCount, int plusScore, Action onClose);

		void ShowMessageInfo(int count, Action onClose);

		void HideBasicAlert();

		void showFullHtmlWindow(string titleString, string url, Action onClose = null);

		void hideFullHtmlWindow();

		void updateCastleInfoUI();

		void BackHome(bool isClose = true);

		void invisibleSubMenuEmptyArea();

		void setDefaultSubMenuEmptyAreaColor();
	}
}
