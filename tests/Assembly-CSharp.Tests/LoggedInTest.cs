using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using SELDANOR;
using SELDANOR.SelvaTec;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh scene, and the prefs and data files in a temporary folder of the test's own, as a new device starts; Dispose
/// puts the folders back, removes the temporary one and gives back the game data holder that was there before.
/// </summary>
public abstract class FreshStartTest : IDisposable
{
	private static readonly FieldInfo s_Holder = typeof(GameDataHolder).GetField("__GDH", BindingFlags.Static | BindingFlags.NonPublic);
	private readonly object m_Holder = s_Holder.GetValue(null);
	private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "fresh-start-" + Guid.NewGuid().ToString("N"));
	private readonly string m_PrefsFolder = StandIn.PlayerPrefsFolder;
	private readonly string m_DataFolder = StandIn.DataFolder;

	protected FreshStartTest()
	{
		StandIn.Reset();
		StandIn.PlayerPrefsFolder = m_Folder;
		StandIn.DataFolder = m_Folder;
		PlayerPrefs.DeleteAll();
	}

	public virtual void Dispose()
	{
		StandIn.Reset();
		StandIn.PlayerPrefsFolder = m_PrefsFolder;
		StandIn.DataFolder = m_DataFolder;
		s_Holder.SetValue(null, m_Holder);
		if (Directory.Exists(m_Folder))
		{
			Directory.Delete(m_Folder, true);
		}
	}

	/// <summary>Puts an empty game data holder (no master data loaded) in place, for the code that only asks it for lists.</summary>
	protected static void EmptyGameDataHolder()
	{
		s_Holder.SetValue(null, System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GameDataHolder)));
	}
}

/// <summary>
/// The set-up of the tests that talk to the game-server stand-in: a fresh start with a server of its own and no player
/// data left by an earlier test. Dispose puts back what it changed (the prefabs and master data a test registers too)
/// and leaves the game offline, as a new process starts. Tests that make their own login or boot derive from it directly.
/// </summary>
public abstract class ServerTest : FreshStartTest
{
	protected readonly Server m_Server = Server.Start();
	private readonly Dictionary<string, Func<UnityEngine.Object>> m_Resources = new Dictionary<string, Func<UnityEngine.Object>>(StandIn.ResourceBuilders);

	protected ServerTest()
	{
		StandIn.ServerUrl = m_Server.BaseUrl;
		ForgetPlayerData();
	}

