using System;
using System.Reflection;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// A battle on a bare battle object: a fresh start, offline, with no GUI and no sound (the steps that would use
	/// them only log, so the log is silenced until Dispose).
	/// </summary>
	public abstract class BareBattleTest : FreshStartTest
	{
		private readonly Action<string> m_Log = StandIn.Log;

		protected BareBattleTest()
		{
			StandIn.Log = s => { };
			// a test before may have left the online switch on
			typeof(TelretiaOnlineProc).GetField("m_isOnline", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}

		public override void Dispose()
		{
			StandIn.Log = m_Log;
			base.Dispose();
		}

		/// <summary>A knight of the side (0 the player's, 1 the enemy's) with 100 vitality and a radius of 1, at z on the battle's field.</summary>
		protected static SwipeTeam Knight(SwipeBattle battle, int player, float z)
		{
			SwipeTeam team = new GameObject("Knight" + player).AddComponent<SwipeTeam_Knight>();
			team.PlayerNumber = player;
			team.UnitRadius = 1f;
			team.InitVitality(100f);
			team.transform_.position = new Vector3(0f, 0f, z);
			battle.AddUnit(team);
			return team;
		}
	}
}
