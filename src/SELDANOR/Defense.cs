/*
 * Holds the defense level-up state and the wall wave list in static fields, and updates them from
 * server replies. The Init methods fill these fields from data loaded elsewhere. Each of the three
 * public actions starts a coroutine on the given MonoBehaviour. That coroutine calls PreCoroutine,
 * sends one SelvaTec.WebAPI request, checks isDone once per frame, and then writes the reply's
 * fields inside the PostCoroutine callback. The getters only read the fields, so their values
 * change only after a request's callback has run.
 */
using UnityEngine;

namespace SELDANOR
{
	////////////////////////////////////////////////////////////////////////////////////
	// class : Defense
	public class Defense : ManagerBase<Defense>
	{
		/// <summary>
		/// All state is static and shared by every caller. The defaults mean level 0, no level-up
		/// running, and a completion time of 0.
		/// </summary>
		private static int	        _level          =  0;
		private static bool	        _start          = false;
		/// <summary>
		/// Unix time in the units Common.GetUnixTimeNow returns, compared directly against the
		/// current time in isLevelUpComplete.
		/// </summary>
		private static long	        _completeTime   =  0;
		private static WaveList     _waveList       = null;

		////////////////////////////////////////////////////////////////////////////////
		public static void InitLvlup(int level, bool start, long complete)
		{
			_level = level;
			_start = start;
			_completeTime = complete;
		}

		////////////////////////////////////////////////////////////////////////////////
		public static void InitWaveList(GenericDefenseParty waveList)
		{
			_waveList = new WaveList(waveList);
		}

		////////////////////////////////////////////////////////////////////////////////
		public static int getLevel()
		{
			return _level;
		}

		////////////////////////////////////////////////////////////////////////////////
		public static long getLevelUpTime()
		{
			return _completeTime;
		}

		////////////////////////////////////////////////////////////////////////////////
		public static bool isLevelUpWait()
		{
			return _start;
		}

		////////////////////////////////////////////////////////////////////////////////
		public static bool isLevelUpComplete()
		{
			// Does not check _start. With the default _completeTime of 0, or any time already
			// passed, this returns true even when no level-up is running.
			long currentTime = Common.GetUnixTimeNow();
			if (currentTime >= _completeTime)
			{
				return true;
			}

			return false;
		}
		
		////////////////////////////////////////////////////////////////////////////////
		public static WaveList	getWaveList()
		{
			return _waveList;
		}

		////////////////////////////////////////////////////////////////////////////////
		public static void startLvlUp(MonoBehaviour mono)
		{
			// The coroutine runs on mono, so it stops if that object is destroyed or its
			// GameObject is deactivated before the reply arrives.
			mono.StartCoroutine(startLvlUpCoroutine(mono));
		}

		////////////////////////////////////////////////////////////////////////////////
		public static void skipLvlUp(MonoBehaviour mono)
		{
			mono.StartCoroutine(skipLvlUpCoroutine(mono));
		}

		////////////////////////////////////////////////////////////////////////////////
		public static void setDefenseParty(MonoBehaviour mono)
		{
			mono.StartCoroutine(setDefensePartyCoroutine(mono));
		}

		////////////////////////////////////////////////////////////////////////////////
		private static System.Collections.IEnumerator startLvlUpCoroutine(MonoBehaviour mono)
		{
			// 진행 시작
			PreCoroutine();
			{
				SelvaTec.WebAPI.startLvlUpDefense(mono);
			}
			// Yields one frame per check until the shared WebAPI request finishes; there is no
			// timeout.
			while (!SelvaTec.WebAPI.isDone())
			{
				yield return null;
			}
			
			PostCoroutine( () => 
			{
				// compTime becomes the moment isLevelUpComplete waits for, and _start marks the
				// level-up as running.
				_completeTime	= SelvaTec.WebAPI.getResponseKeyLong("compTime");
				_start			= true;
			});
		}

		////////////////////////////////////////////////////////////////////////////////
		private static System.Collections.IEnumerator skipLvlUpCoroutine(MonoBehaviour mono)
		{
			// 진행 종료
			PreCoroutine();
			{
				SelvaTec.WebAPI.skipLvlUpDefense(mono);
			}
			while (!SelvaTec.WebAPI.isDone())
			{
				yield return null;
			}
			
			PostCoroutine( () => 
			{
				// The server's level replaces the local one, and the wait flag is cleared.
				_level		= SelvaTec.WebAPI.getResponseKeyInt("lvl");
				_start		= false;
			});
		}

		////////////////////////////////////////////////////////////////////////////////
		private static System.Collections.IEnumerator setDefensePartyCoroutine(MonoBehaviour mono)
		{
			// 진행 설정
			PreCoroutine();
			{
				// Requires InitWaveList to have run first; while _waveList is still null this line
				// throws.
				SelvaTec.WebAPI.setDefenseParty(mono, _waveList.getList());
			}
			while (!SelvaTec.WebAPI.isDone())
			{
				yield return null;
			}
			
			// The level-up state is left as it is: saving the walls starts no level-up.
			PostCoroutine( () => 
			{
				_level		= SelvaTec.WebAPI.getResponseKeyInt("lvl");
			});
		}
	}
}
