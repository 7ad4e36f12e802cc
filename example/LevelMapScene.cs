/*
 * Builds the level map scene. Populate clears the name-keyed resource cache, sets up camera, input
 * and canvas, and creates one clickable node per level kind through Node<T>. It then adds the map
 * background and three UI groups: interface, shipyard and trophy room. Resource makes each named
 * resource asset once per run, so every node, upgrade and trophy that asks for the same key shares
 * one object, which links nodes to their predecessors and the ship to its upgrades. Fields are
 * filled by name through Add and UnityHost.SetField. In places a component is added bare first so
 * one of its methods can serve as a button callback before its fields are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Achieves;
using Belmera.Common.Audio;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using LevelMap;
using MoveCamera;
using SeaBattle;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Scenes;
using MapLevel = LevelMap.Level;

namespace Example
{
    // The level map: a node of each kind (levels, a sea battle, an expedition with its chest, comics, the mosaic, a collector
    // level behind the collector path), the start panel and tooltips, the exit to the main menu, the shipyard with the ship and
    // its upgrades, the trophy room.
    public static class LevelMapScene
    {
        /// <summary>
        /// Cache of resources by name for the current Populate; inside this class the name
        /// Resources means this dictionary, not UnityEngine.Resources.
        /// </summary>
        private static readonly Dictionary<string, Resource> Resources = new Dictionary<string, Resource>();

        public static void Populate()
        {
            // Clearing first means a second Populate builds fresh resource assets instead of
            // reusing ones from an earlier build.
            Resources.Clear();
            Transform prefabs = Prefabs();
            GameObject camera = MainCamera(-10);
            Add<ToMoveCamera>(camera, ("isMapLevel", true), ("percentScreen", 0.02f), ("speedMove", 4f), ("moveToBaseCurve", Linear()));
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;

            // Nodes name their own resource and the one of the node before them: Level1 and the
            // mosaic have none, Level2, the battle, comics and expedition follow Level1, and the
            // collector follows Level2.
            MapLevel level1 = Node<MapLevel>("Level1", new Vector2(-6, 0), "UI_map_level", "1", "Resource_Level_1", null, Scenes.Level1);
            MapLevel level2 = Node<MapLevel>("Level2", new Vector2(-2, 1), "UI_map_level", "2", "Resource_Level_2", "Resource_Level_1", Scenes.Level2);
            SeaBattleLevel battle = Node<SeaBattleLevel>("SeaBattle1", new Vector2(2, -1), "UI_map_battle", "1", "Resource_SeaBattle_1", "Resource_Level_1", Scenes.SeaBattle1);
            ExpeditionLevel expedition = CreateExpedition(prefabs);
            Node<Comics>("Comics1", new Vector2(-4, -3), "UI_map_comics", "", "Resource_Comics_1", "Resource_Level_1", Scenes.Comics);
            Node<BaseLevel>("MosaicNode", new Vector2(6, -3), "UI_map_mosaic", "", "Resource_Mosaic", null, Scenes.Mosaic);
            // The collector node starts inactive; CheckToCollect gets Resource_Level_2, the same
            // key the collector's own predecessor uses, and lists the collector's game object.
            MapLevel collector = Node<MapLevel>("Collector1", new Vector2(0, 5), "UI_map_collector", "1", "Resource_Collector_1", "Resource_Level_2", Scenes.Collector1);
            collector.gameObject.SetActive(false);
            Add<CheckToCollect>(Child("CollectorPath", null), ("resourceOpen", Resource("Resource_Level_2")), ("listGameObject", new List<GameObject> { collector.gameObject }));
            Add<ComicsManager>(new GameObject("ComicsManager"), ("listResource", new List<ComicsResource>
            {
                Data<ComicsResource>(("resourcePersisten", Resource("allGold")), ("loadingScene", Scene(Scenes.Comics)), ("countResourceToLoading", 1000f))
            }));
            // Only Level1, Level2 and the expedition go to SelectLastLevel; the battle, comics,
            // mosaic and collector are not listed.
            Add<SelectLastLevel>(new GameObject("SelectLastLevel"), ("listLevel", new List<BaseLevel> { level1, level2 }),
                ("listExpeditionLevel", new List<ExpeditionLevel> { expedition }));

            GameObject background = new GameObject("Map");
            // The tag is written into the serialized m_Tag field rather than set through
            // GameObject.tag.
            UnityHost.SetField(background, "m_Tag", "BackGround");
            background.transform.position = new Vector3(0, 0, 10);
            Add<BoxCollider2D>(background, ("m_Size", new Vector2(30, 16)));
            background.AddComponent<Background>();

            // The cheat list gets five nodes: Level1, Level2, the battle, the expedition and the
            // collector, but not the comics or mosaic.
            CreateInterface(canvas, prefabs, new List<BaseLevel> { level1, level2, battle, expedition, collector });
            CreateShipyard(canvas);
            CreateTrophyRoom(canvas);
        }

        private static Resource Resource(string name)
        {
            if (!Resources.TryGetValue(name, out Resource resource))
            {
                // A new asset gets a sprite of the same name, so each resource key needs a sprite;
                // later calls with that key return the cached object.
                Resources[name] = resource = Asset<Resource>(name, ("spriteResource", Sprite(name)));
            }
            return resource;
        }

        private static Transform Prefabs()
        {
            GameObject prefabs = new GameObject("Prefabs");
            // Deactivated so that templates parented under it, such as the coin and the map HUD,
            // stay inactive.
            prefabs.SetActive(false);
            return prefabs.transform;
        }

        private static SpriteRenderer Renderer(string name, Transform parent, bool active = true)
        {
            SpriteRenderer renderer = WorldObject(name, parent, Vector2.zero).AddComponent<SpriteRenderer>();
            renderer.gameObject.SetActive(active);
            return renderer;
        }

        /// <summary>
        /// Makes a node with a 1.5 by 1.5 collider and a selection particle child, sets the fields
        /// every level kind shares, then adds further fields by the node's runtime type. Trace for
        /// a SeaBattleLevel: hidden stand and visible mark renderers, number text and select
        /// sprite, complete sprite, and record text. A MapLevel gets stand, mark, number, select
        /// and four hidden star renderers plus the hidden-object resource and texts, but no
        /// complete sprite. ExpeditionLevel and plain BaseLevel match no branch.
        /// </summary>
        private static T Node<T>(string name, Vector2 position, string nameKey, string number, string resource, string previous, string scene) where T : BaseLevel
        {
            GameObject node = WorldObject(name, null, position);
            Add<BoxCollider2D>(node, ("m_Size", new Vector2(1.5f, 1.5f)));
            // A null previous key leaves resourceLevelPrevious null rather than creating a
            // resource.
            T level = Add<T>(node, ("numberLvl", number), ("keyLocalizationNameScene", nameKey), ("resourceLevel", Resource(resource)),
                ("sceneLoading", Scene(scene)), ("resourceLevelPrevious", previous == null ? null : Resource(previous)),
                ("_particalSelect", WorldObject(name + "Selected", node.transform, Vector2.zero).AddComponent<ParticleSystem>()));
            if (level is Comics || level is MapLevel || level is SeaBattleLevel)
            {
                // These later Add<T> calls target the same node and supply more fields; the value
                // returned is still the level from the first call.
                Add<T>(node, ("spriteRenderComplete_Stand", Renderer(name + "Stand", node.transform, false)),
                    ("spriteRenderComplete_Designations", Renderer(name + "Mark", node.transform)));
            }
            if (level is MapLevel || level is SeaBattleLevel)
            {
                Add<T>(node, ("textNumber", Text(name + "Number", node.transform)), ("sprite_Designations_Select", Sprite("Select")));
            }
            if (level is Comics || level is SeaBattleLevel)
            {
                Add<T>(node, ("sprite_Designations_Complete", Sprite("Complete")));
            }
            if (level is MapLevel)
            {
                // Range(0, 4) gives four renderers, Stars0 to Stars3, all starting hidden.
                Add<T>(node, ("listStarSpriteRenderer", Enumerable.Range(0, 4).Select(stars => Renderer(name + "Stars" + stars, node.transform, false)).ToList()),
                    ("resourceHiddenObject", Resource("HiddenObject")), ("keyLocalizationFound", "UI_hidden_found"), ("spiteFound", Sprite("Found")),
                    ("keyLocalizationNotFound", "UI_hidden_not_found"), ("spiteNotFound", Sprite("NotFound")));
            }
            if (level is SeaBattleLevel)
            {
                Add<T>(node, ("textResource", Text(name + "Record", node.transform)));
            }
            return level;
        }

        private static ExpeditionLevel CreateExpedition(Transform prefabs)
        {
            // The chest starts hidden at (5, 2.5), just above the expedition node at (5, 2).
            GameObject chest = WorldObject("Chest", null, new Vector2(5, 2.5f));
            chest.SetActive(false);
            // The coin template sits under the inactive prefabs root and is handed to FlyResource
            // as coinPrefab.
            GameObject coin = WorldObject("Coin", prefabs, Vector2.zero);
            Add<Coin>(coin, ("curveScale", Linear()), ("curveMove", Linear()));
            Renderer("CoinSprite", coin.transform);
            ExpeditionLevel expedition = Node<ExpeditionLevel>("Expedition1", new Vector2(5, 2), "UI_map_expedition", "1", "Resource_Expedition_1", "Resource_Level_1", Scenes.Expedition1);
            // The expedition's config has one win condition, whose trigger needs a count of 3.
            Level.LevelGoal goal = Data<Level.LevelGoal>(("_trigger", Asset<ResourceValueTrigger>("Collect", ("_neededCount", 3))));
            // Node already set the shared fields. This second Add gives the expedition its config,
            // counter, marks, the chest with its Animator, the ShipUpgrade resource shared with
            // the shipyard, and the flying-coin effect.
            Add<ExpeditionLevel>(expedition.gameObject, ("config", Asset<PiratesLevelConfig>("Expedition_1", ("_winConditions", new List<Level.LevelGoal> { goal }))),
                ("resourceCount", Resource("Expedition_1_Collected")), ("textCount", Text("Expedition1Count", expedition.transform)),
                ("sprite_Designations_Select", Sprite("Select")), ("spriteRenderComplete_Designations", Renderer("Expedition1Mark", expedition.transform)),
                ("spriteRenderComplete_Stand", Renderer("Expedition1Stand", expedition.transform, false)), ("mapChest", chest),
                ("animator", chest.AddComponent<Animator>()), ("resourceShipUpgrade", Resource("ShipUpgrade")),
                ("flyResource", Add<FlyResource>(new GameObject("FlyResource"), ("coinPrefab", coin.GetComponent<Coin>()), ("moveTime", 0.5f), ("getRadiusTime", 0.2f))),
                ("audioDataOpenChest", Asset<AudioData>("ChestOpen", ("_clip", Clip("chest")))));
            return expedition;
        }

        private static void CreateInterface(Transform canvas, Transform prefabs, List<BaseLevel> levels)
        {
            GameObject panel = Child("LevelPanel", canvas);
            Add<LevelMapManager>(panel, ("textLevel", Text("SelectedLevel", panel.transform)),
                ("buttonStartGame", Child("StartLevel", panel.transform).AddComponent<Button>()));
            Add<ScreenLimiterUI>(Child("ScreenLimiter", canvas));
            GameObject tooltip = Child("MapTooltip", canvas);
            Image tooltipPanel = Child("MapTooltipPanel", tooltip.transform).AddComponent<Image>();
            tooltipPanel.gameObject.SetActive(false);
            Add<ToolTip_levelMap>(tooltip, ("imageToolTip", tooltipPanel), ("textMesh", Text("MapTooltipText", tooltipPanel.transform)),
                ("imageIconHiddenObject", Child("HiddenObjectIcon", tooltipPanel.transform).AddComponent<Image>()),
                ("textHiddenObject", Text("HiddenObjectText", tooltipPanel.transform)));

            // The HUD is built as a Canvas template under the inactive prefabs root and handed to
            // UILoader in prefabsUI; the meta tooltip and gold total live inside it.
            GameObject hud = Child("MapHud", prefabs);
            hud.AddComponent<Canvas>();
            GameObject metaTooltip = Child("MetaTooltip", hud.transform);
            Image metaPanel = Child("MetaTooltipPanel", metaTooltip.transform).AddComponent<Image>();
            metaPanel.gameObject.SetActive(false);
            Add<ToolTip_MetaMap>(metaTooltip, ("imageToolTip", metaPanel), ("textToolTip", Text("MetaTooltipText", metaPanel.transform)));
            GameObject gold = Child("GoldTotal", hud.transform);
            // The gold total reads allGold, the same cached resource the comics manager counts.
            Add<ResourceUpdate>(gold, ("resourcePersisten", Resource("allGold")), ("textMeshPro", gold.AddComponent<TextMeshProUGUI>()));
            Add<Level.ToolTipComponent_UI_MetaMap>(gold, ("nameKey", "UI_total_gold"));
            Add<Level.UILoader>(Child("UILoader", canvas), ("prefabsUI", new[] { hud.GetComponent<Canvas>() }));

            // The window is added once with its curves and sound, then given its _window child by
            // a second Add on the same object. The OK button is parented under the _window read
            // back from it, so that second Add has to come first.
            UnlocedCollector_lvl collectorWindow = Add<UnlocedCollector_lvl>(Child("CollectorUnlocked", canvas), ("curveOpen", Linear()), ("curveClose", Linear()),
                ("soundOpenPanel", Asset<AudioData>("Fanfare", ("_clip", Clip("fanfare")))));
            Add<UnlocedCollector_lvl>(collectorWindow.gameObject, ("_window", Child("CollectorUnlockedPanel", collectorWindow.transform)));
            Button("CollectorUnlockedOk", UnityHost.GetField<GameObject>(collectorWindow, "_window").transform, collectorWindow.Close);

            // Window returns the exit component and its panel; the menu button opens it, and the
            // panel's buttons load the main menu or close it.
            Level.ExitToScenePanel exit = Window<Level.ExitToScenePanel>("Exit", canvas, out Transform exitPanel, ("sceneLoading", Scene(Scenes.MainMenu)));
            Button("MenuButton", canvas, exit.Show);
            Button("ExitToMenu", exitPanel, exit.LoadingScene);
            Button("ExitCancel", exitPanel, exit.Close);

            // The cheat component is added bare first, so its NextOneLvl method exists as a
            // callback when the CheatNextLevel button is made inside the following Add.
            CheatNextlvl cheat = Child("CheatAllLevels", canvas).AddComponent<Button>().gameObject.AddComponent<CheatNextlvl>();
            Add<CheatNextlvl>(cheat.gameObject, ("listLevel", levels), ("buttonCheat_One_lvl", Button("CheatNextLevel", canvas, cheat.NextOneLvl)));
        }

        private static void CreateShipyard(Transform canvas)
        {
            GameObject ship = WorldObject("PlayerShip", null, new Vector2(-9, -5));
            GameObject[] guns = Enumerable.Range(1, 3).Select(i => WorldObject("Gun" + i, ship.transform, Vector2.zero)).ToArray();
            foreach (GameObject gun in guns)
            {
                gun.SetActive(false);
            }
            SpriteRenderer sail = Renderer("Sail", ship.transform), bracket = Renderer("Bracket", ship.transform), nose = Renderer("Nose", ship.transform);
            ShipUpgrade upgrade = Add<ShipUpgrade>(ship, ("resourceUpgrade", Resource("Ship")));
            for (int level = 1; level <= 10; level++)
            {
                // Upgrade levels 1 to 10 fill the fields Level_1 to Level_10. Each takes the first
                // (level + 2) / 4 + 1 guns, in integer division. Level 1 gives 1 gun, levels 2 to
                // 5 give 2, and levels 6 to 9 give 3. Level 10 gives 4, which Take caps at the 3
                // guns there are. All levels share the same three renderers and differ only in
                // their numbered sprites.
                UnityHost.SetField(upgrade, "Level_" + level, Data<Upgrade>(("listGun", guns.Take((level + 2) / 4 + 1).ToList()), ("spriteRenderSail", sail),
                    ("spriteSail", Sprite("Sail" + level)), ("spriteRenderBracket", bracket), ("spriteBracket", Sprite("Bracket" + level)),
                    ("spriteRenderNose", nose), ("spriteNose", Sprite("Nose" + level))));
            }

            Button shipyard = Button("ShipyardButton", canvas, () => { });
            GameObject indicator = Child("UpgradeIndicator", shipyard.transform);
            indicator.AddComponent<Image>();
            indicator.SetActive(false);
            Add<ButtonUpgradeShipLevelMap>(shipyard.gameObject, ("imageIndicatorUpgrade", indicator.GetComponent<Image>()),
                ("resourceShipUpgrade", Resource("ShipUpgrade")), ("resourceShip", Resource("Ship")));

            GameObject manager = new GameObject("ShipUpgradeManager");
            // Added bare first so UpgradeShip can be bound to the upgrade button before the
            // manager's fields are set.
            ShipUpgradeManager upgradeManager = manager.AddComponent<ShipUpgradeManager>();
            Button upgradeButton = Button("UpgradeShip", canvas, upgradeManager.UpgradeShip);
            upgradeButton.gameObject.SetActive(false);
            // Range(0, 11) makes eleven spawn points, UpgradePoint0 to UpgradePoint10, under the
            // ship; the hidden upgrade button gets the ShipUpgradeButton component.
            Add<ShipUpgradeManager>(manager, ("listPointSpawnButton", Enumerable.Range(0, 11).Select(i => WorldObject("UpgradePoint" + i, ship.transform, Vector2.zero).transform).ToList()),
                ("shipUpgradeButton", upgradeButton.gameObject.AddComponent<ShipUpgradeButton>()),
                ("resourceShipUpgrade", Resource("ShipUpgrade")), ("resourceShip", Resource("Ship")));
            // The cheat shares the cached ShipUpgrade resource with the expedition, the shipyard
            // button and the upgrade manager.
            Add<UpgradeCheat>(Button("CheatUpgrade", canvas, () => { }).gameObject, ("resourceShipUpgrade", Resource("ShipUpgrade")));
        }

        private static void CreateTrophyRoom(Transform canvas)
        {
            GameObject tooltip = Child("TrophyTooltip", canvas);
            GameObject tooltipPanel = Child("TrophyTooltipPanel", tooltip.transform);
            tooltipPanel.SetActive(false);
            Add<AchievesToolTip>(tooltip, ("imageToolTip", tooltipPanel), ("imageIcon", Child("TrophyIcon", tooltipPanel.transform).AddComponent<Image>()),
                ("textName", Text("TrophyName", tooltipPanel.transform)),
                ("textDescription", Text("TrophyDescription", tooltipPanel.transform)),
                ("textCount", Text("TrophyCount", tooltipPanel.transform)));

            GameObject room = WorldObject("TrophyRoom", null, new Vector2(0, -6));
            // Each trophy entry below holds its type, the resource names it watches, its count and
            // a complete value; level trophies watch both level resources, battle trophies the one
            // sea battle resource.
            string[] levels = { "Resource_Level_1", "Resource_Level_2" };
            string[] battles = { "Resource_SeaBattle_1" };
            (Type type, string[] watched, int count, int complete)[] trophies =
            {
                (typeof(SeamanAchievesMeta), levels, 1, 3), (typeof(NavigatorAchievesMeta), levels, 2, 3), (typeof(CaptainAchievesMeta), levels, 2, 3),
                (typeof(AdmiralAchievesMeta), levels, 2, 3), (typeof(GrandAdmiralAchievesMeta), levels, 2, 3), (typeof(CorsairAchievesMeta), battles, 1, 50),
                (typeof(PirateBusterAchievesMeta), battles, 1, 100), (typeof(MasterSeasAchievesMeta), battles, 1, 80), (typeof(BattleShipMeta), battles, 1, 1),
                (typeof(EnterpriserAchievesMeta), new[] { "Plantation_tasks" }, 1, 0), (typeof(SailManAchievesMeta), levels, 2, 0), (typeof(ScoutAchievesMeta), new[] { "HiddenObject" }, 3, 0)
            };
            // Trophies are laid out every 2 units, from x = -11 for the first to x = 11 for the
            // twelfth.
            for (int i = 0; i < trophies.Length; i++)
            {
                // The display name drops the suffix: SeamanAchievesMeta becomes Seaman, while
                // BattleShipMeta, which lacks AchievesMeta, becomes BattleShip through the second
                // Replace. The name then keys the sprite, the unlock resource Achieve_<name> and
                // the localization keys.
                string name = trophies[i].type.Name.Replace("AchievesMeta", "").Replace("Meta", "");
                GameObject trophy = WorldObject(name, room.transform, new Vector2(i * 2 - 11, 0));
                Add<BoxCollider2D>(trophy, ("m_Size", new Vector2(1.5f, 1.5f)));
                Renderer(name + "Pedestal", trophy.transform);
                Renderer(name + "Trophy", trophy.transform).sprite = Sprite(name + "Trophy");
                // The component is added by its runtime type, so its fields are written by name
                // through SetField; each field in the list below is written on every trophy type.
                Component component = trophy.AddComponent(trophies[i].type);
                foreach ((string field, object value) in new (string, object)[] { ("countResource", trophies[i].count), ("resourceUnloc", Resource("Achieve_" + name)),
                    ("keyLocalizationName", "Achieve_" + name), ("keyLocalizationDescription", "Achieve_" + name + "_desc"), ("pointToolTip", trophy.transform),
                    ("listPersistenResource", trophies[i].watched.Select(Resource).ToList()) })
                {
                    UnityHost.SetField(component, field, value);
                }
                // Only the BattleShipMeta trophy gets countComplete, here 1.
                if (component is BattleShipMeta)
                {
                    UnityHost.SetField(component, "countComplete", trophies[i].complete);
                }
            }
            // The hidden-objects trophy sits past the row at x = 14. It uses count 3 with the
            // HiddenObject resource, the same key and count as the Scout trophy, and the same
            // resource the MapLevel nodes hold.
            GameObject hiddenObjects = WorldObject("HiddenObjects", room.transform, new Vector2(14, 0));
            Renderer("HiddenObjectsTrophy", hiddenObjects.transform);
            Add<UnlockHiddenObjectMeta>(hiddenObjects, ("countResource", 3), ("resourceUnloc", Resource("HiddenObject")));
            // The achieved-gold counter reads achievesGold, the name the level config also sets as
            // goldAchieves.
            Add<CheckToGold>(Child("GoldAchieved", canvas), ("resourceCount", Resource("achievesGold"))).gameObject.AddComponent<TextMeshProUGUI>();
        }
    }
}
