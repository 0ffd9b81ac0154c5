// Stand-in for the Unity player: the program's start (Unity starts the game by loading its first scene; the scene
// files are not here). Registers builders for the scenes whose objects the code names (the boot scene "Default",
// "Title", "DummyScene", "DataDownload", "Prologue", "BattleBase", "City_RS", and the API test menu's "libtest"), starts the game-server stand-in when none runs, loads scene 0 and steps frames on the
// engine stand-in's loop until the game waits for a person, stops on an error, or the frame limit passes.
// Usage: dotnet run --project stubs/Player [-- [SCENE] [FRAMES]]   (Debug.Log goes to stdout; SCENE libtest: the API
// test menu)
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// [SCENE] [FRAMES]: a scene's name (the API test menu's, Boot.MenuScene) starts that scene in place of scene 0
			int at = 0;
			string scene = null;
			int number;
			if (args.Length > 0 && !int.TryParse(args[0], out number))
			{
				scene = args[0];
				at = 1;
			}
			int frames = args.Length > at ? int.Parse(args[at]) : Boot.DefaultFrames;
			GameServer.Server server = null;
			string folder = null;
			string url = Environment.GetEnvironmentVariable("UNITY_STANDIN_SERVER");
			if (string.IsNullOrEmpty(url) || !Reachable(url))
			{
				server = GameServer.Server.Start();
				server.Log = s => Console.Out.WriteLine("    " + s);
				StandIn.ServerUrl = server.BaseUrl;
				ListJewelPacks(server.World);
				// A new server knows no device yet: the run starts as a new device too.
				if (Environment.GetEnvironmentVariable("UNITY_STANDIN_PREFS") == null && Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA") == null)
				{
					folder = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
					StandIn.DataFolder = folder;
					StandIn.PlayerPrefsFolder = Path.Combine(folder, "prefs");
				}
				Console.Out.WriteLine("Player: started the game-server stand-in on " + server.BaseUrl);
			}
			else
			{
				StandIn.ServerUrl = url;
				Console.Out.WriteLine("Player: using the game server at " + url);
			}
			try
			{
				Boot boot = new Boot(Console.Out);
				boot.Run(frames, scene);
				return 0;
			}
			finally
			{
				if (server != null)
				{
					server.Dispose();
				}
				if (folder != null && Directory.Exists(folder))
				{
					Directory.Delete(folder, true);
				}
			}
		}

		/// <summary>The store lists the server's jewel packs at their prices (the store's own listing is not here).</summary>
		public static void ListJewelPacks(GameServer.World world)
		{
			GoogleIAB.StandInSkus.AddRange(world.JewelProducts.Select(p => new GoogleSkuInfo { productId = p.ProductId.ToString(), price = "￥" + p.Price.ToString("#,0") }));
		}

		private static bool Reachable(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				using (TcpClient client = new TcpClient())
				{
					return client.ConnectAsync(uri.Host, uri.Port).Wait(1000) && client.Connected;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
