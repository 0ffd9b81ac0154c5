using System;

namespace Share
{
	/// <summary>
	/// A bonus NPC visiting the town: what it gives (type, value, upper rate), until when, and
	/// where the bonus stands; a peddler NPC also sells an item material for jewels.
	/// </summary>
	[Serializable]
	public class BonusNpcData
	{
		public BONUS_TYPE type;
		public int value;
		public double upper;
		public BONUS_STATUS status;
		public BONUS_NPC_TYPE npcType;
		public int costJewel;
		public int itemMaterialID;
		public int itemMaterialNum;
		public int param3;
		public double param4;

		[UnityEngine.SerializeField] long m_endTimeTicks;

		public BonusNpcData()
		{
		}

		public BonusNpcData(BONUS_TYPE type, int value, double upper, DateTime endTime)
		{
			this.type = type;
			this.value = value;
			this.upper = upper;
			this.endTime = endTime;
		}


		/// <summary>when the NPC leaves</summary>
		public DateTime endTime { get { return new DateTime(m_endTimeTicks); } set { m_endTimeTicks = value.Ticks; } }
	}
}
