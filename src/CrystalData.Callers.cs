/// <summary>
/// More of the crystal master data, as its callers read it: the production time tables under
/// the names of the values they are keyed by, the crystal lookup by number and the drop grade
/// of a rarity letter.
/// </summary>
public partial class CrystalData
{
    /// <summary>the guardian production time by hp and by attack</summary>
    public IntParameterToProductTimeParam[] Hp { get { return GuardianProductTimeParams; } }
    public IntParameterToProductTimeParam[] Attack { get { return GuardianProductTimeParams; } }
    /// <summary>the guardian production time by move speed, skill type and rarity</summary>
    public FloatParameterToProductTimeParam[] MoveSpeed { get { return MoveSpeedProductTimeParams; } }
    public SkillTypeToProductTimeParam[] SkillType { get { return SkillProductTimeParams; } }
    public RarityToProductTimeParam[] Rarity { get { return RarityProductTimeParams; } }

    public static CrystalParam GetCrystalParamByCrystalNo(int crystalNo)
    {
        return SafeGetCrystalParam(crystalNo);
    }

    /// <summary>
    /// The grade (the rarity's number) a drop rarity's first letter names: N, H (HN), R, S (SR),
    /// U (UR); -1 for anything else.
    /// </summary>
    public static int PrefixToCrystalGrade(string prefix)
    {
        switch (prefix)
        {
            case "N": return (int)Share.RARITY.N;
            case "H": return (int)Share.RARITY.HN;
            case "R": return (int)Share.RARITY.R;
            case "S": return (int)Share.RARITY.SR;
            case "U": return (int)Share.RARITY.UR;
        }
        return -1;
    }

    public partial class GuadianParam
    {
        /// <summary>the rarity the guardian drops at (its first letter sets the grade)</summary>
        public string DropRarity = string.Empty;

        /// <summary>the lowest values the row gives</summary>
        public int Hp { get { return VitarityMinValue; } }
        public int Attack { get { return AttackMinValue; } }
        public float Speed { get { return MoveSpeedMinValue; } }
    }
}
