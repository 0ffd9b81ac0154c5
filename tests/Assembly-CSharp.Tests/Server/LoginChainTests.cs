using System;
using System.IO;
using GameServer;
using SELDANOR;
using SELDANOR.SelvaTec;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's account calls (SELDANOR.User over WebAPI's POST) over HTTP to the game-server stand-in, on the engine
/// stand-in's loop: a new device's login chain with its profile and first setup, a known device's login, and the
/// error paths the jobs rest on (a refused call, a device the server does not know, no answer at all).
/// </summary>
public sealed class LoginChainTests : IDisposable
{
	private sealed class Host : MonoBehaviour
	{
	}

	private readonly Server m_Server = Server.Start();
	private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "login-chain-" + Guid.NewGuid().ToString("N"));
	private readonly string m_PrefsFolder = StandIn.PlayerPrefsFolder;
	private readonly string m_DataFolder = StandIn.DataFolder;
	private readonly MonoBehaviour m_Host;

	public LoginChainTests()
	{
		StandIn.Reset();
		StandIn.ServerUrl = m_Server.BaseUrl;
		StandIn.PlayerPrefsFolder = m_Folder;
		StandIn.DataFolder = m_Folder;
		PlayerPrefs.DeleteAll();
		WebAPI.Initialize();
		m_Host = new GameObject("Host").AddComponent<Host>();
	}

	public void Dispose()
	{
		StandIn.Reset();
		StandIn.ServerUrl = null;
		StandIn.PlayerPrefsFolder = m_PrefsFolder;
		StandIn.DataFolder = m_DataFolder;
		m_Server.Dispose();
		if (Directory.Exists(m_Folder))
		{
			Directory.Delete(m_Folder, true);
		}
	}

	private static void WaitUser()
	{
		Assert.True(StandIn.RunUntil(User.isDone, 120));
	}

	[Fact]
	public void NewDeviceLogsInAndItsProfileReachesTheServer()
	{
		User.Login(m_Host);
		WaitUser();
		Assert.False(User.isError());
		GameServer.PlayerData made = m_Server.World.PlayersByUuid[Save.getUUID()];
		Assert.False(User.isSetUserName());

		User.setName(m_Host, "Knight");
		WaitUser();
		User.setHomeTown(m_Host, 13);
		WaitUser();
		User.makeUserInit(m_Host);
		WaitUser();
		Assert.False(User.isError());
		Assert.True(User.isMakeUserInit());

		WebAPI.chkGeneric(m_Host, "profile");
		Assert.True(StandIn.RunUntil(WebAPI.isDone, 120));
		Assert.Equal(made.PublicUserId, WebAPI.getResponseKeyInt("profile/publicUserId"));
		Assert.Equal("Knight", WebAPI.getResponseKeyString("profile/userName"));
		Assert.Equal(13, WebAPI.getResponseKeyInt("profile/livingArea"));

		// The next start is a known device: no new account, the same user.
		User.Login(m_Host);
		WaitUser();
		Assert.False(User.isError());
		Assert.Single(m_Server.World.PlayersByUuid);
		Assert.Equal("Knight", User.UserName());
	}

	[Fact]
	public void EmptyUserNameIsRefusedWith110701()
	{
		User.Login(m_Host);
		WaitUser();
		User.setName(m_Host, string.Empty);
		WaitUser();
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
		WaitUser();
		Assert.Equal(110502, User.getErrorCode());
		Assert.False(Save.chkUUID());
	}

	[Fact]
	public void NoAnswerIsANetworkErrorWithoutServerCode()
	{
		m_Server.Dispose();
		User.Login(m_Host);
		WaitUser();
		Assert.True(User.isError());
		Assert.Equal(0, User.getErrorCode());
		Assert.Null(WebAPI.ErrorDetail);
		Assert.NotEqual(string.Empty, WebAPI.ResponseMessage);
	}
}
