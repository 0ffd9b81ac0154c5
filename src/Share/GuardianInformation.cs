/*
 * Describes a guardian as defined in the guardian table: number, name, type, element, rarity,
 * price and base stats. It may also hold a link to one owned GuardianData and its special-effect
 * (weak-point) data. The constructor sets only the identity fields; the base stats stay at zero
 * until SetBaseParameter is called. GuardianWeakData is an immutable bundle of direction, two
 * target unit types and power-up values. It also maps its power-up type to a Japanese label for
 * display.
 */
using System;
using UnityEngine;

namespace Share
{
	/// <summary>アプリ内で使用する守護神情報を示すクラス</summary>
	[Serializable]
	public partial class GuardianInformation
	{
		[SerializeField] private int					m_no;
		[SerializeField] private string					m_name;
		[SerializeField] private GUARDIAN_TYPE			m_guardianType;
		[SerializeField] private ELEMENT_TYPE			m_elementType;
		/// <summary>
		/// Defaults to UR both here and in the constructor's optional parameter.
		/// </summary>
		[SerializeField] private RARITY					m_rarity = RARITY.UR;
		[SerializeField] private int					m_price;
		[SerializeField] private int					m_baseHp;
		[SerializeField] private int					m_baseAttack;
		[SerializeField] private float					m_baseSkillCoolTime;
		[SerializeField] private PERSONALITY			m_personality;

		/// <summary>
		/// Assigned from outside, for example by GuardianData.GuardianDBData, which links the table
		/// entry to an owned instance.
		/// </summary>
		[SerializeField] private GuardianData			m_guardianData;
		[SerializeField] private GuardianWeakData		m_weakData;

		/// <summary>守護神情報作成</summary>
		/// <param name="no">守護神番号</param>
		/// <param name="name">名前</param>
		/// <param name="guardianType">タイプ</param>
		/// <param name="elementType">有利属性</param>
		/// <param name="price">値段</param>
		/// <param name="rarity">レア度</param>
		public GuardianInformation(int no, string name, GUARDIAN_TYPE guardianType, ELEMENT_TYPE elementType, int price, RARITY rarity = RARITY.UR)
		{
			m_no = no;
			m_name = name;
			m_guardianType = guardianType;
			m_elementType = elementType;
			m_price = price;
			m_rarity = rarity;
		}

		public int					No					{ get { return m_no; } }
		/// <summary>
		/// Alias of No, like id below; all read the same field.
		/// </summary>
		public int					GuardianID			{ get { return m_no; } }
		public string				Name				{ get { return m_name; } }
		public GUARDIAN_TYPE		GuardianType		{ get { return m_guardianType; } }
		public ELEMENT_TYPE			ElementType			{ get { return m_elementType; } }
		public int					Price				{ get { return m_price; } }
		public RARITY				Rarity				{ get { return m_rarity; } }
		public int					BaseHp				{ get { return m_baseHp; } }
		public int					BaseAttack			{ get { return m_baseAttack; } }
		public float				BaseSkillCoolTime	{ get { return m_baseSkillCoolTime; } }
		public PERSONALITY			Personality			{ get { return m_personality; } }
		// more names of the values above
		public int					id					{ get { return m_no; } }
		public string				guardianName		{ get { return m_name; } }
		public int					baseHp				{ get { return m_baseHp; } }
		public int					baseAttackNum		{ get { return m_baseAttack; } }
		public PERSONALITY			personality			{ get { return m_personality; } }

		public GuardianData			GuardianData {
			get { return m_guardianData;}
			set { m_guardianData = value; }
		}
		public GuardianWeakData		WeakData	{
			get { return this.m_weakData;	}
			set { this.m_weakData = value;	}
		} //!< 特効

