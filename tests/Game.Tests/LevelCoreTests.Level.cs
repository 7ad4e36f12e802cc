using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.Resources;
using Belmera.Game.Sorting;
using Belmera.Utils;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LevelScene;

namespace Game.Tests
{
    public partial class LevelCoreTests
    {
        private LevelObject CreateProducer(BaseProducerComponentStateType type, float time, params ResourceValue[] values)
        {
            GameObject gameObject = Inactive("Mine", Vector2.zero);
            ResourceValueProducerComponentTrigger produced = Trigger<ResourceValueProducerComponentTrigger>(
                ResourceValueProducerComponentEventType.Produced, TriggerWithLevelObjectType.TriggerOwner, ("_neededCount", 2));
            LevelObject levelObject = Object(gameObject, "Work", State("Work", Transition(produced, To("Full"))), State("Full"));
            Add<ResourceValueProducerComponent>(gameObject, ("_componentStates", new List<ResourceValueProducerComponentState>
            {
                ComponentState<ResourceValueProducerComponentState>(type, new[] { "Work" }, ("_time", time), ("_resourceValues", values.ToList()))
            }));
            gameObject.SetActive(true);
            return levelObject;
        }

        private static List<string> RecordProducerEvents()
        {
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<ResourceValueProducerComponentEvent>(e => events.Add(e.EventSubtype.ToString()));
            return events;
        }

        private static ResourceValueTrigger ResourceTrigger(Resource resource, string comparison, float value)
        {
            ValueComparer comparer = Data<ValueComparer>(("_value", value));
            Type comparisonType = typeof(ValueComparer).GetNestedType("ComparisonType", System.Reflection.BindingFlags.NonPublic);
            UnityHost.SetField(comparer, "_comparison", Enum.Parse(comparisonType, comparison));
            return Asset<ResourceValueTrigger>("ResourceValueTrigger", ("_eventType", ResourceValueEventType.ResourceValueChanged),
                ("_resource", resource), ("_resourceCount", comparer));
        }

        private static global::Level.LevelGoal Goal(BaseTrigger trigger, BaseTrigger cancelTrigger = null) =>
            Data<global::Level.LevelGoal>(("_trigger", trigger), ("_cancelTrigger", cancelTrigger));

