/*
 * Holds one stage's play state as public fields. Every constructor argument has a default, so an
 * empty StageData can be made. Info looks up the stage's master data in ShareQuestDB by stageNo on
 * every read, and info is a lowercase alias for it. Clone copies every field, including the two
 * condition flags the constructor does not take.
 */
using System;

namespace Share
{
	[Serializable]
	public class StageData
	{
		public int status;
		public int stageIndex;
        public int stageNo;
		public ELEMENT_TYPE elementType;

		public string name;
		public int battle;
		public long population;
		public bool isBoss;
		public bool isConditionTimeClear;
		public bool isConditionPopulationClear;

        public int stamina;

		
		public StageData(int aStatus = 0, int aStageIndex = 0, int aStageNo = 0, ELEMENT_TYPE aElementType = ELEMENT_TYPE.FIRE,
			string aName = "noname", int aBattle = 0, long aPopulation = 0, bool aIsBoss = false,
            int aStamina = 0)
		{
			status = aStatus;
			stageIndex = aStageIndex;
			stageNo = aStageNo;
			elementType = aElementType;
			name = aName;
			battle = aBattle;
			population = aPopulation;
			isBoss = aIsBoss;
			stamina = aStamina;
		}

        public StageInformation Info
        {
            get
            {
                return ShareQuestDB.Instance.GetStageInfoByNo(this.stageNo);
            }
        }
        public StageInformation info { get { return Info; } }

		public StageData Clone()
		{
			// All fields are values or strings, so the copy shares nothing mutable with the
			// original.
			return new StageData() {
				status = status,
				stageIndex = stageIndex,
				stageNo = stageNo,
				elementType = elementType,

				name = name,
				battle = battle,
				population = population,
				isBoss = isBoss,

				isConditionTimeClear = isConditionTimeClear,
				isConditionPopulationClear = isConditionPopulationClear,

                stamina = stamina,
			};
		}
	}
}
