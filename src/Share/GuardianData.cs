/*
 * Defines the data shapes for an owned guardian. GuardianData pairs an instance uid with a
 * guardian-table number and its parameters. GuardianParameterInformation holds the base stats and
 * up to four skill numbers, and derives current HP, attack and skill cooldown by adding a
 * percentage bonus taken from GuardianAdjustmentInformation. The per-instance adjustment values
 * live in GuardianAdjustmentInformation, which can also be filled randomly for tests. Static table
 * data is reached through GuardianDBData, and skill parameters through the skill database, each
 * time they are read.
 */
using System;
using UnityEngine;

namespace Share
{
	/// <summary>アプリ内で使用する守護神データを示すクラス</summary>
	[Serializable]
	public class GuardianData
	{
		[SerializeField] private int					m_uid;
		[SerializeField] private int					m_no;	// 守護神DB上の番号
		[SerializeField] private GuardianParameterInformation	m_params;

		/// <summary>
		/// Not serialized and not set by the constructor, so it stays at DateTime's default until
		/// UpdateExpireTime is assigned.
		/// </summary>
		System.DateTime m_expireTime;//!<  有効期限

		/// <summary>コンストラクタ</summary>
		public GuardianData(int uid, int no, GuardianParameterInformation param)
		{
			m_uid = uid;
			m_no = no;
			m_params = param;
		}

		/// <summary>
		/// The only identifier with a setter; No and the parameters are fixed at construction.
		/// </summary>
		public int						Uid		{ 
			get { return m_uid; }
			set { m_uid = value; }
		}
		public int						No		{ get { return m_no; } }
		public GuardianParameterInformation	Param	{ get { return m_params; } }
		// The callers read the uid, number and parameters under these names too.
		public int						dataNo	{ get { return m_uid; } }
		public int						UID		{ get { return m_uid; } }
		public GuardianParameterInformation	GuardianParameter	{ get { return m_params; } }
		public int						id		{ get { return m_no; } }
		public int						GuardianNo	{ get { return m_no; } }

		/// <summary>守護神データ情報の守護神番号のから守護神db上のデータの取得</summary>
		public GuardianInformation GuardianDBData{
			// Fetches fresh from the defense database on every read. It then points the returned
			// object's GuardianData back at this instance, so the result carries this guardian's
			// parameters.
			get { 
				var c = ShareDefenseDB.GetDB().GetGuardianInfoByNo(m_no);
				if (c != null)
				{
					c.GuardianData = this;
				}
				return c;
			}
		}

		/// <summary>有効期限</summary>
		public System.DateTime UpdateExpireTime{
			get { return m_expireTime;		}
			set { m_expireTime = value;	}
		}
	}

    /// <summary>アプリ内で使用する守護神編成情報を示すクラス</summary>
    [Serializable]
    public partial class GuardianParameterInformation
    {
        /// <summary>
        /// Length of the skill array; extra skills passed in are dropped, and missing ones are
        /// padded with 0.
        /// </summary>
        public const int MAX_SKILL_NUM = 4; //!<可能なスキルの最大個数

        [SerializeField] private ELEMENT_TYPE m_elementType;    //!< 属性
        [SerializeField] private int m_baseHp;                  //!< 基礎耐久力
        [SerializeField] private int m_baseAttack;              //!< 基礎攻撃力
        [SerializeField] private float m_baseSkillCoolTime;     //!< 基礎スキルのクールタイム
        [SerializeField] private PERSONALITY m_personality;     //!< 性格
        [SerializeField] private bool m_enablePassiveSkill1;    //!< パッシブスキル1開放済みか
        [SerializeField] private int[] m_skillNames;            //!< このキャラがもつパワフルスキルの名前
        [SerializeField] private GuardianAdjustmentInformation m_adjustInfo; //!< 固体値情報
        [SerializeField] private GUARDIAN_TYPE m_guardianType;  //!< 守護神ブロック上での種類

