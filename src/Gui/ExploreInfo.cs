/*
 * Fills one exploration list entry from an ExploreListData record. Set stores the record and looks
 * up the matching spot in ShareExploreDB. It then passes the spot fields and the record's
 * requirement conditions through the protected write-only setters, and each setter writes directly
 * into one or more serialized NGUI widgets. The record, the spot and the consume time stay cached
 * for readers through the public properties.
 */
using System;
using Share;
using UnityEngine;

namespace Gui
{
	public class ExploreInfo : MonoBehaviour
	{
		[SerializeField]
		protected UISprite backGround;

		[SerializeField]
		protected UISprite uxElementSprite;

		[SerializeField]
		protected UILabel uxSpotNameLabel;

		[SerializeField]
		protected UISprite[] rankSprites;

		[SerializeField]
		protected UILabel uxConsumeTimeLabel;

		[SerializeField]
		protected UILabel uxReceivedExp;

		[SerializeField]
		protected UILabel uxTroopStamina;

		[SerializeField]
		protected UISprite uxNewOrClearSprite;

		[SerializeField]
		protected UILabel uxRankLabel;

		[SerializeField]
		protected UILabel uxAttackLabel;

		[SerializeField]
		protected UILabel uxRarityLabel;

		[SerializeField]
		protected UISprite uxRarityNumber;

		[SerializeField]
		protected UISprite[] uxTroopElementSprites;

		[SerializeField]
		protected UISprite[] uxTroopTypeSpriters;

		[SerializeField]
		protected UILabel uxTroopTypeLabel;

		[SerializeField]
		protected UILabel uxRecommendLabel;

		[SerializeField]
		protected UILabel uxConditionAreaLabel;

		private ExploreListData currentInfo;

		private ExploreData.ExploreSpot curSpotInfo;

		/// <summary>
		/// Backing value for ConsumeTimeSpan. Only the property setter refreshes the label, so
		/// assigning this field directly leaves the shown time stale.
		/// </summary>
		private TimeSpan timeSpan;

		public ExploreListData CurrentInfo
		{
			get
			{
				return this.currentInfo;
			}
		}

		public ExploreData.ExploreSpot CurrentSpotInfo
		{
			get
			{
				return this.curSpotInfo;
			}
		}

		public TimeSpan ConsumeTimeSpan
		{
			get
			{
				return this.timeSpan;
			}
			set
			{
				this.timeSpan = value;
				this.uxConsumeTimeLabel.text = ShareUtils.ToTimeString(value, null);
			}
		}

		protected string setSpotName
		{
			set
			{
				this.uxSpotNameLabel.text = value;
			}
		}

		protected ELEMENT_TYPE setElementType
		{
			set
			{
				this.uxElementSprite.spriteName = GUI_SpriteName.Instance.GetExploreIcon(value);
			}
		}

		protected int setStarRank
		{
			set
			{
				// Sprites are toggled from index 1 onward, so rankSprites[0] is never changed
				// here. With value 3, sprites 1 and 2 are shown and every later one is hidden.
				for (int i = 1; i < this.rankSprites.Length; i++)
				{
					this.rankSprites[i].gameObject.SetActive(i < value);
				}
			}
		}

		protected int setBackGround
		{
			set
			{
				this.backGround.color = this.GetBackgroundColor(value);
			}
		}

		protected int setRankValue
		{
			set
			{
				this.uxRankLabel.text = value.ToString();
			}
		}

		protected int setAttackValue
		{
			set
			{
				this.uxAttackLabel.text = value.ToString();
			}
		}

		protected RARITY setRarity
		{
			set
			{
				// A NONE rarity shows the fallback text and hides the number sprite. Any other
				// rarity shows the other text with the number sprite visible. The sprite name is
				// assigned in both cases.
				bool active = value == RARITY.NONE;
				this.uxRarityLabel.text = ((value != RARITY.NONE) ? "リーダー武将のレアリティが" : "なし");
				this.uxRarityNumber.gameObject.SetActive(!active);
				this.uxRarityNumber.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber(value);
			}
		}

		protected TROOPS_TYPE setTroopsType
		{
			set
			{
				this.uxTroopTypeLabel.text = value.ToString();
			}
		}

