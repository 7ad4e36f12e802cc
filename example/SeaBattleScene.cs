/*
 * Builds the first sea battle in code: the level with its starting resources, a nav graph, the
 * player ship with cannons, sailors and upgrades, the enemy ship, then the bomb, pirate and
 * incident objects under a Prefabs root, the generators that hold the incidents, the battle
 * manager and the UI. States of level objects are chained by triggers, and the shared _produced
 * trigger moves a state on when that object's one-time producer fires. _produced and _coin are set
 * early in Populate because Cannon, Timed and Incident read them. The level, ship, enemy and
 * manager roots are activated once their components are added; Prefabs is not.
 */
using System.Collections.Generic;
using System.Linq;
using Achieves;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using ContextMenu;
using Level;
using SeaBattle;
using TMPro;
using Level.Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.LevelScene;
using static Example.Scenes;

namespace Example
{
    // The first sea battle: the briefing and countdown; the player's ship with its incident spawn points on the crew's nav graph,
    // its cannon, its crew and its upgrades (a second cannon, a third sailor); the enemy ship that sets sail when the briefing closes, fires with each incident and sinks when its hull is
    // gone; the incidents, which the crew fixes for energy and timber, the grapnel, pirate and bomb prefabs; the HUD indicators with the crew's energy; the win and lose panels; a
    // battle trophy.
    public static class SeaBattleScene
    {
        /// <summary>
        /// The way out of every timed stage and fixed incident state; it fires on the owner's own
        /// Produced event, so each object waits for its own producer. Must be set before Cannon,
        /// Timed or Incident run.
        /// </summary>
        private static ResourceValueProducerComponentTrigger _produced;
        /// <summary>
        /// The coin each incident's FlyResource uses; set before the first Incident call reads it.
        /// </summary>
        private static Coin _coin;

