using UnityEngine;

/// <summary>
/// The battle object's settings as the scene gives them: whether the battle runs in development
/// mode, whether PvP takes the defence team from the local data (GameDataHolder's team 0) and
/// which environmental sound the stage plays. SwipeBattle reads them through battleSetting.
/// </summary>
public class BattleSettingScript : MonoBehaviour {
	public bool developmentMode;		// 開発モード(PvPの防衛設定をしない).
	public bool isLocalData;		// PvPの防衛チームを手元のデータから取る.
	public int environmentType;		// 環境音の種類(1: SE_162, それ以外: SE_161).

	public bool IsDevelopmentMode() {
		return developmentMode;
	}

	// 防衛バトル: 敵のAIの表(-1は未設定)、サーバーが替えた侵略の種類とボス、最初の一体が倒れたか.
	public int aiTableId = -1;
	public int defaultAITableId;
	public INVASION_MODE changedType;
	public int bossId;
	public bool firstIsDown;

	/// <summary>防衛バトルの始め: サーバーの答えの前の状態に戻す.</summary>
	public void Init() {
		aiTableId = -1;
		changedType = INVASION_MODE.NONE;
		bossId = 0;
		firstIsDown = false;
	}

	public int GetAITableData() {
		return aiTableId;
	}

	/// <summary>AIの表を既定のものにする.</summary>
	public void TableChange() {
		aiTableId = defaultAITableId;
	}

	/// <summary>バトル開始のサーバーの答え: 侵略の種類、ボス、替えたAIの表(0は替えない).</summary>
	public void SetDataFromServer(Share.Battle_StartBattle_RecvData data) {
		changedType = data.ChangedType;
		bossId = data.BossID;
		if (data.ChangedAITableID != 0) {
			aiTableId = data.ChangedAITableID;
		}
	}
}