		protected AREA setArea
		{
			set
			{
				// The enum's integer value indexes the area name list, so the enum order must
				// match that list. A value outside the list throws.
				this.uxRecommendLabel.text = ShareFactoryDB.GetAreaNames()[(int)value];
			}
		}

		protected AREA setConditionAreaKind
		{
			set
			{
				this.uxConditionAreaLabel.text = ShareFactoryDB.GetAreaNames()[(int)value];
			}
		}

		protected ELEMENT_TYPE[] setTroopsElementTypes
		{
			set
			{
				for (int i = 0; i < this.uxTroopElementSprites.Length; i++)
				{
					// Slots past the end of the given array get the "none" sprite. With three
					// sprites and one element, slot 0 gets the element icon and slots 1 and 2 get
					// "none".
					this.uxTroopElementSprites[i].spriteName = ((i >= value.Length) ? "none" : GUI_SpriteName.Instance.GetElementType(value[i]));
				}
			}
		}

		protected UNIT_TYPE[] setTroopsTypeTypes
		{
			set
			{
				for (int i = 0; i < this.uxTroopTypeSpriters.Length; i++)
				{
					this.uxTroopTypeSpriters[i].spriteName = ((i >= value.Length) ? "none" : GUI_SpriteName.Instance.GetUnitType(value[i]));
				}
			}
		}

		public virtual void Set(ExploreListData info)
		{
			this.currentInfo = info;
			// The spot must be fetched before the following lines, because they read it through
			// CurrentSpotInfo.
			this.curSpotInfo = ShareExploreDB.Instance.GetSpotInfo(info.spotId);
			this.setSpotName = this.CurrentSpotInfo.Name;
			this.setStarRank = info.resistDifficulty;
			this.uxSpotNameLabel.enabled = (info.exploreType == EXPLORE_TYPE.SECRET);
			this.setElementType = this.CurrentSpotInfo.Element;
			this.setBackGround = this.CurrentSpotInfo.WindowId;
			// TimeSpan normalises the minutes, so 90 minutes becomes one hour thirty minutes. The
			// property setter also refreshes the label.
			this.ConsumeTimeSpan = new TimeSpan(0, this.CurrentSpotInfo.Minutes, 0);
			this.uxNewOrClearSprite.spriteName = this.GetNewOrClearSprite(info);
			ExploreRequireInfo condition = info.exploreRequireInfo;
			this.setRankValue = condition.minimumRanking;
			this.setAttackValue = condition.minimumLevel;
			this.setTroopsType = condition.troopsType;
			this.setArea = condition.livingArea;
			this.setConditionAreaKind = condition.homeArea;
			this.setRarity = condition.rarity;
			this.setTroopsElementTypes = condition.element;
			this.setTroopsTypeTypes = condition.unitType;
		}

		/// <summary>
		/// Checks run in a fixed priority: a stage flag above zero beats event, event beats new,
		/// and new beats friend help. "none" is returned when nothing applies. An entry that is
		/// both new and an event therefore shows the event sprite.
		/// </summary>
		private string GetNewOrClearSprite(ExploreListData data)
		{
			if (data.StageFlags > 0)
			{
				return GUI_SpriteName.Instance.GetQuestStatus(2);
			}
			if (data.isEvent)
			{
				return "Event_01";
			}
			if (data.IsNew)
			{
				return GUI_SpriteName.Instance.GetQuestStatus(1);
			}
			if (data.isFriendHelpOK)
			{
				return "Friend_01";
			}
			return "none";
		}

		/// <summary>
		/// Maps window ids 1 to 5 to fixed tints. Any other id, including zero, falls back to
		/// white.
		/// </summary>
		private Color GetBackgroundColor(int id)
		{
			switch (id)
			{
			case 1:
				return new Color(0.71f, 0.08f, 0.08f);
			case 2:
				return new Color(0.08f, 0.48f, 0.71f);
			case 3:
				return new Color(0.26f, 0.71f, 0.08f);
			case 4:
				return new Color(0.71f, 0.48f, 0.08f);
			case 5:
				return new Color(0.71f, 0.08f, 0.4f);
			default:
				return Color.white;
			}
		}
	}
}
