using System;

namespace Share
{
	/// <summary>
	/// Where the player stands in the new-game tutorial. Its end is set at the login as isCompleted.
	/// The uids of the troops the tutorial quest gives are reset and filled as QuestGetTroopsUids and
	/// read with QuestGetTroopsUid: one array.
	/// </summary>
	[Serializable]
	public class NewGameTutorialData
	{
		public const int QUEST_GET_TROOPS_NUM = 4;

		[UnityEngine.SerializeField] bool m_isFinished;
		[UnityEngine.SerializeField] int m_step;
		[UnityEngine.SerializeField] int m_gachaTroopsNo;
		[UnityEngine.SerializeField] int m_leaderUid;
		[UnityEngine.SerializeField] int[] m_questGetTroopsUids = new int[QUEST_GET_TROOPS_NUM];

		public bool battleTutorialComplete;
		public bool IsTakeGetFirstWeapon;
		public int isGetPresetTroops;
		public bool isInProgress;
		public bool _townTutorialMode;
		public int _adward_unit_index;
		public bool m_isNewGameEndMessageRead;
		public bool oldTutorial;
		public int TutorialQuestGetTroops;

		public bool isCompleted { get { return m_isFinished; } set { m_isFinished = value; } }

		/// <summary>the tutorial step the new game's data was set up at (3, 5, 7; 0 for the others)</summary>
		public int StepFirstNo { get { return m_step; } set { m_step = value; } }

		/// <summary>the step the town's tutorial was set up at (StepFirstNo): the town entered at another one comes from a tutorial battle</summary>
		public int tutCode { get { return m_step; } }

		/// <summary>the troop number the tutorial gacha gives</summary>
		public int GachaTroopsNo { get { return m_gachaTroopsNo; } set { m_gachaTroopsNo = value; } }
		public void SetGachaTroopsNo(int troopsNo) { m_gachaTroopsNo = troopsNo; }

		/// <summary>the uid of the party leader the tutorial uses</summary>
		public int Uid { get { return m_leaderUid; } set { m_leaderUid = value; } }

		/// <summary>the uid of the troop the first party the tutorial builds holds in its index-th sub slot (0: none): that
		/// party takes the held troops in order, its leader first (GameDataHolder.SetupDefaultParty)</summary>
		public int DefaultTroopsUid(int index)
		{
			TroopsData[] set = ShareTroopsDB.Instance.GetDataSet();
			return (set != null && 0 <= index && index + 1 < set.Length && set[index + 1] != null) ? set[index + 1].UID : 0;
		}

		public int[] QuestGetTroopsUids { get { return m_questGetTroopsUids; } set { m_questGetTroopsUids = value ?? new int[0]; } }

		/// <summary>the uid of the index-th troop the tutorial quest gave (0: none yet)</summary>
		public int QuestGetTroopsUid(int index)
		{
			return (0 <= index && index < m_questGetTroopsUids.Length) ? m_questGetTroopsUids[index] : 0;
		}
	}
}
