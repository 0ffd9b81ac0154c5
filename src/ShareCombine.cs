using System;
using System.Collections;
using System.Collections.Generic;
using Share;

/// <summary>
/// 合成・進化・装備: the troops chosen as power-up material, the flags the troops screens read after an
/// evolution, and the server calls for power-up, evolution and weapon (un)equip, which go through
/// TelretiaOnlineProc's Troops_* calls.
/// </summary>
public partial class ShareCombine
{
	private static ShareCombine instance = null;

	private List<TroopsData> m_list = new List<TroopsData>();

	/// <summary>
	/// 合成素材に選んだ武将 (at most five; the combine screens and the picker share this one list)
	/// </summary>
	public List<TroopsData> list { get { return m_list; } }

	/// <summary>進化データを算出したか (the troops list rebuilds once and clears it)</summary>
	public bool _mDoCalculate { get; set; }
	/// <summary>進化で防衛編成のコストを超えたか (cleared when the alert shows)</summary>
	public bool _mDefenseOverBell { get; set; }
	/// <summary>進化で探索パーティーのコストを超えたか (cleared when the alert shows)</summary>
	public bool _mExploreOverBell { get; set; }

	// Set by TelretiaOnlineProc after a successful evolution reply.
	public bool IsEvoFinished { get; set; }
	public bool IsEvoSuccess { get; set; }
	public bool IsTroopsRefreshed { get; set; }

	private ShareCombine()
	{
	}

	public static ShareCombine Instance
	{
		get
		{
			if(instance == null) {
				instance = new ShareCombine();
			}
			return instance;
		}
	}

	public static void RemoveInstance()
	{
		instance = null;
	}

	private static void Run(IEnumerator call)
	{
		SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(call);
	}

	/// <summary>
	/// 強化合成: mainTroops takes the chosen material (list)
	/// </summary>
	public void PowerUpAsync(TroopsData mainTroops, Share.Action<TroopsData[], SUCCESS_GRADE, int, GUI_TownB_TroopsCombineResult.TroopsLevelUpData[], int, SERVER_BARRACKS_CODE, SERVER_CODE> callback)
	{
		Run(TelretiaOnlineProc.Troops_PowerUp(mainTroops, new List<TroopsData>(m_list), callback));
	}

	/// <summary>
	/// 進化: baseTroops becomes evoTroopsInfo
	/// </summary>
	public void EvolutionAsync(TroopsData baseTroops, TroopsInformation evoTroopsInfo, System.Action<TroopsData, SERVER_BARRACKS_CODE, SERVER_CODE> callback)
	{
		Run(TelretiaOnlineProc.Troops_Evolution(baseTroops, evoTroopsInfo, callback));
	}

	/// <summary>
	/// 武具装備
	/// </summary>
	public void EquipWeaponAsync(TroopsData troops, WeaponParameterInformation weapon, System.Action<SERVER_BARRACKS_CODE, SERVER_CODE> callback)
	{
		Run(TelretiaOnlineProc.Troops_Equip(troops, weapon, callback));
	}

	/// <summary>
	/// 武具はずし
	/// </summary>
	public void UnEquipWeaponAsync(TroopsData troops, System.Action<SERVER_BARRACKS_CODE, SERVER_CODE> callback)
	{
		Run(TelretiaOnlineProc.Troops_UnEquip(troops, callback));
	}
}
