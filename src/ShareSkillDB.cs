using System.Linq;
using Share;

/// <summary>
/// The skill tables of the game (special attacks, offense and defense skills, guardian skills),
/// which GameDataHolder fills from the master data, and the dummy data a test scene points it
/// at. One instance; Instance, instance, current, ShareSkillDb and GetDB() are the names the
/// callers use for it.
/// </summary>
public class ShareSkillDB
{
	private static ShareSkillDB _instance;

	public static ShareSkillDB Instance {
		get {
			if (_instance == null) {
				_instance = new ShareSkillDB();
			}
			return _instance;
		}
	}


	public static ShareSkillDB GetDB()
	{
		return Instance;
	}

	/// <summary>Drops the instance; the next access makes a new one.</summary>
	public static void RemoveInstance()
	{
		_instance = null;
	}

	public static SpecialAttackParameterInfomation[] specialAttackParamInfos = new SpecialAttackParameterInfomation[0];
	public static OffenseSkillParameterInfomation[] offenseParamInfos = new OffenseSkillParameterInfomation[0];
	public static DefenseSkillParameterInfomation[] defenseInfos = new DefenseSkillParameterInfomation[0];
	public static GuardianSkillParameterInformation[] guardianSkillParamInfos = new GuardianSkillParameterInformation[0];

	/// <summary>The data a test scene sets in place of the server's.</summary>
	public ShareDummyData dummyData;
	public ShareDummyData skillData;

	/// <summary>The guardian skill of that number, or null.</summary>
	public GuardianSkillParameterInformation GetGuardianParamInfoByNo(int no)
	{
		return guardianSkillParamInfos.FirstOrDefault(p => p != null && p.No == no);
	}

	/// <summary>The special attack, offense skill or defense skill of that number, or null (GameDataHolder.Troops.cs).</summary>
	public SpecialAttackParameterInfomation GetSpecialParamInfoByNo(int no)
	{
		return specialAttackParamInfos.FirstOrDefault(p => p != null && p.no == no);
	}

	public OffenseSkillParameterInfomation GetOffenseParamInfoByNo(int no)
	{
		return offenseParamInfos.FirstOrDefault(p => p != null && p.SkillNo == no);
	}

	public DefenseSkillParameterInfomation GetDefenseParamInfoByNo(int no)
	{
		return defenseInfos.FirstOrDefault(p => p != null && p.SkillNo == no);
	}
}