        public static void Populate()
        {
            MainCamera(-10);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // Canvas for the interface built by CreateInterface and for the tooltip.
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            _produced = Trigger<ResourceValueProducerComponentTrigger>(ResourceValueProducerComponentEventType.Produced, TriggerWithLevelObjectType.TriggerOwner);

            Resource hp = Asset<Resource>("Hp"), enemyHp = Asset<Resource>("EnemyHp"), timber = Asset<Resource>("Timber"), crew = Asset<Resource>("Crew");
            // The record resource goes to the level and into the trophy's persistent list.
            Resource record = Asset<Resource>("Resource_SeaBattle_1");
            WorkerResource sailor = Worker("Sailor");
            // Roots are made first, inactive, in the order the scene's unloading destroys them: the manager before the ships, whose last
            // state events it would otherwise still answer, and the ships before the prefabs they instantiate from.
            GameObject manager = Inactive("SeaBattleManager", Vector2.zero), level = Inactive("Level", Vector2.zero), ship = Inactive("PlayerShip", new Vector2(-4, -2)),
                enemy = Inactive("EnemyShip", new Vector2(5, 2));
            Transform prefabs = Inactive("Prefabs", Vector2.zero).transform;
            // Starting amounts: 100 hull, 200 enemy hull, 20 timber, 10 crew energy and 0 sailors;
            // CreateInterface gives each indicator the same unit count. The single tutorial waits
            // on a change of the hull, compared against 90.
            Add<PiratesLevel>(level, ("resourceLevel", record), ("_levelConfig", Asset<PiratesLevelConfig>("SeaBattle_1", ("_onLevelResources",
                new[] { (hp, 100), (enemyHp, 200), (timber, 20), (crew, 10), ((Resource)sailor, 0) }.Select(r => Data<LimitedResourceValue>(("_resource", r.Item1), ("_amount", (float)r.Item2))).ToList()),
                ("_tutorials", new List<Tutorial> { Data<Tutorial>(("countIndex", 1), ("positionTextPanel", PositionTextPanel.DownButton), ("_text", "Tutorial_battle_hull"),
                    ("positionAnimationArrow", PositionAnimationArrow.Down), ("_trigger", Asset<ResourceValueTrigger>("HullHit", ("_resource", hp),
                        ("_eventType", ResourceValueEventType.ResourceValueChanged), ("_resourceCount", Data<ValueComparer>(("_comparison", 3), ("_value", 90f)))))) }))));
            // The level goes live before the ship, enemy and manager are built.
            level.SetActive(true);

            // Six nav points: point 1 at (-4, -2), where the ship stands, is the hub joined to
            // points 0, 2, 4 and 5, and point 3 hangs off point 2.
            CreateGraph(new[] { new Vector2(-7.5f, -2), new Vector2(-4, -2), new Vector2(-1, -2), new Vector2(-1, -1), new Vector2(-4, 0), new Vector2(-4, -3.5f) },
                (0, 1), (1, 2), (2, 3), (1, 4), (1, 5));
            // The ship leaves Afloat for Wrecked when the hull trigger from Gone fires; Wrecked
            // has no way out.
            Add<LevelObject>(ship, ("_currentStateName", "Afloat"), ("_states", new List<LevelObjectState> { State("Afloat", Transition(Gone(hp), To("Wrecked"))), State("Wrecked") }));
            Add<LoseBattleShip>(ship, ("state", "Wrecked"));
            // Incidents pick spawn points by tag: three DeckSpawn and one each of SailSpawn,
            // HoldSpawn and BoardSpawn. The enemy's Sunk state hands this list to
            // ClosedWorkPointState.
            List<GameObject> spawns = new List<GameObject>
            {
                Spawn("Deck1", "DeckSpawn", ship.transform, new Vector2(-2, 0)), Spawn("Deck2", "DeckSpawn", ship.transform, new Vector2(0, 0)),
                Spawn("Deck3", "DeckSpawn", ship.transform, new Vector2(2, 0)), Spawn("Sail", "SailSpawn", ship.transform, new Vector2(0, 2)),
                Spawn("Hold", "HoldSpawn", ship.transform, new Vector2(0, -1.5f)), Spawn("Board", "BoardSpawn", ship.transform, new Vector2(3, 1))
            };
            // The point tagged Base is what the sailors' base tag and the context menu's baseTag
            // name.
            UnityHost.SetField(Point(ship, new Vector2(-3.5f, 0), 0.3f).gameObject, "m_Tag", "Base");
            // One smoke particle system, kept under Prefabs, serves both cannons.
            ParticleSystem smoke = WorldObject("CannonSmoke", prefabs, Vector2.zero).AddComponent<ParticleSystem>();
            // Each shot takes 20 of the enemy's 200 hull, so one cannon alone needs ten shots.
            GameObject cannon = Cannon("Cannon", ship.transform, new Vector2(3, 0.5f), Value(enemyHp, -20), smoke);
            GameObject cannon2 = Cannon("Cannon2", ship.transform, new Vector2(3, -0.5f), Value(enemyHp, -20), smoke);
            // The second cannon starts inactive; every upgrade level lists it.
            cannon2.SetActive(false);
            // Three sailors; i = 1 to 3 give x = -7.5, -7 and -6.5, so the first starts on nav
            // point 0.
            LevelObject[] sailors = Enumerable.Range(1, 3).Select(i => Colonist("Sailor" + i, new Vector2(-8 + i * 0.5f, -2), sailor, "Base")).ToArray();
            SpriteRenderer hull = WorldObject("ShipHull", ship.transform, Vector2.zero).AddComponent<SpriteRenderer>();
            ShipUpgrade upgrade = Add<ShipUpgrade>(ship, ("resourceUpgrade", Asset<Resource>("Ship")));
            // Ten upgrade levels; level i shows sprite ShipHull + i on the one hull renderer used
            // as sail, bracket and nose. Skip(2).Take(i / 2) lists no sailor at level 1 and the
            // third sailor from level 2 on, since only one remains after the skip.
            for (int i = 1; i <= 10; i++)
            {
                UnityHost.SetField(upgrade, "Level_" + i, Data<Upgrade>(("listGun", new List<GameObject> { cannon2 }), ("listColonist", sailors.Skip(2).Take(i / 2).Select(s => s.gameObject).ToList()),
                    ("spriteRenderSail", hull), ("spriteRenderBracket", hull), ("spriteRenderNose", hull), ("spriteNose", Sprite("ShipHull" + i))));
            }
            // When the ship is wrecked, both cannons are handed to ClosedWorkPointState.
            Add<ClosedWorkPointState>(ship, ("state", "Wrecked"), ("listGameObject", new List<GameObject> { cannon, cannon2 }));
            // Only the first two sailors start active; the third is the one the upgrades list.
            sailors[0].gameObject.SetActive(true);
            sailors[1].gameObject.SetActive(true);
            ship.SetActive(true);
            Add<ContextMenu.ContextMenu>(new GameObject("ContextMenu"), ("baseTag", "Base"), ("countTaskNotPath", 0));

            // Idle has no transition of its own, and only RunToPoint leads to Sunk, so the enemy
            // can sink only after it leaves Idle.
            Add<LevelObject>(enemy, ("_currentStateName", "Idle"),
                ("_states", new List<LevelObjectState> { State("Idle"), State("RunToPoint", Transition(Gone(enemyHp), To("Sunk"))), State("Sunk") }));
            WorldObject("EnemyGun1", enemy.transform, new Vector2(-1, 0)).AddComponent<Animator>();
            WorldObject("EnemyGun2", enemy.transform, new Vector2(1, 0)).AddComponent<Animator>();
            enemy.AddComponent<ShotEnemy>();
            Add<WinBattleShip>(enemy, ("state", "Sunk"));
            Add<ClosedWorkPointState>(enemy, ("state", "Sunk"), ("listGameObject", spawns));
            // Two cursed pirates under the enemy start inactive and go to EnemyShip_Upgrade along
            // with the three hull sprites.
            List<GameObject> cursedPirates = Enumerable.Range(1, 2).Select(i => WorldObject("CursedPirate" + i, enemy.transform, Vector2.zero)).ToList();
            cursedPirates.ForEach(cursed => cursed.SetActive(false));
            Add<EnemyShip_Upgrade>(enemy, ("listSpriteRender", new List<SpriteRenderer> { WorldObject("EnemyHull", enemy.transform, Vector2.zero).AddComponent<SpriteRenderer>() }),
                ("listSprite_lvl_1", new List<Sprite> { Sprite("EnemyHull1") }), ("listSprite_lvl_2", new List<Sprite> { Sprite("EnemyHull2") }),
                ("listSprite_lvl_3", new List<Sprite> { Sprite("EnemyHull3") }), ("listCursedPirate", cursedPirates));
            enemy.SetActive(true);

            // Ticking has zero seconds, so Timed gives it neither a transition nor a producer
            // stage; Boom lasts 0.2 s and takes 25 hull.
            GameObject bomb = WorldObject("Bomb", prefabs, Vector2.zero);
            Timed(bomb, "Ticking", ("Ticking", 0f, null, null), ("Boom", 0.2f, "", Value(hp, -25)));
            // The bomb's timer child runs for 3 s and carries a TextMeshPro text.
            Add<BombTimer>(Child("BombTimer", bomb.transform), ("timeTimer", 3f)).gameObject.AddComponent<TextMeshProUGUI>();
            GameObject pirate = WorldObject("Pirate", prefabs, Vector2.zero);
            Add<BoxCollider2D>(pirate, ("m_Size", new Vector2(1, 1)));
            // Boarding lasts 2 s, then PlantBomb (0.5 s) and Fight (5 s) loop, so PlantBomb recurs
            // every 5.5 s.
            Timed(pirate, "Boarding", ("Boarding", 2f, "PlantBomb", null), ("PlantBomb", 0.5f, "Fight", null), ("Fight", 5f, "PlantBomb", null));
            // 30 hp at 10 per click: three clicks.
            Add<Pirate>(pirate, ("nameStateBomb", "PlantBomb"), ("nameStateRepeat", "Fight"), ("hpPirate", 30f), ("damageToClick", 10f),
                ("fillingHp", Child("PirateHp", pirate.transform).AddComponent<Image>()));
            // Every fix task costs one sailor ahead of its own costs, and its description is its
            // name.
            Task Fix(string name, params TaskCost[] costs)
            {
                Task task = Task(name, costs.Prepend(Cost(sailor, 1)).ToArray());
                UnityHost.SetField(task, "_taskDescription", name);
                return task;
            }
            // Built before any Incident call, which passes it to FlyResource.
            _coin = Add<Coin>(WorldObject("Coin", prefabs, Vector2.zero), ("curveScale", Linear()), ("curveMove", Linear()));
            _coin.gameObject.AddComponent<SpriteRenderer>();
            // The grapnel does no direct damage (null becomes an empty ResourceValue), costs a
            // sailor and 2 crew to cut, ends in Release and gives no gain.
            ActionSeaBattle grapnel = Incident<ActionSeaBattle>("Grapnel", prefabs, EnumActionSeaButtle.Grapnel, "BoardSpawn", null, Fix("Task_cut", Cost(crew, 2)), "Release");
            // FourGeneration gets spawn points two units below the grapnel for the pirate and bomb
            // objects.
            Add<FourGeneration>(grapnel.gameObject, ("pointCreatePirate", WorldObject("PirateSpawn", grapnel.transform, new Vector2(0, -2)).transform),
                ("pointCreateBomb", WorldObject("BombSpawn", grapnel.transform, new Vector2(-2, -2)).transform), ("pirate", pirate.GetComponent<Pirate>()), ("bomb", bomb));

            GameObject generators = new GameObject("IncidentGenerators");
            // First tier. A shot hole costs 15 hull; patching takes a sailor, 2 crew and 4 timber
            // and gives back 10 hull. A blocage drains 4 crew and gives 4 timber when cleared.
            Add<OneGeneration>(generators, ("listActionSeaButtle", new List<ActionSeaBattle>
            {
                Incident<ActionSeaBattle>("ShotHole", prefabs, EnumActionSeaButtle.Shot_Hole, "DeckSpawn", Value(hp, -15),
                    Fix("Task_patch", Cost(crew, 2), Cost(timber, 4)), "Fixed", Value(hp, 10)),
                Incident<ShipFire>("ShipFire", prefabs, EnumActionSeaButtle.Ship_Fire, "SailSpawn", Value(hp, -5), Fix("Task_douse", Cost(crew, 3)), "Fixed"),
                Incident<ActionSeaBattle>("Blocage", prefabs, EnumActionSeaButtle.Blocage, "DeckSpawn", Value(crew, -4), Fix("Task_clear_deck", Cost(crew, 1)), "Fixed", Value(timber, 4))
            }));
            // Second tier: a shipboard hole costs 20 hull and gives back 15 for 3 crew and 6
            // timber; a flood costs 10 and gives back 10 for 3 crew.
            Add<TwoGeneration>(generators, ("listActionSeaButtle", new List<ActionSeaBattle>
            {
                Incident<ActionSeaBattle>("ShipboardHole", prefabs, EnumActionSeaButtle.Shipboard_Hole, "DeckSpawn", Value(hp, -20),
                    Fix("Task_patch_side", Cost(crew, 3), Cost(timber, 6)), "Fixed", Value(hp, 15)),
                Incident<ActionSeaBattle>("Flood", prefabs, EnumActionSeaButtle.Flood, "HoldSpawn", Value(hp, -10), Fix("Task_pump", Cost(crew, 3)), "Fixed", Value(hp, 10))
            }));
            // Third tier holds only the grapnel.
            Add<ThreeGeneration>(generators, ("listActionSeaButtle", new List<ActionSeaBattle> { grapnel }));
            Add<ParticalWin>(new GameObject("WinFireworks"), ("partical", WorldObject("Fireworks", prefabs, Vector2.zero).AddComponent<ParticleSystem>()));

            // The manager learns of start, win and loss from Reached triggers: any level object
            // entering RunToPoint, Sunk or Wrecked. The config values go in by field name.
            Add<SeaButtleManadger>(manager, ("startLevel", Reached("RunToPoint")), ("winLvl", Reached("Sunk")), ("loseLvl", Reached("Wrecked")),
                ("config_BattleShip", Asset<PirateSeaButtle>("SeaBattle_1", ("generation_1_Time", 4f), ("shot_Hole", 40f), ("ship_Fire", 30f), ("blocage", 30f),
                    ("generation_2_Time", 9f), ("shipboard_Hole", 50f), ("flood", 50f), ("generation_3_Time", 5f), ("grapnel", 100f), ("generation_4_Time", 3f))));
            manager.SetActive(true);

            CreateInterface(canvas, hp, enemyHp, timber, crew);
            // The tooltip background starts hidden; its row object lives under Prefabs.
            Image tooltip = Child("Tooltip", canvas).AddComponent<Image>();
            tooltip.gameObject.SetActive(false);
            GameObject row = Child("TooltipRow", prefabs);
            Add<Tooltip>(new GameObject("Tooltips"), ("imageBack", tooltip), ("colorNormal", Color.white), ("colorGreen", Color.green), ("keyLocalizationNotPath", "Tooltip_no_path"),
                ("keyLocalizationNotResource", "Tooltip_no_resources"), ("toolTipContainer", Add<ToolTipContainer>(row, ("text", Text("TooltipText", row.transform)),
                    ("image", Child("TooltipIcon", row.transform).AddComponent<Image>()))));
            Add<ScreenLimiterUI>(Child("ScreenLimiter", canvas));
            TutorialPanels<TutorialUI_BattleShip_0>(new GameObject("TutorialCanvas", typeof(RectTransform), typeof(Canvas)).transform);
            // The trophy sits at (8, 4) with its own icon; BattleShipMeta gets the achievement
            // resource and the record resource.
            GameObject trophy = WorldObject("BattleShipTrophy", null, new Vector2(8, 4));
            WorldObject("BattleShipTrophyIcon", trophy.transform, Vector2.zero).AddComponent<SpriteRenderer>().sprite = Sprite("BattleShipTrophy");
            Add<BattleShipMeta>(trophy, ("countResource", 1), ("countComplete", 1), ("resourceUnloc", Asset<Resource>("Achieve_BattleShip")),
                ("listPersistenResource", new List<Resource> { record }));
        }

