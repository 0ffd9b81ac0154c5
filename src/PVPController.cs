/*
 * Holds the PvP mode flags and the ranking page the server last returned, in one object that
 * survives scene loads. The Instance property creates that object when none exists. Initialize
 * clears isSetup, sends the ranking request and stores rankingData, selectedIndex and rankupReward
 * only on an OK answer. Setup then sets isSetup to true only when some page data was stored,
 * whether by this load or an earlier one.
 */
using UnityEngine;
using System.Collections;
using Share;

/// <summary>
/// PvPの状態: 防衛編成のプレビューか、ランダムマッチか、PvP終了後にサーバーが見せるよう指示したランキングのページ.
/// SwipeBattle(pvpController)とPvP終了の通信(TelretiaOnlineProc.PvP_EndBattle)が読み書きする.
/// </summary>
public class PVPController : SingletonMonoBehaviour<PVPController>
{
	/// <summary>防衛編成のプレビュー戦闘か.</summary>
	public bool preview;
	/// <summary>ランダムマッチか(サーバーへの開始・終了報告をしない).</summary>
	public bool isRandomMatch;
	/// <summary>PvP終了時にランキング表示へ切り替えるか.</summary>
	public bool IsRankingSwitchOn { get; set; }
	/// <summary>読み込んだランキングページ.</summary>
	public PvpRankingData[] rankingData;
	public int selectedIndex;
	public int rankupReward;
	private bool isSetup;

	/// <summary>シーンに無ければ作る(PvP終了の通信から呼ばれる).</summary>
	public static new PVPController Instance {
		get {
			PVPController controller = SingletonMonoBehaviour<PVPController>.Instance;
			if (controller == null) {
				// Made on demand and kept across scene loads, so later reads find the same object
				// after a scene change.
				GameObject obj = new GameObject("PVPController");
				DontDestroyOnLoad(obj);
				controller = obj.AddComponent<PVPController>();
			}
			return controller;
		}
	}

	/// <summary>開発用の動作(PvP中断の通信を送らない)か.</summary>
	public bool IsDevelopmentMode() {
		return false;
	}

	/// <summary>ランキングのページを読み込む.</summary>
	public IEnumerator Initialize(PvpGetRankingPostData postData) {
		bool done = false;
		isSetup = false;
		yield return StartCoroutine(TelretiaOnlineProc.Proc_GetPvpRankingPage(postData, (PvpRankingData[] data, int select, int reward, SERVER_PVP_CODE pvpCode, SERVER_CODE code) => {
			// On any code other than OK, the earlier page stays in place and done is still set, so
			// the wait below ends.
			if (code == SERVER_CODE.OK) {
				rankingData = data;
				selectedIndex = select;
				rankupReward = reward;
			}
			done = true;
		}));
		while (!done) {
			yield return null;
		}
	}

	/// <summary>読み込んだページを表示に使えるようにする.</summary>
	public void Setup() {
		isSetup = rankingData != null;
	}
}
