// Stand-in for the game server: the town's facility level-ups (startLvlUp*/skipLvlUp* of the barracks, the plant and
// the defense), timed by the World's clock and refused with the client's 1301xx/1302xx, 1401xx/1402xx and
// 1501xx/1502xx codes. A level-up whose time has passed is applied the next time the facility is looked at.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>The level-up calls of each facility (startLvlUpBarracks ...), with its errno base.</summary>
		private void RegisterFacility()
		{
			foreach (string[] f in new[] { new[] { "Barracks", "barracks", "130000" }, new[] { "Plant", "plant", "140000" }, new[] { "Defense", "defense", "150000" } })
			{
				string facility = f[1];
				int code = int.Parse(f[2]);
				m_Api["startLvlUp" + f[0]] = c => StartLvlUp(c, facility, code);
				m_Api["skipLvlUp" + f[0]] = c => SkipLvlUp(c, facility, code);
			}
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static int Lvl(PlayerData p, string facility)
		{
			return facility == "barracks" ? p.BarracksLvl : facility == "plant" ? p.PlantLvl : p.DefenseLvl;
		}

		private static void SetLvl(PlayerData p, string facility, int lvl)
		{
			if (facility == "barracks")
			{
				p.BarracksLvl = lvl;
			}
			else if (facility == "plant")
			{
				p.PlantLvl = lvl;
			}
			else
			{
				p.DefenseLvl = lvl;
			}
		}

		/// <summary>True while a level-up of the facility runs; one whose time has passed is applied first.</summary>
		private static bool LvlUpUnderWay(PlayerData p, string facility)
		{
			long comp;
			if (!p.LvlUpCompTime.TryGetValue(facility, out comp))
			{
				return false;
			}
			if (Now() < comp)
			{
				return true;
			}
			p.LvlUpCompTime.Remove(facility);
			SetLvl(p, facility, Lvl(p, facility) + 1);
			return false;
		}

		private Dictionary<string, object> StartLvlUp(Call c, string facility, int code)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(LvlUpUnderWay(p, facility), facility == "barracks" ? code + 104 : 990102, "a level-up is under way");
			int lvl = Lvl(p, facility);
			Refuse(lvl >= World.FacilityMaxLvl, code + 103, "highest level");
			Refuse(p.Rank < lvl, code + 101, "rank too low");
			Refuse(p.Gold < lvl * World.LvlUpGold, code + 102, "gold short");
			p.Gold -= lvl * World.LvlUpGold;
			long comp = Now() + lvl * World.LvlUpSeconds;
			p.LvlUpCompTime[facility] = comp;
			return new Dictionary<string, object> { { "compTime", comp }, { "gold", p.Gold } };
		}

		private Dictionary<string, object> SkipLvlUp(Call c, string facility, int code)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(!LvlUpUnderWay(p, facility), code + 201, "no level-up under way");
			// in the new-game tutorial the skip is free (the client hands the player the jewels it costs)
			int jewel = p.IsMakeUserInit == 0 && p.TutorialStepNo > 0 ? 0 : (int)((p.LvlUpCompTime[facility] - Now() + 59) / 60);
			Refuse(p.Jewel < jewel, code + 202, "jewel short");
			p.Jewel -= jewel;
			p.LvlUpCompTime.Remove(facility);
			SetLvl(p, facility, Lvl(p, facility) + 1);
			return new Dictionary<string, object> { { "lvl", Lvl(p, facility) }, { "jewel", p.Jewel } };
		}
	}
}
