/*
 * Keeps the research plant's state. Besides the shared level data, it stores how many products the
 * current and next level allow. It also holds two production slots, a normal one and a railway
 * one, each a ProductionInformation with its own costs, times and state. Level data flows as in
 * the other facilities: setData reads the current row and loads the row above through
 * setNextLevelData. The fields marked obsolete describe one production at a time and are kept
 * apart from the two slots.
 */
using System;

using UnityEngine;

namespace Share
{
	/// <summary>
	/// 研究所工場用 生産品データ定義
	/// </summary>
	[Serializable]
	public class PlantData : FactoryBaseData
	{
		/// <summary>
		/// 生産可能個数（解禁数）
		/// </summary>
		[SerializeField]
		private int m_AvairableCnt;

		/// <summary>
		/// 次の生産可能個数
		/// </summary>
		[SerializeField]
		private int m_NextAvairableCnt;

		/// <summary>
		/// 生産無しの通常データ
		/// </summary>
		[SerializeField]
		private ProductionInformation m_NormalProduct;

		/// <summary>
		/// 生産中のデータ
		/// </summary>
		[SerializeField]
		private ProductionInformation m_RailwayProduct;

		// -----------------------------------Don't Use.
		/// <summary>
		/// 生産待ち状態か
		/// </summary>
		[Obsolete("Don't Use")]
		private bool m_IsSetting;

		/// <summary>
		/// 生産が終了しているか
		/// </summary>
		[Obsolete("Don't Use")]
		private bool m_IsProduced;

		/// <summary>
		/// 生産に必要な聖壁値
		/// </summary>
		[Obsolete("Don't Use")]
		private int m_CrystalPower;

		/// <summary>
		/// 生産に必要なクリスタルの量
		/// </summary>
		[Obsolete("Don't Use")]
		private int m_CrystalValue;

		/// <summary>
		/// 生産にかかる時間
		/// </summary>
		[Obsolete("Don't Use")]
		private ShareTime m_ProductionTime;

		/// <summary>
		/// 生産終了日時
		/// </summary>
		[Obsolete("Don't Use")]
		private ShareTime m_ProductionEndTime;

		/// <summary>
		/// 聖霊加護(SPIRIT_PROTECTION)の効果が適用されているか
		/// </summary>
		[Obsolete("Don't Use")]
		private bool m_IsProtectionEnchant;

		/// <summary>
		/// The slots start empty with state NONE; setData then loads the level rows.
		/// </summary>
		public PlantData(int level)
		{
            m_NormalProduct = new ProductionInformation();
            m_RailwayProduct = new ProductionInformation();

			// If the lookup returns null, setData throws ArgumentException.
			PlantLevelInformation levelInfo = ShareFactoryDB.Instance.GetPlantLevelInfoByLevel(level);
			this.setData(levelInfo);
		}

		/// <summary>
		/// 研究所の生産数
		/// </summary>
		public int AvailableCount
		{
			// Number of products the current level allows, taken from the level row's
			// AvailableProductCount.
			get { return m_AvairableCnt; }
		}

		/// <summary>
		/// 研究所の次のレベルの生産数
		/// </summary>
		public int NextAvailableCount
		{
			get { return m_NextAvairableCnt; }
		}
	
		/// <summary>
		/// アイテムを生産しているかを取得する
		/// 
		/// ProductInfo.State == ProductionState.PRODUCINGを使用してください。
		/// </summary>
        [Obsolete("Use **ProductInfo.State == ProductionState.PRODUCING instead.")]
		public bool IsSetting
		{
			get { return m_IsSetting; }
		}

		/// <summary>
		/// アイテムを生産したかを取得する
		/// 
		/// ProductInfo.State == ProductionState.COMPLETEを使用してください。
		/// </summary>
        [Obsolete("Use **ProductInfo.State == ProductionState.COMPLETE instead.")]
		public bool IsProduced
		{
			get { return m_IsProduced; }
			set { m_IsProduced = value; }
		}

