using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
using MiniJSON;

namespace SELDANOR.SelvaTec
{
	/// <summary>
	/// The request coroutines that every WebAPI call starts: POST sends a call to the game server and
	/// GET fetches a file. Both clear the done and error flags when the call is made and set done
	/// once the answer is read.
	/// Request body: the JSON of the call's data; for TYPE1 and TYPE2 deflated (zlib) and then
	/// encoded by Encryption.HossoEncrypt, with the hash of makeHash in the X-MUGENAI-oth header
	/// (SSL sends the JSON as it is with that hash; NONE sends the JSON alone). The answer comes
	/// back in the same form, a JSON object whose result, appVerStatus, resVerStatus, errno,
	/// errorDetail and message keys sit beside the call's own keys.
	/// </summary>
	public partial class WebAPI
	{
		/// <summary>
		/// The device's UUID for this session (Save's UUID), set by the login.
		/// </summary>
		public static string ApiSessionUuid = string.Empty;

		public static string getUUID()
		{
			return ApiSessionUuid;
		}

		private static IEnumerator POST(string url, Dictionary<string, object> data, Dictionary<string, string> header = null)
		{
			clearResponse();
			APICRYPTLEVEL level = getAPICryptLevel(url);
			string requestJson = Json.Serialize(data);
			Dictionary<string, string> sendHeaders = new Dictionary<string, string>();
			if (header != null)
			{
				header["X-MUGENAI-requestname"] = Path.GetFileName(url);
				if (level != APICRYPTLEVEL.NONE)
				{
					header["X-MUGENAI-oth"] = makeHash(level != APICRYPTLEVEL.TYPE1, requestJson);
				}
				foreach (KeyValuePair<string, string> item in header)
				{
					sendHeaders[item.Key] = item.Value;
				}
			}
			else
			{
				sendHeaders["Content-Type"] = "application/json";
			}
			if (!string.IsNullOrEmpty(mCookie))
			{
				sendHeaders["Cookie"] = mCookie;
			}
			byte[] body = Encoding.UTF8.GetBytes(requestJson);
			bool encoded = level == APICRYPTLEVEL.TYPE1 || level == APICRYPTLEVEL.TYPE2;
			if (encoded)
			{
				body = hossoEncode(ZlibStream.CompressBuffer(body));
			}
			Debug.Log("WebAPI.POST " + Path.GetFileName(url) + " " + requestJson);
			return send(new WWW(url, body, sendHeaders), encoded);
		}

		private static IEnumerator send(WWW www, bool encoded)
		{
			yield return www;
			if (!readResponse(www))
			{
				ManagerBase<WebAPI>.mDone = true;
				yield break;
			}
			byte[] bytes = www.bytes;
			if (encoded)
			{
				bytes = hossoDecode(bytes);
				if (bytes == null)
				{
					ManagerBase<WebAPI>.mError = true;
					errorDetail = null;
					responseMessage = "response not decodable";
					Debug.Log("WebAPI: " + responseMessage);
					ManagerBase<WebAPI>.mDone = true;
					yield break;
				}
				bytes = ZlibStream.UncompressBuffer(bytes);
			}
			responseBytes = bytes;
			mResponceData = Encoding.UTF8.GetString(bytes);
			jsonDict = Json.Deserialize(mResponceData) as Dictionary<string, object>;
			if (jsonDict == null)
			{
				ManagerBase<WebAPI>.mError = true;
				errorDetail = null;
				responseMessage = "response is not a JSON object";
				Debug.Log("WebAPI: " + responseMessage);
				ManagerBase<WebAPI>.mDone = true;
				yield break;
			}
			result = rootInt("result");
			mAppVerStatus = rootInt("appVerStatus").ToString();
			mResVerStatus = rootInt("resVerStatus").ToString();
			errorDetail = rootString("errorDetail");
			responseMessage = rootString("message");
			int errno = rootInt("errno");
			if (errno != 0)
			{
				setError(errno);
			}
			else if (result != 0)
			{
				ManagerBase<WebAPI>.mError = true;
			}
			Debug.Log("WebAPI: " + mResponceData);
			ManagerBase<WebAPI>.mDone = true;
		}

		private static IEnumerator GET(string url)
		{
			clearResponse();
			Debug.Log("WebAPI.GET " + url);
			return receive(new WWW(url));
		}

		private static IEnumerator receive(WWW www)
		{
			yield return www;
			if (readResponse(www))
			{
				responseBytes = www.bytes;
				mResponceData = Encoding.UTF8.GetString(responseBytes);
			}
			ManagerBase<WebAPI>.mDone = true;
		}

		private static void clearResponse()
		{
			ManagerBase<WebAPI>.mDone = false;
			ManagerBase<WebAPI>.mError = false;
			ManagerBase<WebAPI>.mErrorCode = 0;
			result = 0;
			responseErrno = 0;
			errorDetail = string.Empty;
			responseMessage = string.Empty;
			responseHeader = string.Empty;
			responseBytes = null;
			mResponceData = string.Empty;
			jsonDict = null;
		}

		/// <summary>
		/// Keeps the answer's headers and cookie; false, with the error flag up, when no answer came.
		/// </summary>
		private static bool readResponse(WWW www)
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				ManagerBase<WebAPI>.mError = true;
				errorDetail = null;
				responseMessage = www.error;
				Debug.Log("WebAPI: " + www.url + " " + www.error);
				return false;
			}
			StringBuilder text = new StringBuilder();
			if (www.responseHeaders != null)
			{
				foreach (KeyValuePair<string, string> item in www.responseHeaders)
				{
					text.Append(item.Key).Append(": ").Append(item.Value).Append("\n");
					if (string.Equals(item.Key, "SET-COOKIE", StringComparison.OrdinalIgnoreCase))
					{
						int end = item.Value.IndexOf(';');
						mCookie = (end < 0) ? item.Value : item.Value.Substring(0, end);
					}
				}
			}
			responseHeader = text.ToString();
			return true;
		}

		private static int rootInt(string key)
		{
			object value;
			if (!jsonDict.TryGetValue(key, out value) || value == null)
			{
				return 0;
			}
			return Convert.ToInt32(value);
		}

		private static string rootString(string key)
		{
			object value;
			if (!jsonDict.TryGetValue(key, out value) || value == null)
			{
				return string.Empty;
			}
			return value.ToString();
		}

		private static byte[] hossoEncode(byte[] input)
		{
			Encryption.HossoResult hosso = Encryption.HossoEncrypt(input);
			byte[] output = Encryption.IntPtrToByteArray(hosso.data, hosso.size);
			Encryption.HossoFree(ref hosso);
			return output;
		}

		private static byte[] hossoDecode(byte[] input)
		{
			Encryption.HossoResult hosso = Encryption.HossoDecrypt(input);
			if (hosso.data == IntPtr.Zero)
			{
				return null;
			}
			byte[] output = Encryption.IntPtrToByteArray(hosso.data, hosso.size);
			Encryption.HossoFree(ref hosso);
			return output;
		}
	}
}
