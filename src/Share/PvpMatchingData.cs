/*
 * Holds an opponent's profile as received for player-versus-player matching: player levels, three
 * walls of troop arrays, a guardian with skills, and research plans. Construction sizes the wall,
 * skill and plan arrays, and the Set methods then fill them slot by slot or replace them whole.
 * GetVersusDefenseTeamData turns this raw data into a VersusDefenseTeamData for battle. It builds
 * troop walls from the parallel arrays and the guardian wall from the guardian fields and the
 * item, defense and boss databases.
 */
using System;

namespace Share
{
/// <summary>プレイヤー同士の対戦で取ってきた敵情報を格納する</summary>
public class PvpMatchingData
{
    /// <summary>城壁1つ分の情報</summary>
    public class WallData
    {
        /// <summary>
        /// 1 builds a guardian wall and 2 builds a troop wall in GetVersusDefenseTeamData; other
        /// values leave the wall empty.
        /// </summary>
        int wall_type;//< 1:守護神 2:兵種
        /// <summary>
        /// Parallel arrays indexed by slot; GetVersusDefenseTeamData reads five entries from each,
        /// so each needs at least five.
        /// </summary>
        int[] troops_id;//兵種No
        int[] troops_lv;//兵種Lv
        int[] troops_step;//兵種進化状態
        /// <summary>
        /// -1 in a slot means no booster, so no weapon parameters are looked up.
        /// </summary>
        int[] troops_boosters;//兵種使用宝珠No
        int[] booster_lv;//宝珠使用Lv
        /// <summary>
        /// Copied unchanged into VersusDefenseTeamWallData.leaderPos, which treats -1 as none and
        /// subtracts one otherwise.
        /// </summary>
        int leader_pos;//!< 隊長ポジション
        public WallData(int wall_type, int[] troops_id, int[] troops_lv, int[] troops_step, int[] troops_boosters, int[] booster_lv, int leader_pos)
        {
            this.wall_type = wall_type;
            this.troops_id = troops_id;
            this.troops_lv = troops_lv;
            this.troops_step = troops_step;
            this.troops_boosters = troops_boosters;
            this.booster_lv = booster_lv;
            this.leader_pos = leader_pos;
        }
        /// <summary>城壁の種別(1:守護神 2:兵種)</summary>
        public int WallType { get { return wall_type; } }
        public int[] TroopsId { get { return troops_id; } }
        public int[] TroopsLv { get { return troops_lv; } }
        /// <summary>兵種進化状態</summary>
        public int[] TroopsStep { get { return troops_step; } }
        /// <summary>兵種使用宝珠No</summary>
        public int[] TroopsBoosters { get { return troops_boosters; } }
        /// <summary>宝珠使用Lv</summary>
        public int[] BoosterLv { get { return booster_lv; } }
        /// <summary>隊長ポジション</summary>
        public int LeaderPos { get { return this.leader_pos; } }
    }

    /// <summary>守護獣</summary>
    public class GuardianSkill
    {
        int guardian_skill_id;
        public GuardianSkill(int guardian_skill_id)
        {
            this.guardian_skill_id = guardian_skill_id;
        }
        /// <summary>スキルID</summary>
        public int GuardianSkillId { get { return guardian_skill_id; } }
    }

    /// <summary>研究プラン</summary>
    public class PlanProduct
    {
        int plan_id;//< 1始まり
        int plan_status;
        string plan_name;
        int plan_pending;
        public PlanProduct(int plan_id, int plan_status, string plan_name, int plan_pending)
        {
            this.plan_id = plan_id;
            this.plan_status = plan_status;
            this.plan_name = plan_name;
            this.plan_pending = plan_pending;
        }
        public int PlanId { get { return plan_id; } }//< 1始まり
        public int PlanStatus { get { return plan_status; } }
        public string PlanName { get { return plan_name; } }
        public int PlanPending { get { return plan_pending; } }
    }