        /// <summary>
        /// skillNames must not be null. adjustInfo should not be null either, because every
        /// Adjusted/Current property dereferences it.
        /// </summary>
        public GuardianParameterInformation(ELEMENT_TYPE elementType, int baseHp, int baseAttack, float baseSkillCoolTime, PERSONALITY personality, bool enablePassiveSkill1, int[] skillNames, GuardianAdjustmentInformation adjustInfo,GUARDIAN_TYPE a_type = GUARDIAN_TYPE.GP)
        {
            m_elementType = elementType;
            m_baseHp = baseHp;
            m_baseAttack = baseAttack;
            m_baseSkillCoolTime = baseSkillCoolTime;
            m_personality = personality;
            m_enablePassiveSkill1 = enablePassiveSkill1;

            // Always allocated at MAX_SKILL_NUM so GetSkillNo can index it safely.
            m_skillNames = new int[MAX_SKILL_NUM];
            for (int index = 0; index < skillNames.Length && index < MAX_SKILL_NUM; ++index)
            {
                m_skillNames[index] = skillNames[index];
            }

            m_adjustInfo = adjustInfo;
            m_guardianType = a_type;
        }

        public ELEMENT_TYPE ElementType { get { return m_elementType; } }
        public int BaseHp { get { return m_baseHp; } }
        public int BaseAttack { get { return m_baseAttack; } }
        public float BaseSkillCoolTime { get { return m_baseSkillCoolTime; } }
        public PERSONALITY Personality { get { return m_personality; } }
        public bool EnablePassiveSkill1
        {
            get { return m_enablePassiveSkill1; }
            set { m_enablePassiveSkill1 = value; }
        }
        public GuardianAdjustmentInformation AdjustInfo { get { return m_adjustInfo; } }//!< 固体値情報
        public GUARDIAN_TYPE GuardianType { get { return m_guardianType; } }//!< ガーディアンタイプ

        /// <summary>
        /// Bonus HP as a whole-number percentage of base, truncated. For example, base 1000 at 20
        /// gives 1000*20 = 20000, and /100f gives 200.
        /// </summary>
        public int AdjustedBaseHp { get { return (int)(m_baseHp * m_adjustInfo.HpPercentage / 100f); } }
        /// <summary>
        /// Same as HP but the percentage is turned into a fraction first. For example, base 300 at
        /// 50 gives 300*0.5 = 150; the result is truncated toward zero.
        /// </summary>
        public int AdjustedBaseAttack { get { return (int)(m_baseAttack * (m_adjustInfo.AtkPercentage / 100f)); } }
        /// <summary>
        /// Total HP is base plus bonus, e.g. 1000 + 200 = 1200.
        /// </summary>
        public int CurrentHp { get { return BaseHp + AdjustedBaseHp; } }
        public int CurrenAttack { get { return BaseAttack + AdjustedBaseAttack; } }
        public float AdjustedBaseSkillCoolTime
        {
            get
            {
                // Bonus cooldown is a percentage of base, e.g. base 10 at 20 gives 2.0.
                float adjust = m_baseSkillCoolTime * m_adjustInfo.SkillCooltimePercentage / 100f;
                // Negative results are clamped to 0, so with a non-negative base the current
                // cooldown is never below the base.
                if (adjust <= 0)
                {
                    adjust = 0;
                }
                return adjust;
            }
        }

        /// <summary>
        /// Base plus the clamped bonus, e.g. 10 + 2 = 12.
        /// </summary>
        public float CurrentSkillCoolTime { get { return BaseSkillCoolTime + AdjustedBaseSkillCoolTime; } }

        /// <summary>
        /// パワフルスキルの名前の取得
        /// </summary>
        /// <param name="slotNumber">スキルスロットの番号</param>
        public int GetSkillNo(int slotNumber)
        {
            // Out-of-range slots return 0, the same value as an empty skill slot.
            if (slotNumber < 0 || m_skillNames.Length <= slotNumber) return 0;

            return m_skillNames[slotNumber];
        }

        /// <summary>与えられたスロット番号にスキル設定されている場合はスキルパラメータを返す</summary>
        /// <param name="slotNumber">スキルスロットの番号</param>
        public GuardianSkillParameterInformation GetSkillParameterInformation( int slotNumber )
        {
            // An empty or out-of-range slot passes 0 to the skill database lookup; what that
            // returns depends on the database.
            return ShareSkillDB.GetDB().GetGuardianParamInfoByNo( GetSkillNo(slotNumber) );
        }
    }

