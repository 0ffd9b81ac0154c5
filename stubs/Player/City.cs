// Stand-in for the Unity player's town scene "City_RS" (TelretiaStayProc.citySceneNames[0], loaded by
// ChangeScene(SceneType.City)): the scene file is not written; it holds what the town code finds in it by name.
// The town's screens are not scene objects: CityMain.Start has the GUI root (kept from the boot scene) make them
// from their prefabs (Root.setupHome), and it builds the facilities itself under "DynamicObjects". What the
// town's screens read of the boot scene's root and of their blank prefabs is filled in here (TownParts): the
// blank prefabs of the content screens and side panels (loaded by the path their class names), the arrays the
// screens index (a fixed count, or the world map's points and routes as the quest data asks), the buttons of the
// home's menus and the PvP screen, which no field names one by one.
using System;
using System.Collections.Generic;
using System.Reflection;
using Share;
using UnityEngine;

namespace Player
{
	public sealed partial class Boot
	{
		/// <summary>The arrays of the town's blank prefabs that their screens index at wake: the prefab's path, the
		/// class holding the array, the field (a dot for one in a serialized class of it), its entries.</summary>
		private static readonly string[][] TownArrays =
		{
			// HomeRotTroops.angleToDiv: "With 5 images each sector is 36 degrees" (divToIndex divides by the count)
			new[] { "GUI/Home/HomeBackContents", "Gui.HomeRotTroops", "troopsImg", "5" },
			// GUI_TownB_Info: "Only two labels exist" (indexCurrent/indexNext 0 and 1)
			new[] { "GUI/Contents/Common/Info", "GUI_TownB_Info", "labels", "2" },
			// GUI_TownB_SidePlayerDataInfo.updatePlayerData: "Three medal slots"
			new[] { "GUI/SideContents/PlayerDataInfo", "GUI_TownB_SidePlayerDataInfo", "m_val.vsMedals", "3" },
			// GUI_TownB_EditParty.setupPartyInfoPairList: a party view for each of its two edit views
			new[] { "GUI/Contents/EditParty", "GUI_TownB_EditParty", "_partyEditPropertiesArr", "2" },
			// GUI_TownB_SortieConfirm: a page toggle for each party (ShareTroopsDB.PARTY_NUM), those past the player's hidden
			new[] { "GUI/WorldMap/SortieConfirm+5", "GUI_TownB_SortieConfirm", "_pageToggle", "5" },
		};

		/// <summary>The numbers that the town's blank prefabs hold as set in the editor: the prefab's path, the class, the
		/// field (dots for one in a serialized class of it), its value.</summary>
		private static readonly string[][] TownValues =
		{
			// the birthday's pickers: the years from 1900 to the current one (a negative maximum), the months 1 to 12
			new[] { "GUI/Contents/ShopList", "GUI_TownB_SelectBirthday", "yearInput._dateSelection.minValue", "1900" },
			new[] { "GUI/Contents/ShopList", "GUI_TownB_SelectBirthday", "yearInput._dateSelection.maxValue", "-1" },
			new[] { "GUI/Contents/ShopList", "GUI_TownB_SelectBirthday", "monthInput._dateSelection.minValue", "1" },
			new[] { "GUI/Contents/ShopList", "GUI_TownB_SelectBirthday", "monthInput._dateSelection.maxValue", "12" },
		};

