// Stand-in for the game server: HTTP on 127.0.0.1 (HttpListener). Each POST is decoded as the client's WebAPI
// encodes it, checked (OS type, nonce, access token, hash, versions) and answered from the in-memory World in the
// shape the client's parsers read: {"result", "appVerStatus", "resVerStatus", "errno", "errorDetail", "message",
// and the call's own keys}: the handler of each call is the Server method marked [Api("name")] (Api.*.cs, one file
// an area). GET serves the resource list and its files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>One call as the handlers see it.</summary>
	public sealed class Call
	{
		public string Name;
		public CryptLevel Level;
		public Dictionary<string, object> Data;
		public Func<string, string> Header;
		public PlayerData Player;

		/// <summary>The API base the client called (its own URL, when the engine stand-in sent it on), ending in '/'.</summary>
		public string ApiBase;

		public string Str(string key)
		{
			object v;
			return Data.TryGetValue(key, out v) && v != null ? v.ToString() : string.Empty;
		}

		public long Long(string key)
		{
			object v;
			if (!Data.TryGetValue(key, out v) || v == null)
			{
				throw new ApiError(990102, "missing " + key);
			}
			try
			{
				return Convert.ToInt64(v);
			}
			catch (FormatException)
			{
				throw new ApiError(990102, "not a number: " + key);
			}
		}

		public int Int(string key)
		{
			return (int)Long(key);
		}

		public PlayerData NeedPlayer()
		{
			if (Player == null)
			{
				throw new ApiError(990106, "no session");
			}
			return Player;
		}
	}

	/// <summary>Marks a handler of the Server as the answer to the API calls named (one attribute a name).</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ApiAttribute : Attribute
	{
		public readonly string Name;

		public ApiAttribute(string name)
		{
			Name = name;
		}
	}

	public sealed partial class Server : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private readonly Thread m_Thread;
		private readonly Dictionary<string, Func<Call, Dictionary<string, object>>> m_Api = new Dictionary<string, Func<Call, Dictionary<string, object>>>();
		private volatile bool m_Running;

		public readonly World World = new World();

		/// <summary>http://127.0.0.1:PORT (no trailing slash).</summary>
		public readonly string BaseUrl;

		/// <summary>Receives a line for each call answered.</summary>
		public Action<string> Log = s => Console.Out.WriteLine(s);

		private Server(int port)
		{
			BaseUrl = "http://127.0.0.1:" + port;
			m_Listener.Prefixes.Add(BaseUrl + "/");
			m_Listener.Start();
			foreach (MethodInfo method in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				foreach (ApiAttribute api in method.GetCustomAttributes<ApiAttribute>())
				{
					m_Api[api.Name] = (Func<Call, Dictionary<string, object>>)method.CreateDelegate(typeof(Func<Call, Dictionary<string, object>>), this);
				}
			}
			RegisterFacility();
			m_Running = true;
			m_Thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			m_Thread.Start();
		}

		/// <summary>Starts a server on 127.0.0.1: on the port given, or on a free one when 0.</summary>
		public static Server Start(int port = 0)
		{
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				try
				{
					return new Server(p);
				}
				catch (HttpListenerException)
				{
					if (port != 0 || attempt >= 5)
					{
						throw;
					}
				}
			}
		}

		private static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Dispose()
		{
			m_Running = false;
			try
			{
				m_Listener.Stop();
				m_Listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Loop()
		{
			while (m_Running)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = m_Listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					lock (World)
					{
						Handle(ctx);
					}
				}
				catch (Exception e)
				{
					Log("GameServer: " + e);
					try
					{
						ctx.Response.StatusCode = 500;
					}
					catch (Exception)
					{
					}
				}
				finally
				{
					try
					{
						ctx.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = req.Url.AbsolutePath;
			string original = req.Headers["X-Original-URL"];
			if (req.HttpMethod == "GET")
			{
				ServeFile(ctx, path);
				return;
			}
			byte[] body;
			using (MemoryStream ms = new MemoryStream())
			{
				req.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			CryptLevel level = Protocol.LevelOf(path, original);
			Call call = new Call
			{
				Name = Path.GetFileName(path),
				Level = level,
				Header = name => req.Headers[name] ?? string.Empty,
				ApiBase = ApiBaseOf(original, path)
			};
			Dictionary<string, object> answer = new Dictionary<string, object>();
			string psession = call.Header("X-MUGENAI-psession");
			int appVerStatus = 0;
			int resVerStatus = 0;
			int result = 0;
			int errno = 0;
			string detail = string.Empty;
			string message = string.Empty;
			try
			{
				string json = Protocol.DecodeBody(body, level);
				if (json == null)
				{
					throw new ApiError(990105, "body not decodable");
				}
				call.Data = (json.Trim().Length == 0 ? null : Protocol.FromJson(json) as Dictionary<string, object>) ?? new Dictionary<string, object>();
				if (level != CryptLevel.None)
				{
					appVerStatus = OlderVersion(call.Header("X-MUGENAI-appversion"), World.AppVersion) ? 1 : 0;
					int resVersion;
					resVerStatus = int.TryParse(call.Header("X-MUGENAI-resversion"), out resVersion) && resVersion < World.ResVersion ? 1 : 0;
					Check(call, json);
					if (World.Maintenance != null)
					{
						result = 1;
						message = World.Maintenance;
					}
					else if (appVerStatus != 0)
					{
						result = 2;
					}
					else if (resVerStatus != 0 && level == CryptLevel.Type2)
					{
						result = 3;
					}
				}
				if (result == 0)
				{
					Func<Call, Dictionary<string, object>> api;
					if (!m_Api.TryGetValue(call.Name, out api))
					{
						throw new ApiError(990101, "no such API: " + call.Name);
					}
					foreach (KeyValuePair<string, object> item in api(call))
					{
						answer[item.Key] = item.Value;
					}
				}
			}
			catch (ApiError e)
			{
				errno = e.Errno;
				detail = e.Message;
			}
			if (level != CryptLevel.None && psession.Length > 0)
			{
				World.LastStatus[psession] = new[] { appVerStatus.ToString(), resVerStatus.ToString() };
			}
			answer["result"] = result;
			answer["appVerStatus"] = appVerStatus;
			answer["resVerStatus"] = resVerStatus;
			answer["errno"] = errno;
			answer["errorDetail"] = detail;
			answer["message"] = message;
			string text = Protocol.ToJson(answer);
			Log("GameServer: " + call.Name + " -> result " + result + " errno " + errno + (detail.Length > 0 ? " (" + detail + ")" : string.Empty));
			byte[] output = Protocol.EncodeBody(text, level);
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = level == CryptLevel.Type1 || level == CryptLevel.Type2 ? "application/octet-stream" : "application/json; charset=utf-8";
			if (string.IsNullOrEmpty(req.Headers["Cookie"]))
			{
				ctx.Response.AppendHeader("Set-Cookie", "SID=" + Guid.NewGuid().ToString("N") + "; path=/");
			}
			ctx.Response.ContentLength64 = output.Length;
			ctx.Response.OutputStream.Write(output, 0, output.Length);
		}

		/// <summary>The security checks of every API call: OS type, nonce, session, hash.</summary>
		private void Check(Call call, string json)
		{
			if (call.Header("X-MUGENAI-ostype") != "2")
			{
				throw new ApiError(990107, "OS type");
			}
			int nonce;
			if (!int.TryParse(call.Header("X-MUGENAI-nonce"), out nonce))
			{
				throw new ApiError(990112, "nonce");
			}
			PlayerData player;
			World.PlayersByToken.TryGetValue(call.Header("X-MUGENAI-accesstoken"), out player);
			if (call.Level == CryptLevel.Type2 && player == null)
			{
				throw new ApiError(990106, "session expired");
			}
			call.Player = player;
			if (player != null)
			{
				player.LastPlayDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			}
			string[] status;
			if (!World.LastStatus.TryGetValue(call.Header("X-MUGENAI-psession"), out status))
			{
				status = new[] { "0", "0" };
			}
			string expected = Protocol.Hash(call.Header, call.Level != CryptLevel.Type1, player != null ? player.NativeToken : string.Empty,
				call.Header("X-MUGENAI-accesstoken"), status[0], status[1], json);
			if (expected != call.Header("X-MUGENAI-oth"))
			{
				throw new ApiError(990105, "hash");
			}
		}

		/// <summary>Refuses the call with errno when refused is true.</summary>
		private static void Refuse(bool refused, int errno, string detail)
		{
			if (refused)
			{
				throw new ApiError(errno, detail);
			}
		}

		private static bool OlderVersion(string client, string server)
		{
			Version c;
			Version s;
			if (!Version.TryParse(client, out c) || !Version.TryParse(server, out s))
			{
				return client != server;
			}
			return c < s;
		}

		private string ApiBaseOf(string original, string path)
		{
			string url = original ?? (BaseUrl + path);
			int at = url.IndexOf("/game-api/", StringComparison.Ordinal);
			return at < 0 ? BaseUrl + "/game-api/" : url.Substring(0, at) + "/game-api/";
		}

		private void ServeFile(HttpListenerContext ctx, string path)
		{
			int at = path.IndexOf("/resList/", StringComparison.Ordinal);
			int file = path.IndexOf("/resFile/", StringComparison.Ordinal);
			byte[] output;
			if (at >= 0 && path.EndsWith("/bundle.lst", StringComparison.Ordinal))
			{
				output = Encoding.UTF8.GetBytes(ResourceList());
				ctx.Response.StatusCode = 200;
				ctx.Response.ContentType = "text/xml; charset=utf-8";
			}
			else if (file >= 0 && ResourceFiles.ContainsKey(path.Substring(file + "/resFile/".Length)))
			{
				output = ResourceFiles[path.Substring(file + "/resFile/".Length)];
				ctx.Response.StatusCode = 200;
				ctx.Response.ContentType = "application/octet-stream";
			}
			else
			{
				output = Encoding.UTF8.GetBytes("not found");
				ctx.Response.StatusCode = 404;
			}
			Log("GameServer: GET " + path + " -> " + ctx.Response.StatusCode);
			ctx.Response.ContentLength64 = output.Length;
			ctx.Response.OutputStream.Write(output, 0, output.Length);
		}

		/// <summary>The resource files, by the name the list gives them: GROUP.FOLDER.FILE (group A: the start's).</summary>
		private static readonly Dictionary<string, byte[]> ResourceFiles = new Dictionary<string, byte[]>
		{
			{ "A.data.notice.txt", Encoding.UTF8.GetBytes("notice\n") },
			{ "A.data.version.txt", Encoding.UTF8.GetBytes("1\n") }
		};

		/// <summary>The resource list (SELDANOR.Resource's bundle.lst): versions and the resource files, each with
		/// its length, time and MD5.</summary>
		private string ResourceList()
		{
			StringBuilder files = new StringBuilder();
			foreach (KeyValuePair<string, byte[]> f in ResourceFiles)
			{
				string hash;
				using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
				{
					hash = BitConverter.ToString(md5.ComputeHash(f.Value)).Replace("-", "").ToLowerInvariant();
				}
				files.Append("<file><url>/" + f.Key + "</url><length>" + f.Value.Length + "</length><time>0</time><hash>" + hash + "</hash></file>\n");
			}
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<resList appversion=\"" + World.AppVersion + "\" resversion=\"" + World.ResVersion + "\" ostype=\"2\">\n<files>\n" + files + "</files>\n</resList>\n";
		}
	}
}
