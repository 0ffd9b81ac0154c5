// Stand-in for the game server, run on its own: dotnet run --project stubs/GameServer [-- PORT]
// (port 0 or none: a free one). Point the client at it with UNITY_STANDIN_SERVER=http://127.0.0.1:PORT.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;
			using (Server server = Server.Start(port))
			{
				Console.Out.WriteLine("GameServer on " + server.BaseUrl + " (set UNITY_STANDIN_SERVER=" + server.BaseUrl + ")");
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) =>
				{
					e.Cancel = true;
					stop.Set();
				};
				stop.WaitOne();
			}
			return 0;
		}
	}
}
