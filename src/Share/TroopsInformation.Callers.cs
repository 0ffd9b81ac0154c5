namespace Share
{
	/// <summary>
	/// More of a troop kind's master data: its skills, its evolution,
	/// the owned troop a screen shows with it, and the further names of its parts.
	/// </summary>
	public partial class TroopsInformation
	{
		TroopsData m_troops;

		/// <summary>
		/// the owned troop a status screen shows with this kind (set by the screen); a TroopsData
		/// is its own
		/// </summary>
		public TroopsData troops
		{
			get { return m_troops ?? (this as TroopsData); }
			set { m_troops = value; }
		}

		/// <summary>the player's first owned troop of this kind (null when none)</summary>
		public TroopsData FirstOwnedTroops
		{
			get { return ShareTroopsDB.Instance.FirstTroopsData(data => data.TroopsNo == TroopsNo); }
		}

		/// <summary>a training (empty) troop gains no exp: 0, else 1</summary>
		public int ExpRate { get { return (m_parameter.Training == 1) ? 0 : 1; } }

		/// <summary>the level a kind starts at</summary>
		public int base_lv { get { return 1; } }

		/// <summary>the name of the kind's picture</summary>
		public string imageName { get { return TroopsNo.ToString("D4"); } }
	}
}
