using System;
using System.IO;
using System.Net.Http;
using SELDANOR;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The town as the program runs it (Player.Boot against the game-server stand-in): a returning player, held by the
	/// server with what a test gives him, whose device keeps his UUID, his agreement to the terms and the server's
	/// resource list from its earlier download; the boot reaches the title, one tap on it logs him in and the title
	/// changes scene to the town.
	/// </summary>
	public abstract class TownTest : BootTest
	{
		/// <summary>A player past the tutorial as the server holds him (gold, jewels, rank); his device keeps his UUID
		/// and the resource list of its download, has agreed to the terms and gone through the town's tutorials. Give him troops with AddTroops, a party
		/// through Parties.</summary>
		protected GameServer.PlayerData NewPlayer(int gold = 4321, int jewel = 50, int rank = 2)
		{
			string uuid = Guid.NewGuid().ToString();
			m_Server.World.Uuids.Add(uuid);
			var me = new GameServer.PlayerData
			{
				PublicUserId = m_Server.World.NextPublicUserId++, Uuid = uuid, UserName = "Aldric", GachaTroopsNo = Player.MasterData.FirstTroop,
				IsMakeUserInit = 1, HomeTownAreaNo = 13, LivingAreaNo = 13, Gold = gold, Jewel = jewel, Rank = rank
			};
			m_Server.World.PlayersByUuid[uuid] = me;
			m_Server.World.PlayersById[me.PublicUserId] = me;
			Save.setUUID(uuid);
			PlayerPrefs.SetInt("Terms", 1);
			PlayerPrefs.SetInt("TutorialStep", 11);
			using (var http = new HttpClient())
			{
				string list = http.GetStringAsync(m_Server.BaseUrl + "/game-api/resList/" + m_Server.World.ResVersion + "/bundle.lst").Result;
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(Path.Combine(Application.persistentDataPath, "bundle.lst"), list);
			}
			Save.setResVer(m_Server.World.ResVersion);
			return me;
		}

		/// <summary>Gives the player a troop of the kind troopsNo, as the server holds it.</summary>
		protected GameServer.TroopsData AddTroops(GameServer.PlayerData me, int troopsNo, int rarity = 0, int lvl = 1, bool locked = false)
		{
			var t = new GameServer.TroopsData
			{
				UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = troopsNo, Rarity = rarity, Lvl = lvl,
				Exp = (lvl - 1) * m_Server.World.TroopsExpPerLvl, IsProtect = locked ? 1 : 0, Date = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
			};
			me.Troops.Add(t);
			return t;
		}

		/// <summary>Boots to the title screen, where the game waits for a person; taps the title, which logs the device's
		/// account in and changes scene to the town; the town comes up with no error. Its home.</summary>
		protected Gui.Home EnterTown()
		{
			m_Boot.Load();
			StepUntilAPersonIsAwaited();
			// The caution notice passes on its own after its seconds.
			Gui.Title title = SingletonMonoBehaviour<Gui.Title>.instance;
			for (int i = 0; i < 3 && !title.title.gameObject.activeInHierarchy; i++)
			{
				StepUntilAPersonIsAwaited();
			}
			Tap(title.title);
			StepUntilAPersonIsAwaited();
			Assert.True("City_RS" == Application.loadedLevelName, m_Out.ToString());
			Assert.True(GameObject.Find("CityMain").GetComponent<CityMain>().isInitialized);
			return Gui.SingletonBase<Gui.Home>.Instance;
		}

		/// <summary>A friend of the player's whose party (one troop of kind 2003 at level 7) the helper select lists.</summary>
		protected void AddHelper(GameServer.PlayerData me, string name)
		{
			var h = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = name, Rank = 3 };
			h.Troops.Add(new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = 2003, Lvl = 7 });
			h.Parties[1] = new[] { h.Troops[0].UTroopsIdx, 0L, 0L, 0L, 0L };
			m_Server.World.PlayersById[h.PublicUserId] = h;
			me.Friends.Add(h.PublicUserId);
		}

		/// <summary>Taps the home's quest button, the first quest on the world map and its first stage (the helper select
		/// comes up).</summary>
		protected void TapToTheFirstStage(Gui.Home home)
		{
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.quest]);
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_QuestButton>(q => q.questData != null));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_StageButton>(b => b.stageIndex == 0));
			StepUntilAPersonIsAwaited();
		}

		/// <summary>The town's content screens.</summary>
		protected static GUI_TownB_MainContentController Contents
		{
			get { return Gui.SingletonBase<GUI_TownB_MainContentController>.Instance; }
		}

		/// <summary>A tap, then the game's run to the next wait for a person.</summary>
		protected void TapAndWait(Component part)
		{
			Tap(part);
			StepUntilAPersonIsAwaited();
		}

		/// <summary>Taps carry a battle's result on to the town: its TapToNext while it shows, a press on the screen before.</summary>
		protected void TapTheResultToTheTown(int taps)
		{
			TapTheResultUntil(taps, () => Application.loadedLevelName != "BattleBase");
			Assert.Equal("City_RS", Application.loadedLevelName);
		}

		/// <summary>Taps on a battle's result, as in TapTheResultToTheTown, until the condition holds.</summary>
		protected void TapTheResultUntil(int taps, System.Func<bool> done)
		{
			for (int i = 0; i < taps && !done(); i++)
			{
				UIButton next = Shown<UIButton>(b => b.name == "TapToNext");
				if (next != null)
				{
					Tap(next);
				}
				else
				{
					StandIn.PressMouseButton(0);
				}
				StepUntilAPersonIsAwaited();
			}
		}

		/// <summary>The first showing object of the class that answers the condition.</summary>
		protected static T Shown<T>(Func<T, bool> which) where T : Component
		{
			return System.Linq.Enumerable.FirstOrDefault(UnityEngine.Object.FindObjectsOfType<T>(), c => c.gameObject.activeInHierarchy && which(c));
		}
	}
}