	/// <summary>アプリ内で使用する守護神固体値情報を示すクラス</summary>
	[Serializable]
	public class GuardianAdjustmentInformation
	{
		/// <summary>
		/// Whole-number percentages and effect values copied verbatim from the constructor; nothing
		/// here validates their ranges.
		/// </summary>
		[SerializeField] private int					m_hpPerctage;
		[SerializeField] private int					m_atkPerctage;
		[SerializeField] private int					m_skilltimePerctage;
		[SerializeField] private int					m_hpPerctageBoost;
		[SerializeField] private int					m_atkPerctageBoost;
		[SerializeField] private int					m_effectDuration;
		[SerializeField] private int					m_effectValue;
		[SerializeField] private int					m_effectFieldRange;
		[SerializeField] private int					m_effectRange;
		[SerializeField] private int					m_effectCount;
		[SerializeField] private int					m_nextLvExp;
        [SerializeField] private int					m_atkDamRate;

		/// <summary>守護神固体値情報作成</summary>
		public GuardianAdjustmentInformation(	int hpPerctage, 
												int atkPerctage, 
												int skilltimePerctage, 
												int hpPerctageBoost, 
												int atkPerctageBoost, 
												int effectDuration,
												int effectValue,
												int effectFieldRange,
												int effectRange,
												int effectCount,
                                                int nextLvExp,
                                                int atkDamRate)
		{
			m_hpPerctage = hpPerctage;
			m_atkPerctage = atkPerctage;
			m_skilltimePerctage = skilltimePerctage;
			m_hpPerctageBoost = hpPerctageBoost;
			m_atkPerctageBoost = atkPerctageBoost;
			m_effectDuration = effectDuration;
			m_effectValue = effectValue;
			m_effectFieldRange = effectFieldRange;
			m_effectRange = effectRange;
			m_effectCount = effectCount;
			m_nextLvExp = nextLvExp;
            m_atkDamRate = atkDamRate;
		}

		public int HpPercentage				{ get { return m_hpPerctage; } }
		public int AtkPercentage			{ get { return m_atkPerctage; } }
		public int SkillCooltimePercentage	{ get { return m_skilltimePerctage; } }
		public int HpPercentageBoost		{ get { return m_hpPerctageBoost; } }
		public int AtkPercentageBoost		{ get { return m_atkPerctageBoost; } }
		public int EffectDuration			{ get { return m_effectDuration; } }
		public int EffectValue				{ get { return m_effectValue; } }
		public int EffectFieldRange			{ get { return m_effectFieldRange; } }
		public int EffectRange				{ get { return m_effectRange; } }
		public int EffectCount				{ get { return m_effectCount; } }
		public int NextLvExp				{ get { return m_nextLvExp; } }
        public int DamageRate				{ get { return m_atkDamRate; } }

		/// <summary>テスト用のランダムな値の固体値設定を生成</summary>
		public static GuardianAdjustmentInformation NewRand()
		{
			// UnityEngine.Random.Range with int arguments excludes the upper bound, so each value
			// falls in [min, max-1]; for example, the first five lie between 5 and 50.
			return new GuardianAdjustmentInformation (
				UnityEngine.Random.Range( 5, 51 ),
				UnityEngine.Random.Range( 5, 51 ),
				UnityEngine.Random.Range( 5, 51 ),
				UnityEngine.Random.Range( 5, 51 ),
				UnityEngine.Random.Range( 5, 51 ),
				UnityEngine.Random.Range( 2, 6 ),
				UnityEngine.Random.Range( 50, 201 ),
				UnityEngine.Random.Range( 2, 6 ),
				UnityEngine.Random.Range( 50, 201 ),
				UnityEngine.Random.Range( 5, 51 ),
                UnityEngine.Random.Range( 5,31 ),
                UnityEngine.Random.Range(5000,50001)
			);
		}
	}
} // Share
