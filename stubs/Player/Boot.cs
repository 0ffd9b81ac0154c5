// Stand-in for the Unity player: the scenes the code says it loads, built from the objects the code reaches (the
// game's own components, found by name in Assembly-CSharp so that a class not yet in the build is only left out),
// and the frame loop with its stop rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public sealed partial class Boot
	{
		public const int DefaultFrames = 3000;

		/// <summary>Frames with no log line, no request in flight and no load under way (StandIn.Loading, the game's scene
		/// loader: TelretiaStayProc.IsLoading) after which the game is taken to wait for a person: six seconds, past the
		/// five that the title's caution notice waits before it goes on by itself.</summary>
		public const int IdleFrames = 360;

		/// <summary>Scene names by build index: the boot scene first, then the title; the rest are the names the code loads.</summary>
		public static readonly string[] Scenes = { "Default", "Title", "DummyScene", "DataDownload", "Prologue", "City_RS", "BattleBase" };

		private readonly TextWriter m_Out;
		private readonly Assembly m_Game;
		private int m_Frame;
		private int m_LastActivity;
		private readonly List<string> m_Missing = new List<string>();
		private readonly List<string> m_LeftOut = new List<string>();
		private int m_Errors;
		private int m_ErrorFrame;

		/// <summary>Why the run stopped, once Run has returned.</summary>
		public string StopReason { get; private set; }

		/// <summary>Errors after which the run stops (an error every frame would never let it go idle).</summary>
		public const int MaxErrors = 50;

		/// <summary>The first error of the run (null when none).</summary>
		public string FirstError { get; private set; }

		/// <summary>The assets found missing before the first error (empty when none).</summary>
		public readonly List<string> MissingAssets = new List<string>();

		/// <summary>The boot classes that are not in the build (left out of their objects).</summary>
		public IList<string> LeftOut { get { return m_LeftOut; } }

		public Boot(TextWriter output)
		{
			m_Out = output;
			m_Game = Assembly.Load("Assembly-CSharp");
		}

		/// <summary>The scene of the API test menu (libtest), which no build index names: the Player starts it by name.</summary>
		public const string MenuScene = "libtest";

		public void Run(int maxFrames)
		{
			Run(maxFrames, null);
		}

		/// <summary>Loads the scene named (null: scene 0) and steps frames as Step does.</summary>
		public void Run(int maxFrames, string scene)
		{
			Load(scene);
			Step(maxFrames);
		}

		/// <summary>Registers the scenes and prefabs and loads scene 0 (its objects wake in the first frame).</summary>
		public void Load()
		{
			Load(null);
		}

		/// <summary>Registers the scenes and prefabs and loads the scene named (null: scene 0).</summary>
		public void Load(string scene)
		{
			StandIn.Log = OnLog;
			StandIn.SceneNames.Clear();
			StandIn.SceneNames.AddRange(Scenes);
			StandIn.SceneBuilders["Default"] = BuildDefault;
			StandIn.SceneBuilders["Title"] = BuildTitle;
			StandIn.SceneBuilders["DummyScene"] = BuildDummyScene;
			StandIn.SceneBuilders["DataDownload"] = BuildDataDownload;
			StandIn.SceneBuilders["Prologue"] = BuildPrologue;
			StandIn.SceneBuilders["BattleBase"] = BuildBattle;
			StandIn.SceneBuilders["City_RS"] = BuildCity;
			StandIn.SceneBuilders[MenuScene] = BuildMenu;
			Prefabs.Register(m_Game);
			MasterData.Register(m_Game);
			// a part added while a part is filled in is one level deeper: the parts a prefab's parts ask for stop there
			StandIn.BlankPartWirer = c =>
			{
				Wire(c, c.transform, s_Waking + 1);
				if (Parts.ShowsItself(c.GetType()))
				{
					c.gameObject.SetActive(false);
				}
			};
			// a screen is made from its own prefab: a blank part's lookup never adds one (it is found only where it was put)
			// nor a GUI singleton (SingletonBase: one under the root)
			Type singleton = m_Game.GetType("Gui.SingletonBase`1");
			StandIn.FoundOnlyWherePut = t => HasOwnPrefab(t) || IsSingleton(t, singleton);
			if (scene != null)
			{
				Say("loading scene " + scene);
				Application.LoadLevel(scene);
				return;
			}
			Say("loading scene 0 (" + Scenes[0] + ")");
			Application.LoadLevel(0);
		}

		private static bool IsSingleton(Type type, Type singleton)
		{
			for (Type t = type.BaseType; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == singleton)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Steps up to maxFrames more frames, until the game waits for a person, quits or errs too often;
		/// returns why it stopped (StopReason). Called again after a person's tap, it goes on from there.</summary>
		public string Step(int maxFrames)
		{
			return Step(maxFrames, null);
		}

		/// <summary>As Step(maxFrames), and stops as soon as until() is true after a frame (a test's own stop).</summary>
		public string Step(int maxFrames, Func<bool> until)
		{
			StopReason = null;
			m_LastActivity = m_Frame;
			int last = m_Frame + maxFrames;
			for (m_Frame++; m_Frame <= last; m_Frame++)
			{
				StandIn.Frame();
				if (StandIn.Loading || GameIsLoading())
				{
					m_LastActivity = m_Frame;
				}
				if (until != null && until())
				{
					StopReason = "the awaited state was reached at frame " + m_Frame + ", scene " + Application.loadedLevelName;
					break;
				}
				if (m_Errors >= MaxErrors)
				{
					StopReason = "stopped after " + MaxErrors + " errors (frame " + m_Frame + ", scene " + Application.loadedLevelName + ")";
					break;
				}
				if (StandIn.QuitRequested)
				{
					StopReason = "the game quit at frame " + m_Frame;
					break;
				}
				if (m_Frame - m_LastActivity >= IdleFrames)
				{
					StopReason = (m_Errors > 0 || m_LeftOut.Count > 0 ? "nothing more happens" : "the game waits for a person") + ": nothing happened for " + IdleFrames + " frames (frame " + m_Frame + ", scene " + Application.loadedLevelName + ")";
					break;
				}
			}
			if (StopReason == null)
			{
				m_Frame = last;
				StopReason = "the frame limit (" + maxFrames + ") passed, scene " + Application.loadedLevelName;
			}
			if (FirstError != null)
			{
				StopReason += "\nPlayer: the run stops for the error at frame " + m_ErrorFrame + ": " + FirstError;
				foreach (string asset in MissingAssets)
				{
					StopReason += "\nPlayer: an engine asset that is not written: " + asset;
				}
			}
			if (m_LeftOut.Count > 0)
			{
				StopReason += "\nPlayer: boot classes not in the build, left out: " + string.Join(", ", m_LeftOut);
			}
			Say(StopReason);
			return StopReason;
		}

		/// <summary>The game's scene loader is loading the next scene (the loading screen is up).</summary>
		private static bool GameIsLoading()
		{
			TelretiaStayProc stay = SingletonMonoBehaviour<TelretiaStayProc>.Instance;
			return stay != null && stay.IsLoading();
		}

		/// <summary>The errors logged so far.</summary>
		public int Errors { get { return m_Errors; } }

		private void OnLog(string text)
		{
			m_LastActivity = m_Frame;
			m_Out.WriteLine("[" + m_Frame + "] " + text);
			int missing = text.IndexOf(": not in the stand-in: ", StringComparison.Ordinal);
			if (missing >= 0)
			{
				m_Missing.Add(text.Substring(missing + ": not in the stand-in: ".Length) + " (" + text.Substring(0, missing) + ")");
			}
			else if (text.StartsWith("Exception: ", StringComparison.Ordinal))
			{
				// As in Unity, an error ends only the call it happens in; the first one and the assets found missing
				// before it are what the run is reported to stop for.
				m_Errors++;
				if (FirstError == null)
				{
					int end = text.IndexOf('\n');
					FirstError = (end < 0 ? text : text.Substring(0, end)).Substring("Exception: ".Length).Trim();
					m_ErrorFrame = m_Frame;
					MissingAssets.AddRange(m_Missing);
				}
			}
		}

		private void Say(string text)
		{
			m_LastActivity = m_Frame;
			m_Out.WriteLine("Player: " + text);
		}

		/// <summary>The boot scene: the main camera with its Fade, the GUI root with the parents its prefabs go
		/// under, TelretiaStayProc with TelretiaDataHolder (its GetComponent), and DummyScene, which loads scene 1.</summary>
		private void BuildDefault()
		{
			Say("building scene Default: Main Camera (Camera, Fade), StayProc (TelretiaStayProc, TelretiaDataHolder), Root (Gui.Root, GUI_TroopsIconAtlasMgr, GUI_Wait, SharedTexture, TroopsImageLoader, GUI_ErrorDialog, GUI_ErrorDialogT, GUI_TownB_Proxy, GUI_TownB_GachaBannerPool; Camera with UICamera; the maintenance alert), DummyScene");
			Add(MainCamera(), "Fade");

			// TelretiaStayProc wakes first: it adds the BackObserver that the root's alert window joins when enabled.
			// The town and the battle find it by name (GameObject.Find("StayProc")).
			Make("StayProc", "TelretiaStayProc", "TelretiaDataHolder");

			GameObject root = new GameObject("Root");
			root.SetActive(false);
			// NGUI's UI camera under the root: it turns touches into the widgets' events (UICamera.mainCamera)
			GameObject uiCamera = new GameObject("Camera");
			uiCamera.transform.parent = root.transform;
			// as NGUI sets it up for its root: orthographic, its near plane in front of the widgets' plane
			Camera lens = uiCamera.AddComponent<Camera>();
			lens.orthographic = true;
			lens.orthographicSize = 1f;
			lens.nearClipPlane = -10f;
			lens.farClipPlane = 10f;
			UICamera ngui = uiCamera.AddComponent<UICamera>();
			Component gui = Add(root, "Gui.Root");
			if (gui != null)
			{
				// the root's UI camera is this one (HomeRotTroops casts its rays from its Camera)
				gui.GetType().GetField("_cameraForUi", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui, ngui);
			}
			// TelretiaStayProc.Awake takes the troops' icon atlas from the root
			Component atlas = Add(root, "GUI_TroopsIconAtlasMgr");
			if (atlas != null)
			{
				Wire(atlas, root.transform);
			}
			// the GUI's own singletons that no prefab names (found under the root: SingletonBase.Instance)
			foreach (string type in new[] { "GUI_Wait", "Gui.SharedTexture", "Gui.TroopsImageLoader", "GUI_ErrorDialog", "GUI_ErrorDialogT", "GUI_TownB_Proxy", "GUI_TownB_GachaBannerPool" })
			{
				Component single = Add(root, type);
				if (single != null)
				{
					Wire(single, root.transform);
				}
			}
			if (gui != null)
			{
				Wire(gui, root.transform);
				// NGUI's root holds the panel the screens anchor to (PvP's Awake)
				((Gui.Root)gui).uiRoot.gameObject.AddComponent<UIPanel>();
			}
			root.SetActive(true);
			if (gui != null)
			{
				// the maintenance alert stands under the common root, hidden until shown (the server's errors show it)
				((Gui.Root)gui).setupPrefab<GUI_AlertMaintenance>();
			}
			Make("DummyScene", "DummyScene");
		}

		/// <summary>The title scene: its main camera (the boot scene's is not kept over a load) and GameTitle.</summary>
		private void BuildTitle()
		{
			Say("building scene Title: Main Camera (Camera), GameTitle");
			MainCamera();
			Make("GameTitle", "GameTitle");
		}

		/// <summary>The scene TelretiaSceneLoader passes through between scenes: DummySceneLauncher.</summary>
		private void BuildDummyScene()
		{
			Say("building scene DummyScene: DummySceneLauncher");
			Make("DummySceneLauncher", "DummySceneLauncher");
		}

		/// <summary>The resource download scene (the title sends a new device there): its main camera and DataDownload.</summary>
		private void BuildDataDownload()
		{
			Say("building scene DataDownload: Main Camera (Camera), DataDownload");
			MainCamera();
			Make("DataDownload", "DataDownload");
		}

		/// <summary>The prologue scene (the download sends a new player there): its main camera and TelretiaStory_Prologue,
		/// which plays the story and goes on to the first battle.</summary>
		private void BuildPrologue()
		{
			Say("building scene Prologue: Main Camera (Camera), TelretiaStory_Prologue");
			MainCamera();
			Make("TelretiaStory_Prologue", "TelretiaStory_Prologue");
		}

		/// <summary>The battle scene (TelretiaStayProc.ChangeScene(Battle) loads it): what the battle code finds in it by
		/// name — "Main Camera" under the battle (SwipeCamera: SwipeBattle's mainCameraObj/CameraScript; its child
		/// "Camera Component" the Camera, and that one's "Foreground Render Camera"), "Managers" with "Place" (the pooled units),
		/// "SwipeBattle" (SwipeBattle: the units, waves and Forbidden find it; its terrainCollider on "Terrain") and
		/// "Forbidden" (Forbidden with its BoxCollider and its first child, the normal zone); SwipeBattle's six general
		/// buttons (ButtonParameters: the party's five and the helper's) and its WorldTime object are set as in the scene. The stage, the king and the
		/// waves come from the stage's data and assets; the battle screen from Gui.Root (prefab GUI/Battle/Battle).</summary>
		private void BuildBattle()
		{
			Say("building scene BattleBase: SwipeBattle (SwipeBattle; WorldTime; ContinueFade (Fade); Main Camera (SwipeCamera; Camera Component (Camera; Foreground Render Camera (Camera)))), Managers (Place), Terrain (BoxCollider), Forbidden (Forbidden, BoxCollider; ForbiddenNormal)");
			GameObject camera = new GameObject("Main Camera");
			GameObject lens = new GameObject("Camera Component");
			lens.tag = "MainCamera";
			lens.transform.parent = camera.transform;
			// the lens stands behind and above the camera's target (the king), looking down on the field toward the enemy
			lens.transform.localPosition = new Vector3(0f, 12f, 55f);
			lens.transform.localEulerAngles = new Vector3(30f, 180f, 0f);
			Camera view = lens.AddComponent<Camera>();
			GameObject foreground = new GameObject("Foreground Render Camera");
			foreground.transform.parent = lens.transform;
			Camera front = foreground.AddComponent<Camera>();
			Component swipeCamera = Add(camera, "SwipeCamera");
			if (swipeCamera != null)
			{
				swipeCamera.GetType().GetField("ForegroundRenderCamera").SetValue(swipeCamera, front);
			}
			// the pooled units are kept under Managers/Place (SwipeBattle.CreatePreInstancedGenerals)
			GameObject managers = new GameObject("Managers");
			new GameObject("Place").transform.parent = managers.transform;
			GameObject terrain = new GameObject("Terrain");
			Collider ground = terrain.AddComponent<BoxCollider>();
			GameObject battle = new GameObject("SwipeBattle");
			battle.SetActive(false);
			// the camera is the battle's child (SwipeBattle's GetComponentInChildren<SwipeCamera>)
			camera.transform.parent = battle.transform;
			Component swipe = Add(battle, "SwipeBattle");
			if (swipe != null)
			{
				Type type = swipe.GetType();
				type.GetField("mainCameraObj").SetValue(swipe, camera);
				type.GetField("cameraComponent").SetValue(swipe, view);
				type.GetField("CameraScript").SetValue(swipe, swipeCamera);
				type.GetField("terrainCollider").SetValue(swipe, ground);
				// the camera moves on from wall to wall by itself (UpdateAutoCamera), as the battle scene sets it
				type.GetField("isAutoCamera").SetValue(swipe, true);
				// the general buttons: five of the party and the helper's (the battle screen's six unit slots)
				FieldInfo buttons = type.GetField("ButtonParameters");
				Array slots = Array.CreateInstance(buttons.FieldType.GetElementType(), 6);
				for (int i = 0; i < slots.Length; i++)
				{
					slots.SetValue(Activator.CreateInstance(buttons.FieldType.GetElementType()), i);
				}
				buttons.SetValue(swipe, slots);
				// the object that stays running while the battle pauses (InformPauseObjects)
				GameObject worldTime = new GameObject("WorldTime");
				worldTime.transform.parent = battle.transform;
				type.GetField("worldTimeOB").SetValue(swipe, worldTime);
				// the swipe's effect prefabs (copied where the finger is) and the touch's burst, kept under a hidden holder
				GameObject effects = new GameObject("Effects");
				effects.SetActive(false);
				foreach (string field in new[] { "SwipeEffect", "impossibleSpawnSwipeEffect", "SwipeCharge01_01Effect", "SwipeCharge01_02Effect" })
				{
					GameObject effect = new GameObject(field);
					effect.transform.parent = effects.transform;
					effect.AddComponent<ParticleSystem>();
					Add(effect, "SwipeEffect");
					type.GetField(field).SetValue(swipe, effect);
				}
				type.GetField("TouchEffect").SetValue(swipe, Wire<ParticleSystem>(battle.transform, "TouchEffect"));
				// the win's scene, copied at the king when the battle is won
				GameObject winSeq = new GameObject("BattleWinSeq");
				winSeq.transform.parent = effects.transform;
				type.GetField("BattleWinSeq").SetValue(swipe, winSeq);
				// the burst copied where a broken gate's forbidden area gives way (Forbidden.Update)
				GameObject rangeBreak = new GameObject("RangeBreak02Effect");
				rangeBreak.transform.parent = effects.transform;
				type.GetField("RangeBreak02Effect").SetValue(swipe, rangeBreak);
				// the black that covers the field while the battle is continued (StartContinue)
				GameObject continueFade = new GameObject("ContinueFade");
				continueFade.transform.parent = battle.transform;
				Add(continueFade, "Fade");
				type.GetField("continueFadeObject").SetValue(swipe, continueFade);
				// the scene's points the battle tutorial's look icons stand by (its combo lessons, the pause button's)
				foreach (string field in new[] { "backPointer", "pausegameobj", "pauseBackPointer" })
				{
					GameObject point = new GameObject(field);
					point.transform.parent = battle.transform;
					type.GetField(field).SetValue(swipe, point);
				}
				// the PvP tutorial's enemy (the tutorial's battle 10 fights it): three walls of one troop each
				FieldInfo enemy = type.GetField("TutorialEnemyParameters");
				Type general = buttons.FieldType.GetElementType();
				Array walls = Array.CreateInstance(enemy.FieldType.GetElementType(), 3);
				for (int i = 0; i < walls.Length; i++)
				{
					Array generals = Array.CreateInstance(general, 5);
					for (int g = 0; g < generals.Length; g++)
					{
						generals.SetValue(Activator.CreateInstance(general), g);
					}
					general.GetField("GeneralNo").SetValue(generals.GetValue(0), MasterData.FirstTroop);
					general.GetField("Level").SetValue(generals.GetValue(0), 1);
					object wall = Activator.CreateInstance(walls.GetType().GetElementType());
					wall.GetType().GetField("RampartGenerals").SetValue(wall, generals);
					walls.SetValue(wall, i);
				}
				enemy.SetValue(swipe, walls);
				// the battle screen's parts the PvP tutorial's lines point at (the back button with its Normal look, the status
				// bar, the card button, hand, deck and buy, the success point, the place and its button, the trap)
				foreach (string field in new[] { "backreturn", "statusBarObj", "CardButton", "successpoint", "handcardobj", "cardHandManager", "cardDeck", "tsBuyCard", "placeObj", "placeButton", "suTrap" })
				{
					GameObject part = new GameObject(field);
					part.transform.parent = battle.transform;
					part.AddComponent<BoxCollider>();
					new GameObject("Normal").transform.parent = part.transform;
					type.GetField(field).SetValue(swipe, part);
				}
				if (type.GetField("pauseButtonCollider").GetValue(swipe) == null)
				{
					type.GetField("pauseButtonCollider").SetValue(swipe, ((GameObject)type.GetField("pausegameobj").GetValue(swipe)).AddComponent<BoxCollider>());
				}
			}
			GameObject forbidden = new GameObject("Forbidden");
			forbidden.SetActive(false);
			forbidden.AddComponent<BoxCollider>();
			new GameObject("ForbiddenNormal").transform.parent = forbidden.transform;
			Component area = Add(forbidden, "Forbidden");
			if (area != null)
			{
				// the big boss's area (a raid's), a prefab copied under the area when the boss battle asks for it
				GameObject bigBoss = new GameObject("ForbiddenBigBoss");
				bigBoss.SetActive(false);
				area.GetType().GetField("ForbiddenBigBoss", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(area, bigBoss);
			}
			battle.SetActive(true);
			forbidden.SetActive(true);
		}

		/// <summary>The API test menu's scene: its main camera and libtest, whose OnGUI buttons run its calls.</summary>
		private void BuildMenu()
		{
			Say("building scene " + MenuScene + ": Main Camera (Camera), libtest");
			MainCamera();
			Make("libtest", "libtest");
		}

		/// <summary>The scene's main camera (Camera.main): each scene has its own, as the boot scene's is not kept.</summary>
		private static GameObject MainCamera()
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			return camera;
		}

		private void Make(string name, params string[] components)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			foreach (string type in components)
			{
				Add(go, type);
			}
			go.SetActive(true);
		}

		private Component Add(GameObject go, string typeName)
		{
			Type type = m_Game.GetType(typeName);
			if (type == null)
			{
				Say("class " + typeName + " is not in the build (src/NotBuilt.props): left out of " + go.name);
				m_LeftOut.Add(typeName);
				return null;
			}
			return go.AddComponent(type);
		}

		/// <summary>What a scene file fills in before Awake: each serialized plain-class field gets an instance, and
		/// each serialized Transform or component field in it a child object of that name, hidden if the code shows it
		/// itself (Parts).</summary>
		internal static void Wire(object target, Transform parent)
		{
			Wire(target, parent, 0);
		}

		/// <summary>The component of the type on the object or the objects above it, or null.</summary>
		private static Component Above(Transform t, Type type)
		{
			for (; t != null; t = t.parent)
			{
				Component[] found = t.GetComponents(type);
				if (found.Length > 0)
				{
					return found[0];
				}
			}
			return null;
		}

		/// <summary>The class names the path of its own prefab ([Gui.PrefabPath], [GUI_TownB_Contents], [GUI_TownB_SideContens]).</summary>
		private static bool HasOwnPrefab(Type type)
		{
			foreach (object a in type.GetCustomAttributes(true))
			{
				string name = a.GetType().Name;
				if (name == "PrefabPathAttribute" || name == "GUI_TownB_ContentsAttribute" || name == "GUI_TownB_SideContensAttribute")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The path of the class's own prefab (its PrefabPath, GUI_TownB_Contents or GUI_TownB_SideContens
		/// attribute's), or null.</summary>
		private static string OwnPrefabPath(Type type)
		{
			foreach (object a in type.GetCustomAttributes(true))
			{
				string name = a.GetType().Name;
				string path = name == "PrefabPathAttribute" ? "Path" : name == "GUI_TownB_ContentsAttribute" ? "typeName" : name == "GUI_TownB_SideContensAttribute" ? "MenuType" : null;
				if (path != null)
				{
					return (string)a.GetType().GetProperty(path).GetValue(a);
				}
			}
			return null;
		}

		/// <summary>What the prefab's UIButtons join and no code does: each public OnClickX() of the part's class that
		/// the game's code does not join itself (no delegate of it, no call from another class) is called by a click on
		/// its child X (the child of that name, or the part of the field so named; OnClickScreen by one on the part's
		/// collider, another by one on its click collider), a button.</summary>
		private static void JoinClicks(Component part)
		{
			for (Type t = part.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly == part.GetType().Assembly; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (!method.Name.StartsWith("OnClick", StringComparison.Ordinal) || method.Name.Length == "OnClick".Length
						|| method.GetParameters().Length > 0 || method.IsAbstract || Parts.Joined(method))
					{
						continue;
					}
					string name = method.Name.Substring("OnClick".Length);
					Transform child = null;
					foreach (Transform c in part.transform)
					{
						if (string.Equals(c.name.TrimStart('_').Replace("m_", string.Empty), name, StringComparison.OrdinalIgnoreCase))
						{
							child = c;
						}
					}
					if (child == null)
					{
						// no child of that name: a tap on the screen is one on the part's collider, another click one on its click collider
						FieldInfo[] fields = part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
							.Where(f => typeof(Collider).IsAssignableFrom(f.FieldType) && f.GetValue(part) as Collider != null).ToArray();
						FieldInfo[] clicks = fields.Where(f => f.Name.IndexOf("click", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
						child = name == "Screen" && fields.Length == 1 ? ((Collider)fields[0].GetValue(part)).transform
							: clicks.Length == 1 ? ((Collider)clicks[0].GetValue(part)).transform : null;
					}
					if (child == null)
					{
						// the one button of the part's fields whose name ends in it (or in it less its "Button": backHome for BackHomeButton)
						foreach (string end in name.EndsWith("Button", StringComparison.Ordinal) ? new[] { name, name.Substring(0, name.Length - "Button".Length) } : new[] { name })
						{
							UIButton[] buttons = part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
								.Where(f => f.FieldType == typeof(UIButton) && f.Name.EndsWith(end, StringComparison.OrdinalIgnoreCase)).Select(f => f.GetValue(part) as UIButton).Where(b => b != null).ToArray();
							child = child ?? (buttons.Length == 1 ? buttons[0].transform : null);
						}
					}
					if (child == null)
					{
						child = new GameObject(name).transform;
						child.parent = part.transform;
					}
					UIButton button = child.GetComponent<UIButton>() ?? child.gameObject.AddComponent<UIButton>();
					button.onClick.Add(new EventDelegate((MonoBehaviour)part, method.Name));
				}
			}
		}

		private static T Wire<T>(Transform parent, string name) where T : Component
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent;
			return child.AddComponent<T>();
		}

		/// <summary>The class a field's part holds: the field's own, or for a field of an abstract component class the one
		/// class of the game that derives from it, that no other field of the holder names (the most general one).</summary>
		private static Type Concrete(FieldInfo field, Type holder)
		{
			Type ft = field.FieldType;
			if (!ft.IsAbstract || !typeof(Component).IsAssignableFrom(ft))
			{
				return ft;
			}
			List<Type> found = new List<Type>();
			foreach (Type type in ft.Assembly.GetTypes())
			{
				if (!type.IsAbstract && ft.IsAssignableFrom(type) && holder.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => f.FieldType != type))
				{
					found.Add(type);
				}
			}
			found.RemoveAll(type => found.Any(other => other != type && other.IsAssignableFrom(type)));
			return found.Count == 1 ? found[0] : ft;
		}

		/// <summary>How deep the objects a prefab's fields point at are filled in turn.</summary>
		private const int WireDepth = 7;

		/// <summary>The depth of the part whose objects are waking (0: none).</summary>
		private static int s_Waking;

		private static void Wire(object target, Transform parent, int depth)
		{
			if (depth > WireDepth)
			{
				return;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(flags | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					if (Hold(target, t, field, parent, depth))
					{
						continue;
					}
					Type ft = Concrete(field, t);
					object current = field.GetValue(target);
					if (current != null)
					{
						// a plain serialized object that the class creates itself is filled in as well
						if (depth < WireDepth && ft.IsClass && ft.IsSerializable && !(current is UnityEngine.Object) && ft.Assembly == target.GetType().Assembly)
						{
							Wire(current, parent, depth + 1);
						}
						continue;
					}
					// a screen with a prefab of its own is loaded by the code when first used (getContents, Instance): it stays
					// empty, unless it is the screen the part stands under (an alert's window)
					if (HasOwnPrefab(ft) && !(typeof(Component).IsAssignableFrom(ft) && Above(parent, ft) != null))
					{
						// one that the code copies holds that prefab, as a prefab reference does
						string own = Parts.Copied(field) ? OwnPrefabPath(ft) : null;
						if (own != null && StandIn.ResourceBuilders.ContainsKey(own))
						{
							field.SetValue(target, Resources.Load(own, ft));
						}
						continue;
					}
					string name = field.Name.TrimStart('_');
					Transform under = parent;
					if (Parts.ParentRead(target.GetType(), field))
					{
						// a part whose parent the code reads (and hides) stands under a group of its own
						GameObject group = new GameObject(name + "Group");
						group.transform.parent = parent;
						under = group.transform;
					}
					if (ft == typeof(GameObject) && Template(t, field, ft, parent) != null)
					{
						// a template that the code copies is a prefab of its own, outside the screen
						field.SetValue(target, Template(t, field, ft, parent));
					}
					else if (ft == typeof(GameObject))
					{
						GameObject child = new GameObject(name);
						child.transform.parent = under;
						child.SetActive(!Parts.Shown(target.GetType(), field));
						field.SetValue(target, child);
					}
					else if (ft == typeof(Transform))
					{
						GameObject child = new GameObject(name);
						child.transform.parent = under;
						child.SetActive(!Parts.Shown(target.GetType(), field));
						field.SetValue(target, child.transform);
					}
					else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == target.GetType().Assembly && Above(parent, ft) != null)
					{
						// a field of a class that the object already holds points at it (an alert's window, its owner)
						field.SetValue(target, Above(parent, ft));
					}
					else if (typeof(Component).IsAssignableFrom(ft) && target is Component && Within(t, field, parent) != null && (Within(t, field, parent)[2] == "" || Within(t, field, parent)[2] == ".."))
					{
						// a part on the class's own object, or on the one above it
						Transform own = ((Component)target).transform;
						if (Within(t, field, parent)[2] == "..")
						{
							own = own.parent;
						}
						field.SetValue(target, own.GetComponent(ft) ?? own.gameObject.AddComponent(ft));
					}
					else if (typeof(Component).IsAssignableFrom(ft) && Template(t, field, ft, parent) != null)
					{
						// a template that the code copies is a prefab of its own, outside the screen
						field.SetValue(target, Template(t, field, ft, parent));
					}
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
					{
						// filled in before it wakes, as a scene file's objects are
						GameObject child = new GameObject(name);
						child.SetActive(false);
						string[] within = Within(t, field, parent);
						object holder = within != null && within[2] != "+" ? t.GetField(within[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target) : null;
						child.transform.parent = holder is GameObject ? ((GameObject)holder).transform : holder is Component ? ((Component)holder).transform : under;
						Component component = child.AddComponent(ft);
						field.SetValue(target, component);
						if (within != null && within[2] == "+")
						{
							GameObject inner = new GameObject(within[3]);
							inner.transform.parent = child.transform;
							inner.AddComponent(typeof(UIWidget).Assembly.GetType(within[4]));
						}
						UISprite sprite = component as UISprite;
						if (component is UISpriteAnimation)
						{
							// a sprite animation steps the sprite on its object (NGUI's RequireComponent), whose atlas holds its frames
							sprite = child.GetComponent<UISprite>() ?? child.AddComponent<UISprite>();
						}
						if (sprite != null)
						{
							// a sprite in a scene file holds its atlas, and the atlas its material and a sprite
							sprite.atlas = child.AddComponent<UIAtlas>();
							sprite.atlas.spriteMaterial = new Material((Shader)null);
							sprite.atlas.spriteList.Add(new UISpriteData { name = name });
						}
						if (component is UIAtlas)
						{
							// an atlas holds its material
							((UIAtlas)component).spriteMaterial = new Material((Shader)null);
						}
						if (component is UIWidget && Anchored(t, field))
						{
							// a widget that the code reads the anchor of holds it
							((UIWidget)component).dependentAnchor = new GameObject(name + "Anchor");
							((UIWidget)component).dependentAnchor.transform.parent = child.transform;
						}
						UIScrollView scrollView = component as UIScrollView;
						if (scrollView != null)
						{
							// a scroll view in a scene file holds its two scroll bars
							scrollView.horizontalScrollBar = Wire<UIScrollBar>(child.transform, "Horizontal Scroll Bar");
							scrollView.verticalScrollBar = Wire<UIScrollBar>(child.transform, "Vertical Scroll Bar");
						}
						if (depth < WireDepth && ft.Assembly == target.GetType().Assembly)
						{
							Wire(component, child.transform, depth + 1);
						}
						if (Parts.ShowsItself(ft) || Parts.Shown(target.GetType(), field))
						{
							continue;
						}
						int waking = s_Waking;
						s_Waking = depth + 1;
						try
						{
							child.SetActive(true);
						}
						finally
						{
							s_Waking = waking;
						}
					}
					else if (ft.IsClass && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object value = Activator.CreateInstance(ft);
						GameObject child = new GameObject(name);
						child.transform.parent = parent;
						Wire(value, child.transform, depth + 1);
						field.SetValue(target, value);
					}
				}
			}
			// the clicks join the buttons the fields hold (a button field's child is the one its OnClick method is joined to)
			Component owner = target as Component;
			if (owner != null && parent == owner.transform)
			{
				JoinClicks(owner);
			}
		}
	}
}
