/*
 * Plays the first level of the built game through its real scenes, using only the player's inputs
 * of clicks, mouse moves and drags, and checks what the HUD and the level show. StartLevel takes
 * every test from the main menu through the Level1 briefing and waits until the camp holds two
 * colonists, so each check begins on a level that is already running. The helpers read HUD text,
 * sprite names, animator parameters and material floats by object name, so they depend on the
 * scene's object names staying as they are. Count reads the level bank through _level, which
 * StartLevel sets.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Example;
using Level;
using Markert;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GameLevel = Belmera.Game.Level.Level;

namespace Game.Tests
{
    // The HUD and flow of the map's first level, reached from the main menu and played by the player's clicks.
    public class HudTests : GameTest
    {
        /// <summary>
        /// Set by StartLevel once the briefing is closed, and set again after a restart, because
        /// the level instance changes; Count reads through it.
        /// </summary>
        private GameLevel _level;

        /// <summary>
        /// The two colonists serve as the sign that the level has really started: the briefing's Go
        /// button only begins play, and the colonists arrive over the next few seconds (up to 6 s
        /// here).
        /// </summary>
        private void StartLevel()
        {
            StartGame();
            SwitchTo(Scenes.Level1);
            Click("BriefingGo");
            _level = GameLevel.Instance;
            Assert.True(UnityHost.RunUntil(() => Count("Colonist") == 2, 6f));
        }

        /// <summary>
        /// Finds the resource by its asset name among the level config's on-level resources, then
        /// asks the level for its count. First throws if no on-level resource has that name, so a
        /// misspelt name fails the test instead of returning 0.
        /// </summary>
        private float Count(string resource) => _level.GetResourceCount(_level.LevelConfig.OnLevelResources.First(r => r.Resource.name == resource).Resource);

        /// <summary>
        /// Collects the text of every active TMP_Text with that name. Several HUD groups reuse the
        /// same child names, so callers check membership or a sequence, not a single value.
        /// </summary>
        private static string[] Texts(string name) => Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == name).Select(t => t.text).ToArray();

        /// <summary>
        /// Returns the sprite names, not the sprites, so tests can compare against asset names such
        /// as "Low" or "Sugar". An Image with no sprite would throw here.
        /// </summary>
        private static string[] Sprites(string name) => Object.FindObjectsOfType<Image>().Where(i => i.name == name).Select(i => i.sprite.name).ToArray();

        /// <summary>
        /// The sawmill and the plantation are clicked first, each as a world object. The 0.3 s wait
        /// lets the harvest button become clickable before it is pressed as a UI button.
        /// </summary>
        private static void ChopAndHarvest()
        {
            ClickOn("Sawmill");
            ClickOn("Plantation");
            UnityHost.RunFor(0.3f);
            Click("HarvestButton");
        }

        /// <summary>
        /// Reads an animator parameter straight from the host's per-type dictionary, keyed by
        /// Animator.StringToHash of the name. It returns default(T) when the parameter was never
        /// set, so an unset int reads as 0.
        /// </summary>
        internal static T Parameter<T>(Animator animator, string field, string name) =>
            UnityHost.GetField<Dictionary<int, T>>(animator, field).TryGetValue(Animator.StringToHash(name), out T value) ? value : default;

        /// <summary>
        /// Reads the "_hl_value" float from the renderer's material dictionary. The indexer throws
        /// if the float was never written, so the object must have been highlighted or cleared at
        /// least once.
        /// </summary>
        private static float Highlight(string name) =>
            UnityHost.GetField<Dictionary<int, float>>(GameObject.Find(name).GetComponent<SpriteRenderer>().material, "m_Floats")[Shader.PropertyToID("_hl_value")];

        [Fact]
        public void J36_TheTopPanelGroupsFollowTheResourcesAlertCatchCoinsAndFold()
        {
            StartLevel();
            Assert.Equal(2, Object.FindObjectsOfType<ResourceContainer>().Length);
            // There are two top-panel groups, and their low-end icons are Sugar and then Gold, in
            // the order FindObjectsOfType returns them.
            Assert.Equal(new[] { "Sugar", "Gold" }, Sprites("LowIcon"));

            ChopAndHarvest();
            // Taking one unit from the first on-level resource after the harvest should leave two
            // of the group markers showing the "Low" sprite, which the next line waits for.
            _level.ModifyResourceCount(_level.LevelConfig.OnLevelResources[0].Resource, -1);
            Assert.True(UnityHost.RunUntil(() => Sprites("LowResource").Concat(Sprites("HighResource")).Count(s => s == "Low") == 2, 2f));
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Coin(Clone)") != null, 6f));
            // The coin drop briefly shows 0 in a HighCount field before that field rises to 5
            // within the next second.
            Assert.Contains("0", Texts("HighCount"));
            Assert.True(UnityHost.RunUntil(() => Texts("HighCount").Contains("5"), 1f));
            Click("CollapseResources");

            // Collapsing slides every group up to local y 100. Expanding brings them back to 0,
            // and the Collapse and Expand buttons swap visibility.
            Assert.All(Object.FindObjectsOfType<ResourceContainer>(), group => Assert.Equal(100f, group.transform.localPosition.y));
            Assert.NotNull(GameObject.Find("ExpandResources"));
            Assert.Null(GameObject.Find("CollapseResources"));
            Click("ExpandResources");
            Assert.All(Object.FindObjectsOfType<ResourceContainer>(), group => Assert.Equal(0f, group.transform.localPosition.y));
        }

        [Fact]
        public void J37_TheMarketSellsOneAndAllAtAFallingPriceAndShowsThePrices()
        {
            StartLevel();
            ClickOn("Sawmill");
            // The sawmill's first batch is 5 wood. The market figures below all start from that
            // stock.
            Assert.True(UnityHost.RunUntil(() => Count("Wood") == 5, 8f));
            float gold = Count("Gold");

            Click("MarketButton");
            // Opening the market pauses the level, and closing it resumes the level.
            Assert.True(_level.Paused);
            Assert.Equal("5", Text("WoodMarketCount"));
            Assert.Equal("25", Text("SellAllWoodPrice"));
            UnityHost.PointerOver(GameObject.Find("SellAllWood"));
            // The hover tooltip lists unit numbers 1 to 5 and then the count, with each unit's
            // price and then the total. Example: 6+6+5+4+4 = 25 for all five pieces of wood.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "5" }, Texts("PriceUnit"));
            Assert.Equal(new[] { "6", "6", "5", "4", "4", "25" }, Texts("PriceValue"));
            UnityHost.PointerOver(null);
            Click("SellWood");
            // Selling one piece earns the first price, 6. The four pieces left are worth 6+5+4+4 =
            // 19, so the prices shift down the curve rather than dropping the first entry. Selling
            // all of them then gives gold + 6 + 19 = gold + 25.
            Assert.Equal(gold + 6, Count("Gold"));
            Assert.Equal("19", Text("SellAllWoodPrice"));
            Click("SellAllWood");
            Assert.Equal(gold + 25, Count("Gold"));
            Assert.Equal(0, Count("Wood"));
            Click("MarketClose");
            Assert.False(_level.Paused);
        }

        [Fact]
        public void J38_TheGoalCountsTheTimerRunsAndBurnsTheFirstStar()
        {
            StartLevel();
            // "Level" and the number sit in two separate text fields, joined here with a space.
            Assert.Equal("Level 1", Text("LevelPrefix") + " " + Text("LevelNum"));
            Assert.Equal("0 / 2", Text("GoalCount"));
            Image timer = GameObject.Find("TimerFill").GetComponent<Image>();
            Animator[] stars = Object.FindObjectsOfType<Animator>().Where(a => a.name == "Star(Clone)").ToArray();
            Assert.Single(stars);

            ClickOn("Sawmill");
            Assert.True(UnityHost.RunUntil(() => Text("GoalCount") == "1 / 2", 8f));
            // When the first goal unit lands (within 8 s), the timer bar is still between 85 % and
            // 95 % full.
            Assert.InRange(timer.fillAmount, 0.85f, 0.95f);
            Assert.Null(UnityHost.GetField<string>(stars[0], "_stateName"));
            // Runs the host until level time passes 30 s, in 0.1 s steps. At that point the single
            // star's animator plays "Disappear" and the bar reads half full.
            UnityHost.RunFor(30f - _level.CurrentLevelTime + 0.1f, 0.1f);

            Assert.Equal("Disappear", UnityHost.GetField<string>(stars[0], "_stateName"));
            Assert.InRange(timer.fillAmount, 0.49f, 0.51f);
        }

        [Fact]
        public void J39_PauseStopsTheLevelTheTutorialSwitchRestartsItPlayableAndExitLeadsToTheMap()
        {
            StartLevel();
            Click("PauseButton");
            // Pause sets the time scale to 0 and disables the market button.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(GameObject.Find("MarketButton").GetComponent<Button>().interactable);
            Click("TutorialSwitch");

            Assert.Equal("Restart", Window.CurrentWindow.name);
            // Toggling the tutorial sets the persistent "tutorial" count to 1 at once and opens
            // the Restart dialog. Cancelling puts it back to 0 and returns to the Pause window.
            Assert.Equal(1f, Profile.GetPersistentResourceCount("tutorial"));
            Click("RestartCancel");
            Assert.Equal(0f, Profile.GetPersistentResourceCount("tutorial"));
            Assert.Equal("Pause", Window.CurrentWindow.name);
            Click("TutorialSwitch");
            Click("RestartLevel");
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow?.name == "Briefing", 2f));
            Click("BriefingGo");
            // A restart creates a new level instance, so _level has to be fetched again before
            // Count is used.
            _level = GameLevel.Instance;
            Assert.True(UnityHost.RunUntil(() => Count("Colonist") == 2, 6f));
            ClickOn("Sawmill");
            Assert.True(UnityHost.RunUntil(() => Count("Wood") == 5, 10f));
            Click("PauseButton");
            Click("PauseExit");
            Click("ExitToMap");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 2f));
            // Leaving for the map resets the time scale that Pause had set to 0.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void J40_TheGoalSellsEverythingSavesStarsAndGoldAndTheWinMenuLeadsToTheMap()
        {
            StartLevel();
            ChopAndHarvest();
            // The single harvest is enough to reach the goal. The extra second lets the win
            // sequence finish its selling and saving.
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow?.name == "WinMenu", 10f));
            UnityHost.RunFor(1f);

            Assert.False(_level.Started);
            // Winning sells all wood and sugar, saves 3 stars under "Resource_Level_1" and stores
            // the level's gold as the profile's allGold. The map then shows Level1Stars3.
            Assert.Equal(0, Count("Wood") + Count("Sugar"));
            Assert.Equal(3f, Profile.GetPersistentResourceCount("Resource_Level_1"));
            Assert.Equal(Count("Gold"), Profile.GetPersistentResourceCount("allGold"));
            Assert.Equal(3, Object.FindObjectsOfType<Image>().Count(i => i.name.StartsWith("WinStar")));
            Assert.NotNull(GameObject.Find("Confetti(Clone)"));
            Click("WinToMap");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 2f));
            Assert.NotNull(GameObject.Find("Level1Stars3"));
        }

        [Fact]
        public void J41_TheCameraGlidesToTheCampScrollsAtTheEdgesAndPansOnDragInsideTheBackground()
        {
            StartLevel();
            Transform camera = Camera.main.transform;
            // The camera begins gliding toward the camp at x = -4.4. Holding the mouse on the
            // right edge for 3 s scrolls it to its limit at 4.4.
            Assert.Equal(-4.4f, camera.position.x, 2);

            UnityHost.SetMousePosition(new Vector3(Screen.width - 1, Screen.height / 2f, 0));
            UnityHost.RunFor(3f);
            Assert.Equal(4.4f, camera.position.x, 1);
            UnityHost.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            UnityHost.RunFor(0.2f);
            // A 300 px drag to the right on open background moves the camera left, from 4.4 into
            // the range 1 to 1.4.
            Drag(new Vector3(Screen.width / 2f, Screen.height / 2f, 0), new Vector3(Screen.width / 2f + 300, Screen.height / 2f, 0));
            Assert.InRange(camera.position.x, 1f, 1.4f);
            Vector3 palm = Camera.main.WorldToScreenPoint(GameObject.Find("Palm").transform.position);
            float x = camera.position.x;
            // A drag that starts over the Palm object leaves the camera exactly where it was.
            Drag(palm, palm + new Vector3(300, 0, 0));
            Assert.Equal(x, camera.position.x);
        }

        private static void Drag(Vector3 from, Vector3 to)
        {
            UnityHost.PointerOver(null);
            UnityHost.SetMousePosition(from);
            UnityHost.PressMouseButton(0);
            UnityHost.Frame();
            UnityHost.SetMousePosition(to);
            UnityHost.Frame();
            UnityHost.ReleaseMouseButton(0);
            UnityHost.Frame();
        }

        [Fact]
        public void J42_AHiddenObjectIsFoundAndCountedAndTheHighlightFollowsTheMouse()
        {
            StartLevel();
            Assert.Equal("0/3", Text("HiddenCount"));

            // Finding the parrot removes it from the scene, shows its icon, and adds 1 to both the
            // overall and the per-level hidden-object counts in the profile.
            ClickOn("HiddenParrot");
            UnityHost.Frame();
            Assert.Null(GameObject.Find("HiddenParrot"));
            Assert.Equal("Parrot", GameObject.Find("HiddenFoundIcon").GetComponent<Image>().sprite.name);
            Assert.Equal(1f, Profile.GetPersistentResourceCount("HiddenObject"));
            Assert.Equal(1f, Profile.GetPersistentResourceCount("HiddenObjectLevel_1"));
            UnityHost.SetMousePosition(Camera.main.WorldToScreenPoint(GameObject.Find("Sawmill").transform.position));
            UnityHost.RunFor(0.5f);
            // Hovering a building sets its sprite's highlight to 0.2, and moving away resets it to
            // 0, so only one building is highlighted at a time.
            Assert.Equal(0.2f, Highlight("SawmillSprite"));
            UnityHost.SetMousePosition(Camera.main.WorldToScreenPoint(GameObject.Find("Plantation").transform.position));
            UnityHost.RunFor(0.5f);
            Assert.Equal(0f, Highlight("SawmillSprite"));
            Assert.Equal(0.2f, Highlight("PlantationSprite"));
        }

        [Fact]
        public void J43_ThePalmSwaysTheParrotsShowOneColourAndTheTreeIsTinted()
        {
            StartLevel();
            Animator palm = GameObject.Find("Palm").GetComponent<Animator>();
            UnityHost.RunFor(3.1f);

            // After 3.1 s the palm's "Animation" int is 2 or 3. Only one parrot renderer is
            // present, and the tree's shared material carries the tint (0.8, 1, 0.8).
            Assert.InRange(Parameter<int>(palm, "_integers", "Animation"), 2, 3);
            Assert.Single(GameObject.Find("Parrots").GetComponentsInChildren<SpriteRenderer>());
            Assert.Equal(new Color(0.8f, 1f, 0.8f, 1f),
                UnityHost.GetField<Dictionary<int, Color>>(GameObject.Find("Tree").GetComponent<SpriteRenderer>().sharedMaterial, "m_Colors")[Shader.PropertyToID("_multiplyColor")]);
        }

        [Fact]
        public void TheMarketPriceFallsFromTheEntryPriceToTheExitPriceAtTheCap()
        {
            StartLevel();
            // Adding 12 of the second on-level resource (wood) lets the price list run to its end.
            // It falls from 6 to 2, holds 3 for five units, and ends on 2 at the cap.
            _level.ModifyResourceCount(_level.LevelConfig.OnLevelResources[1].Resource, 12);
            MarketContainer wood = GameObject.Find("WoodMarket").GetComponent<MarketContainer>();
            wood.FillingContainer();

            Assert.Equal(new[] { 6, 6, 5, 4, 4, 3, 3, 3, 3, 3, 2, 2 }, wood.GetAllPriceIndex());
        }

        [Theory]
        [InlineData(1, 29f, 3)]
        [InlineData(1, 50f, 2)]
        [InlineData(1, 61f, 1)]
        [InlineData(GameMode.Timeless, 61f, 3)]
        public void TheStarsFollowTheThreeAndOneStarTimesAndTimelessPlayGetsThree(int gameMode, float time, int stars)
        {
            StartLevel();
            // The game mode is set on the profile and the level time is written directly.
            // GetCountStar then gives 3 stars at 29 s, 2 at 50 s and 1 at 61 s in mode 1, and
            // always 3 in timeless mode.
            Profile.GameMode = gameMode;
            UnityHost.SetField(_level, "CurrentLevelTime", time);

            Assert.Equal(stars, Object.FindObjectOfType<WinMenuLevel>().GetCountStar());
        }

        [Fact]
        public void TheCameraIsKeptInsideTheBackground()
        {
            StartLevel();
            Vector2 bounds = new Vector2(28, 12);

            // CheckZoneCollider is called for a 28 by 12 background with a step of (1, 0). From x
            // = 2 it returns zero, and from x = 5 it returns the step unchanged.
            Assert.Equal(Vector2.zero, CalculateCamera.CheckZoneCollider(new Vector2(2, 0), new Vector2(1, 0), Camera.main, bounds));
            Assert.Equal(new Vector2(1, 0), CalculateCamera.CheckZoneCollider(new Vector2(5, 0), new Vector2(1, 0), Camera.main, bounds));
        }
    }
}
