// Stand-in for the game server: the account calls of the title and the tutorial (getUUID, getNativeToken, the
// native session, makeUserAcnt, getAccessToken, chkGeneric, getResListFileURL, setUserProfile, chkNGWord,
// makeUserInit, setTutorialStep, the transfer and bridge URLs, the support URL, the Lobi settings), each answer
// computed from the request and the World.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		[Api("getTransferInfo")]
		private Dictionary<string, object> GetTransferInfo(Call c) => Url(c, "transfer");

		[Api("getBridgeRegInfo")]
		private Dictionary<string, object> GetBridgeRegInfo(Call c) => Url(c, "bridge/" + c.NeedPlayer().PublicUserId);

		[Api("getSupportInfo")]
		private Dictionary<string, object> GetSupportInfo(Call c) => new Dictionary<string, object> { { "supportUrl", c.ApiBase + "support/" + c.NeedPlayer().PublicUserId } };

		[Api("getUUID")]
		private Dictionary<string, object> GetUuid(Call c)
		{
			string uuid = Guid.NewGuid().ToString();
			World.Uuids.Add(uuid);
			return new Dictionary<string, object> { { "UUID", uuid } };
		}

		[Api("getNativeToken")]
		private Dictionary<string, object> GetNativeToken(Call c)
		{
			string psession = c.Header("X-MUGENAI-psession");
			Refuse(psession.Length == 0, 990102, "no psession");
			string token = Guid.NewGuid().ToString("N");
			World.NativeTokens[token] = psession;
			return new Dictionary<string, object> { { "nativeToken", token } };
		}

		[Api("gateway.native.session.create")]
		private Dictionary<string, object> CreateNativeSession(Call c)
		{
			string uuid = c.Str("UUID");
			string token = c.Str("nativeToken");
			Refuse(!World.Uuids.Contains(uuid) || !World.NativeTokens.ContainsKey(token), 990102, "unknown UUID or native token");
			string id = Guid.NewGuid().ToString("N");
			World.Sessions[id] = new NativeSession { Uuid = uuid, NativeToken = token };
			return new Dictionary<string, object> { { "nativeSessionId", id } };
		}

		[Api("makeUserAcnt")]
		private Dictionary<string, object> MakeUserAcnt(Call c)
		{
			NativeSession session;
			Refuse(!World.Sessions.TryGetValue(c.Str("nativeSessionId"), out session), 110401, "unknown native session");
			Refuse(World.PlayersByUuid.ContainsKey(session.Uuid), 110403, "a user exists for this UUID");
			// a new account holds the jewels the client's new game starts with (CommonData's first user: 100)
			PlayerData p = new PlayerData { PublicUserId = World.NextPublicUserId++, Uuid = session.Uuid, PushToken = c.Str("pushToken"), Jewel = 100 };
			World.PlayersByUuid[p.Uuid] = p;
			World.PlayersById[p.PublicUserId] = p;
			return new Dictionary<string, object> { { "publicUserId", p.PublicUserId } };
		}

		[Api("getAccessToken")]
		private Dictionary<string, object> GetAccessToken(Call c)
		{
			NativeSession session;
			Refuse(!World.Sessions.TryGetValue(c.Str("nativeSessionId"), out session), 110501, "unknown native session");
			PlayerData p;
			Refuse(!World.PlayersByUuid.TryGetValue(session.Uuid, out p), 110502, "no user for this UUID");
			World.PlayersByToken.Remove(p.AccessToken);
			p.AccessToken = Guid.NewGuid().ToString("N");
			p.NativeToken = session.NativeToken;
			p.PushToken = c.Str("pushToken");
			World.PlayersByToken[p.AccessToken] = p;
			return new Dictionary<string, object> { { "accessToken", p.AccessToken }, { "user", p.UserJson() } };
		}

		/// <summary>The generic sections (SELDANOR.Generic): "all" or the sections named, comma separated. "msg" counts the
		/// messages still new (until setMessageRead names them or their attachment is taken) and those not yet read.</summary>
		[Api("chkGeneric")]
		private Dictionary<string, object> ChkGeneric(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Dictionary<string, Func<PlayerData, Dictionary<string, object>>> sections = new Dictionary<string, Func<PlayerData, Dictionary<string, object>>>
			{
				{ "basic", Basic },
				{ "profile", Profile },
				{ "jewel", q => new Dictionary<string, object> { { "leftOverJewel", q.Jewel }, { "paidJewel", q.PaidJewel } } },
				{ "friend", q => new Dictionary<string, object> { { "requestCnt", q.Applying.Count }, { "acceptCnt", q.Requests.Count } } },
				{ "msg", q => new Dictionary<string, object> { { "newMessageCnt", q.Messages.FindAll(m => m.IsNew != 0).Count }, { "notReadMessageCnt", q.Messages.FindAll(m => m.IsRead == 0).Count } } },
				{ "troops", TroopsSection },
				{ "offenseParty", OffensePartySection },
				{ "defenseParty", DefensePartySection },
				{ "pvp", q => new Dictionary<string, object> { { "isTutorialDone", q.PvpTutorialDone } } },
				{ "guardian", GuardianSection },
				{ "crystal", q => new Dictionary<string, object> { { "listCnt", q.Crystals.Count }, { "list", q.Crystals.ConvertAll<object>(x => new Dictionary<string, object> { { "uIdx", x.UCrystalIdx }, { "no", x.CrystalNo }, { "lvl", x.CrystalLvl } }) } } },
				{ "weapon", q => ItemSection(q.Weapons) },
				{ "weaponMaterial", q => ItemSection(q.WeaponMaterials) },
				{ "evolutionMaterial", q => ItemSection(q.EvolutionMaterials) },
				{ "explore", ExploreSection },
				{ "slot", q => new Dictionary<string, object> { { "itemMax", q.ItemMax }, { "troopsMax", q.TroopsMax }, { "guardianMax", q.GuardianMax }, { "offensePartyMax", World.PartyLimit } } }
			};
			Dictionary<string, object> answer = new Dictionary<string, object>();
			string commands = c.Str("commands");
			foreach (string name in commands.Split(','))
			{
				string key = name.Trim();
				if (key == "all")
				{
					foreach (KeyValuePair<string, Func<PlayerData, Dictionary<string, object>>> s in sections)
					{
						answer[s.Key] = s.Value(p);
					}
				}
				else if (sections.ContainsKey(key))
				{
					answer[key] = sections[key](p);
				}
			}
			return answer;
		}

		private Dictionary<string, object> Basic(PlayerData p)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			RecoverStamina(p);
			RecoverVsMedal(p);
			Dictionary<string, object> basic = new Dictionary<string, object>
			{
				{ "isBarracksLvlUp", LvlUpUnderWay(p, "barracks") ? 1 : 0 },
				{ "barracksCompTime", CompTime(p, "barracks") },
				{ "isPlantLvlUp", LvlUpUnderWay(p, "plant") ? 1 : 0 },
				{ "plantCompTime", CompTime(p, "plant") },
				{ "isDefenseLvlUp", LvlUpUnderWay(p, "defense") ? 1 : 0 },
				{ "defenseCompTime", CompTime(p, "defense") },
				{ "rank", p.Rank },
				{ "population", p.Population },
				{ "vsMedal", p.VsMedal },
				{ "vsMedalRecoverDate", p.VsMedalRecoverDate },
				{ "gold", p.Gold },
				{ "fameExp", p.FameExp },
				{ "friendPt", p.FriendPt },
				{ "barracksLvl", p.BarracksLvl },
				{ "plantLvl", p.PlantLvl },
				{ "defenseLvl", p.DefenseLvl },
				{ "stamina", p.Stamina },
				{ "staminaRecoverDate", p.StaminaRecoverDate },
				{ "svTime", now }
			};
			// the plant's two lines (SELDANOR.Plant.InitProduct): status 0 idle, 1 producing, 2 finished; all 0 when idle
			foreach (KeyValuePair<int, string> line in new Dictionary<int, string> { { 2, "productGdn" }, { 1, "productMtrl" } })
			{
				ProductData product;
				p.Products.TryGetValue(line.Key, out product);
				basic[line.Value + "Status"] = product == null ? 0 : Now() < product.CompTime ? 1 : 2;
				basic[line.Value + "CrystalCompTime"] = product != null ? product.CompTime : 0;
				basic[line.Value + "UCrystalIdx"] = product != null ? product.UCrystalIdx : 0;
				basic[line.Value + "CrystalNo"] = product != null ? product.CrystalNo : 0;
				basic[line.Value + "CrystalLvl"] = product != null ? product.CrystalLvl : 0;
			}
			return basic;
		}

		/// <summary>Gives back the stamina points whose time has come; while the stamina is full the next point's time
		/// waits an interval from now.</summary>
		private void RecoverStamina(PlayerData p)
		{
			Recover(ref p.Stamina, ref p.StaminaRecoverDate, World.StaminaMax, World.StaminaRecoverSeconds);
		}

		/// <summary>Gives back the VS medals whose time has come, up to World.VsMedalRecoverMax; while they are full the
		/// next medal's time waits an interval from now.</summary>
		private void RecoverVsMedal(PlayerData p)
		{
			Recover(ref p.VsMedal, ref p.VsMedalRecoverDate, World.VsMedalRecoverMax, World.VsMedalRecoverSeconds);
		}

		private static void Recover(ref int value, ref long recoverDate, int max, long seconds)
		{
			long now = Now();
			if (value >= max || recoverDate == 0)
			{
				recoverDate = now + seconds;
			}
			for (; value < max && recoverDate <= now; recoverDate += seconds)
			{
				value++;
			}
		}

		private static long CompTime(PlayerData p, string facility)
		{
			long t;
			return p.LvlUpCompTime.TryGetValue(facility, out t) ? t : 0;
		}

		private static Dictionary<string, object> Profile(PlayerData p)
		{
			return new Dictionary<string, object>
			{
				{ "publicUserId", p.PublicUserId },
				{ "userName", p.UserName },
				{ "homeTownArea", p.HomeTownAreaNo },
				{ "livingArea", p.LivingAreaNo }
			};
		}

		[Api("getResListFileURL")]
		private Dictionary<string, object> GetResListFileUrl(Call c)
		{
			return new Dictionary<string, object> { { "resListFileURL", c.ApiBase + "resList/" + World.ResVersion + "/bundle.lst" } };
		}

		/// <summary>registType 1: the user name; 2: home town and living area; 3: the whole profile, whose name and areas are
		/// checked where they change what the server holds (the Lobi setting sends back the held profile, in the
		/// tutorial before a name or area is set: SELDANOR.User.setLobiRec). isNgRecUserName is 1
		/// when the name is hidden in Lobi recordings, as the client sends it, except from the profile's save (a whole
		/// profile with a changed name or area, TelretiaOnlineProc.SetProfile), which sends 1 when the name is shown.</summary>
		[Api("setUserProfile")]
		private Dictionary<string, object> SetUserProfile(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int registType = c.Int("registType");
			string userName = c.Str("userName");
			int homeTown = c.Int("homeTownAreaNo");
			int living = c.Int("livingAreaNo");
			bool nameChanged = registType == 3 && userName != p.UserName;
			bool areaChanged = registType == 3 && (homeTown != p.HomeTownAreaNo || living != p.LivingAreaNo);
			if (registType == 1 || nameChanged)
			{
				Refuse(userName.Length == 0, 110701, "user name not entered");
				Refuse(World.HasNgLetter(userName), 110704, "user name holds a forbidden letter");
				Refuse(World.HasNgWord(userName), 110705, "user name holds an NG word");
			}
			if (registType == 2 || areaChanged)
			{
				Refuse(homeTown == 0, 110702, "home town not entered");
				Refuse(living == 0, 110703, "living area not entered");
				Refuse(homeTown < 0 || homeTown > World.AreaCount, 110706, "no such home town");
				Refuse(living < 0 || living > World.AreaCount, 110707, "no such living area");
			}
			Refuse(registType < 1 || registType > 3, 990102, "registType");
			bool profileSave = nameChanged || areaChanged;
			if (registType != 2)
			{
				p.UserName = userName;
			}
			p.IsNgRecUserName = profileSave ? 1 - c.Int("isNgRecUserName") : c.Int("isNgRecUserName");
			if (registType != 1)
			{
				p.HomeTownAreaNo = homeTown;
				p.LivingAreaNo = living;
			}
			return new Dictionary<string, object> { { "user", p.UserJson() } };
		}

		[Api("chkNGWord")]
		private Dictionary<string, object> ChkNgWord(Call c)
		{
			c.NeedPlayer();
			string word = c.Str("chkWord");
			Refuse(World.HasNgWord(word), 111001, "NG word");
			Refuse(World.HasNgLetter(word), 111002, "forbidden letter");
			return new Dictionary<string, object>();
		}

		/// <summary>The first setup of a user once the profile is in: refused (110901) before it is.</summary>
		[Api("makeUserInit")]
		private Dictionary<string, object> MakeUserInit(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(p.UserName.Length == 0 || p.HomeTownAreaNo == 0 || p.LivingAreaNo == 0, 110901, "profile not set");
			// the user's first party, made once: the tutorial gacha's troop leads the first troops; and his first guardian
			if (p.IsMakeUserInit == 0)
			{
				World.InitGuardian(p);
				List<long> party = new List<long> { p.Troops.Exists(t => t.Tutorial) ? p.Troops.Find(t => t.Tutorial).UTroopsIdx : -1 };
				foreach (int no in World.FirstTroopsNos)
				{
					TroopsData t = new TroopsData { UTroopsIdx = World.NextUTroopsIdx++, TroopsNo = no, Date = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
					p.Troops.Add(t);
					party.Add(t.UTroopsIdx);
				}
				p.Parties[1] = party.ToArray();
			}
			p.IsMakeUserInit = 1;
			p.Messages.Add(new MessageData
			{
				MessageNo = World.NextMessageNo++,
				Title = "Welcome",
				TextBody = "A gift for the start of your reign.",
				ReceiveDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				MessageType = 1,
				AppendDataType = World.AppendGold,
				AppendDataCnt = 1000
			});
			return new Dictionary<string, object> { { "user", p.UserJson() } };
		}

		[Api("setTutorialStep")]
		private Dictionary<string, object> SetTutorialStep(Call c)
		{
			PlayerData p = c.NeedPlayer();
			p.TutorialStepNo = c.Int("tutorialStepNo");
			return new Dictionary<string, object> { { "user", p.UserJson() } };
		}

		[Api("setLobirecStatus")]
		private Dictionary<string, object> SetLobirecStatus(Call c)
		{
			c.NeedPlayer().LobirecStatus = c.Int("recType");
			return new Dictionary<string, object>();
		}

		private Dictionary<string, object> Url(Call c, string page)
		{
			return new Dictionary<string, object> { { "url", c.ApiBase + page + "?psession=" + Uri.EscapeDataString(c.Header("X-MUGENAI-psession")) } };
		}
	}
}
