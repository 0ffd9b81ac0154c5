// Stand-in for the game server: its in-memory state (devices, native sessions, players) and master data in its
// plainest form (a few entries).
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>A refusal of a call: the errno the client's error table names (e.g. 110701).</summary>
	public sealed class ApiError : Exception
	{
		public readonly int Errno;

		public ApiError(int errno, string detail) : base(detail)
		{
			Errno = errno;
		}
	}

	/// <summary>One player of the server.</summary>
	public sealed class PlayerData
	{
		public int PublicUserId;
		public string Uuid;
		public string AccessToken = string.Empty;
		public string NativeToken = string.Empty;
		public string PushToken = string.Empty;
		public string UserName = string.Empty;
		public int HomeTownAreaNo;
		public int LivingAreaNo;
		public int IsNgRecUserName;
		public int GachaTroopsNo;
		public int IsMakeUserInit;
		public int IsBridgeReg;
		public int TutorialStepNo;
		public int LobirecStatus;
		public int Rank = 1;
		public long Population = 100;
		public int VsMedal = 5;
		public int Gold = 1000;
		public int FameExp;
		public int FriendPt;
		public int BarracksLvl = 1;
		public int PlantLvl = 1;
		public int DefenseLvl = 1;
		public int Stamina = 10;
		public int Jewel;

		/// <summary>The "user" object of the account answers (read by SELDANOR.User).</summary>
		public Dictionary<string, object> UserJson()
		{
			return new Dictionary<string, object>
			{
				{ "publicUserId", PublicUserId },
				{ "userName", UserName },
				{ "homeTownAreaNo", HomeTownAreaNo },
				{ "livingAreaNo", LivingAreaNo },
				{ "isNgRecUserName", IsNgRecUserName },
				{ "gachaTroopsNo", GachaTroopsNo },
				{ "isMakeUserInit", IsMakeUserInit },
				{ "isBridgeReg", IsBridgeReg },
				{ "tutorialStepNo", TutorialStepNo }
			};
		}
	}

	/// <summary>A native session: the device UUID and the native token it was opened with.</summary>
	public sealed class NativeSession
	{
		public string Uuid;
		public string NativeToken;
	}

	public sealed class World
	{
		/// <summary>The application version the server asks for; an older client is told to update (result 2).</summary>
		public string AppVersion = "1.4.0";

		/// <summary>The resource version the server holds; a client with an older one is told to download (result 3).</summary>
		public int ResVersion = 1;

		/// <summary>While set, every API call answers result 1 with this text.</summary>
		public string Maintenance;

		public readonly HashSet<string> Uuids = new HashSet<string>();
		public readonly Dictionary<string, string> NativeTokens = new Dictionary<string, string>();
		public readonly Dictionary<string, NativeSession> Sessions = new Dictionary<string, NativeSession>();
		public readonly Dictionary<string, PlayerData> PlayersByUuid = new Dictionary<string, PlayerData>();
		public readonly Dictionary<string, PlayerData> PlayersByToken = new Dictionary<string, PlayerData>();

		/// <summary>The appVerStatus and resVerStatus last answered to a device (by its psession), which its next
		/// TYPE1 hash carries.</summary>
		public readonly Dictionary<string, string[]> LastStatus = new Dictionary<string, string[]>();

		public int NextPublicUserId = 100001;

		/// <summary>Master data: the area numbers that exist (home town and living area).</summary>
		public int AreaCount = 47;

		/// <summary>Master data: words a user name may not hold (110705, 111001).</summary>
		public readonly List<string> NgWords = new List<string> { "ngword", "badname" };

		/// <summary>Master data: letters a user name may not hold (110704, 111002).</summary>
		public string NgLetters = "<>&\"'\\/%";

		public bool HasNgWord(string text)
		{
			foreach (string w in NgWords)
			{
				if (text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasNgLetter(string text)
		{
			foreach (char c in text)
			{
				if (char.IsControl(c) || NgLetters.IndexOf(c) >= 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