        /// <summary>
        /// Builds the briefing, the countdown, four resource indicators, the exit panel and the win
        /// and lose panels on the canvas.
        /// </summary>
        private static void CreateInterface(Transform canvas, Resource hp, Resource enemyHp, Resource timber, Resource crew)
        {
            GameObject briefing = Child("Briefing", canvas);
            GameObject briefingPanel = Child("BriefingPanel", briefing.transform);
            // The briefing picture blends over 1 s.
            Add<BlendSpriteBriefing>(Child("BriefingPicture", briefingPanel.transform).AddComponent<Image>().gameObject, ("timeBlend", 1f), ("material", Data<Material>()));
            Add<SeaButtleBriefing>(briefing, ("_window", briefingPanel), ("curveOpen", Linear()), ("curveClose", Linear()),
                ("buttStartGame", Child("StartBattle", briefingPanel.transform).AddComponent<Button>()));
            GameObject countdown = Child("Countdown", canvas);
            countdown.AddComponent<Image>();
            // Countdown sprites in order 3, 2, 1.
            Add<StartToFigures>(countdown, ("listFigures", new List<Sprite> { Sprite("3"), Sprite("2"), Sprite("1") }), ("openCurve", Linear()));

            // Unit counts match the level's starting amounts: 100, 200, 20 and 10.
            Indicator<HpFriendly>("HpIndicator", canvas, hp, 100).gameObject.AddComponent<TutorIndicatorUI_HP>();
            Indicator<HpEnemy>("EnemyHpIndicator", canvas, enemyHp, 200);
            Indicator<TimberStore>("TimberIndicator", canvas, timber, 20).gameObject.AddComponent<TutorIndicatorUI_Resource>();
            // The crew indicator gets addResourceToTime 2 through a second Add on its object.
            Add<CrewEnergy>(Indicator<CrewEnergy>("CrewIndicator", canvas, crew, 10).gameObject, ("addResourceToTime", 2f));

            // The exit component comes first because its window is a child of its object; the
            // second Add supplies _window.
            ExitToScenePanel exit = Add<ExitToScenePanel>(Child("ExitToMap", canvas), ("sceneLoading", Scene(Scenes.LevelMap)), ("curveOpen", Linear()), ("curveClose", Linear()));
            Add<ExitToScenePanel>(exit.gameObject, ("_window", Child("ExitToMapPanel", exit.transform)));
            // Panel returns the window, so its parent is the panel object that receives the win
            // fields.
            GameObject winWindow = Panel<WinPanel_SeaBattle>("WinPanel", canvas, exit);
            // The win panel reads the player's hull resource and shows a percentage text and a
            // restart button.
            Add<WinPanel_SeaBattle>(winWindow.transform.parent.gameObject, ("resourceHpPlayer", hp), ("textPercent", Text("WinPercent", winWindow.transform)),
                ("restartButton", Child("WinRestart", winWindow.transform).AddComponent<Button>()));
            GameObject loseWindow = Panel<LosePanel_SeaBattle>("LosePanel", canvas, exit);
            Add<LosePanel_SeaBattle>(loseWindow.transform.parent.gameObject, ("buttonRestart", Child("LoseRestart", loseWindow.transform).AddComponent<Button>()));
        }

