using System;
using System.Collections;
using UnityEngine;

namespace SELDANOR.SelvaTec
{
	/// <summary>
	/// The callback-form calls that TelretiaOnlineProc.cs makes for the title's checks, the player's
	/// settings and the banners: each sends one request on TelretiaOnlineProc's object, waits for
	/// the answer and hands the caller a SERVER_CODE (OK, or what the answer or the connection
	/// reported).
	/// </summary>
	public partial class WebAPI
	{
		/// <summary>The game's version check: the answer of every call says whether this version is current.</summary>
		public static void GenericCheckVersion(string version, string platform, Action<Share.SERVER_CODE> cb)
		{
			callWithCode(() => SELDANOR.Generic.check(owner(), "basic", 0), () => SELDANOR.ManagerBase<SELDANOR.Generic>.isDone(), cb);
		}

		/// <summary>The check that the client's data matches the server's: every section again.</summary>
		public static void GenericCheckMaster(int storeMatter, Action<Share.SERVER_CODE> cb)
		{
			callWithCode(() => SELDANOR.Generic.check(owner(), "all", storeMatter), () => SELDANOR.ManagerBase<SELDANOR.Generic>.isDone(), cb);
		}

		/// <summary>The terms of use check: the support information, which names the terms' page.</summary>
		public static void RiyaCheckKiyaku(Action<Share.SERVER_CODE> cb)
		{
			callWithCode(() => getSupportInfo(owner()), () => isDone(), cb);
		}

		/// <summary>The player's information (SetupPlayerProperties: "the player's information, at login"): every section, into SELDANOR.Generic.</summary>
		public static void GenericPlayerGetSetting(Action<Share.SERVER_CODE> cb)
		{
			callWithCode(() => SELDANOR.Generic.check(owner(), "all", 0), () => SELDANOR.ManagerBase<SELDANOR.Generic>.isDone(), cb);
		}

		/// <summary>The banners: the banner section, then the home's banner list from it.</summary>
		public static void BannerGetBannerInfo(int bannerType, Action<Share.SERVER_CODE> cb)
		{
			callWithCode(() => SELDANOR.Generic.check(owner(), "banner", 0), () => SELDANOR.ManagerBase<SELDANOR.Generic>.isDone(), code =>
			{
				if (code == Share.SERVER_CODE.OK)
				{
					GameDataHolder.Instance.SetupShareHomeBannerFromServer();
				}
				if (cb != null)
				{
					cb(code);
				}
			});
		}

		private static MonoBehaviour owner()
		{
			return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance;
		}

		private static void callWithCode(Action send, Func<bool> done, Action<Share.SERVER_CODE> cb)
		{
			owner().StartCoroutine(callCoroutine(send, done, cb));
		}

		/// <summary>
		/// Sends, waits until done, and reports: the maintenance and version results (1, 2, 3) as
		/// their codes, no answer as CANT_CONNECTION, a server error number as that number.
		/// </summary>
		private static IEnumerator callCoroutine(Action send, Func<bool> done, Action<Share.SERVER_CODE> cb)
		{
			send();
			while (!done())
			{
				yield return null;
			}
			Share.SERVER_CODE code = Share.SERVER_CODE.OK;
			switch (getResult())
			{
				case 1: code = Share.SERVER_CODE.MAINTENANCE_ERROR; break;
				case 2: code = Share.SERVER_CODE.APP_NEW_VERSION; break;
				case 3: code = Share.SERVER_CODE.RES_NEW_VERSION; break;
				default:
					if (isError())
					{
						code = (getErrorCode() == 0 && ErrorDetail == null) ? Share.SERVER_CODE.CANT_CONNECTION : (Share.SERVER_CODE)getErrorCode();
					}
					break;
			}
			if (cb != null)
			{
				cb(code);
			}
		}
	}
}
