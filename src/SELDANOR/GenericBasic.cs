/*
 * Gives a read-only view over the player's "basic" JSON block: rank and currencies, building
 * levels and upgrade timers, three parallel crystal-production slots, stamina and the server time.
 * Each property looks up its key through JSONSupport's typed getters every time it is read, so
 * nothing is cached and each value is only as current as the dictionary passed in. Time and date
 * fields are read as long, while counts and flags are read as int. ToString builds a multi-line
 * debug dump of the fields.
 */
using System.Collections.Generic;
using UnityEngine;
using SELDANOR.SelvaTec;

namespace SELDANOR {
/// <summary>
/// Takes the dictionary for the basic block at construction and exposes its keys as typed
/// properties.
/// </summary>
public class GenericBasic : JSONSupport {
    public GenericBasic (Dictionary<string, object> j) : base(j) {
    }
    public int rank {
        get {return getInt("rank");}
    }
    public long population {
        get {return getLong("population");}
    }
    public int vsMedal {
        get {return getInt("vsMedal");}
    }
    public int gold {
        get {return getInt("gold");}
    }
    public int fameExp {
        get {return getInt("fameExp");}
    }
    public int friendPt {
        get {return getInt("friendPt");}
    }
    /// <summary>
    /// The barracks, plant and defense buildings each have three fields: a level, an isXLvlUp flag
    /// and an XCompTime value, and the three fields of each building go together.
    /// </summary>
    public int barracksLvl {
        get {return getInt("barracksLvl");}
    }
    public int plantLvl {
        get {return getInt("plantLvl");}
    }
    public int defenseLvl {
        get {return getInt("defenseLvl");}
    }
    public long populationIncreaseRate {
        get {return getLong("populationIncreaseRate");}
    }
    public long vsMedalRecoverDate {
        get {return getLong("vsMedalRecoverDate");}
    }
    /// <summary>
    /// This flag is read as an int, not a bool, so callers compare it with a number.
    /// </summary>
    public int isBarracksLvlUp {
        get {return getInt("isBarracksLvlUp");}
    }
    public long barracksCompTime {
        get {return getLong("barracksCompTime");}
    }
    public int isPlantLvlUp {
        get {return getInt("isPlantLvlUp");}
    }
    public long plantCompTime {
        get {return getLong("plantCompTime");}
    }
    public int isDefenseLvlUp {
        get {return getInt("isDefenseLvlUp");}
    }
    public long defenseCompTime {
        get {return getLong("defenseCompTime");}
    }
    /// <summary>
    /// This is the first of three production slots. Each has a status, a completion time, a crystal
    /// index, a number and a level, and only this first slot also has productCrystalType.
    /// </summary>
    public int productStatus {
        get {return getInt("productStatus");}
    }
    public long productCrystalCompTime {
        get {return getLong("productCrystalCompTime");}
    }
    public long productUCrystalIdx {
        get {return getLong("productUCrystalIdx");}
    }
    public int productCrystalNo {
        get {return getInt("productCrystalNo");}
    }
    public int productCrystalLvl {
        get {return getInt("productCrystalLvl");}
    }
    public int productCrystalType {
        get {return getInt("productCrystalType");}
    }
    /// <summary>
    /// The server time is read as a long, like the other time and date fields.
    /// </summary>
    public long svTime {
        get {return getLong("svTime");}
    }
    public int stamina {
        get {return getInt("stamina");}
    }
    /// <summary>
    /// The recovery interval is an int, while staminaRecoverDate is read as a long.
    /// </summary>
    public int staminaRecoverMinute {
        get {return getInt("staminaRecoverMinute");}
    }
    public long staminaRecoverDate {
        get {return getLong("staminaRecoverDate");}
    }
    /// <summary>
    /// The Gdn slot repeats the first slot's fields under a productGdn prefix but has no
    /// crystal-type field.
    /// </summary>
    public int productGdnStatus {
        get {return getInt("productGdnStatus");}
    }
    public long productGdnCrystalCompTime {
        get {return getLong("productGdnCrystalCompTime");}
    }
    public long productGdnUCrystalIdx {
        get {return getLong("productGdnUCrystalIdx");}
    }
    public int productGdnCrystalNo {
        get {return getInt("productGdnCrystalNo");}
    }
    public int productGdnCrystalLvl {
        get {return getInt("productGdnCrystalLvl");}
    }
    /// <summary>
    /// The Mtrl slot mirrors the Gdn slot field for field under a productMtrl prefix.
    /// </summary>
    public int productMtrlStatus {
        get {return getInt("productMtrlStatus");}
    }
    public long productMtrlCrystalCompTime {
        get {return getLong("productMtrlCrystalCompTime");}
    }
    public long productMtrlUCrystalIdx {
        get {return getLong("productMtrlUCrystalIdx");}
    }
    public int productMtrlCrystalNo {
        get {return getInt("productMtrlCrystalNo");}
    }
    public int productMtrlCrystalLvl {
        get {return getInt("productMtrlCrystalLvl");}
    }

