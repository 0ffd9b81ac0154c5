using SELDANOR;
using SELDANOR.SelvaTec;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's account calls (SELDANOR.User over WebAPI's POST) over HTTP to the game-server stand-in, on the engine
/// stand-in's loop: the error paths the jobs rest on (a device the server does not know, no answer at all).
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