        [Fact]
        public void J10_AProducerAddsItsResourcesEachCycleUntilItsStateChanges()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000), Limited(_wood, 10, 1000));
            _level.Started = true;
            List<string> events = RecordProducerEvents();
            LevelObject mine = CreateProducer(BaseProducerComponentStateType.Continuous, 1f, Value(_gold, 5), Value(_wood, -1));

            UnityHost.RunFor(2.5f);

            Assert.Equal("Full", mine.CurrentStateName);
            Assert.Equal(10, _level.GetResourceCount(_gold));
            Assert.Equal(8, _level.GetResourceCount(_wood));
            Assert.Equal(new[] { "Start", "Filling", "Produced" }, events.Distinct());
            Assert.Equal(2, events.Count(e => e == "Produced"));
            Assert.Equal("Filling", events[events.IndexOf("Produced") - 1]);
            UnityHost.RunFor(2f);
            Assert.Equal(10, _level.GetResourceCount(_gold));
        }

        [Fact]
        public void AProducerActivatedBeforeTheLevelStartsWaitsForLevelStartedAndStopsOnStopProducer()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            List<string> events = RecordProducerEvents();
            LevelObject mine = CreateProducer(BaseProducerComponentStateType.Continuous, 1f, Value(_gold, 5));

            UnityHost.RunFor(2f);
            Assert.Empty(events);
            Assert.Equal(0, _level.GetResourceCount(_gold));

            _level.Started = true;
            Assert.Equal("Start", events.Single());
            UnityHost.RunFor(1.2f);
            Assert.Equal(5, _level.GetResourceCount(_gold));

            mine.GetComponent<ResourceValueProducerComponent>().StopProducer();
            Assert.Equal("Stop", events.Last());
            UnityHost.RunFor(2f);
            Assert.Equal(5, _level.GetResourceCount(_gold));
            Assert.Equal("Work", mine.CurrentStateName);
        }

        [Fact]
        public void AOneTimeProducerSpedUpByItsBonusProducesOnceSooner()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            _level.Started = true;
            List<string> events = RecordProducerEvents();
            LevelObject mine = CreateProducer(BaseProducerComponentStateType.OneTimeProducing, 1f, Value(_gold, 5));
            UnityHost.Frame();
            AffectedLevelObject affected = Data<AffectedLevelObject>(("_targetGameObject", mine.gameObject), ("_levelObjectStatesList", StatesList("Work")));
            Asset<ResourceValueProducerSpeedBonus>("Faster mines", ("_speedModifier", 4f), ("_duration", 100f),
                ("_affectedLevelObjects", new List<AffectedLevelObject> { affected })).Activate();

            Assert.True(UnityHost.RunUntil(() => events.Contains("Produced"), 0.5f));
            UnityHost.RunFor(3f);

            Assert.Equal(5, _level.GetResourceCount(_gold));
            Assert.Equal(1, events.Count(e => e == "Produced"));
            Assert.Equal("Work", mine.CurrentStateName);
        }

        [Fact]
        public void J11_TheLevelBankKeepsCountsWithinZeroAndTheLimitSendsEventsAndCountsWorkersAsTheirAliases()
        {
            PiratesLevelConfig config = Asset<PiratesLevelConfig>("LevelConfig", ("_onLevelResources", new List<LimitedResourceValue> { Limited(_gold, 10, 1000) }));
            _level = CreateLevel(config);
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<ResourceValueEvent>(e => events.Add($"{e.EventSubtype} {e.Target.Resource.name} {e.Target.Amount}"));

            Assert.Equal(10, _level.GetResourceCount(_gold));
            Assert.Equal(int.MaxValue, _level.GetResourceLimit(_gold));
            _level.ModifyResourceCount(_gold, -30);
            _level.ModifyResourceCount(Value(_gold, 25), true);
            _level.ModifyResourceLimit(_gold, 40 - int.MaxValue);
            _level.ModifyResourceCount(_gold, 100);
            _level.ModifyResourceLimit(_gold, -10);

            Assert.Equal(30, _level.GetResourceCount(_gold));
            Assert.Equal(30, _level.GetResourceLimit(_gold));
            Assert.Equal(10, config.OnLevelResources[0].Amount);
            Assert.Equal(new[]
            {
                "ResourceValueChanged Gold 0", "ResourceToWork Gold 25", "ResourceValueChanged Gold 25", "ResourceLimitChanged Gold 25",
                "ResourceValueChanged Gold 40", "ResourceLimitChanged Gold 40", "ResourceValueChanged Gold 30"
            }, events);

            WorkerResource pirate = Worker("Pirate", _colonist);
            _level.ModifyResourceCount(pirate, 2);
            _level.ModifyResourceCount(_colonist, 1);
            Assert.Equal(2, _level.GetResourceCount(pirate));
            Assert.Equal(3, _level.GetResourceCount(_colonist));
        }

        [Fact]
        public void PersistentResourcesAreCountedInTheActiveProfile()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            Resource pearls = Resource("Pearls", true);
            PiratesPlayerProfile profile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            profile.SavePersistentResourceCount("Pearls", 5);

            Assert.Equal(5, _level.GetResourceCount(pearls));
            _level.ModifyResourceCount(pearls, 3);
            Assert.Equal(8, profile.GetPersistentResourceCount("Pearls"));
            _level.ModifyResourceCount(pearls, -20);
            Assert.Equal(0, profile.GetPersistentResourceCount("Pearls"));
        }

        [Fact]
        public void FreezeBonusesBlockTheChangesTheyFreeze()
        {
            Resource rum = Resource("Rum");
            Resource fish = Resource("Fish");
            _level = CreateLevel(Limited(_gold, 50, 1000), Limited(_wood, 50, 1000), Limited(rum, 50, 1000), Limited(fish, 50, 1000));
            LevelResourceFreezeBonus freezeAll = Asset<LevelResourceFreezeBonus>("Freeze", ("_freezeBonusType", LevelResourceFreezeBonusType.FreezeAll),
                ("_resources", new List<Resource> { rum }));
            _level.AddBonus(Asset<LevelResourceFreezeBonus>("No loss", ("_freezeBonusType", LevelResourceFreezeBonusType.FreezeDecrease),
                ("_resources", new List<Resource> { _gold })));
            _level.AddBonus(Asset<LevelResourceFreezeBonus>("No gain", ("_freezeBonusType", LevelResourceFreezeBonusType.FreezeIncrease),
                ("_resources", new List<Resource> { _wood })));
            _level.AddBonus(freezeAll);

            foreach (Resource resource in new[] { _gold, _wood, rum, fish })
            {
                _level.ModifyResourceCount(resource, -10);
                _level.ModifyResourceCount(resource, 15);
            }
            Assert.Equal(new float[] { 65, 40, 50, 55 }, new[] { _gold, _wood, rum, fish }.Select(_level.GetResourceCount));

            _level.RemoveBonus(freezeAll);
            _level.ModifyResourceCount(rum, -10);
            Assert.Equal(40, _level.GetResourceCount(rum));
        }

        [Fact]
        public void AResourceValueTriggerCompletesWhenTheCountPassesItsComparer()
        {
            _level = CreateLevel(Limited(_gold, 10, 1000), Limited(_wood, 100, 1000));
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<TriggerHandlerEvent>(e => events.Add(e.EventSubtype.ToString()));
            ITriggerHandler goldHandler = ResourceTrigger(_gold, "GreaterOrEqual", 50).GetHandler();
            ITriggerHandler woodHandler = ResourceTrigger(_wood, "Less", 150).GetHandler();

            goldHandler.Start();
            woodHandler.Start();
            Assert.Equal(new[] { "TriggerHandlerComplete" }, events);
            Assert.True(woodHandler.IsComplete);
            events.Clear();
            _level.ModifyResourceCount(_wood, 100);
            _level.ModifyResourceCount(_gold, 30);
            Assert.Empty(events);

            _level.ModifyResourceCount(_gold, 10);

            Assert.Equal(new[] { "TriggerHandlerComplete" }, events);
            Assert.True(goldHandler.IsComplete);
        }

        [Fact]
        public void J12_TheLevelClockRunsOnlyWhileStartedAndNotPausedAtTheBonusSpeed()
        {
            _level = CreateLevel(Limited(_gold, 0, 1000));
            List<LevelEventType> events = new List<LevelEventType>();
            EventManager.Instance.AddEventListener<LevelEvent>(e => events.Add(e.EventSubtype));

            UnityHost.RunFor(1f);
            Assert.Equal(0, _level.CurrentLevelTime);
            _level.Started = true;
            UnityHost.RunFor(1f);
            Assert.Equal(1f, _level.CurrentLevelTime, 3);

            _level.Paused = true;
            Assert.Equal(0, Time.timeScale);
            Assert.True(AudioListener.pause);
            UnityHost.RunFor(1f);
            Assert.Equal(1f, _level.CurrentLevelTime, 3);
            _level.Paused = false;
            Assert.Equal(1, Time.timeScale);
            Assert.False(AudioListener.pause);

            _level.AddBonus(Asset<LevelTimeSpeedBonus>("Slow time", ("_speedModifier", 2f)));
            UnityHost.RunFor(1f);
            Assert.Equal(3f, _level.CurrentLevelTime, 3);
            Assert.Equal(new[] { LevelEventType.LevelStarted, LevelEventType.LevelPaused, LevelEventType.LevelUnPaused }, events);
        }

        [Fact]
        public void TheLevelCompletesWhenAllGoalsAreCompleteAndACancelledGoalMustCompleteAgain()
        {
            global::Level.LevelGoal goldGoal = Goal(ResourceTrigger(_gold, "GreaterOrEqual", 50), ResourceTrigger(_gold, "Less", 50));
            global::Level.LevelGoal woodGoal = Goal(ResourceTrigger(_wood, "GreaterOrEqual", 5));
            _level = CreateLevel(Asset<PiratesLevelConfig>("LevelConfig",
                ("_onLevelResources", new List<LimitedResourceValue> { Limited(_gold, 0, 1000), Limited(_wood, 0, 1000) }),
                ("_winConditions", new List<global::Level.LevelGoal> { goldGoal, woodGoal })));
            _level.Started = true;
            List<string> events = new List<string>();
            EventManager.Instance.AddEventListener<LevelConditionEvent>(e => events.Add($"{e.EventSubtype} {(e.Target == goldGoal ? "gold" : "wood")}"));
            EventManager.Instance.AddEventListener<LevelEvent>(e => events.Add(e.EventSubtype.ToString()));

            _level.ModifyResourceCount(_gold, 50);
            _level.ModifyResourceCount(_gold, -10);
            Assert.False(goldGoal.IsComplete);
            _level.ModifyResourceCount(_wood, 5);
            Assert.False(_level.Complete);
            _level.ModifyResourceCount(_gold, 10);

            Assert.True(_level.Complete);
            Assert.Equal(new[] { "Complete gold", "CancelComplete gold", "Complete wood", "LevelComplete", "Complete gold" }, events);
            float time = _level.CurrentLevelTime;
            UnityHost.RunFor(1f);
            Assert.Equal(time, _level.CurrentLevelTime);
        }

        [Fact]
        public void PiratesLevelGoalTriggerSavesTheStarsAndTheGoldToTheProfile()
        {
            Resource allGold = Resource("AllGold", true);
            Resource goldAchieves = Resource("GoldAchieves", true);
            _level = CreateLevel(Asset<PiratesLevelConfig>("LevelConfig",
                ("_onLevelResources", new List<LimitedResourceValue> { Limited(_gold, 0, 1000), Limited(_wood, 0, 1000) }),
                ("_levelEndTrigger", ResourceTrigger(_wood, "GreaterOrEqual", 1000)), ("_levelGoalTrigger", ResourceTrigger(_gold, "GreaterOrEqual", 100)),
                ("gold", allGold), ("goldAchieves", goldAchieves), ("_threeStarsTime", 3f), ("_oneStarTime", 10f)));
            UnityHost.SetField(_level, "resourceLevel", Resource("Level1", true));
            GameObject winMenu = new GameObject("WinMenu");
            Add<global::Level.WinMenuLevel>(winMenu, ("_window", new GameObject("WinPanel")));
            GameObject market = new GameObject("Market");
            Add<Markert.MarketManager>(market, ("_window", new GameObject("MarketPanel")), ("buttonMarket", new GameObject("MarketButton").AddComponent<Button>()));
            Add<ParticalWin>(new GameObject("ParticalWin"), ("partical", new GameObject("WinParticles").AddComponent<ParticleSystem>()));
            PiratesPlayerProfile profile = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();
            profile.SavePersistentResourceCount("Level1", 1);
            profile.SavePersistentResourceCount("AllGold", 500);
            profile.SavePersistentResourceCount("GoldAchieves", 200);
            _level.Started = true;
            UnityHost.RunFor(5f);

            _level.ModifyResourceCount(_gold, 100);

            Assert.False(_level.Started);
            Assert.Equal(2, profile.GetPersistentResourceCount("Level1"));
            Assert.Equal(600, profile.GetPersistentResourceCount("AllGold"));
            Assert.Equal(300, profile.GetPersistentResourceCount("GoldAchieves"));
            Assert.True(File.Exists(Path.Combine(ProfileManager.ProfilesPath, ".profile")));
            Assert.NotNull(GameObject.Find("WinParticles(Clone)"));
        }

        [Fact]
        public void J19_WithTheCheatFileTheLevelKeysAndCheatWindowWork()
        {
            string streamingAssets = Directory.CreateTempSubdirectory("cheats").FullName;
            File.WriteAllText(Path.Combine(streamingAssets, "PirateCheat.txt"), "");
            UnityHost.StreamingAssetsPath = streamingAssets;
            try
            {
                _level = CreateLevel(Limited(_gold, 10, 1000), Limited(_wood, 0, 1000));
                Assert.True(Cheats.Enabled);
                UnityHost.Frame();

                PressKeyThenFrame(KeyCode.C);
                Assert.Equal(new float[] { 1010, 1000 }, new[] { _gold, _wood }.Select(_level.GetResourceCount));
                PressKeyThenFrame(KeyCode.T);
                Assert.True(UnityEngine.Object.FindObjectOfType<TimingDebugger>().ShowInfo);
                PressKeyThenFrame(KeyCode.S);
                Assert.Equal(3, Time.timeScale);
                PressKeyThenFrame(KeyCode.S);
                Assert.Equal(1, Time.timeScale);

                PressKeyThenFrame(KeyCode.W);
                UnityHost.PressGuiButton("Add 1000 for all");
                UnityHost.PressGuiButton("Fast");
                UnityHost.Frame();
                Assert.Equal(2010, _level.GetResourceCount(_gold));
                Assert.Equal(3, Time.timeScale);
                UnityHost.PressGuiButton("Close");
                UnityHost.Frame();
                UnityHost.PressGuiButton("Add 1000 for all");
                UnityHost.Frame();
                Assert.Equal(2010, _level.GetResourceCount(_gold));

                _level.Paused = true;
                PressKeyThenFrame(KeyCode.C);
                Assert.Equal(2010, _level.GetResourceCount(_gold));
            }
            finally
            {
                Cheats.Enabled = false;
                Directory.Delete(streamingAssets, true);
            }
        }

        [Fact]
        public void WithoutTheCheatFileTheCheatKeysDoNothing()
        {
            string streamingAssets = Directory.CreateTempSubdirectory("no-cheats").FullName;
            UnityHost.StreamingAssetsPath = streamingAssets;
            _level = CreateLevel(Limited(_gold, 10, 1000));
            UnityHost.Frame();

            PressKeyThenFrame(KeyCode.C);
            PressKeyThenFrame(KeyCode.S);
            UnityHost.PressGuiButton("Add 1000 for all");
            PressKeyThenFrame(KeyCode.W);

            Assert.False(Cheats.Enabled);
            Assert.Equal(10, _level.GetResourceCount(_gold));
            Assert.Equal(1, Time.timeScale);
            Directory.Delete(streamingAssets, true);
        }

        private static void PressKeyThenFrame(KeyCode key)
        {
            UnityHost.ReleaseKey(key);
            UnityHost.Frame();
        }

        [Fact]
        public void J18_SortersOrderRenderersByY()
        {
            GameObject[] parts = new[] { 1f, 3f, 2f }.Select(y => SortableObject(y)).ToArray();
            GameObject ySorted = Inactive("Palm", new Vector2(0, 1.5f));
            SpriteRenderer[] palmRenderers = { AddSpriteRenderer(ySorted, "Default"), AddSpriteRenderer(new GameObject("Leaves"), "Default"), AddSpriteRenderer(new GameObject("Shadow"), "Shadows") };
            palmRenderers[1].transform.SetParent(ySorted.transform, false);
            palmRenderers[2].transform.SetParent(ySorted.transform, false);
            Add<SimpleYSorter>(ySorted, ("_sortingLayer", "LevelObjects"), ("_sortingPoint", new Vector3(0, -0.5f, 0)),
                ("_ignoreRenderers", new List<Renderer> { palmRenderers[2] }));
            ySorted.SetActive(true);

            UnityHost.RunFor(0.2f);
            Assert.Equal(new[] { 4, 5, 77, 0, 1, 77, 2, 3, 77 }, parts.SelectMany(p => p.GetComponentsInChildren<Renderer>()).Select(r => r.sortingOrder));
            Assert.Equal(new[] { "LevelObjects", "LevelObjects", "Shadows" }, palmRenderers.Select(r => r.sortingLayerName));
            Assert.Equal(new[] { -100, -99, 0 }, palmRenderers.Select(r => r.sortingOrder));

            parts[0].transform.position = new Vector2(0, 5);
            ySorted.transform.position = new Vector2(0, -1);
            UnityHost.RunFor(0.2f);
            Assert.Equal(new[] { 0, 1, 77, 2, 3, 77, 4, 5, 77 }, parts.SelectMany(p => p.GetComponentsInChildren<Renderer>()).Select(r => r.sortingOrder));
            Assert.Equal(new[] { 150, 151, 0 }, palmRenderers.Select(r => r.sortingOrder));
        }

        private static GameObject SortableObject(float y)
        {
            GameObject gameObject = Inactive("House", new Vector2(0, y));
            AddSpriteRenderer(gameObject, "LevelObjects");
            foreach (string layer in new[] { "LevelObjects", "Default" })
            {
                GameObject child = new GameObject(layer);
                child.transform.SetParent(gameObject.transform, false);
                AddSpriteRenderer(child, layer).sortingOrder = layer == "Default" ? 77 : 0;
            }
            gameObject.AddComponent<SortablePart>();
            gameObject.SetActive(true);
            return gameObject;
        }

        private static SpriteRenderer AddSpriteRenderer(GameObject gameObject, string sortingLayer)
        {
            SpriteRenderer renderer = gameObject.AddComponent<SpriteRenderer>();
            renderer.sortingLayerName = sortingLayer;
            return renderer;
        }

        [Fact]
        public void LevelCameraCenterGeneratorMaskAndBackgroundSetUpTheLevelScene()
        {
            UnityHost.SetScreenResolution(1024, 768);
            _level = CreateLevel(Limited(_gold, 0, 1000));
            Camera.main.transform.position = new Vector3(0, 2, -10);
            Add<LevelCameraCenter>(Inactive("CameraCenter", Vector2.zero), ("_cameraOffset", 0.5f)).gameObject.SetActive(true);
            Assert.Equal(10f / 9f, Camera.main.transform.position.x, 4);
            Assert.Equal(new Vector2(2, -10), new Vector2(Camera.main.transform.position.y, Camera.main.transform.position.z));

            GameObject mask = Inactive("Mask", Vector2.zero);
            SpriteMask spriteMask = mask.AddComponent<SpriteMask>();
            Type generatorMask = typeof(LevelObject).Assembly.GetType("Belmera.Game.LevelObject.GeneratorMask");
            typeof(GameObject).GetMethod(nameof(GameObject.AddComponent)).MakeGenericMethod(generatorMask).Invoke(mask, null);
            mask.SetActive(true);
            Assert.Equal((300, 300), (spriteMask.sprite.texture.width, spriteMask.sprite.texture.height));
            Assert.All(UnityHost.GetField<Color[]>(spriteMask.sprite.texture, "m_Pixels"), color => Assert.Equal(Color.white, color));
            Assert.Equal(new Vector3(3, 3, 0), spriteMask.bounds.size);

            Background background = new GameObject("Background").AddComponent<Background>();
            background.transform.position = Camera.main.transform.position;
            Assert.True(background.BoxCollider2D.isTrigger);
            List<IOnLevelMouseHandler> overs = new List<IOnLevelMouseHandler>();
            EventManager.Instance.AddEventListener<LevelMouseEvent>(e => overs.Add(e.Target));
            UnityHost.SetMousePosition(new Vector3(512, 384, 0));
            UnityHost.Frame();
            Assert.Same(background, overs.Single());
        }
    }
}
