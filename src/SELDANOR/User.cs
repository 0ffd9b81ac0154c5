/*
 * Every public call starts one coroutine on the given MonoBehaviour and returns at once. Callers
 * then poll the done and error flags, which Failed or Finish set when the coroutine ends. Every
 * request goes through the shared static WebAPI and is waited on with isDone before its answer is
 * read. mUser and mResponse are static, so every getter reads what the last successful answer left
 * there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
	/// <summary>
	/// The user account calls of the title, the tutorial and the options over WebAPI. Login runs
	/// getUUID (first start only), getNativeToken, the native session, makeUserAcnt (first start
	/// only) and getAccessToken, and keeps the user that the server answers with ("user" key:
	/// userName, homeTownAreaNo, livingAreaNo, gachaTroopsNo, isMakeUserInit, isBridgeReg...).
	/// Each call clears done and error when it starts; on a failed request the error code is the
	/// server's errno (0 when no answer came).
	/// </summary>
	public class User : ManagerBase<User>
	{
		/// <summary>
		/// Kinds passed to setUserProfile. REGIST_AREA is used for both hometown and living-area
		/// changes; REGIST_ALL is used by the calls that send every field.
		/// </summary>
		private const int REGIST_NAME = 1;

		private const int REGIST_AREA = 2;

		private const int REGIST_ALL = 3;

		/// <summary>
		/// Replaced whole by Finish, never merged. An answer without a user keeps the previous
		/// dictionary, so getters can return values from an earlier call.
		/// </summary>
		private static Dictionary<string, object> mUser = new Dictionary<string, object>();

		private static string mResponse = string.Empty;

		public static void Login(MonoBehaviour mono)
		{
			mono.StartCoroutine(LoginCoroutine(mono));
		}

		private static IEnumerator LoginCoroutine(MonoBehaviour mono)
		{
			PreCoroutine();
			// No stored UUID marks a first start; only then is a UUID fetched and an account made.
			bool newUser = !Save.chkUUID();
			if (newUser)
			{
				WebAPI.getUUID(mono);
				while (!WebAPI.isDone()) yield return null;
				if (Failed()) yield break;
				// Saved right away, so if a later step of this login fails, the device keeps its
				// UUID and the next login skips getUUID.
				Save.setUUID(WebAPI.getResponseKeyString("UUID"));
			}
			WebAPI.ApiSessionUuid = Save.getUUID();

			WebAPI.getNativeToken(mono);
			while (!WebAPI.isDone()) yield return null;
			if (Failed()) yield break;
			WebAPI.pNativeToken = WebAPI.getResponseKeyString("nativeToken");

			WebAPI.getNativeSessionID(mono, WebAPI.ApiSessionUuid, WebAPI.pNativeToken);
			while (!WebAPI.isDone()) yield return null;
			if (Failed()) yield break;
			string nativeSessionId = WebAPI.getResponseKeyString("nativeSessionId");

			if (newUser)
			{
				WebAPI.makeUserAcnt(mono, nativeSessionId, WebAPI.pushToken);
				while (!WebAPI.isDone()) yield return null;
				if (Failed()) yield break;
			}

			WebAPI.getAccessToken(mono, nativeSessionId, WebAPI.pushToken);
			while (!WebAPI.isDone()) yield return null;
			if (WebAPI.isError() && WebAPI.getErrorCode() == 110502)
			{
				// The server knows no user for this device: the UUID is dropped, so the next start
				// registers a new one.
				Save.clrUUID();
			}
			// Runs after the UUID is cleared, so the caller still gets this error even though the
			// UUID is gone.
			if (Failed()) yield break;
			WebAPI.mAccessToken = WebAPI.getResponseKeyString("accessToken");
			Finish();
		}

		public static void setName(MonoBehaviour mono, string userName)
		{
			// The areas and the recording flag come from the stored user, so only the name
			// changes; if no user is loaded yet, they are sent as 0.
			mono.StartCoroutine(ProfileCoroutine(mono, REGIST_NAME, userName, homeTownArea, livingArea, ngRecUserName));
		}

		public static void setHomeTown(MonoBehaviour mono, int homeTownAreaNo)
		{
			mono.StartCoroutine(ProfileCoroutine(mono, REGIST_AREA, UserName(), homeTownAreaNo, homeTownAreaNo, ngRecUserName));
		}

		public static void setlivingArea(MonoBehaviour mono, int livingAreaNo)
		{
			// The hometown comes from the stored user, so only the living area changes.
			mono.StartCoroutine(ProfileCoroutine(mono, REGIST_AREA, UserName(), homeTownArea, livingAreaNo, ngRecUserName));
		}

		public static void setProfile(MonoBehaviour mono, string userName, int homeTownAreaNo, int livingAreaNo, int isNgRecUserName)
		{
			mono.StartCoroutine(ProfileCoroutine(mono, REGIST_ALL, userName, homeTownAreaNo, livingAreaNo, isNgRecUserName));
		}

		public static void setLobiRec(MonoBehaviour mono, int isNgRecUserName)
		{
			// Resends the stored name and areas with REGIST_ALL, so only the recording flag
			// changes; with no stored user, the name is sent as an empty string.
			mono.StartCoroutine(ProfileCoroutine(mono, REGIST_ALL, UserName(), homeTownArea, livingArea, isNgRecUserName));
		}

		private static IEnumerator ProfileCoroutine(MonoBehaviour mono, int registType, string userName, int homeTownAreaNo, int livingAreaNo, int isNgRecUserName)
		{
			PreCoroutine();
			WebAPI.setUserProfile(mono, registType, userName, homeTownAreaNo, livingAreaNo, isNgRecUserName);
			while (!WebAPI.isDone()) yield return null;
			if (Failed()) yield break;
			Finish();
		}

		public static void setTutorialStep(MonoBehaviour mono, int tutorialStepNo)
		{
			mono.StartCoroutine(TutorialStepCoroutine(mono, tutorialStepNo));
		}

		public static void tutorialCheckPoint(MonoBehaviour mono, int checkPoint)
		{
			// Sends the same request as setTutorialStep, so the check point number goes out as a
			// step number.
			mono.StartCoroutine(TutorialStepCoroutine(mono, checkPoint));
		}

		private static IEnumerator TutorialStepCoroutine(MonoBehaviour mono, int tutorialStepNo)
		{
			PreCoroutine();
			WebAPI.setTutorialStep(mono, tutorialStepNo);
			while (!WebAPI.isDone()) yield return null;
			if (Failed()) yield break;
			Finish();
		}

		public static void makeUserInit(MonoBehaviour mono)
		{
			mono.StartCoroutine(MakeUserInitCoroutine(mono));
		}

		public static void createUserInit(MonoBehaviour mono)
		{
			mono.StartCoroutine(MakeUserInitCoroutine(mono));
		}

		private static IEnumerator MakeUserInitCoroutine(MonoBehaviour mono)
		{
			PreCoroutine();
			WebAPI.makeUserInit(mono);
			while (!WebAPI.isDone()) yield return null;
			if (Failed()) yield break;
			Finish();
		}

		public static void getUserTransferUrl(MonoBehaviour mono)
		{
			mono.StartCoroutine(UrlCoroutine(mono, false));
		}

		public static void getBridgeRegsterUrl(MonoBehaviour mono)
		{
			mono.StartCoroutine(UrlCoroutine(mono, true));
		}

		private static IEnumerator UrlCoroutine(MonoBehaviour mono, bool bridgeReg)
		{
			PreCoroutine();
			// Cleared before the request, so a failed call leaves getResponse empty instead of
			// returning an older URL.
			mResponse = string.Empty;
			if (bridgeReg)
			{
				WebAPI.getBridgeRegInfo(mono);
			}
			else
			{
				WebAPI.getTransferInfo(mono);
			}
			while (!WebAPI.isDone()) yield return null;
			if (Failed()) yield break;
			// Only the url key is kept here; Finish can still replace mUser if the answer also
			// carries a user.
			mResponse = WebAPI.getResponseKeyString("url");
			Finish();
		}

		public static void setLobirecStatus(MonoBehaviour mono, int recType)
		{
			mono.StartCoroutine(LobirecStatusCoroutine(mono, recType));
		}

		private static IEnumerator LobirecStatusCoroutine(MonoBehaviour mono, int recType)
		{
			PreCoroutine();
			WebAPI.setLobirecStatus(mono, recType);
			while (!WebAPI.isDone()) yield return null;
			if (Failed()) yield break;
			Finish();
		}

		/// <summary>
		/// Ends the call with the error of the request that just finished, if it failed.
		/// </summary>
		private static bool Failed()
		{
			if (!WebAPI.isError())
			{
				return false;
			}
			// Sets done as well as error so that pollers stop waiting; mUser is left as the last
			// success stored it.
			mError = true;
			mErrorCode = WebAPI.getErrorCode();
			mDone = true;
			return true;
		}

		/// <summary>
		/// Keeps the user of the answer, when it carries one, and ends the call.
		/// </summary>
		private static void Finish()
		{
			Dictionary<string, object> user = null;
			// The user key counts only when its value is a dictionary; any other value leaves the
			// stored user unchanged.
			if (WebAPI.RootJson != null && WebAPI.RootJson.ContainsKey("user"))
			{
				user = WebAPI.RootJson["user"] as Dictionary<string, object>;
			}
			if (user != null)
			{
				mUser = user;
			}
			mDone = true;
		}

		private static int getInt(string key)
		{
			object value;
			// A missing key or a null value reads as 0, which the is* checks below treat as not
			// set. A value that Convert.ToInt32 cannot convert throws.
			if (!mUser.TryGetValue(key, out value) || value == null)
			{
				return 0;
			}
			return System.Convert.ToInt32(value);
		}

		private static int homeTownArea
		{
			get { return getInt("homeTownAreaNo"); }
		}

		private static int livingArea
		{
			get { return getInt("livingAreaNo"); }
		}

		private static int ngRecUserName
		{
			get { return getInt("isNgRecUserName"); }
		}

		public static string getResponse()
		{
			return mResponse;
		}

		public static bool isBRIDGEReg()
		{
			return getInt("isBridgeReg") != 0;
		}

		public static bool isSetUserName()
		{
			// A missing or null userName reads as empty, so this stays false until some answer has
			// carried a name.
			return UserName() != string.Empty;
		}

		public static string UserName()
		{
			object value;
			if (!mUser.TryGetValue("userName", out value) || value == null)
			{
				return string.Empty;
			}
			return value.ToString();
		}

		public static bool isTurnGacha()
		{
			// A missing gachaTroopsNo reads as 0, which counts as not done.
			return GachaTroopsNo() != 0;
		}

		public static int GachaTroopsNo()
		{
			return getInt("gachaTroopsNo");
		}

		public static bool isSetHomeTownAre()
		{
			return homeTownArea != 0;
		}

		public static bool isSetLivingArea()
		{
			return livingArea != 0;
		}

		public static bool isMakeUserInit()
		{
			return getInt("isMakeUserInit") != 0;
		}
	}
}