		/// <summary>The buttons of the home's menus, which their menus take from a grid or an array (no field names them
		/// one by one): the prefab's path, the class holding the grid or array, its field, then each button's type, the
		/// class that drives it and its production line. The types are those the menu's code switches over; the crystal
		/// sub-menu holds the plant's level-up (CityMain's tutorial takes getButtons(plantInfo)[0] as a
		/// HomeBtSubWithTimeProc) and its two production lines (HomeBtSubWithTimeProc.OnEnable tells productGuardian
		/// apart), the troops sub-menu the barracks' level-up, the PvP screen the defense's (no code names the types of
		/// these two: the barracks' is its training, the defense's its growth) and the search that the town's tutorial points at.</summary>
		private static readonly string[][] MenuButtons =
		{
			new[] { "GUI/Home/Home", "Gui.HomeSubMenu", "CrystalGrid", "plantInfo", "Gui.HomeCheckPlantLvUp", "NONE", "productGuardian", "Gui.HomeCheckProduct", "GURDIAN", "productWeaponMaterial", "Gui.HomeCheckProduct", "WEAPON_MATERIAL" },
			new[] { "GUI/Home/Home", "Gui.HomeSubMenu", "TroopsGrid", "training", "Gui.HomeCheckBarrackLvUp", "NONE", "editParty", "", "", "troopsCombine", "", "", "weaponCombine", "", "", "troopsView", "", "", "sell", "", "", "itemView", "", "", "guardianView", "", "" },
			new[] { "GUI/Home/Home", "Gui.HomeOtherMenu", "grid", "option", "", "", "confirmJewel", "", "", "castleInfo", "", "", "friend", "", "", "copyright", "", "", "credit", "", "", "help", "", "", "terms", "", "", "contact", "", "", "recommend", "", "", "achievement", "", "", "backup", "", "" },
			new[] { "GUI/PvP/Pvp", "Gui.PvP", "homeBtSubs", "versus", "", "", "pvpHistory", "", "", "pvpRanking", "", "", "pvpReward", "", "", "editParty", "", "", "defenseEdit", "", "", "grow", "Gui.HomeCheckDefenseLvUp", "NONE" },
		};

		/// <summary>What every blank part of a class holds as set in the editor, wherever it stands (a prefab, a part of
		/// one, a row's copy): the class, the field, then a number's value or an array's count (each entry on a child of
		/// its own; then "+": each under a parent of its own, the entry's field that holds its index, or an animation's
		/// clips as name:seconds).</summary>
		private static readonly string[][] ClassValues =
		{
			// GUI_TownB_ItemSimpleView.setCondition: its two condition labels
			new[] { "GUI_TownB_ItemSimpleView", "label_Condition", "2" },
			// GUI_TownB_WeaponCombineAnimation.setup: an icon, a back and a particle for each material of a recipe
			new[] { "GUI_TownB_WeaponCombineAnimation", "mMaterialIcon", "5" },
			new[] { "GUI_TownB_WeaponCombineAnimation", "mMaterialBg", "5" },
			new[] { "GUI_TownB_WeaponCombineAnimation", "mMeteriaParticles", "5" },
			// the defense editor: a minimap and a level label for each of the three walls (ShareDefenseDB)
			new[] { "GUI_TownB_EditDefense", "_minimapViews", "3", "_wallIndex" },
			new[] { "GUI_TownB_WallCostInfo", "lvLabel", "3" },
			new[] { "GUI_TownB_WallCostInfo", "underLine", "3" },
			// a wall's minimap: a unit for each troop of the wall (CastleWallInformation.MAX_TROOPS_NUM)
			new[] { "GUI_TownB_WallMiniMapView", "_unit", "5" },
			// the explore party select: a toggle for each party (ShareExploreDB.INIT_MAX_PARTY); the start's four particles
			new[] { "Gui.ExplorePartySelect", "partyIconToggles", "3" },
			new[] { "Gui.ExploreStartAnimation", "particles", "4" },
			// the raid counters' reels (the denominator shows the trillions)
			new[] { "Gui.RaidCounterB", "numberOfLength", "13" },
			new[] { "Gui.RaidCounter", "numberOfLength", "13" },
			// GachaAnimation: the card animations for one troop and for many, each shown through its parent
			new[] { "GachaAnimation", "cardAnimation", "2", "+" },
			// GachaAnimation: the draw's animation, standing by, pulled up (dragging: 0.8333 s) and thrown
			new[] { "GachaAnimation", "anims", "1", "Standby01:1", "PullUp01:0.8333333", "PullUp02:1" },
			// the troops combine's result: the level-up and skill level-up banners' parts (their last one's scale ends the banner)
			new[] { "GUI_TownB_TroopsCombineResult", "levelUpAnimObjs", "1" },
			new[] { "GUI_TownB_TroopsCombineResult", "skillLevelUpAnimObjs", "1" },
			// the PvP ranking's filter: its three filter slots (GUI_TownB_PvpSelectionFilter.setup)
			new[] { "GUI_TownB_PvpSelectionFilter", "_filterUIs", "3" },
			// a ring list's long press (a row's status in the troops and guardian lists): the long press of GUI_TownB_SimpleView
			new[] { "kgRingScrollView", "longPressTime", "0.3" },
			// a troop's status: the weapon's two condition rows (WeaponInfo.setCondition)
			new[] { "GUI_TownB_TroopsStatus+WeaponInfo", "_conditionTags", "2" },
			new[] { "GUI_TownB_TroopsStatus+WeaponInfo", "_conditions", "2" },
		};