    // The defense guardian beast received while away (CityMain); 0 when none.
    public int beastNo { get { return getInt("beastNo"); } }
    /// <summary>
    /// Read the same way as beastNo, with its own key.
    /// </summary>
    public int beastLevel { get { return getInt("beastLevel"); } }

    /// <summary>
    /// Writes "basic {" and then one line per field in the form two spaces, name, colon, value. For
    /// example, rank 5 gives "  rank:5". Each line reads its property again through the getters,
    /// and the dump ends with a closing "}" line.
    /// </summary>
    public override string ToString() {
        string o = "basic {" + "\n";
        o += "  rank:" + rank + "\n";
        o += "  population:" + population + "\n";
        o += "  vsMedal:" + vsMedal + "\n";
        o += "  gold:" + gold + "\n";
        o += "  fameExp:" + fameExp + "\n";
        o += "  friendPt:" + friendPt + "\n";
        o += "  barracksLvl:" + barracksLvl + "\n";
        o += "  plantLvl:" + plantLvl + "\n";
        o += "  defenseLvl:" + defenseLvl + "\n";
        o += "  populationIncreaseRate:" + populationIncreaseRate + "\n";
        o += "  vsMedalRecoverDate:" + vsMedalRecoverDate + "\n";
        o += "  isBarracksLvlUp:" + isBarracksLvlUp + "\n";
        o += "  barracksCompTime:" + barracksCompTime + "\n";
        o += "  isPlantLvlUp:" + isPlantLvlUp + "\n";
        o += "  plantCompTime:" + plantCompTime + "\n";
        o += "  isDefenseLvlUp:" + isDefenseLvlUp + "\n";
        o += "  defenseCompTime:" + defenseCompTime + "\n";
        o += "  productStatus:" + productStatus + "\n";
        o += "  productCrystalCompTime:" + productCrystalCompTime + "\n";
        o += "  productUCrystalIdx:" + productUCrystalIdx + "\n";
        o += "  productCrystalNo:" + productCrystalNo + "\n";
        o += "  productCrystalLvl:" + productCrystalLvl + "\n";
        o += "  productCrystalType:" + productCrystalType + "\n";
        o += "  svTime:" + svTime + "\n";
        o += "  stamina:" + stamina + "\n";
        o += "  staminaRecoverMinute:" + staminaRecoverMinute + "\n";
        o += "  staminaRecoverDate:" + staminaRecoverDate + "\n";
        o += "  productGdnStatus:" + productGdnStatus + "\n";
        o += "  productGdnCrystalCompTime:" + productGdnCrystalCompTime + "\n";
        o += "  productGdnUCrystalIdx:" + productGdnUCrystalIdx + "\n";
        o += "  productGdnCrystalNo:" + productGdnCrystalNo + "\n";
        o += "  productGdnCrystalLvl:" + productGdnCrystalLvl + "\n";
        o += "  productMtrlStatus:" + productMtrlStatus + "\n";
        o += "  productMtrlCrystalCompTime:" + productMtrlCrystalCompTime + "\n";
        o += "  productMtrlUCrystalIdx:" + productMtrlUCrystalIdx + "\n";
        o += "  productMtrlCrystalNo:" + productMtrlCrystalNo + "\n";
        o += "  productMtrlCrystalLvl:" + productMtrlCrystalLvl + "\n";
        // The closing brace also ends with a newline, so several dumps joined together stay one
        // per block.
        o += "}" + "\n";
        return o;
    }
}
}