        private static GameObject Panel<T>(string name, Transform canvas, ExitToScenePanel exit) where T : Window
        {
            // Same two steps as the exit panel: the component with open and close curves, then its
            // child window through a second Add.
            T panel = Add<T>(Child(name, canvas), ("curveOpen", Linear()), ("curveClose", Linear()));
            GameObject window = Child(name + "Window", panel.transform);
            Add<T>(panel.gameObject, ("_window", window));
            // The ToMap button calls the exit panel's LoadingScene.
            Button(name + "ToMap", window.transform, exit.LoadingScene);
            return window;
        }

        private static T Indicator<T>(string name, Transform canvas, Resource resource, int units) where T : SeaBattle.Indicator
        {
            GameObject indicator = Child(name, canvas);
            Text(name + "Text", indicator.transform);
            // Each indicator has a text child, a fill image, a unit count and the resource it
            // shows.
            return Add<T>(indicator, ("filling", Child(name + "Fill", indicator.transform).AddComponent<Image>()), ("countUnits", units), ("resource", resource));
        }

        // A cannon that loads for three seconds, smoking, and fires its shot, which takes the enemy's hull.
        private static GameObject Cannon(string name, Transform ship, Vector2 position, ResourceValue damage, ParticleSystem smoke)
        {
            GameObject cannon = WorldObject(name, ship, position);
            // Loaded lasts 3 s and Fire 0.1 s, with the damage given as Fire ends, so one cannon
            // fires every 3.1 s and the tenth shot lands at 31 s.
            Timed(cannon, "Loaded", ("Loaded", 3f, "Fire", null), ("Fire", 0.1f, "Loaded", damage));
            // ReadyToFire is tied to Loaded and uses the shared smoke; GumShot below is tied to
            // Fire.
            Add<ReadyToFire>(cannon, ("currentStateName", "Loaded"), ("readyToFire", smoke));
            GameObject shot = WorldObject(name + "Shot", cannon.transform, Vector2.zero);
            // The shot object starts inactive.
            shot.SetActive(false);
            Add<GumShot>(cannon, ("currentStateName", "Fire"), ("shot", shot.AddComponent<ParticleSystem>()));
            return cannon;
        }

