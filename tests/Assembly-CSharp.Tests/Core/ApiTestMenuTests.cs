using System.Reflection;
using SELDANOR;
using UnityEngine;
using Xunit;

/// <summary>
/// The API test menu (libtest) as the Player starts it by its scene's name, against the game-server stand-in: clicks on
/// its buttons log a new device in (which sets the new user up the way the tutorial does), open its menus and run the
/// calls they list, each answer shown in the menu's text.
/// </summary>
public sealed class ApiTestMenuTests : BootTest
{
	private libtest m_Menu;

	/// <summary>Clicks the menu's button with this label; the menu's text once the game waits for a person again.</summary>
	private string Click(string label)
	{
		StandIn.ClickGuiButton(label);
		StepUntilAPersonIsAwaited();
		return (string)typeof(libtest).GetField("txt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Menu);
	}

	[Fact]
	public void ClicksOnTheMenuLogANewDeviceInAndRunItsCallsAndARefusedCallShowsItsError()
	{
		m_Boot.Load(Player.Boot.MenuScene);
		StepUntilAPersonIsAwaited();
		m_Menu = Object.FindObjectOfType<libtest>();

		string login = Click("UserLogin");
		Assert.StartsWith("[REGIST USER] OK", login);
		foreach (string step in new[] { "setName:OK", "setHomeTown:OK", "setLivingArea:OK", "setTutorialStep:OK", "turnGacha:OK", "makeUserInit:OK" })
		{
			Assert.Contains(step, login);
		}
		GameServer.PlayerData me = m_Server.World.PlayersByUuid[Save.getUUID()];
		Assert.Equal("rock", me.UserName);
		// a friend of his, with a troop to help in battle
		var bea = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Bea", Rank = 3 };
		bea.Troops.Add(new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = 2003, Lvl = 7 });
		m_Server.World.PlayersById[bea.PublicUserId] = bea;
		me.Friends.Add(bea.PublicUserId);

		// a menu's button shows its calls; each call's answer is the text
		Click("FRIEND");
		Assert.Contains("\"Bea\"", Click("GetFriendList"));
		Click("BARRACKS");
		Assert.Equal(string.Empty, Click("StartBarracksLvLUp"));
		Assert.True(me.LvlUpCompTime.ContainsKey("barracks"));
		Click("SHOP");
		Assert.DoesNotContain(" error", Click("GetProductList"));
		Click("BATTLE");
		Assert.StartsWith("PvPHistory ok", Click("PvPHistory"));
		// refused: no battle under way to continue, no opponent to match
		Assert.Equal("ContinueBattle error\n", Click("ContinueBattle"));
		Assert.Equal("MatchPvPPlayer error\n", Click("MatchPvPPlayer"));
		// a battle on the first quest's first stage with the first helper listed, then continued
		Assert.Contains("\"questNo\":1", Click("GetQuestList"));
		Assert.Contains("\"Bea\"", Click("GetHelperList"));
		string started = Click("StartBattle");
		Assert.StartsWith("StartBattle ok\n{\"stamina\":" + me.Stamina + ",", started);
		Assert.Equal(bea.PublicUserId, me.Battle.HelperPublicUserId);
		Assert.StartsWith("ContinueBattle ok", Click("ContinueBattle"));
	}
}