		/// <summary>Sets the class's field as ClassValues says, where the blank part holds nothing there yet; false when
		/// it says nothing of the field.</summary>
		private static bool Hold(object target, Type holder, FieldInfo field, Transform parent, int depth)
		{
			foreach (string[] entry in ClassValues)
			{
				if (entry[0] != holder.FullName || entry[1] != field.Name)
				{
					continue;
				}
				object current = field.GetValue(target);
				if (field.FieldType == typeof(int))
				{
					if ((int)current == 0)
					{
						field.SetValue(target, int.Parse(entry[2]));
					}
					return true;
				}
				if (field.FieldType == typeof(float))
				{
					if ((float)current == 0f)
					{
						field.SetValue(target, float.Parse(entry[2], System.Globalization.CultureInfo.InvariantCulture));
					}
					return true;
				}
				if (current != null && ((Array)current).Length > 0)
				{
					return true;
				}
				Type type = field.FieldType.GetElementType();
				Array entries = Array.CreateInstance(type, int.Parse(entry[2]));
				for (int i = 0; i < entries.Length; i++)
				{
					GameObject child = new GameObject(field.Name.TrimStart('_') + i);
					child.SetActive(false);
					child.transform.parent = parent;
					if (entry.Length > 3 && entry[3] == "+")
					{
						GameObject group = new GameObject(child.name + "Group");
						group.transform.parent = parent;
						child.transform.parent = group.transform;
					}
					// a plain class is made as Unity's serializer makes it, with no constructor run
					object part = typeof(Component).IsAssignableFrom(type) ? child.AddComponent(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
					for (int k = 3; k < entry.Length; k++)
					{
						string[] clip = entry[k].Split(':');
						if (clip.Length == 2)
						{
							((Animation)part).AddClip(new AnimationClip { name = clip[0], length = float.Parse(clip[1], System.Globalization.CultureInfo.InvariantCulture) }, clip[0]);
						}
						else if (entry[k] != "+")
						{
							type.GetField(entry[k], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(part, i);
						}
					}
					if (type.Assembly == holder.Assembly)
					{
						Wire(part, child.transform, depth + 1);
					}
					entries.SetValue(part, i);
					child.SetActive(true);
				}
				field.SetValue(target, entries);
				return true;
			}
			return false;
		}

		/// <summary>The templates that the code copies (each a prefab of its own, outside the screen) and the parts it then
		/// looks up in the copy, by class or by name: the class holding the template's field (a nested one after '+'; after
		/// a class and '/', one standing under that class), the field, then each part's name ("" for the template's own object) and class, in order (the first child of a class
		/// is the one found by that class).</summary>
		private static readonly string[][] Templates =
		{
			new[] { "GUI_TownB_TabInfo", "tabButtonSource", "", "UISprite", "Mark", "UISprite", "LeftAlignLabel", "UILabel", "RightAlignLabel", "UILabel" },
			new[] { "GUI_TownB_TabInfoSingleLabel", "tabButtonSource", "", "UISprite", "Label", "UILabel" },
			new[] { "GUI_TownB_PageIndicator", "dotPrefab", "Mark", "UISprite" },
			new[] { "GUI_TownB_ItemList+SelectSellNum", "_to", "ItemInfoViewS", "GUI_TownB_ItemInfoViewS" },
			new[] { "GUI_TownB_ItemList+ConfirmSell", "_to", "ItemInfoViewS", "GUI_TownB_ItemInfoViewS" },
			// the date picker's rows: a label and the check mark it shows on the selected one
			new[] { "GUI_TownB_SelectDate/kgRingScrollView", "template", "", "UILabel", "Check", "UISprite" },
			// the defense editor's slot numbers: a sprite and the label the code writes
			new[] { "GUI_TownB_EditDefenseProperties+Setup", "indexSpritePrefab", "", "UISprite", "Label", "UILabel" },
			// the PvP ranking's type buttons: a button and its sprite, and the label the code writes
			new[] { "GUI_TownB_PvpSelectionType", "_btRankingSelect", "", "UIButton", "", "UISprite", "Label", "UILabel" },
			// the raid views' counters, taken as an IRaidCounter from the copy: the B view's (RaidB_Info casts it), the A view's
			new[] { "Gui.RaidB_Info/Gui.RaidInfo", "m_counterPrefab", "", "Gui.RaidCounterB" },
			new[] { "Gui.RaidA_Info/Gui.RaidInfo", "m_counterPrefab", "", "Gui.RaidCounter" },
			// the explore party's unit views (shown as the prefab holds them: the party never calls their show), and the party
			// confirm's party, one ExplorePartyConfirm (the confirm takes it as its ExploreParty too)
			new[] { "Gui.ExploreParty", "prefab", "", "GUI_TownB_UnitSimpleView" },
			new[] { "Gui.ExplorePartySelectConfirm", "m_goDummy", "", "Gui.ExplorePartyConfirm" },
		};

		/// <summary>The parts that stand in another part of their screen, as the code looks them up there: the class, the
		/// field (after a class and '/', one standing under that class), then the field it stands under ("": the class's
		/// own object, "..": the object above it), or "+" and the name and class of a child the code finds in it.</summary>
		private static readonly string[][] PartsWithin =
		{
			// GUI_TownB_GetItem.updateView measures the icon object's widget, its icon sprite
			new[] { "GUI_TownB_GetItem", "_IconSpr", "_IconObj" },
			// GUI_TownB_MsgBody.refresh writes the action button's label
			new[] { "GUI_TownB_MsgBody", "actionBtn", "+", "Label", "UILabel" },
			// the date pickers take their ring's touches on their own object (kgRingScrollView.observeEvt: its parent's collider)
			new[] { "GUI_TownB_SelectDate/kgRingScrollView", "bxcCamouflage", ".." },
			// GUI_TownB_GachaResult hides the CreateAnimation's own panel (GetComponent) at its close, and the next shows _panel
			new[] { "GUI_TownB_CreateAnimation", "_panel", "" },
			// the troops combine's confirm: the parts that take its touches stand in its window (_root, which its show shows)
			new[] { "GUI_TownB_ConfirmTroopsCombine+Confirm", "_emptyArea", "_root" },
			new[] { "GUI_TownB_ConfirmTroopsCombine+Confirm", "_btClose", "_root" },
			new[] { "GUI_TownB_ConfirmTroopsCombine+Confirm", "_btCancel", "_root" },
			new[] { "GUI_TownB_ConfirmTroopsCombine+Confirm", "_btCombine", "_root" },
		};

		private static string[] Within(Type holder, FieldInfo field, Transform parent)
		{
			foreach (string[] entry in PartsWithin)
			{
				string[] within = entry[0].Split('/');
				if (within[within.Length - 1] == holder.FullName && entry[1] == field.Name
					&& (within.Length == 1 || Above(parent, holder.Assembly.GetType(within[0])) != null))
				{
					return entry;
				}
			}
			return null;
		}

		/// <summary>The widgets whose anchor (UIWidget.dependentAnchor) the code reads: the class, then its field.</summary>
		private static readonly string[,] AnchoredWidgets =
		{
			{ "GUI_TownB_ShopItemData", "mLabelUpperLeft2" },
			{ "GUI_TownB_ShopItemData", "mSpriteLowerRightPrice" },
		};

		private static bool Anchored(Type holder, FieldInfo field)
		{
			for (int i = 0; i < AnchoredWidgets.GetLength(0); i++)
			{
				if (AnchoredWidgets[i, 0] == holder.FullName && AnchoredWidgets[i, 1] == field.Name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The template prefab for the holder's field (its builder registered under "holder.field" when first
		/// asked): one of Templates, or a copied part of a class that shows itself; null when the field holds no template.</summary>
		private static UnityEngine.Object Template(Type holder, FieldInfo field, Type type, Transform parent)
		{
			foreach (string[] parts in Templates)
			{
				string[] within = parts[0].Split('/');
				if (within[within.Length - 1] != holder.FullName || parts[1] != field.Name
					|| (within.Length > 1 && Above(parent, holder.Assembly.GetType(within[0])) == null))
				{
					continue;
				}
				string path = parts[0] + "." + parts[1];
				if (!StandIn.ResourceBuilders.ContainsKey(path))
				{
					StandIn.ResourceBuilders[path] = () =>
					{
						GameObject template = new GameObject(field.Name.TrimStart('_'));
						for (int i = 2; i + 1 < parts.Length; i += 2)
						{
							GameObject go = template;
							if (parts[i].Length > 0)
							{
								go = new GameObject(parts[i]);
								go.transform.parent = template.transform;
							}
							Type partType = holder.Assembly.GetType(parts[i + 1]) ?? typeof(UIWidget).Assembly.GetType(parts[i + 1]);
							Component part = go.GetComponent(partType) ?? go.AddComponent(partType);
							if (partType.Assembly == holder.Assembly)
							{
								Wire(part, go.transform);
							}
						}
						if (type != typeof(GameObject) && template.GetComponent(type) == null)
						{
							template.AddComponent(type);
						}
						return template;
					};
				}
				return Resources.Load(path, type);
			}
			if (type.Assembly == holder.Assembly && Parts.Copied(field) && Parts.ShowsItself(type))
			{
				// a part of a class that shows itself, which the code copies (a list's row): a prefab of its own, shown, named
				// as the town's prefabs are, after its class (the tutorial finds the party editor's "UnitSimpleView 3")
				string path = holder.FullName + "." + field.Name;
				if (!StandIn.ResourceBuilders.ContainsKey(path))
				{
					StandIn.ResourceBuilders[path] = () =>
					{
						GameObject template = new GameObject(type.Name.StartsWith("GUI_TownB_", StringComparison.Ordinal) ? type.Name.Substring("GUI_TownB_".Length) : field.Name.TrimStart('_'));
						Wire(template.AddComponent(type), template.transform);
						return template;
					};
				}
				return Resources.Load(path, type);
			}
			return null;
		}

		private bool m_TownPrefabsFilled;

		/// <summary>The town scene: the town's camera (Camera.main: the taps' rays, the balloons' screen points),
		/// "DynamicObjects" (CityMain.DynamicObjectsParent: GameObject.Find; the ground, facilities and NPCs are made
		/// under it), and "CityMain" (CityMain; TelretiaStayProc waits for GameObject.Find("CityMain") to be initialized).</summary>
		private void BuildCity()
		{
			Say("building scene City_RS: Main Camera (Camera), DynamicObjects, CityMain (CityMain)");
			TownParts();
			MainCamera();
			new GameObject("DynamicObjects");
			Make("CityMain", "CityMain");
		}

		/// <summary>What the town's screens take from their prefabs: the content screens' and side panels'
		/// blank prefabs, the arrays of TownArrays, the world map's and the menus' buttons (once: the builders are wrapped).</summary>
		private void TownParts()
		{
			if (m_TownPrefabsFilled)
			{
				return;
			}
			m_TownPrefabsFilled = true;
			AddLoadedPrefabs();
			foreach (string[] array in TownArrays)
			{
				int count = int.Parse(array[3]);
				FillArray(array[0], m_Game.GetType(array[1]), array[2].Split('.'), () => count);
			}
			foreach (string[] value in TownValues)
			{
				SetValue(value[0], m_Game.GetType(value[1]), value[2].Split('.'), int.Parse(value[3]));
			}
			AddMapPoints();
			AddMenuButtons();
			AddNavigate();
			AddGachaStage();
			AddGachaReveal();
		}

		/// <summary>Has the builder of a new kind's reveal (GachaOpen) put on its animator's object the receiver of its
		/// "Summon" clip's events (GachaOpenEvent: the rarity's text, then the message, which ends the reveal).</summary>
		private static void AddGachaReveal()
		{
			Func<UnityEngine.Object> build = StandIn.ResourceBuilders["Gacha/GachaOpen"];
			StandIn.ResourceBuilders["Gacha/GachaOpen"] = () =>
			{
				GameObject prefab = (GameObject)build();
				Animator animator = (Animator)typeof(GachaOpen).GetField("_animator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prefab.GetComponent<GachaOpen>());
				bool active = animator.gameObject.activeSelf;
				animator.gameObject.SetActive(false);
				Wire(animator.gameObject.AddComponent<GachaOpenEvent>(), animator.transform);
				AnimationClip summon = new AnimationClip { name = "Summon", length = 2f };
				summon.AddEvent(new AnimationEvent { functionName = "PlayRarityTextAnimation", time = 0.5f });
				summon.AddEvent(new AnimationEvent { functionName = "PlayMessageAnimation", time = 1f });
				animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { summon } };
				animator.gameObject.SetActive(active);
				return prefab;
			};
		}

		/// <summary>Has the gacha's builder stand its scene apart from the town's, its camera looking at its touch area (a
		/// box over the camera's view, ahead of it), so that a touch's ray meets that area first (GachaAnimation.Update).</summary>
		private static void AddGachaStage()
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			Func<UnityEngine.Object> build = StandIn.ResourceBuilders["Gacha/GachaAnimation"];
			StandIn.ResourceBuilders["Gacha/GachaAnimation"] = () =>
			{
				GameObject prefab = (GameObject)build();
				prefab.transform.position = new Vector3(10000f, 0f, 0f);
				GachaAnimation gacha = prefab.GetComponent<GachaAnimation>();
				Camera camera = (Camera)typeof(GachaAnimation).GetField("camera", flags).GetValue(gacha);
				FieldInfo touch = typeof(GachaAnimation).GetField("touchArea", flags);
				BoxCollider area = touch.GetValue(gacha) as BoxCollider;
				if (area == null)
				{
					area = new GameObject("touchArea").AddComponent<BoxCollider>();
					area.transform.parent = prefab.transform;
					touch.SetValue(gacha, area);
				}
				area.size = new Vector3(1000f, 1000f, 1f);
				area.transform.position = camera.transform.position + camera.transform.forward * 10f;
				return prefab;
			};
		}

		/// <summary>Has the content controller's builder put its navigation bar under it (setupMinPrefab finds it there),
		/// the controller's back and home buttons being the bar's.</summary>
		private static void AddNavigate()
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			Func<UnityEngine.Object> build = StandIn.ResourceBuilders["GUI/Contents/MainContentsController"];
			StandIn.ResourceBuilders["GUI/Contents/MainContentsController"] = () =>
			{
				GameObject prefab = (GameObject)build();
				GameObject bar = (GameObject)StandIn.ResourceBuilders["GUI/Contents/Common/Navigate"]();
				bar.transform.parent = prefab.transform;
				GUI_TownB_Navigate navigate = bar.GetComponent<GUI_TownB_Navigate>();
				object buttons = typeof(GUI_TownB_MainContentController).GetField("_buttons", flags).GetValue(prefab.GetComponent<GUI_TownB_MainContentController>());
				buttons.GetType().GetField("back").SetValue(buttons, navigate.backButton);
				buttons.GetType().GetField("town").SetValue(buttons, navigate.topMenuButton);
				return prefab;
			};
		}

		/// <summary>The content screens and the side panels, loaded when first shown by the path their class names
		/// (GUI_TownB_MainContentController.Content.getContents, GUI_TownB_MainContentSide.getContents): a blank prefab each.</summary>
		private void AddLoadedPrefabs()
		{
			foreach (string[] loaded in new[] { new[] { "GUI_TownB_ContentsAttribute", "typeName" }, new[] { "GUI_TownB_SideContensAttribute", "MenuType" } })
			{
				Type attribute = m_Game.GetType(loaded[0]);
				foreach (Type type in m_Game.GetTypes())
				{
					foreach (object a in type.GetCustomAttributes(attribute, false))
					{
						string path = (string)attribute.GetProperty(loaded[1]).GetValue(a);
						StandIn.ResourceBuilders[path] = () =>
						{
							GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
							Wire(prefab.AddComponent(type), prefab.transform);
							prefab.SetActive(!Parts.ShowsItself(type));
							return prefab;
						};
					}
				}
			}
		}

		/// <summary>Has the builders put the MenuButtons in their grids and arrays, each on a child of its own, wired: a
		/// HomeBtSubWithTimeProc where a class drives it, else a HomeBtSub.</summary>
		private void AddMenuButtons()
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (string[] menu in MenuButtons)
			{
				string[] buttons = menu;
				Func<UnityEngine.Object> build = StandIn.ResourceBuilders[buttons[0]];
				StandIn.ResourceBuilders[buttons[0]] = () =>
				{
					GameObject prefab = (GameObject)build();
					Component holder = prefab.GetComponentInChildren(m_Game.GetType(buttons[1]), true);
					FieldInfo field = holder.GetType().GetField(buttons[2], flags);
					UIGrid grid = field.GetValue(holder) as UIGrid;
					Transform under = grid != null ? grid.transform : holder.transform;
					List<Gui.HomeBtSub> made = new List<Gui.HomeBtSub>();
					for (int i = 3; i + 2 < buttons.Length; i += 3)
					{
						GameObject child = new GameObject(buttons[i]);
						child.transform.parent = under;
						Gui.HomeBtSub sub = buttons[i + 1].Length > 0 ? child.AddComponent<Gui.HomeBtSubWithTimeProc>() : child.AddComponent<Gui.HomeBtSub>();
						sub.HomeButtonType = (HomeButtonType)Enum.Parse(typeof(HomeButtonType), buttons[i]);
						Wire(sub, child.transform);
						if (buttons[i + 1].Length > 0)
						{
							Gui.HomeCheckProduct line = child.AddComponent(m_Game.GetType(buttons[i + 1])) as Gui.HomeCheckProduct;
							if (line != null)
							{
								line.ProductType = (Share.ProductType)Enum.Parse(typeof(Share.ProductType), buttons[i + 2]);
							}
						}
						made.Add(sub);
					}
					if (grid == null)
					{
						field.SetValue(holder, made.ToArray());
					}
					return prefab;
				};
			}
		}

		/// <summary>The world map's points (GUI_TownB_WorldMap.CreateQuestList shows the point of each quest by its
		/// map point index, the quest's number) and the normal map's routes between them (route i-1 leads to point i):
		/// as many as the quest master data (QuestParameterData) asks when the map is made.</summary>
		private static void AddMapPoints()
		{
			string[] maps = { "normalMapPoints", "technicalMapPoints", "specialMapPoints" };
			foreach (QUEST_TYPE type in new[] { QUEST_TYPE.NORMAL, QUEST_TYPE.TECHNICAL, QUEST_TYPE.SPECIAL })
			{
				QUEST_TYPE quests = type;
				FillArray("GUI/WorldMap/WorldMap", typeof(GUI_TownB_WorldMap), new[] { maps[(int)type] }, () => MapPoints(quests));
			}
			FillArray("GUI/WorldMap/WorldMap", typeof(GUI_TownB_WorldMap), new[] { "pointRoutes" }, () => Math.Max(0, MapPoints(QUEST_TYPE.NORMAL) - 1));
		}

		private static int MapPoints(QUEST_TYPE type)
		{
			int points = 0;
			foreach (Share.QuestInformation quest in QuestParameterData.QuestInfos)
			{
				if (quest.Type == type)
				{
					points = Math.Max(points, quest.No + 1);
				}
			}
			return points;
		}

		/// <summary>Has the prefab's builder set the number.</summary>
		private static void SetValue(string path, Type holder, string[] field, int value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Func<UnityEngine.Object> build = StandIn.ResourceBuilders[path];
			StandIn.ResourceBuilders[path] = () =>
			{
				GameObject prefab = (GameObject)build();
				object target = prefab.GetComponentInChildren(holder, true);
				for (int i = 0; i < field.Length - 1; i++)
				{
					target = target.GetType().GetField(field[i], flags).GetValue(target);
				}
				target.GetType().GetField(field[field.Length - 1], flags).SetValue(target, value);
				return prefab;
			};
		}

		/// <summary>Has the prefab's builder fill the array with that many entries, each on a child of its own, wired.</summary>
		private static void FillArray(string path, Type holder, string[] field, Func<int> count)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Func<UnityEngine.Object> build = StandIn.ResourceBuilders[path];
			StandIn.ResourceBuilders[path] = () =>
			{
				GameObject prefab = (GameObject)build();
				Component component = prefab.GetComponentInChildren(holder, true);
				object target = component;
				for (int i = 0; i < field.Length - 1; i++)
				{
					target = target.GetType().GetField(field[i], flags).GetValue(target);
				}
				FieldInfo info = target.GetType().GetField(field[field.Length - 1], flags);
				Type type = info.FieldType.GetElementType();
				Array entries = Array.CreateInstance(type, count());
				for (int i = 0; i < entries.Length; i++)
				{
					GameObject child = new GameObject(info.Name + i);
					child.transform.parent = component.transform;
					if (type == typeof(GameObject))
					{
						entries.SetValue(child, i);
						continue;
					}
					Component entry = child.AddComponent(type);
					if (type.Assembly == holder.Assembly)
					{
						Wire(entry, child.transform);
					}
					entries.SetValue(entry, i);
				}
				info.SetValue(target, entries);
				return prefab;
			};
		}
	}
}