	// What the calls keep of the player between screens, and what a process loads once: the asset loader's data
	// folder and the common and town master data (a test's blank or own tables must not stand in for the next test's).
	private static void ForgetPlayerData()
	{
		typeof(TelretiaAssetBundle).GetField("isInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(CommonData).GetField("OBJ_STATIC_INSTANCE", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		TownParameterData.Current = null;
		// the helper list the game keeps once fetched, and the handler a town leaves on the town's exit
		typeof(TelretiaOnlineProc).GetField("isHelperCached", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		// the game over a fatal error leaves (no error dialog shows after it)
		typeof(TelretiaOnlineProc).GetField("isGameOver", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		typeof(CityMain).GetField("_ExiEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		SharePlayerDB.RemoveInstance();
		ShareTroopsDB.RemoveInstance();
		ShareDefenseDB.RemoveInstance();
		ShareFriendDB.RemoveInstance();
		ShareFactoryDB.RemoveInstance();
		ShareFlagDB.RemoveInstance();
	}

	public override void Dispose()
	{
		TelretiaOnlineProc.isConnecting = false;
		typeof(TelretiaOnlineProc).GetField("m_isOnline", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		ForgetPlayerData();
		StandIn.Reset();
		StandIn.ServerUrl = null;
		Restore(StandIn.ResourceBuilders, m_Resources);
		m_Server.Dispose();
		base.Dispose();
	}

	/// <summary>Puts a registry of the engine stand-in back as it was.</summary>
	protected static void Restore<T>(Dictionary<string, T> now, Dictionary<string, T> before)
	{
		now.Clear();
		foreach (KeyValuePair<string, T> entry in before)
		{
			now[entry.Key] = entry.Value;
		}
	}

	/// <summary>Runs frames until the call that was made has answered.</summary>
	protected static void WaitFor(Func<bool> answered)
	{
		Assert.True(StandIn.RunUntil(answered, 3000));
	}

	/// <summary>Makes a call that answers through its callback (handed on as done), and runs frames until it has.</summary>
	protected static T Answer<T>(Action<Action<T>> call)
	{
		T result = default(T);
		bool done = false;
		call(r =>
		{
			result = r;
			done = true;
		});
		WaitFor(() => done);
		return result;
	}
}

/// <summary>
/// A server test with the online host (TelretiaOnlineProc, switched on) and a new device logged in through User.Login:
/// the set-up of the tests of the calls a logged-in player makes.
/// </summary>
public abstract class LoggedInTest : ServerTest
{
	/// <summary>The online host that the calls run on (and User.Login's host).</summary>
	protected readonly TelretiaOnlineProc m_Online;

	/// <summary>The server's record of the logged-in player.</summary>
	protected readonly GameServer.PlayerData m_Me;

	protected LoggedInTest()
	{
		m_Online = new GameObject("TelretiaOnlineProc").AddComponent<TelretiaOnlineProc>();
		TelretiaOnlineProc.EnableOnlineProc();
		TelretiaOnlineProc.isConnecting = false;
		try
		{
			User.Login(m_Online);
			WaitFor(User.isDone);
			Assert.False(User.isError());
			m_Me = m_Server.World.PlayersByUuid[Save.getUUID()];
		}
		catch
		{
			// xunit does not dispose a test that failed to start
			base.Dispose();
			throw;
		}
	}

	/// <summary>Runs the call on the online host until it ends without an error; what the engine and the server log
	/// shows if it does not.</summary>
	protected void Run(IEnumerator job)
	{
		bool done = false;
		ConcurrentQueue<string> log = new ConcurrentQueue<string>();
		Action<string> engineLog = StandIn.Log;
		StandIn.Log = log.Enqueue;
		m_Server.Log = log.Enqueue;
		m_Online.StartCoroutine(Then(job, () => done = true));
		bool finished = StandIn.RunUntil(() => done, 3000);
		StandIn.Log = engineLog;
		Assert.True(finished && !log.Any(line => line.StartsWith("Exception:")), string.Join("\n", log));
	}

	private static IEnumerator Then(IEnumerator job, Action after)
	{
		yield return job;
		after();
	}
}

/// <summary>
/// A server test that runs the program as the Player does (Player.Boot on the engine stand-in's loop, from a fresh
/// start as a new process makes it): the Player's scenes and log are put back as they were in Dispose.
/// </summary>
public abstract class BootTest : ServerTest
{
	private readonly Action<string> m_Log = StandIn.Log;
	private readonly List<string> m_SceneNames = new List<string>(StandIn.SceneNames);
	private readonly Dictionary<string, Action> m_Scenes = new Dictionary<string, Action>(StandIn.SceneBuilders);

	/// <summary>What the run writes (Debug.Log and the Player's own lines).</summary>
	protected readonly StringWriter m_Out = new StringWriter();
	protected readonly Player.Boot m_Boot;

	protected BootTest()
	{
		// no title has been left yet
		TelretiaStayProc.needSceneInit = false;
		m_Boot = new Player.Boot(m_Out);
	}

	public override void Dispose()
	{
		StandIn.Reset();
		TelretiaStayProc.needSceneInit = false;
		StandIn.Log = m_Log;
		StandIn.BlankPartWirer = null;
		StandIn.FoundOnlyWherePut = null;
		Restore(StandIn.SceneBuilders, m_Scenes);
		StandIn.SceneNames.Clear();
		StandIn.SceneNames.AddRange(m_SceneNames);
		base.Dispose();
	}

	/// <summary>The part's own field of that name (declared on its class or a class it derives from).</summary>
	protected static T Field<T>(object owner, string name)
	{
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				return (T)f.GetValue(owner);
			}
		}
		throw new MissingFieldException(owner.GetType().Name, name);
	}

	/// <summary>A person's tap on a button, as NGUI's camera sends it to the object under the finger: OnPress(true),
	/// OnPress(false), OnClick. The button must be showing.</summary>
	protected static void Tap(GameObject button)
	{
		Assert.True(button != null && button.activeInHierarchy, (button != null ? button.name : "the button") + " is not showing");
		GameObject touched = Touched(button);
		Collider[] colliders = touched.GetComponents<Collider>();
		UICamera.lastHit = new RaycastHit { point = button.transform.position, collider = colliders.Length > 0 ? colliders[0] : null };
		touched.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		touched.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		touched.SendMessage("OnClick");
	}

	/// <summary>The object that NGUI's camera sends a touch on the part to: a ring list's cover for its rows that are no buttons; the part,
	/// or for one that takes no touch itself (a list's row: no collider, button, listener or OnClick) the first above it
	/// with a collider or a listener (which NGUI reaches only through its collider: the list's cover).</summary>
	private static GameObject Touched(GameObject part)
	{
		for (Transform t = part.transform.parent; t != null; t = t.parent)
		{
			kgRingScrollView[] list = t.GetComponents<kgRingScrollView>();
			if (list.Length > 0 && list[0].Camouflage != null && list[0].Targets == part.transform.parent.gameObject && part.GetComponents<UIButton>().Length == 0)
			{
				// a ring list's row that is no button: the list takes its touches on one cover over it
				return list[0].Camouflage.gameObject;
			}
		}
		if (part.GetComponents<Collider>().Length > 0 || part.GetComponents<UIWidgetContainer>().Length > 0 || part.GetComponents<UIEventListener>().Length > 0
			|| part.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
		{
			return part;
		}
		for (Transform t = part.transform.parent; t != null; t = t.parent)
		{
			if (t.GetComponents<Collider>().Length > 0 || t.GetComponents<UIEventListener>().Length > 0)
			{
				return t.gameObject;
			}
		}
		return part;
	}

	protected static void Tap(Component button)
	{
		Tap(button != null ? button.gameObject : null);
	}

	/// <summary>A person's swipe on the screen (screen pixels): the mouse button pressed at from, moved to to over the
	/// frames, and let go there, one frame more.</summary>
	protected static void Swipe(Vector3 from, Vector3 to, int frames = 6)
	{
		StandIn.MoveMouse(from);
		StandIn.HoldMouseButton(0);
		StandIn.Frame();
		for (int i = 1; i <= frames; i++)
		{
			StandIn.MoveMouse(Vector3.Lerp(from, to, (float)i / frames));
			StandIn.Frame();
		}
		StandIn.ReleaseMouseButton(0);
		StandIn.Frame();
	}

	/// <summary>The gacha's draw pulled as a person pulls it: a finger down on its touch area, drawn down half the screen;
	/// then the frames until the game waits for a person again.</summary>
	protected void PullTheGachaDraw()
	{
		GachaAnimation draw = SingletonMonoBehaviour<GachaAnimation>.Instance;
		Vector3 touch = Field<Camera>(draw, "camera").WorldToScreenPoint(Field<Collider>(draw, "touchArea").transform.position);
		Swipe(touch, touch - new Vector3(0f, Screen.height / 2, 0f));
		StepUntilAPersonIsAwaited();
	}

	/// <summary>A finger held on the battle's field for the frames, then swiped up it (from 30% to 60% of the screen's
	/// height): the teams go out along the swipe.</summary>
	protected static void HoldAndSwipeUpTheField(int holdFrames)
	{
		Vector3 from = new Vector3(Screen.width * 0.5f, Screen.height * 0.3f, 0f);
		StandIn.MoveMouse(from);
		StandIn.HoldMouseButton(0);
		for (int i = 0; i < holdFrames; i++)
		{
			StandIn.Frame();
		}
		Swipe(from, new Vector3(Screen.width * 0.5f, Screen.height * 0.6f, 0f), 20);
	}

	/// <summary>Runs frames until the game waits for a person, with no error on the way.</summary>
	protected void StepUntilAPersonIsAwaited()
	{
		string why = m_Boot.Step(Player.Boot.DefaultFrames);
		Assert.True(m_Boot.FirstError == null, m_Out.ToString());
		Assert.StartsWith("the game waits for a person", why);
	}
}
