/*
 * Builds the result of a finished explore from the values it is given, and fills the battle result
 * held by GameDataHolder along the way. The constructor resets GameDataHolder's drop list and adds
 * each drop to it. It then fetches the battle result with GetBattleResult(0) and sets its gold and
 * gold progress. For up to five troops it works out how many levels the gained experience buys. It
 * picks two random result texts and hands the filled battle result back with SetBattleResult.
 * After construction the properties only read stored fields, and the list properties return a new
 * array on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Share
{
	
	[Serializable()]
	public class ExploreEndResult
	{
		
		[UnityEngine.SerializeField]
		private bool m_isSuccess;
		
		
		[UnityEngine.SerializeField]
		private int m_goldGet;
		
		
		[UnityEngine.SerializeField]
		private int m_goldNow;
		
		
		[UnityEngine.SerializeField]
		private List<ExploreTroopsData> m_troopsResult;
		
		
		[UnityEngine.SerializeField]
		private List<DropItemData> m_dropData;
		
		
		[UnityEngine.SerializeField]
		private int m_castleCapacity;
		
		
		[UnityEngine.SerializeField]
		private int m_fame;
		
		
		[UnityEngine.SerializeField]
		private ShareBattleResult m_battleResult;
		
		
		[UnityEngine.SerializeField]
		private SUCCESS_GRADE m_resultGrade;
		
		
		[UnityEngine.SerializeField]
		private string[] m_resultComment;
		
		
		[UnityEngine.SerializeField]
		private bool m_isExploreMode;
		
		
		[UnityEngine.SerializeField]
		private int m_uCapacity;
		
		
		[UnityEngine.SerializeField]
		private bool m_isHelper;
		
		
		/// <summary>
		/// dropData and troopsResult must not be null, because both are read through Count below.
		/// resultComment starts as null and is replaced by the two chosen texts at the end.
		/// </summary>
		public ExploreEndResult (bool isSuccess, SUCCESS_GRADE resultGrade, int goldGet, int goldNow, List<ExploreTroopsData> troopsResult, List<DropItemData> dropData, int castleCapacity, int fame, bool isHelper, bool isExploreMode, int uCapacity)
		{
			this.m_isSuccess = isSuccess;
			this.m_resultGrade = resultGrade;
			this.m_goldGet = goldGet;
			this.m_goldNow = goldNow;
			this.m_troopsResult = troopsResult;
			this.m_dropData = dropData;
			this.m_resultComment = null;
			this.m_castleCapacity = castleCapacity;
			this.m_fame = fame;
			this.m_isExploreMode = isExploreMode;
			this.m_uCapacity = uCapacity;
			this.m_isHelper = isHelper;
			// Resets GameDataHolder's drop list before this result's drops are added one by one in
			// the loop below.
			GameDataHolder.Instance.InitDropItemList ();
			for (int i = 0; i < dropData.Count; i++) {
				GameDataHolder.Instance.AddDropItemDataList (dropData [i]);
			}
			// Fields are set on the object GetBattleResult(0) returns, and that object is passed
			// back with SetBattleResult at the end. Versus points and next fame are cleared.
			this.m_battleResult = GameDataHolder.Instance.GetBattleResult (0);
			this.m_battleResult.getVersusPoint = null;
			this.m_battleResult.fameNext = 0;
			this.m_battleResult.goldGet = goldGet;
			this.m_battleResult.goldNow = goldNow;
			// Only the battle result's copy is capped, so progress stays at most 1; m_goldNow
			// keeps the value as given. Example: goldNow 12000 with MaxGold 10000 shows 10000 and
			// progress 1.0.
			if (this.m_battleResult.goldNow > GameDataHolder.Instance.MaxGold) {
				this.m_battleResult.goldNow = GameDataHolder.Instance.MaxGold;
			}
			this.m_battleResult.goldProgress = (float)this.m_battleResult.goldNow / (float)GameDataHolder.Instance.MaxGold;
			// The array always has five entries. Slots past the troops given get an empty
			// TroopsResult with null info and zeros, and troops beyond the fifth are not read.
			ShareBattleResult.TroopsResult[] troopsResults = new ShareBattleResult.TroopsResult[5];
			for (int troopsIdx = 0; troopsIdx < 5; troopsIdx++) {
				if (troopsIdx >= troopsResult.Count) {
					troopsResults [troopsIdx] = new ShareBattleResult.TroopsResult (null, 0, 0, 0);
				} else {
					// troopsData and generalData are dereferenced without a null check, so each
					// troopsId must resolve to a troop with general data.
					TroopsData troopsData = ShareTroopsDB.instance.GetTroopsDataByUid (troopsResult [troopsIdx].troopsId);
		
					GameData.GeneralParameter generalData = GameDataHolder.Instance.GameData.GetGeneralParameter (troopsData.TroopsNo);
					GameData.GeneralLevelParameter beforeLevelData = new GameData.GeneralLevelParameter ();
					// beforeLevelData gives the troop's level before the run; its Level seeds both
					// beforeLevel and nextLevel.
					GameDataHolder.Instance.GameData.GetGeneralLevelParameter (generalData.LevelType, troopsData.Level, out beforeLevelData, true, generalData.LvTypeSubIndex);
		
					int gainExp = 0;
					// Gained exp counts only when TelretiaOnlineProc is enabled. Otherwise no level-up
					// is shown.
					if (TelretiaOnlineProc.IsEnabled ()) {
						gainExp = troopsResult [troopsIdx].gainExp;
					} else {
						gainExp = 0;
					}
					int beforeLevel = beforeLevelData.Level;
					int nextLevel = beforeLevelData.Level;
					int remainExp = gainExp;
					// Total exp after the run, compared against the cumulative threshold that
					// CalcTroopsTotalNextExp gives for the level after the current one.
					long totalExp = GameDataHolder.Instance.GetTroopTotalExp (troopsData) + remainExp;
					int nextLevelIdx = beforeLevelData.Level + 1;
					long nextTotalExp = GameDataHolder.Instance.CalcTroopsTotalNextExp (troopsData.TroopsNo, nextLevelIdx, troopsData.LimitExceedCount);
					TroopsData nextLevelUpTroopsData = null;
					float progress = 0f;
					// Raises nextLevel while total exp reaches the next threshold, stopping at
					// MaxLevel. Example: level 5, total 350, thresholds for levels 6 and 7 of 300
					// and 400. One pass makes nextLevel 6 and nextTotalExp 400, then the loop
					// stops, and progress below is (350-300)/(400-300) = 0.5.
					while (totalExp >= nextTotalExp && nextLevel < troopsData.MaxLevel) {
						nextLevel++;
						nextLevelIdx++;
						nextLevelUpTroopsData = GameDataHolder.Instance.GetLevelChangedTroopsData (troopsData, nextLevel);
						// At MaxLevel the exp past that threshold is taken off remainExp and
						// totalExp is pinned to it. Example: gain 100 with total 1050 and cap
						// threshold 1000 leaves remainExp 50.
						if (nextLevel >= troopsData.MaxLevel) {
							remainExp -= (int)(totalExp - nextTotalExp);
							totalExp = nextTotalExp;
							break;
						}
						nextTotalExp = GameDataHolder.Instance.CalcTroopsTotalNextExp (troopsData.TroopsNo, nextLevelIdx, troopsData.LimitExceedCount);
					}
					// Threshold of the level now reached; it is the lower bound of the progress
					// fraction.
					long currentTotalExp = GameDataHolder.Instance.CalcTroopsTotalNextExp (troopsData.TroopsNo, nextLevel, troopsData.LimitExceedCount);
					// IsMaxLevel reflects the troop before the run, so a troop already capped
					// shows 0 progress and 0 exp. A troop that hits the cap in this run keeps
					// progress at its initial 0, since nextLevel then equals MaxLevel.
					if (troopsData.IsMaxLevel) {
						progress = 0f;
						remainExp = 0;
					} else if (nextLevel < troopsData.MaxLevel) {
						progress = (float)(totalExp - currentTotalExp) / (float)(nextTotalExp - currentTotalExp);
					}
		
					ShareBattleResult.LevelUpTroopsInfo levelUpTroopsInfo = null;
					// Level-up texts are built only when at least one level was gained. A changed
					// stat shows the old value, then an arrow and the new value inside
					// [0066FF]...[-] colour markup; an unchanged stat shows the old value alone.
					if (nextLevelUpTroopsData != null) {
						System.Collections.Generic.List<string> strList = new System.Collections.Generic.List<string> ();
						string changeStr = string.Empty;
						changeStr = beforeLevel + "→[0066FF]" + nextLevel + "[-] / " + troopsData.MaxLevel;
						strList.Add (changeStr);
						// Cost falls back to "0 / 0" when the new level's PLVMaster is null.
						if (nextLevelUpTroopsData.PLVMaster != null) {
							changeStr = troopsData.PLVMaster.Cost + " / " + nextLevelUpTroopsData.PLVMaster.Cost;
						} else {
							changeStr = "0 / 0";
						}
						strList.Add (changeStr);
						changeStr = troopsData.Hp + ((troopsData.Hp == nextLevelUpTroopsData.Hp) ? string.Empty : ("→[0066FF]" + nextLevelUpTroopsData.Hp + "[-]"));
						strList.Add (changeStr);
						changeStr = troopsData.Attack + ((troopsData.Attack == nextLevelUpTroopsData.Attack) ? string.Empty : ("→[0066FF]" + nextLevelUpTroopsData.Attack + "[-]"));
						strList.Add (changeStr);
						changeStr = troopsData.Defense + ((troopsData.Defense == nextLevelUpTroopsData.Defense) ? string.Empty : ("→[0066FF]" + nextLevelUpTroopsData.Defense + "[-]"));
						strList.Add (changeStr);
						changeStr = troopsData.PLVMaster.BasePopulation + ((troopsData.PLVMaster.BasePopulation == nextLevelUpTroopsData.PLVMaster.BasePopulation) ? string.Empty : ("→[0066FF]" + nextLevelUpTroopsData.PLVMaster.BasePopulation + "[-]"));
						strList.Add (changeStr);
						// Last entry: exp still needed for the next threshold. At the cap totalExp
						// equals nextTotalExp, so this is 0.
						changeStr = (nextTotalExp - totalExp).ToString ();
						strList.Add (changeStr);
						levelUpTroopsInfo = new ShareBattleResult.LevelUpTroopsInfo (strList [0], strList [1], strList [2], strList [3], strList [4], strList [5], strList [6], progress);
					}
					// remainExp is the exp gained less any overflow cut at the cap, and nextLevel
					// is the level reached.
					troopsResults [troopsIdx] = new ShareBattleResult.TroopsResult (levelUpTroopsInfo, remainExp, progress, nextLevel);
					troopsResults [troopsIdx].troopsData = troopsData;
				}
			}
			this.m_battleResult.troopsResult = troopsResults;
			int tx = 0;
			int up = 0;
			// Random.Range with ints excludes the upper bound, so NORMAL gives 401–403, GREAT
			// 501–503 and SUPER 601–603. Any other grade leaves tx at 0.
			switch (resultGrade) {
			case SUCCESS_GRADE.NORMAL:
				tx = UnityEngine.Random.Range (401, 404);
				break;
			case SUCCESS_GRADE.GREAT:
				tx = UnityEngine.Random.Range (501, 504);
				break;
			case SUCCESS_GRADE.SUPER:
				tx = UnityEngine.Random.Range (601, 604);
				break;
			}
			// A second text id from 701–703 is picked only when something dropped; otherwise up
			// stays 0.
			if (dropData.Count > 0) {
				up = UnityEngine.Random.Range (701, 704);
			}
			ResultTextData.ResultTextParam ttx = ResultTextData.GetResultTextParam (tx);
			ResultTextData.ResultTextParam up2 = ResultTextData.GetResultTextParam (up);
			string tx1 = string.Empty;
			string up1 = string.Empty;
			// A missing text entry leaves that comment as an empty string, so resultComment always
			// holds two entries after construction.
			if (ttx != null) {
				tx1 = ttx.text;
			}
			if (up2 != null) {
				up1 = up2.text;
			}
			string[] comments = new string[] {
				tx1,
				up1
			};
			this.m_resultComment = comments;
			// Runs last, after the troop results are set, and passes the castle's rank along with
			// the filled battle result.
			GameDataHolder.Instance.SetBattleResult (true, this.m_battleResult, ShareFactoryDB.INSTANCE.GetCastleData ().Rank);
		}
		
		
		public bool isSuccess {
			get { return this.m_isSuccess; }
		}
		
		
		public SUCCESS_GRADE resultGrade {
			get { return this.m_resultGrade; }
		}
		
		
		public int goldGet {
			get { return this.m_goldGet; }
		}
		
		
		public int goldNow {
			get { return this.m_goldNow; }
		}
		
		
		/// <summary>
		/// Each read copies the stored list into a new array, so changes to the array don't reach
		/// the list.
		/// </summary>
		public ExploreTroopsData[] troopsResult {
			get { return this.m_troopsResult.ToArray (); }
		}
		
		
		public DropItemData[] dropData {
			get { return this.m_dropData.ToArray (); }
		}
		
		
		public ShareBattleResult battleResult {
			get { return this.m_battleResult; }
		}
		
		
		public string[] resultComment {
			get { return this.m_resultComment; }
		}
		
		
		public int castleCapacity {
			get { return this.m_castleCapacity; }
		}
		
		
		public int fame {
			get { return this.m_fame; }
		}
		
		
		public bool isExploreMode {
			get { return this.m_isExploreMode; }
		}
		
		
		/// <summary>The clear bonus (jewels) and the jewels held after it, as the answer hands them to the constructor
		/// (uCapacity, fame; 0: none).</summary>
		public int bonusJewel { get { return this.m_uCapacity; } }
		public int totalHas { get { return this.m_fame; } }
		
		/// <summary>
		/// Reads the same field as bonusJewel.
		/// </summary>
		public int uCapacity {
			get { return this.m_uCapacity; }
		}
		
		
		public bool isHelper {
			get { return this.m_isHelper; }
		}
	}
}
