// Stand-in for the game server: the wire form of the client's WebAPI (SELDANOR.SelvaTec.WebAPI POST), read and
// written the same way on this side: JSON, deflated (zlib) and encoded by the HossoEncryption library for the
// TYPE1/TYPE2 calls; the request hash of the X-MUGENAI-oth header.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
	/// <summary>How a call travels, as the client's getAPICryptLevel decides it.</summary>
	public enum CryptLevel { None, Type1, Type2, Ssl }

	public static class Protocol
	{
		/// <summary>Salt at the head of every request hash (as the client's makeHash writes it).</summary>
		public const string HashSalt = "HASH_SALT_PLACEHOLDER,";

		/// <summary>The calls sent before an access token exists: TYPE1, hashed without the tokens.</summary>
		public static readonly string[] Type1Calls = { "makeUserAcnt", "getAccessToken", "getResListFileURL" };

		/// <summary>The calls the client sends to its https API base (used when no X-Original-URL tells the scheme).</summary>
		public static readonly string[] SslCalls = { "getUUID", "getNativeToken", "getTransferInfo" };

		public static CryptLevel LevelOf(string path, string originalUrl)
		{
			string name = Path.GetFileName(path);
			if (path.IndexOf("/game-api/", StringComparison.Ordinal) < 0)
			{
				return CryptLevel.None;
			}
			bool ssl = originalUrl != null ? originalUrl.StartsWith("https:", StringComparison.OrdinalIgnoreCase) : Array.IndexOf(SslCalls, name) >= 0;
			if (ssl)
			{
				return CryptLevel.Ssl;
			}
			return Array.IndexOf(Type1Calls, name) >= 0 ? CryptLevel.Type1 : CryptLevel.Type2;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct HossoResult
		{
			public IntPtr data;
			public int size;
		}

		[DllImport("HossoEncryption", EntryPoint = "hosso_encrypt")]
		private static extern void hosso_encrypt(byte[] input, int inputSize, int seed, ref HossoResult result);

		[DllImport("HossoEncryption", EntryPoint = "hosso_decrypt")]
		private static extern void hosso_decrypt(byte[] input, int inputSize, ref HossoResult result);

		[DllImport("HossoEncryption", EntryPoint = "hosso_free")]
		private static extern void hosso_free(ref HossoResult result);

		/// <summary>Request body to JSON text (null when it does not decode).</summary>
		public static string DecodeBody(byte[] body, CryptLevel level)
		{
			if (level == CryptLevel.Type1 || level == CryptLevel.Type2)
			{
				HossoResult r = new HossoResult();
				hosso_decrypt(body, body.Length, ref r);
				if (r.data == IntPtr.Zero)
				{
					return null;
				}
				byte[] packed = new byte[r.size];
				Marshal.Copy(r.data, packed, 0, r.size);
				hosso_free(ref r);
				try
				{
					body = Inflate(packed);
				}
				catch (InvalidDataException)
				{
					return null;
				}
			}
			return Encoding.UTF8.GetString(body);
		}

		public static byte[] EncodeBody(string json, CryptLevel level)
		{
			byte[] body = Encoding.UTF8.GetBytes(json);
			if (level != CryptLevel.Type1 && level != CryptLevel.Type2)
			{
				return body;
			}
			byte[] packed = Deflate(body);
			HossoResult r = new HossoResult();
			hosso_encrypt(packed, packed.Length, RandomNumberGenerator.GetInt32(int.MaxValue), ref r);
			byte[] output = new byte[r.size];
			Marshal.Copy(r.data, output, 0, r.size);
			hosso_free(ref r);
			return output;
		}

		private static byte[] Deflate(byte[] data)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
				{
					z.Write(data, 0, data.Length);
				}
				return ms.ToArray();
			}
		}

		private static byte[] Inflate(byte[] data)
		{
			using (ZLibStream z = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
			using (MemoryStream ms = new MemoryStream())
			{
				z.CopyTo(ms);
				return ms.ToArray();
			}
		}

		/// <summary>The hash the client puts in X-MUGENAI-oth (its makeHash), from the headers it sent.</summary>
		public static string Hash(Func<string, string> header, bool isType2, string nativeToken, string accessToken, string appVerStatus, string resVerStatus, string requestJson)
		{
			string name = header("X-MUGENAI-requestname");
			StringBuilder text = new StringBuilder(HashSalt);
			if (Array.IndexOf(Type1Calls, name) < 0)
			{
				text.Append(nativeToken).Append(',');
				text.Append(accessToken).Append(',');
			}
			foreach (string key in new[] { "nonce", "appversion", "resversion", "ostype", "requestname", "locale", "psession", "apptime" })
			{
				text.Append(header("X-MUGENAI-" + key)).Append(',');
			}
			string second;
			if (isType2)
			{
				text.Append(requestJson);
				second = Sha256(text.ToString()) + header("X-MUGENAI-nonce");
			}
			else
			{
				text.Append(appVerStatus).Append(',').Append(resVerStatus).Append(',').Append(requestJson);
				second = Sha256(text.ToString()) + (int.Parse(header("X-MUGENAI-nonce")) + 7);
			}
			return Sha256(second);
		}

		private static string Sha256(string value)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(value));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}

		private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string ToJson(object value)
		{
			return JsonSerializer.Serialize(value, s_Json);
		}

		/// <summary>JSON text to plain values: Dictionary, List, long, double, string, bool, null.</summary>
		public static object FromJson(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return Plain(doc.RootElement);
			}
		}

		private static object Plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						d[p.Name] = Plain(p.Value);
					}
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement x in e.EnumerateArray())
					{
						l.Add(Plain(x));
					}
					return l;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n))
					{
						return n;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
