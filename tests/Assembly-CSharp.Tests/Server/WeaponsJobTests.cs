using System.Linq;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// A guardian's lock over WebAPI to the game-server stand-in, as its status screen sends it (GUI_TownB_GuardianStatus:
/// ShareDefenseDB.LockGuardianAsync).
/// </summary>
public sealed class WeaponsJobTests : MasterDataTest
{
	[Fact]
	public void AGuardianIsLockedAndUnlocked()
	{
		GameServer.GuardianData held = m_Server.World.AddGuardian(m_Me, Player.MasterData.Guardian, 1);
		Run(TelretiaOnlineProc.UpdateGuardians());
		Share.GuardianData guardian = Assert.Single(ShareDefenseDB.Instance.GetGuardianDataSet());
		foreach (bool isLock in new[] { true, false })
		{
			SERVER_CODE locked = Answer<SERVER_CODE>(done => ShareDefenseDB.Instance.LockGuardianAsync(guardian.UID, isLock, (state, server) => done(server)));
			Assert.Equal(SERVER_CODE.OK, locked);
			Assert.Equal(isLock ? 1 : 0, held.IsProtect);
		}
	}
}
