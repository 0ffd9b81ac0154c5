using SELDANOR;
using SELDANOR.SelvaTec;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's account calls (SELDANOR.User over WebAPI's POST) over HTTP to the game-server stand-in, on the engine
/// stand-in's loop: a new device's login chain with its profile and first setup, a known device's login, and the
/// error paths the jobs rest on (a refused call, a device the server does not know, no answer at all).
/// </summary>
public sealed class LoginChainTests : ServerTest
{
	private sealed class Host : MonoBehaviour
	{
	}

	private readonly MonoBehaviour m_Host;

	public LoginChainTests()
	{
		WebAPI.Initialize();
		m_Host = new GameObject("Host").AddComponent<Host>();
	}

	[Fact]
	public void NewDeviceLogsInAndItsProfileReachesTheServer()
	{
		User.Login(m_Host);
		WaitFor(User.isDone);
		Assert.False(User.isError());
		GameServer.PlayerData made = m_Server.World.PlayersByUuid[Save.getUUID()];
		Assert.False(User.isSetUserName());

		User.setName(m_Host, "Knight");
		WaitFor(User.isDone);
		User.setHomeTown(m_Host, 13);
		WaitFor(User.isDone);
		User.makeUserInit(m_Host);
		WaitFor(User.isDone);
		Assert.False(User.isError());
		Assert.True(User.isMakeUserInit());

		WebAPI.chkGeneric(m_Host, "profile");
		WaitFor(WebAPI.isDone);
		Assert.Equal(made.PublicUserId, WebAPI.getResponseKeyInt("profile/publicUserId"));
		Assert.Equal("Knight", WebAPI.getResponseKeyString("profile/userName"));
		Assert.Equal(13, WebAPI.getResponseKeyInt("profile/livingArea"));

		// The next start is a known device: no new account, the same user.
		User.Login(m_Host);
		WaitFor(User.isDone);
		Assert.False(User.isError());
		Assert.Single(m_Server.World.PlayersByUuid);
		Assert.Equal("Knight", User.UserName());
	}

	[Fact]
	public void EmptyUserNameIsRefusedWith110701()
	{
		User.Login(m_Host);
		WaitFor(User.isDone);
		User.setName(m_Host, string.Empty);
		WaitFor(User.isDone);
		Assert.True(User.isError());
		Assert.Equal(110701, User.getErrorCode());
		Assert.Equal(WebAPI.errorTable[110701], WebAPI.getErrorString(User.getErrorCode()));
		Assert.Equal(string.Empty, m_Server.World.PlayersByUuid[Save.getUUID()].UserName);
	}

	[Fact]
	public void DeviceTheServerDoesNotKnowIsRefusedWith110502AndForgetsItsUuid()
	{
		m_Server.World.Uuids.Add("made-by-another-server");
		Save.setUUID("made-by-another-server");
		User.Login(m_Host);
		WaitFor(User.isDone);
		Assert.Equal(110502, User.getErrorCode());
		Assert.False(Save.chkUUID());
	}

	[Fact]
	public void NoAnswerIsANetworkErrorWithoutServerCode()
	{
		m_Server.Dispose();
		User.Login(m_Host);
		WaitFor(User.isDone);
		Assert.True(User.isError());
		Assert.Equal(0, User.getErrorCode());
		Assert.Null(WebAPI.ErrorDetail);
		Assert.NotEqual(string.Empty, WebAPI.ResponseMessage);
	}
}