		/// <summary>守護神基礎パラメータ設定</summary>
		public void SetBaseParameter(int baseHp, int baseAttack, int baseSkillCoolTime, PERSONALITY personality = PERSONALITY.AGGRESSIVE)
		{
			m_baseHp = baseHp;
			m_baseAttack = baseAttack;
			m_baseSkillCoolTime = baseSkillCoolTime;
			m_personality = personality;
		}
	}
    /// <summary>守護神の特効情報クラス</summary>
    [Serializable]
    public class GuardianWeakData
    {
        /// <summary>どの方向の特効か</summary>
        public enum WEAK_DIR
        {
            /// <summary>
            /// Values follow declaration order starting at 0, so NONE is the default of an unset
            /// field.
            /// </summary>
            NONE,   //◆なし
            FRONT,  //◆前方
            RIGHT,  //◆右方
            BACK,   //◆後方
            LEFT,   //◆左方
        }

        /// <summary>特効発動時のパワーアップタイプ</summary>
        public enum POWERUP_TYPE
        {
            /// <summary>
            /// NONE is 0 and therefore the value of a default-initialized field.
            /// </summary>
            NONE,               //◆なし
            ATTACK_UP,          //◆攻撃力UP
            DAMAGE_REDUCTION,   //ダメージ軽減
            DAMAGE_FIELD,       //◆ダメージ範囲拡大
        }

        /// <summary>コンストラクタ：生成時値を固定化</summary>
        public GuardianWeakData(WEAK_DIR a_dir, UNIT_TYPE a_target0, UNIT_TYPE a_target1, float a_baseVal, int a_stackNum, float a_duration
                                , POWERUP_TYPE a_powerup, float a_powerupVal, float a_fieldRange, float a_effectiveRateFar )
        {
            m_dir = a_dir;
            m_target0 = a_target0;
            m_target1 = a_target1;
            m_baseVal = a_baseVal;
            m_stackNum = a_stackNum;
            m_duration = a_duration;
            m_powerup = a_powerup;
            m_powerupVal = a_powerupVal;
            m_fieldRange = a_fieldRange;
            m_effectiveRateFar = a_effectiveRateFar;
        }

        [SerializeField] private WEAK_DIR m_dir;              //!< 特効の方向
        [SerializeField] private UNIT_TYPE m_target0;          //!< 対象UNIT_TYPE1
        [SerializeField] private UNIT_TYPE m_target1;          //!< 対象UNIT_TYPE2
        [SerializeField] private float m_baseVal;             //!< 特効時の増減量
        [SerializeField] private int m_stackNum;              //!< 効果の重複回数
        [SerializeField] private float m_duration;            //!< 特効の持続時間
        [SerializeField] private POWERUP_TYPE m_powerup;
        [SerializeField] private float m_powerupVal;
        [SerializeField] private float m_fieldRange;
        [SerializeField] private float m_effectiveRateFar;

        public WEAK_DIR DIR { get { return m_dir; } }                               //!< 有効方向
        public UNIT_TYPE target0 { get { return m_target0; } }                              //!< 効果対象0
        public UNIT_TYPE target1 { get { return m_target1; } }                              //!< 効果対象1
        public float BaseVal { get { return m_baseVal; } }                        //!< 増加量
        public int StackNum { get { return m_stackNum; } }                          //!< 重複回数
        public float Duration { get { return m_duration; } }                        //!< 持続時間
        public POWERUP_TYPE powerup { get { return m_powerup; } }
        public float powerupVal { get { return m_powerupVal; } }
        public float fieldRange { get { return m_fieldRange; } }
        public float effectiveRateFar { get { return m_effectiveRateFar; } }

        /// <summary>特効の詳細文字列取得</summary>
        public string powerupStr
        {
            get
            {
                switch (this.powerup)
                {
                    // Any value outside the declared cases, e.g. a cast integer, falls through to
                    // the NONE label.
                    default:
                    case POWERUP_TYPE.NONE:
                        return "なし";

                    case POWERUP_TYPE.ATTACK_UP:
                        return "攻撃力UP";

                    case POWERUP_TYPE.DAMAGE_REDUCTION:
                        return "ダメージ軽減";

                    case POWERUP_TYPE.DAMAGE_FIELD:
                        return "ダメージ範囲";
                }
            }
        }
    }
} // Share