		/// <summary>
		/// アイテムの生産に必要な聖霊を取得する
		/// 
		/// ProductInfo.GuardianNoを使用してください。
		/// </summary>
        [Obsolete("Use **ProductInfo.GuardianNo instead.")]
		public int CrystalPower
		{
			get { return m_CrystalPower; }
		}

		/// <summary>
		/// アイテムの生産に必要なクリスタルを取得する
		/// 
		/// ProductInfo.CrystalLvを使用してください。
		/// </summary>
        [Obsolete("Use **ProductInfo.CrystalLv instead.")]
		public int CrystalValue
		{
			get { return m_CrystalValue; }
		}

		/// <summary>
		/// アイテムの生産にかかる時間を取得する
		/// 
		/// ProductInfo.RequireTimeを使用してください。
		/// </summary>
        [Obsolete("Use **ProductInfo.RequireTime instead.")]
		public TimeSpan ProductionTime
		{
			get { return m_ProductionTime.ToTimeSpan(); }
		}

		/// <summary>
		/// アイテムの生産終了時間を取得する
		/// 
		/// ProductInfo.EndDateを使用してください。
		/// </summary>
        [Obsolete("Use **ProductInfo.EndDate instead.")]
		public DateTime ProductionEndTime
		{
			get { return m_ProductionEndTime.ToDateTime(); }
			set { m_ProductionEndTime.setDateTime(value); }
		}

        /// <summary>
        /// アイテムの生産終了時間を取得する
        /// 
        /// ProductInfo.RemainTimeを使用してください。
        /// </summary>
        [Obsolete("Use **ProductInfo.RemainTime instead.")]
        public TimeSpan ProductionRemainTime
        {
            get
            {
                // Mirrors RemainTime in the base class, but for the single-production fields: the
                // full production time during the new game tutorial, otherwise the end minus now,
                // floored at zero.
                DateTime endTime = ProductionEndTime;
                TimeSpan currentTime = ProductionTime;
                DateTime defaultTime = ShareTime.Now;

                if (!ShareTutorial.Instance.GetNewGameTutorialData().isCompleted)
                {
                    return currentTime;
                }

                TimeSpan remainTime = endTime - defaultTime;
                if (remainTime < TimeSpan.Zero) { remainTime = TimeSpan.Zero; }

                return remainTime;
            }
        }

		/// <summary>
		/// 聖霊加護の状態
		/// </summary>
        [Obsolete("Don't Use.")]
		public bool IsProtectionEnchant
		{
			get { return m_IsProtectionEnchant; }
		}

		/// <summary>
		/// 
		/// 研究所が生産している通常のアイテムの情報を取得する
		/// 
		/// </summary>
		public ProductionInformation NormalProductInfo
		{
			get { return m_NormalProduct; }
		}

		/// <summary>
		/// This is the same slot that Guardian returns.
		/// </summary>
		public ProductionInformation RailwayProductInfo
		{
			get { return m_RailwayProduct; }
		}

		// the slots by what they make (ShareProduction: the railway slot makes guardians, the
		// normal slot weapon materials)
		public ProductionInformation Guardian { get { return m_RailwayProduct; } }
		/// <summary>
		/// WeaponMaterial and Guardian are the same objects as NormalProductInfo and
		/// RailwayProductInfo.
		/// </summary>
		public ProductionInformation WeaponMaterial { get { return m_NormalProduct; } }

		/// <summary>
		/// 研究所工場の施設データ情報を更新して設定する
		/// </summary>
		public override void setData(FactoryLevelInformation levelInfo)
		{
            // Null, or a row of another facility type, is rejected before the base class stores
            // anything.
            PlantLevelInformation currentInfo = levelInfo as PlantLevelInformation;
            if (currentInfo == null)
            {
                throw new System.ArgumentException("Type must be PlantLevelInformation", "levelInfo");
            }

            base.setData(levelInfo);

			// Only the current count is stored here; the next count is set in setNextLevelData
			// below.
			this.m_AvairableCnt = currentInfo.AvailableProductCount;

			PlantLevelInformation nextInfo = ShareFactoryDB.Instance.GetPlantLevelInfoByLevel(CurrentLevel + 1);
			this.setNextLevelData(nextInfo);
		}

