using System;
using System.Collections.Generic;
using System.Linq;
using Share;

/// <summary>
/// The parts of the troops data base that reach the rest of the game: the test scenes' dummy
/// data, the store limit from CommonData, the party and lock requests (online through
/// TelretiaOnlineProc, offline on the local copy), the gacha results and the random party
/// line-up within the castle's cost limit. Kept apart so the rest of ShareTroopsDB builds
/// without them.
/// </summary>
public partial class ShareTroopsDB
{
	/// <summary>The data a test scene sets in place of the server's.</summary>
	public ShareDummyData dummyData;

	/// <summary>the highest troop store limit the player can buy up to</summary>
	public int maxTroopsFrame { get { return CommonData.GetLimitStoreFrameNum(ShopStoreFrameData.FRAME_TYPE.TROOPS); } }

	/// <summary>Sends the offense parties (offline: nothing to send).</summary>
	public void ApplyPartyAsync(Action<SERVER_BARRACKS_CODE, SERVER_CODE> onFinish)
	{
		if (TelretiaOnlineProc.IsEnabled() == true)
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.Troops_ApplyParty(onFinish));
		}
		else
		{
			onFinish(SERVER_BARRACKS_CODE.OK, SERVER_CODE.OK);
		}
	}

	/// <summary>Locks or unlocks the troop uid; onFinish gets the lock state it has then.</summary>
	public void LockTroopsAsync(int uid, bool isLock, Action<bool, SERVER_CODE> onFinish)
	{
		if (TelretiaOnlineProc.IsEnabled() == true)
		{
			SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.Get_TroopsDetail(uid, isLock, onFinish));
		}
		else
		{
			TroopsData data = GetTroopsDataByUid(uid);
			if (data == null)
			{
				onFinish(!isLock, SERVER_CODE.OTHER);
				return;
			}
			data.IsLock = isLock;
			onFinish(isLock, SERVER_CODE.OK);
		}
	}

	/// <summary>Adds a level-1 troop of each gacha result to the player's troops.</summary>
	public void AddGachaTroops(TurnGachaData[] results)
	{
		if (results == null)
		{
			return;
		}
		int uid = m_dataSet.Where(data => data != null).Select(data => data.UID).DefaultIfEmpty(0).Max();
		List<TroopsData> list = new List<TroopsData>(m_dataSet);
		foreach (TurnGachaData result in results)
		{
			TroopsData data = (result != null) ? GetTroopsLevel1DataByNo(result.troopsNo) : null;
			if (data == null)
			{
				continue;
			}
			data.UID = ++uid;
			data.ReceiveDate = DateTime.Now;
			list.Add(data);
		}
		m_dataSet = list.ToArray();
	}

	/// <summary>Fills the party partyIndex with a random line-up within the castle's cost limit, leaving out the other parties' troops.</summary>
	public void RandomEditPartyInfo(int partyIndex)
	{
		TroopsPartyInformation party = GetPartyByIndex(partyIndex);
		if (party == null)
		{
			return;
		}
		List<int> unSelect = m_parties.Where(other => other != party).SelectMany(other => other.GetTroopsUids()).Where(uid => uid != 0).ToList();
		int cost = 0;
		int totalCost = ShareFactoryDB.INSTANCE.GetCastleData().BarracksMaxSpace;
		TroopsData[] picked = SelectRandomEditTroopsDataSet(GetDataSet(), TroopsPartyInformation.MAX_TROOPS_NUM, totalCost, ref cost, unSelect);
		picked = ShareUtils.OrdersBy(picked, GetTroopsSetectOrderInfo()).ToArray();
		for (int slot = 0; slot < TroopsPartyInformation.MAX_TROOPS_NUM; slot++)
		{
			party.SetTroopsUid(slot, (slot < picked.Length) ? picked[slot].UID : 0);
		}
	}
}