        private static GameObject Spawn(string name, string tag, Transform ship, Vector2 position)
        {
            GameObject spawn = WorldObject(name, ship, position);
            // The tag is set through the m_Tag field and matches the spawnTag an incident asks
            // for.
            UnityHost.SetField(spawn, "m_Tag", tag);
            // Each spawn gets a nav point child of radius 0.3.
            Add<NavGraphPoint>(WorldObject(name + "Point", spawn.transform, Vector2.zero), ("_radius", 0.3f));
            return spawn;
        }

        // An incident: its task, worked by a sailor at its nav point, gives the sailor's gain (flown to its indicator) and turns it into
        // the fixed state, which lasts a moment before the incident leaves and frees its spawn point.
        private static T Incident<T>(string name, Transform prefabs, EnumActionSeaButtle kind, string spawnTag, ResourceValue damage, Task fix, string fixedState,
            params ResourceValue[] gain) where T : ActionSeaBattle
        {
            GameObject incident = WorldObject(name, prefabs, Vector2.zero);
            // A Collider2D, which also makes the incident clickable by Program's IsClickable.
            Add<BoxCollider2D>(incident, ("m_Size", new Vector2(1, 1)));
            // Fires only when this incident's own fix task completes.
            TaskTrigger done = Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, TriggerWithLevelObjectType.TriggerOwner, ("_possibleTasks", new List<Task> { fix }));
            // Broken holds the fix task and moves to the fixed state when it is done; the fixed
            // state moves to "" on _produced.
            Object(incident, "Broken", State("Broken", new List<Task> { fix }, Transition(done, To(fixedState))),
                State(fixedState, Transition(_produced, To(""))));
            // In the fixed state a one-time producer fires after 0.5 s with no resources; its
            // Produced event is what _produced waits for, so the fixed state lasts 0.5 s.
            Add<ResourceValueProducerComponent>(incident, ("_componentStates", new List<ResourceValueProducerComponentState> { ComponentState<ResourceValueProducerComponentState>(
                BaseProducerComponentStateType.OneTimeProducing, new[] { fixedState }, ("_time", 0.5f), ("_resourceValues", new List<ResourceValue>())) }));
            Point(incident, Vector2.zero, 0.3f);
            Add<ContextMenuObject>(incident, ("countTask", 2));
            // Work in Broken starts with one worker and lasts 2 s; the gain goes to the workers.
            Add<WorkComponent>(incident, ("_componentStates", new List<WorkComponentState> { ComponentState<WorkComponentState>(WorkStateType.WorkStartsWithOneWorker,
                new[] { "Broken" }, ("_workTime", 2f), ("_resourceValuesForWorkers", ForWorkers(gain))) }));
            // The progress bar's FlyResource flies _coin over 0.5 s.
            Add<WorkProgreeBarFilling>(Bar(name + "Bar", incident.transform, out Image filling), ("isBattleShip", true), ("filling", filling),
                ("flyResource", Add<FlyResource>(incident, ("coinPrefab", _coin), ("moveTime", 0.5f), ("getRadiusTime", 0.2f))));
            // Null damage becomes an empty ResourceValue.
            return Add<T>(incident, ("tagSpawnAction", spawnTag), ("enumActionSeaButtle", kind), ("resourceValue", damage ?? Data<ResourceValue>()));
        }

