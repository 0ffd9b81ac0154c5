using System;
using System.Collections;
using System.Reflection;
using SELDANOR;
using UnityEngine;
using Xunit;

/// <summary>
/// The API test menu (libtest) against the game-server stand-in: its login of a new device (which sets the new user up
/// the way the tutorial does) and then the calls it lists, each reporting in the menu's text.
/// </summary>
public sealed class ApiTestMenuTests : ServerTest
{
	private readonly libtest m_Menu;

	public ApiTestMenuTests()
	{
		m_Menu = new GameObject("libtest").AddComponent<libtest>();
		StandIn.Frame();
	}

	private string Text
	{
		get { return (string)typeof(libtest).GetField("txt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Menu); }
	}

	/// <summary>Runs the menu's entry (a coroutine of the menu) until it ends; the menu's text afterwards.</summary>
	private string RunEntry(string name)
	{
		bool done = false;
		IEnumerator entry = (IEnumerator)typeof(libtest).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_Menu, null);
		m_Menu.StartCoroutine(Then(entry, () => done = true));
		WaitFor(() => done);
		return Text;
	}

	private static IEnumerator Then(IEnumerator job, Action after)
	{
		yield return job;
		after();
	}

	[Fact]
	public void ANewDeviceLogsInAndIsSetUpAndTheListedCallsAreAnswered()
	{
		string login = RunEntry("UserLogin");
		Assert.StartsWith("[REGIST USER] OK", login);
		foreach (string step in new[] { "setName:OK", "setHomeTown:OK", "setLivingArea:OK", "setTutorialStep:OK", "turnGacha:OK", "makeUserInit:OK" })
		{
			Assert.Contains(step, login);
		}
		GameServer.PlayerData me = m_Server.World.PlayersByUuid[Save.getUUID()];
		Assert.Equal("rock", me.UserName);
		Assert.Equal(1, me.IsMakeUserInit);

		foreach (string entry in new[] { "GetQuestList", "GetHelperList", "GetFriendList", "GetGachaList", "ChkMessage", "CheckBonus", "StartBarracksLvLUp", "PvPHistory" })
		{
			Assert.DoesNotContain("error", RunEntry(entry));
		}
		Assert.True(me.LvlUpCompTime.ContainsKey("barracks"));
		// refused: no battle under way to continue, no opponent to match
		Assert.Equal("ContinueBattle error\n", RunEntry("ContinueBattle"));
		Assert.Equal("MatchPvPPlayer error\n", RunEntry("MatchPvPPlayer"));
		Assert.Contains("URL=", RunEntry("BridgeReg"));
	}
}
