// Stand-in for the Unity player's Resources folder: the prefabs are not here. The game names the prefab of each of
// its screens by a [Gui.PrefabPath("...")] attribute on the screen's class; for each such path this registers a
// builder (StandIn.ResourceBuilders) that makes a blank prefab: one object holding that class, whose serialized
// fields get the child objects they point at (Boot.Wire). A few prefabs that the code loads by path alone are
// listed with the class their callers take from them, and so are the master-data assets (GameData/...): a blank
// instance of the data class each is read as, its tables empty (the loading screen's general lists: one entry); the music played by name is a blank AudioClip each.
// A prefab whose callers take a second class from it (the novel's screen, the battle's) holds that class too, and the
// battle screen's pools' item prefabs hold the class their items are taken as.
// The master data with rows is MasterData.cs. No art: every widget is blank and every clip silent.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Prefabs
	{
		/// <summary>Prefabs loaded by path without an attribute: path, then the class the callers take from it.</summary>
		private static readonly string[,] ByPath =
		{
			{ "Sound/SoundPlayerPrefabTitle", "SoundPlayer" },
			{ "Sound/SoundPlayerPrefab", "SoundPlayer" },
			{ "GameData/GameDataPrefab", "GameData" },
			{ "GameData/PlayerDataPrefab", "PlayerData" },
			{ "GameData/BossDataPrefab", "BossData" },
			{ "GameData/CommonDataAsset", "CommonData" },
			{ "GameData/ItemDataAsset", "ItemData" },
			{ "GameData/CrystalDataAsset", "CrystalData" },
			{ "GameData/TutorialData", "TutorialData" },
			{ "GameData/TipsTextDataAsset", "TipsTextData" },
			{ "GameData/GeneralTextDataAsset", "GeneralTextData" },
			{ "GameData/StoryTextDataAsset", "StoryTextData" },
			{ "GameData/PresetDefenseData", "PresetDefenseData" },
			{ "GameData/TutorialTextDataAsset", "TutorialTextData" },
			{ "GameData/ResultTextDataAsset", "ResultTextData" },
			{ "GameData/NpcMessageDataAsset", "NpcMessageData" },
			{ "GameData/ExploreDataAsset", "ExploreData" },
			{ "Models/2D/0102_King_Mu", "SwipeKing" },
			{ "GamePrefab/BG_PvP_Gate_0001_01_Obj", "SwipeRampart" },
			{ "GamePrefab/BG_PvP_Gate_0002_01_Obj", "SwipeRampart" },
			{ "GamePrefab/System/WaveManager_Obj", "WaveManager" },
			{ "GamePrefab/SpawnPoint/SpawnPoint_Obj", "SwipeSpawnPoint" },
			{ "0500_Dragon_Mu", "SwipeBossDragon" },
		};

		/// <summary>Art loaded by path whose callers take nothing from it (the battle's map pieces): a blank object each.</summary>
		private static readonly string[] Blank =
		{
			"Maps/PM/BG_PM_001_01", "Maps/PM/BG_PM_002_01", "Maps/TM/BG_TM_001_01", "Maps/TM/BG_TM_Dfns_001_01", "Maps/TM/BG_TM_Fctr_001_01", "Maps/BM/BG_BM_002_01",
		};

		/// <summary>Prefabs whose callers take a second class from them besides the one the path names: path, then that class.</summary>
		private static readonly string[,] AlsoHolds =
		{
			{ "GUI/Novel/Novel", "GUI_Novel_Properties" },
			{ "GUI/Battle/Battle", "GUI_BattleB_Properties" },
		};

		/// <summary>The battle screen's object pools (GUI_BattleB_Properties' prefab settings): pool field, then the class its
		/// items are taken as (GetInstance(true).GetComponent). A real item prefab carries it, so each copy wakes with it.</summary>
		private static readonly string[,] BattlePoolItems =
		{
			{ "damagePopPool", "GUI_BattleB_DamagePop" },
			{ "hpGaugePool", "GUI_BattleB_HPGauge" },
			{ "bulletIconPool", "GUI_BattleB_BulletIcon" },
			{ "chargePopupPool", "GUI_BattleB_ChargePopup" },
			{ "dropItemPool", "GUI_BattleB_DropItem" },
			{ "scoutParamViewPool", "GUI_BattleB_ScoutParamView" },
			{ "previewUnitSlotPool", "GUI_BattleB_PreviewProtectionInfo" },
			{ "previewWallInfoPool", "GUI_BattleB_PreviewWallInfo" },
		};

		/// <summary>The music the code plays by name (SoundPlayer.PlayBGM loads "Sound/BGM/" + name): a blank clip each.</summary>
		private static readonly string[] Music =
		{
			"BGM_001", "BGM_002", "BGM_005", "BGM_201", "BGM_202", "BGM_203", "BGM_301", "BGM_302", "BGM_303", "BGM_401",
			"BGM_501", "BGM_502", "BGM_503", "BGM_504",
		};

		public static void Register(Assembly game)
		{
			foreach (string art in Blank)
			{
				StandIn.ResourceBuilders[art] = () => new GameObject(art.Substring(art.LastIndexOf('/') + 1));
			}
			foreach (string name in Music)
			{
				StandIn.ResourceBuilders["Sound/BGM/" + name] = () => new AudioClip { name = name };
			}
			Type attribute = game.GetType("Gui.PrefabPathAttribute");
			PropertyInfo path = attribute.GetProperty("Path");
			foreach (Type type in game.GetTypes())
			{
				if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				{
					continue;
				}
				foreach (object a in type.GetCustomAttributes(attribute, false))
				{
					Add((string)path.GetValue(a), type);
				}
			}
			// The loading screen picks a general from these lists (LoadProgress.Start): one entry each, the first troop.
			StandIn.ResourceBuilders["GameData/LoadingGeneralDataAsset"] = () =>
			{
				LoadingGeneralData data = ScriptableObject.CreateInstance<LoadingGeneralData>();
				data.LoadingGeneralTutorialParams = new[] { new LoadingGeneralData.LoadingGeneralParam { No = 1 } };
				data.LoadingGeneralParams = new[] { new LoadingGeneralData.LoadingGeneralParam { No = 1 } };
				return data;
			};
			for (int i = 0; i < ByPath.GetLength(0); i++)
			{
				Type type = game.GetType(ByPath[i, 1]);
				if (type != null)
				{
					Add(ByPath[i, 0], type);
				}
			}
			// what the battle's unit prefabs hold: the king's vitality, the gates stand on the enemy's side
			Holding("Models/2D/0102_King_Mu", unit => unit.MaxVitality = 1000f);
			Holding("GamePrefab/BG_PvP_Gate_0001_01_Obj", unit => unit.PlayerNumber = 1);
			Holding("GamePrefab/BG_PvP_Gate_0002_01_Obj", unit => unit.PlayerNumber = 1);
			// the boss's model (the raid boss, the guardian) holds its animation driver under it (SwipeCharBase's AnimScript)
			// and its "Pos01" animation with the guardian's appearing and standing clips (ShareDefenseDB.GuardianAnimCo)
			Func<UnityEngine.Object> boss = StandIn.ResourceBuilders["0500_Dragon_Mu"];
			StandIn.ResourceBuilders["0500_Dragon_Mu"] = () =>
			{
				GameObject prefab = (GameObject)boss();
				GameObject model = new GameObject("Model");
				model.transform.parent = prefab.transform;
				Boot.Wire(model.AddComponent<SwipeCharAnim>(), model.transform);
				GameObject pos = new GameObject("Pos01");
				pos.transform.parent = prefab.transform;
				Animation motion = pos.AddComponent<Animation>();
				motion.AddClip(new AnimationClip { name = "Appear01", length = 1f }, "Appear01");
				motion.AddClip(new AnimationClip { name = "Standby01", length = 1f, wrapMode = WrapMode.Loop }, "Standby01");
				return prefab;
			};
			// the sound players hold the sound effects whose clip the code reads: the boss's appearing (SwipeBossBase's
			// AppearSE, its length the battle tutorial waits), a silent clip
			foreach (string player in new[] { "Sound/SoundPlayerPrefabTitle", "Sound/SoundPlayerPrefab" })
			{
				Func<UnityEngine.Object> sound = StandIn.ResourceBuilders[player];
				StandIn.ResourceBuilders[player] = () =>
				{
					GameObject prefab = (GameObject)sound();
					prefab.GetComponent<SoundPlayer>().SEAudioClips = new[] { new SoundPlayer.AudioClipInfo { Name = "SE_209", Clip = new AudioClip { name = "SE_209", length = 1f } } };
					return prefab;
				};
			}
		}

		private static void GivePoolItems(GUI_BattleB_Properties battle)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			object settings = typeof(GUI_BattleB_Properties).GetField("prefabSetting", flags).GetValue(battle);
			for (int i = 0; i < BattlePoolItems.GetLength(0); i++)
			{
				GUI_BattleB_ObjectPoolManager pool = settings.GetType().GetField(BattlePoolItems[i, 0], flags).GetValue(settings) as GUI_BattleB_ObjectPoolManager;
				Type item = typeof(GUI_BattleB_Properties).Assembly.GetType(BattlePoolItems[i, 1]);
				if (pool != null && pool.prefab != null && item != null)
				{
					Boot.Wire(pool.prefab.AddComponent(item), pool.prefab.transform);
				}
			}
			// the SP info window's prefab holds its window (GUI_BattleB_Properties.spInfoWindow copies it)
			GameObject info = settings.GetType().GetField("spInfoWindowPrefab", flags).GetValue(settings) as GameObject;
			if (info != null)
			{
				Boot.Wire(info.AddComponent(typeof(GUI_BattleB_Properties).Assembly.GetType("Gui.SPInfoWindow")), info.transform);
			}
		}

		private static void Holding(string path, Action<UnitBase> set)
		{
			Func<UnityEngine.Object> build = StandIn.ResourceBuilders[path];
			StandIn.ResourceBuilders[path] = () =>
			{
				GameObject prefab = (GameObject)build();
				set(prefab.GetComponent<UnitBase>());
				return prefab;
			};
		}

		private static void Add(string path, Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				StandIn.ResourceBuilders[path] = () =>
				{
					ScriptableObject asset = ScriptableObject.CreateInstance(type);
					Boot.Wire(asset, null);
					return asset;
				};
				return;
			}
			StandIn.ResourceBuilders[path] = () =>
			{
				GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				Component component = prefab.AddComponent(type);
				Boot.Wire(component, prefab.transform);
				for (int i = 0; i < AlsoHolds.GetLength(0); i++)
				{
					Type also = AlsoHolds[i, 0] == path ? type.Assembly.GetType(AlsoHolds[i, 1]) : null;
					if (also != null)
					{
						Boot.Wire(prefab.AddComponent(also), prefab.transform);
					}
				}
				GUI_BattleB_Properties battle = prefab.GetComponent<GUI_BattleB_Properties>();
				if (battle != null)
				{
					GivePoolItems(battle);
				}
				prefab.SetActive(!Parts.ShowsItself(type));
				return prefab;
			};
		}
	}
}