		protected override void setNextLevelData(FactoryLevelInformation levelInfo)
		{
			base.setNextLevelData(levelInfo);

            // At maximum level the next row is null, and NextAvailableCount keeps its previous
            // value.
            if (levelInfo != null)
            {
                PlantLevelInformation nextInfo = levelInfo as PlantLevelInformation;
                this.m_NextAvairableCnt = nextInfo.AvailableProductCount;
            }
		}
		
		/// <summary>
		/// レベルアップ処理完了（複数個の設定用）
		/// </summary>
		public override void CompleteLevelUp(int nextLevel)
		{
			// Clears the level-up flag; setData then loads the new current row and the next row in
			// one call.
			base.CompleteLevelUp(nextLevel);

			PlantLevelInformation currentInfo = ShareFactoryDB.Instance.GetPlantLevelInfoByLevel(nextLevel);
			this.setData(currentInfo);
		}
		
		/// <summary>
		/// アイテムの生産開始処理 (複数個の・チュートリアル設定用）
		/// 
		/// ProductInfo.Set()を使用してください。
		/// </summary>
		[Obsolete("Use **ProductInfo.Set() instead.")]
		public void StartProduction(int requireCrystalPower, int requireCrystalValue, bool isProtectionMode, TimeSpan productionTime, DateTime endTime)
		{
			// Writes only the single-production fields; neither production slot changes.
			this.m_CrystalPower			= requireCrystalPower;
			this.m_CrystalValue			= requireCrystalValue;
			this.m_IsProtectionEnchant	= isProtectionMode;
			this.m_ProductionTime		= new ShareTime( productionTime );
			this.m_ProductionEndTime	= new ShareTime( endTime );
			this.m_IsSetting				= true;
		}
		
		/// <summary>
		/// アイテムの生産完了処理（複数個の設定用）
		/// 
		/// ProductInfo.Complete()を使用してください。
		/// </summary>	
		[Obsolete("Use **ProductInfo.Complete() instead.")]
		public void CompleteProduction()
		{
			// Moves from waiting to produced: IsSetting becomes false and IsProduced true.
			m_IsSetting = false;
			m_IsProduced = true;
		}

        /// <summary>
        /// 生産情報を取得する
        /// </summary>
		public ProductionInformation GetProductInfo(bool bRailway)
		{
			ProductionInformation ret;

			// true returns the railway slot and false the normal one; both are the same objects
			// the properties return, so changes made through the result affect this plant.
			if(bRailway)
			{
				ret = RailwayProductInfo;
			}
			else
			{
                ret = NormalProductInfo;
			}

			return ret;
		}

        /// <summary>
        /// One production slot, holding the two costs, the duration, the end time and a state. Set
        /// writes the state directly, Complete sets it to COMPLETE and Reset returns it to NONE.
        /// </summary>
        [Serializable]
        public class ProductionInformation
		{
			/// <summary>
			/// 聖霊数
			/// </summary>
			[SerializeField]
			private int m_CrystalPower;

			/// <summary>
			/// 聖壁値
			/// </summary>
			[SerializeField]
			private int m_CrystalValue;

			/// <summary>
			/// 生産時間
			/// </summary>
			[SerializeField]
			private ShareTime m_ProductionTime;

			/// <summary>
			/// 生産終了時間
			/// </summary>
			[SerializeField]
			private ShareTime m_ProductionEndTime;

			/// <summary>
			/// 生産状態
			/// </summary>
			[SerializeField]
			private ProductionState m_State;

