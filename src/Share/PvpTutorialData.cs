using System;

namespace Share
{
	/// <summary>
	/// Where the player stands in the PvP tutorial; the tutorial code and the home screen set
	/// and read these flags. The login sets the open, cleared and locked flags as isOpen, isClear and isLocked.
	/// </summary>
	[Serializable]
	public class PvpTutorialData
	{
		public bool IsPractice;
		public bool isStart;
		public bool isStarted;
		public bool isAllClear;
		public bool isClear;
		public bool isOpen;
		public bool isLocked;
		/// <summary>The PvP button stays locked while this is on (Gui.HomeBtSubWithTimeProc).</summary>
		public bool endTutorialFirstBattle;
		public bool first_enemy_is_npc;
		public bool _townTutorialMode;
		public bool IsClear;
		public bool IsClearFirst;
		public bool isTutorialEnd;
	}
}
