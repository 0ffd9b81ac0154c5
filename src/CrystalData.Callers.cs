/// <summary>
/// More of the crystal master data: the drop grade of a rarity letter
/// and the drop rarity of a guardian row.
/// </summary>
public partial class CrystalData
{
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
    }
}