    long player_id;//< プレイヤーID
    int master_level;//< マスターレベル
    int army_level;//< 軍人レベル
    string nickname;//<　プレイヤー名
    int king_id;//<　王ID
    DateTime last_login_at;//!< 最終ログイン時間
    int defense_level;//< 防衛施設レベル
    int walls_hp_lv;//< 城壁強化ランク
    int headquarters_lv;//< 本陣レベル
    WallData[] wall_data;//< 各城壁の状態
    int wall_guardian_id;//< 自陣守護獣のID
    int wall_guardian_level;//< 自陣守護獣のレベル
    int wall_guardian_hp;//< 自陣守護獣の耐久力
    double wall_guardian_rate;//< 自陣守護獣の進化状態
    /// <summary>
    /// Sets the size of active_skill at construction; unlike planCount it is not used later.
    /// </summary>
    int skillCount;
    GuardianSkill[] active_skill;//< 守護獣の所有パワフルスキル
    /// <summary>
    /// getPlanInfo loops up to this count, not the array length, so it must not exceed the plan
    /// array's length.
    /// </summary>
    int planCount;
    PlanProduct[] research_plan;//< 研究プラン

    public PvpMatchingData(long player_id, int master_level, int army_level, string nickname, int king_id, DateTime last_login_at, int defense_level, int walls_hp_lv, int headquarters_lv, int wall_guardian_id, int wall_guardian_level, int wall_guardian_hp, double wall_guardian_rate
        , int skillCount, int planCount)
    {
        this.player_id = player_id;
        this.master_level = master_level;
        this.army_level = army_level;
        this.nickname = nickname;
        this.king_id = king_id;
        this.last_login_at = last_login_at;
        this.defense_level = defense_level;
        this.walls_hp_lv = walls_hp_lv;
        this.headquarters_lv = headquarters_lv;
        // Always three walls; SetWallData(int, ...) therefore accepts indices 0 to 2 unless the
        // array is replaced.
        this.wall_data = new WallData[3];
        this.wall_guardian_id = wall_guardian_id;
        this.wall_guardian_level = wall_guardian_level;
        this.wall_guardian_hp = wall_guardian_hp;
        this.wall_guardian_rate = wall_guardian_rate;
        this.skillCount = skillCount;
        // The slots start as null and must be filled before GetVersusDefenseTeamData reads every
        // GuardianSkillId.
        this.active_skill = new GuardianSkill[this.skillCount];
        this.planCount = planCount;
        this.research_plan = new PlanProduct[this.planCount];
    }
    #region プロパティに値を代入する関数
    public void SetWallData(int i, WallData data) { this.wall_data[i] = data; }
    public void SetWallData(WallData[] data) { this.wall_data = data; }
    public void SetGuardianSkillData(int i, GuardianSkill data) { this.active_skill[i] = data; }
    public void SetGuardianSkillData(GuardianSkill[] data) { this.active_skill = data; }
    public void SetPlanProductData(int i, PlanProduct data) { this.research_plan[i] = data; }
    /// <summary>
    /// Replacing the array does not update planCount, which getPlanInfo still uses as its bound.
    /// </summary>
    public void SetPlanProductData(PlanProduct[] data) { this.research_plan = data; }
    #endregion
    #region プロパティの取得
    /// <summary>プレイヤーID</summary>
    public long PlayerId { get { return this.player_id; } }
    /// <summary>The opponent's leader troop, set from the matching answer (TelretiaOnlineProc).</summary>
    public Share.TroopsData leaderTroopsData { get; set; }
    /// <summary>マスターレベル</summary>
    public int MasterLevel { get { return this.master_level; } }
    /// <summary>軍人レベル</summary>
    public int ArmyLevel { get { return this.army_level; } }
    public string Nickname { get { return this.nickname; } }
    /// <summary>王ID</summary>
    public int KingId { get { return this.king_id; } }
    /// <summary>最終ログイン時間</summary>
    public DateTime LastLoginAt { get { return this.last_login_at; } }
    /// <summary>防衛施設レベル</summary>
    public int DefenseLevel { get { return this.defense_level; } }
    /// <summary>城壁強化ランク</summary>
    public int WallsHpLevel { get { return this.walls_hp_lv; } }
    /// <summary>本陣レベル</summary>
    public int HeadquartersLevel { get { return this.headquarters_lv; } }
    /// <summary>自陣守護獣のID</summary>
    public int WallGuardianId { get { return this.wall_guardian_id; } }
    /// <summary>自陣守護獣のレベル</summary>
    public int WallGuardianLevel { get { return this.wall_guardian_level; } }
    /// <summary>自陣守護獣の耐久力</summary>
    public int WallGuardianHp { get { return this.wall_guardian_hp; } }
    /// <summary>進化状態</summary>
    public double WallGuardianRate { get { return this.wall_guardian_rate; } }
    /// <summary>守護獣の所有パワフルスキル</summary>
    public GuardianSkill[] ActiveSkills { get { return this.active_skill; } }
    public PlanProduct[] ResearchPlans { get { return this.research_plan; } }
    /// <summary>プランIDからプランの取得</summary>
    public PlanProduct getPlanInfo(int plan_id)
    {
        // Linear search by 1-based plan id; returns the first match or null. Every entry within
        // planCount must be set.
        for (int i = 0; i < planCount; ++i)
        {
            if (research_plan[i].PlanId == plan_id)
            {
                return research_plan[i];
            }
        }
        return null;
    }
    #endregion
    /// <summary>各城壁の配下情報</summary>
    public VersusDefenseTeamData GetVersusDefenseTeamData()
    {
        // Each wall_data entry must be non-null, since all three are read.
        var team_data = new VersusDefenseTeamData();//!< 初期化した箱
        team_data.SetMatchedPlayerProperties(PlayerId, Nickname, ArmyLevel, MasterLevel, KingId, DefenseLevel, WallsHpLevel, HeadquartersLevel, false);//!< 自陣箱に各値をセット
        // Walls are always taken in order 0 to 2 and stored at the same index in the team.
        for (int order = 0; order < 3; order++)//!< 各城壁ループ
        {
            var wall = new VersusDefenseTeamWallData();//!< 更新する城壁情報
            if (wall_data[order].WallType == 2)//兵種
            {//各値のループ
                wall.Guardian = null;
                // Troop walls always get exactly five slots, each a new TroopsData made from the
                // troop number, even when that number means an empty slot.
                wall.TroopsSet = new TroopsData[5];
                for (int i = 0; i < 5; i++)
                {
                    wall.TroopsSet[i] = new TroopsData(wall_data[order].TroopsId[i]);
                    wall.TroopsSet[i].Level = wall_data[order].TroopsLv[i];//兵種Lv
                    wall.TroopsSet[i].BoosterLv = wall_data[order].BoosterLv[i];//宝珠使用Lv
                    wall.TroopsSet[i].Step = wall_data[order].TroopsStep[i];//!< 兵種の進化状態
                    // Assigned once per slot but always to the same value, the wall's raw leader
                    // position.
                    wall.leaderPos = wall_data[order].LeaderPos;//隊長スロット
                    // Booster -1 leaves WeaponPara unset.
                    if (wall_data[order].TroopsBoosters[i] != -1)
                    {
                        wall.TroopsSet[i].WeaponPara = ShareItemDB.GetDB().GetWeaponParamInfoByNo(wall_data[order].TroopsBoosters[i]);
                    }
                }
            }
            else if (wall_data[order].WallType == 1)
            {
                //守護神情報の設定
                var guardianDB = ShareDefenseDB.GetDB().GetGuardianInfoByNo(WallGuardianId);//アプリ内に作成した守護神情報を設定
                int[] skills = new int[ActiveSkills.Length]; ;//パワフルスキルを設定
                for (int j = 0; j < ActiveSkills.Length; ++j) skills[j] = ActiveSkills[j].GuardianSkillId;
                // Passive adjustment values are derived from the skill numbers through the boss
                // data, not from any stored adjustment.
                var adjust = GameDataHolder.Instance.BossData.GetGuardianAdjustmentInfoFromSkills(skills);//パッシブスキル情報	
                // Positionally WallGuardianHp is base HP, WallGuardianLevel is base attack, and
                // WallGuardianRate is the base skill cooldown. Passive skill 1 is marked closed.
                var param = new GuardianParameterInformation(guardianDB.ElementType, WallGuardianHp, WallGuardianLevel, (float)WallGuardianRate, guardianDB.Personality, false, skills, adjust, guardianDB.GuardianType);
                // The army level is passed as the uid and the wall guardian id as the table
                // number.
                wall.Guardian = new GuardianData(ArmyLevel, WallGuardianId, param);//守護神情報	
            }
            team_data.SetWallData(order, wall);
        }

        // Copies the public LeaderTroops field; the leaderTroopsData property is a separate value
        // and is not copied.
        team_data.LeaderTroops = this.LeaderTroops;//王の直下に置く兵士
        return team_data;
    }
    public TroopsData LeaderTroops;//!< 王の直下に置く兵士
}
}
