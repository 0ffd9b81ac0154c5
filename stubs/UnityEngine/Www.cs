// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm): real HTTP through HttpClient on a background task.
// When StandIn.ServerUrl is set, http/https requests go there instead (path and query kept, the original URL in the
// header X-Original-URL), so the game's URLs stay as written. file:// URLs read the file; a file:// asset bundle
// (*.unity3d) that is not there, or one the server answers as not found, is art that is not here: it answers without
// an error, with no bytes, a blank texture and a blank bundle (logged). assetBundle is always a blank bundle (AssetBundle.Blank): no bundle is read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> kv in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value ?? string.Empty));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(60) };
		private static readonly List<WWW> s_Pending = new List<WWW>();

		private readonly string m_Url;
		private readonly Task m_Task;
		private volatile bool m_IsDone;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;
		private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		private Texture2D m_Texture;
		private AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			if (IsMissingArt(url))
			{
				Debug.Log("WWW: not in the stand-in: " + url + " (art that is not here: a blank answer)");
				m_IsDone = true;
				m_Task = Task.CompletedTask;
				return;
			}
			lock (s_Pending) s_Pending.Add(this);
			m_Task = Task.Run(() => Run(url, postData, headers));
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : 0f; } }
		public string error { get { return m_IsDone ? m_Error : null; } }
		public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_IsDone ? m_ResponseHeaders : new Dictionary<string, string>(); } }

		/// <summary>The downloaded bytes as a texture: a blank placeholder of the image's size (nothing is drawn here).</summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); }
				return m_Texture;
			}
		}

		/// <summary>Asset bundles cannot be read by the stand-in: a blank bundle (logged once), null while loading or after an error.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_IsDone || m_Error != null) return null;
				if ((object)m_Bundle == null) m_Bundle = AssetBundle.Blank(m_Url);
				return m_Bundle;
			}
		}

		private static bool IsMissingArt(string url)
		{
			Uri uri;
			return url != null && url.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(url, UriKind.Absolute, out uri)
				&& uri.IsFile && !File.Exists(uri.LocalPath);
		}

		public void Dispose() { }

		/// <summary>A request is still in flight.</summary>
		internal static bool AnyPending
		{
			get { lock (s_Pending) return s_Pending.Exists(w => !w.m_IsDone); }
		}

		internal static void WaitForPending(int milliseconds)
		{
			Task[] tasks;
			lock (s_Pending) { s_Pending.RemoveAll(w => w.m_IsDone); tasks = s_Pending.ConvertAll(w => w.m_Task).ToArray(); }
			if (tasks.Length == 0) return;
			try { Task.WaitAll(tasks, milliseconds); } catch (AggregateException) { }
		}

		private async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
				if (uri.IsAbsoluteUri && uri.IsFile)
				{
					string path = uri.LocalPath;
					if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
					else m_Error = "Couldn't open file " + path;
					return;
				}
				string target = url;
				string server = StandIn.ServerUrl;
				if (!string.IsNullOrEmpty(server) && uri.IsAbsoluteUri && (uri.Scheme == "http" || uri.Scheme == "https"))
					target = server.TrimEnd('/') + uri.PathAndQuery;
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				if ((object)target != (object)url) request.Headers.TryAddWithoutValidation("X-Original-URL", url);
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> kv in headers)
					{
						if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = kv.Value;
						else request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				}
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					m_ResponseHeaders = h;
					// an asset bundle that the server does not hold is art that is not here, as a missing file is
					if (response.StatusCode == System.Net.HttpStatusCode.NotFound && uri.AbsolutePath.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase)) m_Bytes = new byte[0];
					else if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
			}
			finally
			{
				m_IsDone = true;
			}
		}
	}
}