        /// <summary>
        /// One trigger asset per resource, named after it, comparing the value against 0.
        /// </summary>
        private static ResourceValueTrigger Gone(Resource resource) => Asset<ResourceValueTrigger>(resource.name + "Gone", ("_resource", resource),
            ("_eventType", ResourceValueEventType.ResourceValueChanged), ("_resourceCount", Data<ValueComparer>(("_comparison", 3), ("_value", 0f))));

        /// <summary>
        /// Fires when any level object enters the named state.
        /// </summary>
        private static LevelObjectStateTrigger Reached(string state) =>
            Trigger<LevelObjectStateTrigger>(LevelObjectEventType.StateChanged, TriggerWithLevelObjectType.Any, ("_targetLevelObjectState", StatesList(state)));

        // A level object whose states with seconds last that long (a one-time producer), give their resources, then turn into the next ("" destroys it).
        private static void Timed(GameObject owner, string first, params (string state, float seconds, string next, ResourceValue value)[] stages)
        {
            // Stages with seconds above zero move on through _produced; a zero-second stage gets a
            // state with no transition.
            Add<LevelObject>(owner, ("_currentStateName", first),
                ("_states", stages.Select(stage => stage.seconds > 0 ? State(stage.state, Transition(_produced, To(stage.next))) : State(stage.state)).ToList()));
            // No producer is added when no stage is timed.
            if (stages.Any(stage => stage.seconds > 0))
            {
                // One one-time producer state per timed stage, lasting its seconds and giving its
                // value, or nothing when the value is null; for a cannon: Loaded (3 s, nothing)
                // and Fire (0.1 s, the damage).
                Add<ResourceValueProducerComponent>(owner, ("_componentStates", stages.Where(stage => stage.seconds > 0).Select(stage =>
                    ComponentState<ResourceValueProducerComponentState>(BaseProducerComponentStateType.OneTimeProducing, new[] { stage.state }, ("_time", stage.seconds),
                         ("_resourceValues", stage.value == null ? new List<ResourceValue>() : new List<ResourceValue> { stage.value }))).ToList()));
            }
        }
    }
}