			/// <summary>
			/// Creates an empty slot whose costs are 0 and whose state is NONE until Set is called.
			/// </summary>
			public ProductionInformation()
			{}
	
			/// <summary>
			/// 使用する聖霊数
			/// </summary>
			public int GuardianNo
			{
				// GuardianNo returns the value stored as crystal power.
				get { return m_CrystalPower; }
			}

			/// <summary>
			/// 使用するクリスタル数
			/// </summary>
			public int CrystalLv
			{
				// CrystalLv returns the value stored as crystal value.
				get { return m_CrystalValue; }
			}

			/// <summary>
			/// 生産時間
			/// </summary>
			public TimeSpan RequireTime
			{
				get { return m_ProductionTime.ToTimeSpan(); }
			}

			/// <summary>
			/// 生産終了時間
			/// </summary>
			public DateTime EndDate
			{
				get { return m_ProductionEndTime.ToDateTime(); }
				// The setter writes into the current end time holder instead of replacing it.
				set { m_ProductionEndTime.setDateTime(value); }
			}

			/// <summary>
			/// 残り生産時間
			/// </summary>
			public TimeSpan RemainTime
			{
				get
				{
					// During the new game tutorial the full production time is returned;
					// afterwards it is the end minus now, floored at zero, so an end of 13:00 read
					// at 12:45 gives 15 minutes.
					if(! ShareTutorial.Instance.GetNewGameTutorialData().isCompleted)
					{
						return RequireTime;
					}
				
					TimeSpan remainTime = EndDate - ShareTime.Now;
					if(remainTime < TimeSpan.Zero) { remainTime = TimeSpan.Zero; }
	
					return remainTime;
				}
			}

			/// <summary>
			/// 生産状態
			/// </summary>
			public DateTime endTime { get { return EndDate; } }

			public ProductionState State
			{
				get { return m_State; }
			}
	
			/// <summary>
			/// 研究所の生産データ情報に値を設定する
			/// </summary>
			public void Set(int requireCrystalPower, int requireCrystalValue, ShareTime productionTime, ShareTime productionEndTime, ProductionState productionState)
			{
				// Costs are stored first, then the two times, then the state; the state is taken
				// as given and is not derived from the times.
				SetCrystal(requireCrystalPower, requireCrystalValue);
				this.m_ProductionTime		= new ShareTime( productionTime );
				this.m_ProductionEndTime	= new ShareTime( productionEndTime );
				this.m_State				= productionState;
			}

			/// <summary>
			/// 研究所の生産データ情報に値を設定する
			/// </summary>
			public void Set(int requireCrystalPower, int requireCrystalValue, TimeSpan productionTime, DateTime productionEndTime, ProductionState productionState)
			{
				// Wraps the TimeSpan and DateTime in ShareTime and forwards them to the other
				// overload.
				Set(requireCrystalPower, requireCrystalValue, new ShareTime( productionTime ), new ShareTime( productionEndTime ), productionState);
			}

			public void SetCrystal(int requireCrystalPower, int requireCrystalValue)
			{
				this.m_CrystalPower			= requireCrystalPower;
				this.m_CrystalValue			= requireCrystalValue;
			}

			public void Complete()
			{
				// Only the state changes; the costs and times are kept.
				m_State = ProductionState.COMPLETE;
			}

			/// <summary>
			/// 生産情報のリセット
			/// </summary>
			public void Reset()
			{
				// Clears the costs and the state but not the two time values.
				m_CrystalPower		= 0;
				m_CrystalValue		= 0;
				m_State				= ProductionState.NONE;
			}
		}
        
		/// <summary>
		/// 研究所工場の生産ステータス
		/// </summary>
		public enum ProductionState
		{
			/// <summary>
			/// NONE is 0, the default, so a newly created slot reads as NONE until Set.
			/// </summary>
			NONE = 0,
			PRODUCING = 1,
			COMPLETE = 2
		}
	}
}
