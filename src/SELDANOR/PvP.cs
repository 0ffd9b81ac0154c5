/*
 * Wraps server response dictionaries for PvP screens as read-only typed views. Each constructor
 * keeps a reference to the given dictionary in the inherited dic field rather than a copy. Every
 * property reads its key again through JSONSupport's getInt, getLong, getString or getDouble on
 * each access, so nothing is cached here. Nested lists are exposed as index methods that pass a
 * list key and index to getListItem and wrap the entry in a new item object on every call.
 * MachtPvPPlayer and StartPvpBattleResult read mostly the same keys for an opponent, and
 * PvPPlayerList holds the list of candidate opponents.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELDANOR
{
/// <summary>
/// Opponent data for a PvP match. Most keys match StartPvpBattleResult, but its ranking pair reads
/// ranking and rankingSelf where that class reads rankingOrder and rankingOrderSelf, so code
/// reading those keys cannot treat the two classes alike.
/// </summary>
public class MachtPvPPlayer : JSONSupport
{
    public MachtPvPPlayer (Dictionary<string, object> source)
    {
        dic = source;
    }

    // pvpId
    public long pvpId {
        // Read as long, while most other ids in these classes are read as int.
        get {return getLong ("pvpId");}
    }

    // 制限時間（秒）
    public int limitTime {
        get {return getInt ("limitTime");}
    }

    // 公開用ユーザーID
    public int publicUserId {
        get {return getInt ("publicUserId");}
    }

    // ユーザー名
    public string userName {
        get {return getString ("userName");}
    }

    // 現在ランキング順位
    public int rank {
        get {return getInt ("rank");}
    }

    // 最終ログイン日時（UnixTimestamp 秒）
    public long lastPlayDate {
        get {return getLong ("lastPlayDate");}
    }

    // 城レベル
    public int defenseLvl {
        get {return getInt ("defenseLvl");}
    }

    // WAVE件数
    public int waveListCnt {
        get {return getInt ("waveListCnt");}
    }

    // WAVEリスト
    public PvPWaveListItem waveList (int index)
    {
        // The index goes straight to getListItem with no comparison against waveListCnt, so a
        // caller must bound it: with waveListCnt 3, the valid indexes are 0, 1 and 2.
        return new PvPWaveListItem (getListItem ("waveList", index));
    }

    // ガーディアンNo
    public int guardianBossNo {
        get {return getInt ("guardianBossNo");}
    }

    // ガーディアン攻撃力
    public int guardianAttack {
        get {return getInt ("guardianAttack");}
    }

    // ガーディアンHP
    public int guardianHp {
        get {return getInt ("guardianHp");}
    }

    // ガーディアンスピード
    public double guardianSpeed {
        // Read as double, so fractional speeds are kept; the other guardian stats are read as int.
        get {return getDouble ("guardianSpeed");}
    }

    // ガーディアンスキル件数
    public int guardianSkillListCnt {
        get {return getInt ("guardianSkillListCnt");}
    }

    // ガーディアンスキルリスト
    public PvPGuardianSkillListItem guardianSkillList (int index)
    {
        // Same pattern as waveList: one new wrapper per call, with the index bounded only by the
        // caller, here against guardianSkillListCnt.
        return new PvPGuardianSkillListItem (getListItem ("guardianSkillList", index));
    }

    // 現在pvpメダル
    public int vsMedal {
        get {return getInt ("vsMedal");}
    }

    // ランキング順位
    public int ranking {
        get {return getInt ("ranking");}
    }

    // ランキング順位（自軍）
    public int rankingSelf {
        get {return getInt ("rankingSelf");}
    }

    // 生産品リスト件数
    public int planProductListCnt {
        get {return getInt ("planProductListCnt");}
    }

    // 生産リスト
    public PvPPlanProductListItem planProductList (int index)
    {
        // Bounded by planProductListCnt in the same way; each call wraps the entry anew.
        return new PvPPlanProductListItem (getListItem ("planProductList", index));
    }

    /// <summary>
    /// peg and pvpCost are read with getInt like the other fields, and nothing in this class
    /// combines them with other values.
    /// </summary>
    public int peg { get { return getInt("peg"); } }
    public int pvpCost { get { return getInt("pvpCost"); } }
}

/// <summary>
/// One wave entry. Its numbered fields use key suffixes 1 to 5, and fields of different name groups
/// are separate keys, so troopsLvl2 and lvl2 are read from different entries of the dictionary.
/// </summary>
public class PvPWaveListItem : JSONSupport
{
    public PvPWaveListItem (Dictionary<string, object> source)
    {
        dic = source;
    }

    // 攻撃タイプ
    // The wall and guardian of the wave (TelretiaOnlineProc.PvpBattle.cs).
    public int wallNo { get { return getInt ("wallNo"); } }
    public int guardianNo { get { return getInt ("guardianNo"); } }

    public int type {
        get {return getInt ("type");}
    }

    // 部隊No1
    public int troopsNo1 {
        // No method here gathers the values that share a suffix into one record, so code that
        // needs troopsNo, troopsLvl, troopsLimitBreakCnt, spAttackLvl and weaponNo for one suffix
        // reads each property.
        get {return getInt ("troopsNo1");}
    }

    // 部隊No2
    public int troopsNo2 {
        get {return getInt ("troopsNo2");}
    }

    // 部隊No3
    public int troopsNo3 {
        get {return getInt ("troopsNo3");}
    }

    // 部隊No4
    public int troopsNo4 {
        get {return getInt ("troopsNo4");}
    }

    // 部隊No5
    public int troopsNo5 {
        get {return getInt ("troopsNo5");}
    }

    // 部隊Lv1
    public int troopsLvl1 {
        get {return getInt ("troopsLvl1");}
    }

    // 部隊Lv2
    public int troopsLvl2 {
        get {return getInt ("troopsLvl2");}
    }

    // 部隊Lv3
    public int troopsLvl3 {
        get {return getInt ("troopsLvl3");}
    }

    // 部隊Lv4
    public int troopsLvl4 {
        get {return getInt ("troopsLvl4");}
    }

    // 部隊Lv5
    public int troopsLvl5 {
        get {return getInt ("troopsLvl5");}
    }

    // 部隊限界突破回数1
    public int troopsLimitBreakCnt1 {
        get {return getInt ("troopsLimitBreakCnt1");}
    }

    // 部隊限界突破回数2
    public int troopsLimitBreakCnt2 {
        get {return getInt ("troopsLimitBreakCnt2");}
    }

    // 部隊限界突破回数3
    public int troopsLimitBreakCnt3 {
        get {return getInt ("troopsLimitBreakCnt3");}
    }

    // 部隊限界突破回数4
    public int troopsLimitBreakCnt4 {
        get {return getInt ("troopsLimitBreakCnt4");}
    }

    // 部隊限界突破回数5
    public int troopsLimitBreakCnt5 {
        get {return getInt ("troopsLimitBreakCnt5");}
    }

    // 必殺レベル1
    public int spAttackLvl1 {
        get {return getInt ("spAttackLvl1");}
    }

    // 必殺レベル2
    public int spAttackLvl2 {
        get {return getInt ("spAttackLvl2");}
    }

    // 必殺レベル3
    public int spAttackLvl3 {
        get {return getInt ("spAttackLvl3");}
    }

    // 必殺レベル4
    public int spAttackLvl4 {
        get {return getInt ("spAttackLvl4");}
    }

    // 必殺レベル5
    public int spAttackLvl5 {
        get {return getInt ("spAttackLvl5");}
    }

    // 武器No1
    public int weaponNo1 {
        get {return getInt ("weaponNo1");}
    }

    // 武器No2
    public int weaponNo2 {
        get {return getInt ("weaponNo2");}
    }

    // 武器No3
    public int weaponNo3 {
        get {return getInt ("weaponNo3");}
    }

    // 武器No4
    public int weaponNo4 {
        get {return getInt ("weaponNo4");}
    }

    // 武器No5
    public int weaponNo5 {
        get {return getInt ("weaponNo5");}
    }

    // 結果
    public int waveResult {
        get {return getInt ("waveResult");}
    }

    // 破城までの時間
    public int wallBreakTime {
        get {return getInt ("wallBreakTime");}
    }

    // 城へのダメージ
    public int wallHp {
        get {return getInt ("wallHp");}
    }

    // 城へのスキルダメージ
    public int wallSkillHp {
        get {return getInt ("wallSkillHp");}
    }

    // 発動必殺数
    public int spSkillCnt {
        get {return getInt ("spSkillCnt");}
    }

    // lv1
    public int lvl1 {
        // lvl1 to lvl5 are separate keys from troopsLvl1 to troopsLvl5, and both sets are read as
        // int.
        get {return getInt ("lvl1");}
    }

    // lv2
    public int lvl2 {
        get {return getInt ("lvl2");}
    }

    // lv3
    public int lvl3 {
        get {return getInt ("lvl3");}
    }

    // lv4
    public int lvl4 {
        get {return getInt ("lvl4");}
    }

    // lv5
    public int lvl5 {
        get {return getInt ("lvl5");}
    }

    // limitBreakCnt1
    public int limitBreakCnt1 {
        // limitBreakCnt1 to limitBreakCnt5 are likewise separate keys from troopsLimitBreakCnt1 to
        // troopsLimitBreakCnt5.
        get {return getInt ("limitBreakCnt1");}
    }

    // limitBreakCnt2
    public int limitBreakCnt2 {
        get {return getInt ("limitBreakCnt2");}
    }

    // limitBreakCnt3
    public int limitBreakCnt3 {
        get {return getInt ("limitBreakCnt3");}
    }

    // limitBreakCnt4
    public int limitBreakCnt4 {
        get {return getInt ("limitBreakCnt4");}
    }

    // limitBreakCnt5
    public int limitBreakCnt5 {
        get {return getInt ("limitBreakCnt5");}
    }

    // ユニット攻撃率リスト件数
    public int unitAttackRatioListCnt {
        get {return getInt ("unitAttackRatioListCnt");}
    }

    // ユニット攻撃率リスト
    // The history's wave (getPvpHist, TelretiaOnlineProc.PvpHistory): the enemy's troops of slots 1 to 5
    // (troop no, attack, defense, hp, weapon no), whether the wave was won (enmGrn 1) or was the
    // guardian (guard 1), the resources earned, the battle's hp and losses, the skill counts and
    // the experience rate.
    public int enmGrn { get { return getInt("enmGrn"); } }
    public int guard { get { return getInt("guard"); } }
    /// <summary>
    /// The enemy fields follow one pattern per group: Unit, Atk, Def, Hp and Wn suffixes under the
    /// prefixes enm1 to enm5, each a separate int key.
    /// </summary>
    public int enm1Unit { get { return getInt("enm1Unit"); } }
    public int enm1Atk { get { return getInt("enm1Atk"); } }
    public int enm1Def { get { return getInt("enm1Def"); } }
    public int enm1Hp { get { return getInt("enm1Hp"); } }
    public int enm1Wn { get { return getInt("enm1Wn"); } }
    public int enm2Unit { get { return getInt("enm2Unit"); } }
    public int enm2Atk { get { return getInt("enm2Atk"); } }
    public int enm2Def { get { return getInt("enm2Def"); } }
    public int enm2Hp { get { return getInt("enm2Hp"); } }
    public int enm2Wn { get { return getInt("enm2Wn"); } }
    public int enm3Unit { get { return getInt("enm3Unit"); } }
    public int enm3Atk { get { return getInt("enm3Atk"); } }
    public int enm3Def { get { return getInt("enm3Def"); } }
    public int enm3Hp { get { return getInt("enm3Hp"); } }
    public int enm3Wn { get { return getInt("enm3Wn"); } }
    public int enm4Unit { get { return getInt("enm4Unit"); } }
    public int enm4Atk { get { return getInt("enm4Atk"); } }
    public int enm4Def { get { return getInt("enm4Def"); } }
    public int enm4Hp { get { return getInt("enm4Hp"); } }
    public int enm4Wn { get { return getInt("enm4Wn"); } }
    public int enm5Unit { get { return getInt("enm5Unit"); } }
    public int enm5Atk { get { return getInt("enm5Atk"); } }
    public int enm5Def { get { return getInt("enm5Def"); } }
    public int enm5Hp { get { return getInt("enm5Hp"); } }
    public int enm5Wn { get { return getInt("enm5Wn"); } }
    public int ePlate { get { return getInt("ePlate"); } }
    public int eBoltt { get { return getInt("eBoltt"); } }
    public int eCoin { get { return getInt("eCoin"); } }
    public int eRdaLp { get { return getInt("eRdaLp"); } }
    public int eRdaMp { get { return getInt("eRdaMp"); } }
    public int batHpMax { get { return getInt("batHpMax"); } }
    public int batLoss { get { return getInt("batLoss"); } }
    public int yrSab { get { return getInt("yrSab"); } }
    public int mySab { get { return getInt("mySab"); } }
    public int prsExpPer { get { return getInt("prsExpPer"); } }

    /// <summary>
    /// The index is passed through without comparison with unitAttackRatioListCnt; each call
    /// returns a new PvPUnitAttackRatioListItem.
    /// </summary>
    public PvPUnitAttackRatioListItem unitAttackRatioList (int index)
    {
        return new PvPUnitAttackRatioListItem (getListItem ("unitAttackRatioList", index));
    }

    // リーダーが必殺
    public int isLeaderTroopsUsedSpSkill {
        // These special-skill flags are ints, not bools. The leader has its own key and the troop
        // keys are numbered 1 to 4.
        get {return getInt ("isLeaderTroopsUsedSpSkill");}
    }

    // 部隊1が必殺
    public int isTroopsUsedSpSkill1 {
        get {return getInt ("isTroopsUsedSpSkill1");}
    }

    // 部隊2が必殺
    public int isTroopsUsedSpSkill2 {
        get {return getInt ("isTroopsUsedSpSkill2");}
    }

    // 部隊3が必殺
    public int isTroopsUsedSpSkill3 {
        get {return getInt ("isTroopsUsedSpSkill3");}
    }

    // 部隊4が必殺
    public int isTroopsUsedSpSkill4 {
        get {return getInt ("isTroopsUsedSpSkill4");}
    }

    // リーダ位置
    public int leaderPos {
        get {return getInt ("leaderPos");}
    }
}

/// <summary>
/// One guardian skill entry, built either from a response entry or from a bare skill number.
/// </summary>
public class PvPGuardianSkillListItem : JSONSupport
{
    public PvPGuardianSkillListItem (Dictionary<string, object> source)
    {
        dic = source;
    }
    public PvPGuardianSkillListItem (int skillNo)
    {
        // Only skillNo is set, stored as a boxed long, for example 7L for new
        // PvPGuardianSkillListItem(7). skillLv and gdnSkillNo read keys this dictionary lacks, so
        // what they return depends on how getInt treats a missing key.
        dic = new Dictionary<string, object> {{"skillNo", (long)skillNo}};
    }

    // スキルNo
    public int skillNo {
        get {return getInt ("skillNo");}
    }
    public int skillLv { get { return getInt ("skillLv"); } }

    // ガーディアンスキルNo
    public int gdnSkillNo {
        get {return getInt ("gdnSkillNo");}
    }
}

/// <summary>
/// One production plan entry. productName is its only string field, and every other field is read
/// as int.
/// </summary>
public class PvPPlanProductListItem : JSONSupport
{
    public PvPPlanProductListItem (Dictionary<string, object> source)
    {
        dic = source;
    }

    // 製造品種類
    public int productType {
        get {return getInt ("productType");}
    }

    // 製造品ID
    public int productId {
        get {return getInt ("productId");}
    }

    // 製造品名
    public string productName {
        get {return getString ("productName");}
    }

    // 使用ジュエル数
    public int jewel {
        get {return getInt ("jewel");}
    }

    /// <summary>
    /// productNo, level, count and time are read from their own keys, separate from productType and
    /// productId.
    /// </summary>
    public int productNo { get { return getInt("productNo"); } }
    public int level { get { return getInt("level"); } }
    public int count { get { return getInt("count"); } }
    public int time { get { return getInt("time"); } }
}

/// <summary>
/// One unit type and its attack ratio, both read as int.
/// </summary>
public class PvPUnitAttackRatioListItem : JSONSupport
{
    public PvPUnitAttackRatioListItem (Dictionary<string, object> source)
    {
        dic = source;
    }

    // ユニット種類
    public int unitType {
        get {return getInt ("unitType");}
    }

    // 攻撃率
    public int attackRatio {
        get {return getInt ("attackRatio");}
    }
}

/// <summary>
/// Response for the opponent list. It holds the player's own pvpId, medal count and ranking, the
/// candidate list, and further state and total fields.
/// </summary>
public class PvPPlayerList : JSONSupport
{
    public PvPPlayerList (Dictionary<string, object> source)
    {
        dic = source;
    }

    // プレイヤーPvPID
    public long pvpId {
        get {return getLong ("pvpId");}
    }

    // プレイヤーPvPメダル数
    public int vsMedal {
        get {return getInt ("vsMedal");}
    }

    // プレイヤーランキング順位
    public int rankingOrderSelf {
        get {return getInt ("rankingOrderSelf");}
    }

    // 対戦可能プレイヤー件数
    public int playerListCnt {
        // playerListCnt and playerListNum are two distinct keys, and playerList compares its index
        // with neither of them.
        get {return getInt ("playerListCnt");}
    }

    // 対戦可能プレイヤーリスト
    public PvPPlayerListItem playerList (int index) {
        return new PvPPlayerListItem (getListItem ("playerList", index));
    }

    // ランク抑制
    public int execSts {
        get {return getInt ("execSts");}
    }

    public int state { get { return getInt("state"); } }
    public int wait_sec { get { return getInt("wait_sec"); } }
    public int bonusTotalNum { get { return getInt("bonusTotalNum"); } }
    public int playerListNum { get { return getInt("playerListNum"); } }
    public int vsMedalTotalNum { get { return getInt("vsMedalTotalNum"); } }
}

public class PvPPlayerListItem : JSONSupport
{
    public PvPPlayerListItem (Dictionary<string, object> source)
    {
        dic = source;
    }

    // ユーザーID
    public int userId {
        // userId and publicUserId are separate keys, both read as int.
        get {return getInt ("userId");}
    }

    // 公開用ユーザーID
    public int publicUserId {
        get {return getInt ("publicUserId");}
    }

    // ユーザー名
    public string userName {
        get {return getString ("userName");}
    }

    // ワールドランキング
    public int nationRank {
        get {return getInt ("nationRank");}
    }

    // ランキング順位
    public int rankingOrder {
        get {return getInt ("rankingOrder");}
    }

    // 予想獲得ポイント
    public int expectRankingPt {
        get {return getInt ("expectRankingPt");}
    }

    // リーダー部隊No（マスタ参照）
    public int leaderTroopsNo {
        get {return getInt ("leaderTroopsNo");}
    }

    // ngRecTroopsCnt
    public int ngRecTroopsCnt {
        // ngRecTroopsCnt and isNgRecUserName are plain ints; the is prefix does not make the
        // second one a bool.
        get {return getInt ("ngRecTroopsCnt");}
    }

    // isNgRecUserName
    public int isNgRecUserName {
        get {return getInt ("isNgRecUserName");}
    }

    public int level { get { return getInt("level"); } }
    public int rank { get { return getInt("rank"); } }
    public int cardBase { get { return getInt("cardBase"); } }
    public int cardSP1 { get { return getInt("cardSP1"); } }
    public int cardSP2 { get { return getInt("cardSP2"); } }
    /// <summary>
    /// cpuUseFlag and questClearFlag are also ints rather than bools.
    /// </summary>
    public int cpuUseFlag { get { return getInt("cpuUseFlag"); } }
    public int questClearFlag { get { return getInt("questClearFlag"); } }
}

/// <summary>
/// Battle-start response. Besides waveListCnt, guardianSkillListCnt and planProductListCnt, it has
/// separate keys waveCount, guardianSkillCount and planProductCount. Each property reads only its
/// own key, so nothing here keeps a pair equal or picks one over the other.
/// </summary>
public class StartPvpBattleResult : JSONSupport
{
    public StartPvpBattleResult (Dictionary<string, object> source)
    {
        dic = source;
    }

    // 制限時間（秒）
    public int limitTime {
        get {return getInt ("limitTime");}
    }

    // 公開用ユーザーID
    public int publicUserId {
        get {return getInt ("publicUserId");}
    }

    // ユーザー名
    public string userName {
        get {return getString ("userName");}
    }

    // 現在ランキング順位
    public int rank {
        get {return getInt ("rank");}
    }

    // 最終ログイン日時（UnixTimestamp 秒）
    public long lastPlayDate {
        get {return getLong ("lastPlayDate");}
    }

    // 城レベル
    public int defenseLvl {
        get {return getInt ("defenseLvl");}
    }

    // WAVE件数
    public int waveListCnt {
        get {return getInt ("waveListCnt");}
    }

    // WAVEリスト
    public PvPWaveListItem waveList (int index)
    {
        // Same unchecked index pattern as MachtPvPPlayer.waveList, bounded by whichever count the
        // caller trusts.
        return new PvPWaveListItem (getListItem ("waveList", index));
    }

    // ガーディアンNo
    public int guardianBossNo {
        get {return getInt ("guardianBossNo");}
    }

    // ガーディアン攻撃力
    public int guardianAttack {
        get {return getInt ("guardianAttack");}
    }

    // ガーディアンHP
    public int guardianHp {
        get {return getInt ("guardianHp");}
    }

    // ガーディアンスピード
    public double guardianSpeed {
        get {return getDouble ("guardianSpeed");}
    }

    // ガーディアンスキル件数
    public int guardianSkillListCnt {
        get {return getInt ("guardianSkillListCnt");}
    }

    // ガーディアンスキルリスト
    public PvPGuardianSkillListItem guardianSkillList (int index)
    {
        return new PvPGuardianSkillListItem (getListItem ("guardianSkillList", index));
    }

    // 現在pvpメダル
    public int vsMedal {
        get {return getInt ("vsMedal");}
    }

    // ランキング順位
    public int rankingOrder {
        // This class reads rankingOrder and rankingOrderSelf; MachtPvPPlayer reads ranking and
        // rankingSelf for its pair.
        get {return getInt ("rankingOrder");}
    }

    // ランキング順位（自軍）
    public int rankingOrderSelf {
        get {return getInt ("rankingOrderSelf");}
    }

    // 生産品リスト件数
    public int planProductListCnt {
        get {return getInt ("planProductListCnt");}
    }

    // 生産リスト
    public PvPPlanProductListItem planProductList (int index)
    {
        return new PvPPlanProductListItem (getListItem ("planProductList", index));
    }

    // leaderTroopsNo
    public int leaderTroopsNo {
        // The leaderTroops keys and the later leaderLevel, leaderPlus, leaderSkillLevel and
        // leaderWeaponNo keys are distinct; leaderTroopsWeaponNo and leaderWeaponNo come from
        // different entries.
        get {return getInt ("leaderTroopsNo");}
    }

    // leaderTroopsLvl
    public int leaderTroopsLvl {
        get {return getInt ("leaderTroopsLvl");}
    }

    // leaderTroopsLimitBreakCnt
    public int leaderTroopsLimitBreakCnt {
        get {return getInt ("leaderTroopsLimitBreakCnt");}
    }

    // leaderTroopsSpAttackLvl
    public int leaderTroopsSpAttackLvl {
        get {return getInt ("leaderTroopsSpAttackLvl");}
    }

    // leaderTroopsWeaponNo
    public int leaderTroopsWeaponNo {
        get {return getInt ("leaderTroopsWeaponNo");}
    }

    /// <summary>
    /// opponentName and opponentLevel are separate keys from userName and defenseLvl above.
    /// </summary>
    public string opponentName { get { return getString("opponentName"); } }
    public int opponentLevel { get { return getInt("opponentLevel"); } }
    /// <summary>
    /// Read as long, like lastPlayDate; the other numeric fields below are int except bonusRate.
    /// </summary>
    public long endTime { get { return getLong("endTime"); } }
    public int rankPoint { get { return getInt("rankPoint"); } }
    public int winPoint { get { return getInt("winPoint"); } }
    public int losePoint { get { return getInt("losePoint"); } }
    public int winCoin { get { return getInt("winCoin"); } }
    public int loseCoin { get { return getInt("loseCoin"); } }
    /// <summary>
    /// bonusRate and guardianSpeed are the only fields in this class read as double.
    /// </summary>
    public double bonusRate { get { return getDouble("bonusRate"); } }
    public int guardianSkillCount { get { return getInt("guardianSkillCount"); } }
    public int planProductCount { get { return getInt("planProductCount"); } }
    /// <summary>
    /// battleId is read as int, while MachtPvPPlayer's pvpId is read as long.
    /// </summary>
    public int battleId { get { return getInt("battleId"); } }
    public int waveCount { get { return getInt("waveCount"); } }
    public int leaderLevel { get { return getInt("leaderLevel"); } }
    public int leaderPlus { get { return getInt("leaderPlus"); } }
    public int leaderSkillLevel { get { return getInt("leaderSkillLevel"); } }
    public int leaderWeaponNo { get { return getInt("leaderWeaponNo"); } }
}
}
