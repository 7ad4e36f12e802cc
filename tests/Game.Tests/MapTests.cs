/*
 * Drives the level map, its trophy and upgrade screens and the mosaic scene through simulated
 * mouse input, after seeding the player's persistent resource counters. OpenMap seeds the counters
 * and then loads the map, so each map test asserts on state the scene built from those values as
 * it loaded. ScreenPoint, MouseTo and Drag turn object names into screen positions and pointer
 * moves. Each pointer step runs a frame, so the game reacts before the next assertion.
 */
using System.Linq;
using Belmera.Common.Profiles;
using Example;
using Mosaic;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The level map, its meta screens and the mosaic, reached from the main menu by the game's own switches.
    public class MapTests : GameTest
    {
        /// <summary>
        /// Counters are written after StartGame and before the switch, so they are already in the
        /// profile when the map scene loads.
        /// </summary>
        private static void OpenMap(params (string resource, float count)[] counters)
        {
            StartGame();
            foreach ((string resource, float count) in counters)
            {
                Profile.SavePersistentResourceCount(resource, count);
            }
            SwitchTo(Scenes.LevelMap);
        }

        /// <summary>
        /// Projects the named object's world position through the main camera, so the result
        /// changes when a test moves the camera, as the trophy tests do before hovering.
        /// </summary>
        private static Vector3 ScreenPoint(string name) => Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);

        /// <summary>
        /// One frame after moving the pointer lets hover handlers see the new position before the
        /// caller reads a tooltip.
        /// </summary>
        private static void MouseTo(string name)
        {
            UnityHost.SetMousePosition(ScreenPoint(name));
            UnityHost.Frame();
        }

        [Fact]
        public void J48_NodesShowTheirStateFromTheProfile()
        {
            // Level 1 has 2 stars, sea battle 1 has 75 and the expedition has two collected items.
            // The next node, Level 2, becomes the selected one, and with 2 of 3 items no chest
            // appears.
            OpenMap(("Resource_Level_1", 2), ("Resource_SeaBattle_1", 75), ("Expedition_1_Collected", 2));

            Assert.NotNull(GameObject.Find("Level1Stars2"));
            Assert.Equal("Select", GameObject.Find("Level2Mark").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("75%", Text("SeaBattle1Record"));
            Assert.Equal("2/3", Text("Expedition1Count"));
            Assert.Equal("Complete", GameObject.Find("Comics1Mark").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Null(GameObject.Find("Chest"));
            Assert.Equal("Level 2", Text("SelectedLevel"));
        }

        [Fact]
        public void J48_HoverShowsTheTooltipAClickChoosesAndStartLoadsTheLevel()
        {
            OpenMap(("Resource_Level_1", 3), ("HiddenObjectLevel_1", 1));
            MouseTo("Level1");
            Assert.Equal("Level 1", Text("MapTooltipText"));
            Assert.Equal("The hidden object is found", Text("HiddenObjectText"));
            Vector2 corner = Vector2.zero;
            // A 100 by 60 tooltip anchored at (10, 10) is expected to come back with its corner at
            // (60, 40), written through the ref argument.
            ScreenLimiterUI.Instance.CalculatePositionLimiter(new GameObject("Tip").transform, new Vector3(10, 10, 0), 100, 60, ref corner);
            Assert.Equal(new Vector2(60, 40), corner);

            ClickOn("SeaBattle1");
            Assert.Equal("Sea battle 1", Text("SelectedLevel"));
            Assert.NotNull(GameObject.Find("SeaBattle1Selected"));
            Assert.Null(GameObject.Find("Level2Selected"));
            // Start changes scenes over time, so the test polls for up to one second of game time
            // instead of checking at once.
            Click("StartLevel");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.SeaBattle1, 1f));
        }

        [Fact]
        public void ALockedNodeCannotBeChosen()
        {
            // With no counters only Level 1 is open. Clicking Level 2 keeps Level 1 selected, and
            // the locked node's collider is off.
            OpenMap();
            ClickOn("Level2");
            Assert.Equal("Level 1", Text("SelectedLevel"));
            Assert.False(GameObject.Find("Level2").GetComponent<BoxCollider2D>().enabled);
        }

        [Fact]
        public void J48_J51_AFinishedExpeditionsChestPaysOneUpgradeOnceUpToTheCap()
        {
            // Three collected items finish the expedition and show the chest, with ShipUpgrade and
            // Ship both starting at 9.
            OpenMap(("Resource_Level_1", 3), ("Expedition_1_Collected", 3), ("ShipUpgrade", 9), ("Ship", 9));
            Assert.NotNull(GameObject.Find("Chest"));
            // Two seconds let the chest pay out: ShipUpgrade goes from 9 to 10 and the upgrade
            // indicator appears.
            UnityHost.RunFor(2f);
            Assert.Equal(10, Profile.GetPersistentResourceCount("ShipUpgrade"));
            Assert.NotNull(GameObject.Find("UpgradeIndicator"));

            // Reloading the map with the same profile pays nothing more, so the counter stays at
            // 10.
            SwitchTo(Scenes.LevelMap);
            UnityHost.RunFor(2f);
            Assert.Equal(10, Profile.GetPersistentResourceCount("ShipUpgrade"));
        }

        [Fact]
        public void J49_CollectorLevelsAreAnnouncedOnceAndOpenAfterTheSecondLevelIsWon()
        {
            StartGame();
            SwitchTo(Scenes.Level2);
            // The briefing and three dialog pages must be clicked away before the level's
            // buildings take input.
            Click("BriefingGo");
            Click("DialogNext");
            Click("DialogNext");
            Click("DialogNext");
            // No UI element is left under the pointer; then the mouse is placed over the hut, and
            // half a second passes before the tooltip is read.
            UnityHost.PointerOver(null);
            UnityHost.SetMousePosition(ScreenPoint("FishingHut"));
            UnityHost.RunFor(0.5f);
            Assert.Equal("Catch fish + 10", TooltipText("Tooltip"));
            // Only images that have a sprite are compared, so empty images in the tooltip do not
            // count.
            Assert.Equal(new[] { "TooltipBack", "Gold" }, GameObject.Find("Tooltip").GetComponentsInChildren<UnityEngine.UI.Image>().Select(image => image.sprite?.name).Where(name => name != null));
            ClickOn("Sawmill");
            ClickOn("FishingHut");
            // Building the sawmill and the fishing hut wins the level, and the win window may take
            // up to ten seconds to appear.
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow?.name == "WinMenu", 10f));
            Click("WinToMap");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 2f));
            // Winning Level 2 opens the collector announcement on the map, with the first
            // collector node shown and no CollectorPath object.
            Assert.Equal("CollectorUnlocked", Window.CurrentWindow.name);
            Assert.NotNull(GameObject.Find("Collector1"));
            Assert.Null(GameObject.Find("CollectorPath"));
            Click("CollectorUnlockedOk");
            // After OK, loading the map again opens no window, so the announcement comes only
            // once.
            SwitchTo(Scenes.LevelMap);
            Assert.Null(Window.CurrentWindow);
        }

        [Fact]
        public void J50_TrophiesShowWhenTheirCountersReachTheGoalWithTheirTooltips()
        {
            // Three stars on Level 1 and two on Level 2 reach the Seaman goal and set
            // Achieve_Seaman to 100, while the Navigator trophy stays hidden.
            OpenMap(("Resource_Level_1", 3), ("Resource_Level_2", 2));
            Assert.NotNull(GameObject.Find("SeamanTrophy"));
            Assert.Null(GameObject.Find("NavigatorTrophy"));
            Assert.Equal(100, Profile.GetPersistentResourceCount("Achieve_Seaman"));

            // Moving the camera down to y = -6 brings the trophies on screen. It must happen
            // before MouseTo, which projects through this camera.
            Camera.main.transform.position = new Vector3(0, -6, -10);
            MouseTo("Admiral");
            Assert.Equal(("Admiral", "1 / 2"), (Text("TrophyName"), Text("TrophyCount")));
            MouseTo("Scout");
            Assert.Equal(("Scout", "0 / 3"), (Text("TrophyName"), Text("TrophyCount")));
            // Moving the pointer to the screen origin, off every trophy, hides the tooltip after
            // one frame.
            UnityHost.SetMousePosition(Vector3.zero);
            UnityHost.Frame();
            Assert.Null(GameObject.Find("TrophyTooltipPanel"));
        }

        [Fact]
        public void J50_AnAchievementPopsUpInALevelWhenItsCountersReachTheGoal()
        {
            StartGame();
            // The counter is saved before Level 2 loads, so the achievement popup shows as the
            // scene opens.
            Profile.SavePersistentResourceCount("Plantation_tasks", 1);
            SwitchTo(Scenes.Level2);
            Assert.Equal("Enterpriser", Text("AchievementHeading"));
            Assert.Equal("EnterpriserTrophy", GameObject.Find("AchievementIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal(100, Profile.GetPersistentResourceCount("Achieve_Enterpriser"));
            // The popup's description is kept so it can be compared with the trophy tooltip on the
            // map.
            string description = Text("AchievementDescription");
            UnityHost.RunFor(2f);
            // HudTests.Parameter reads the animator's stored bool, which shows that OpenAchieves
            // set Open.
            Object.FindObjectOfType<Achieves.AchievesUnloced>().OpenAchieves();
            UnityHost.RunFor(1.5f);
            Assert.True(HudTests.Parameter<bool>(GameObject.Find("AchievementAnimation").GetComponent<Animator>(), "_bools", "Open"));

            SwitchTo(Scenes.LevelMap);
            Camera.main.transform.position = new Vector3(0, -6, -10);
            MouseTo("Enterpriser");
            Assert.NotNull(GameObject.Find("EnterpriserTrophy"));
            Assert.Equal(("Enterpriser", description, "1 / 1"), (Text("TrophyName"), Text("TrophyDescription"), Text("TrophyCount")));
        }

        [Fact]
        public void J51_EarnedUpgradesAreAppliedOneByOneToTheShip()
        {
            // Two upgrades are earned. Each UpgradeShip click applies one, raising Ship and
            // changing the sail sprite.
            OpenMap(("ShipUpgrade", 2));
            Assert.NotNull(GameObject.Find("UpgradeIndicator"));
            Click("UpgradeShip");
            Assert.Equal(("Sail1", 1f), (GameObject.Find("Sail").GetComponent<SpriteRenderer>().sprite.name, Profile.GetPersistentResourceCount("Ship")));
            Click("UpgradeShip");
            Assert.Equal("Sail2", GameObject.Find("Sail").GetComponent<SpriteRenderer>().sprite.name);
            // With no upgrades left the button is gone.
            Assert.Null(GameObject.Find("UpgradeShip"));
        }

        [Fact]
        public void J52_APieceTurnedUprightAndDraggedHomeSnapsIntoPlaceButNotAwayFromHome()
        {
            StartGame();
            SwitchTo(Scenes.Mosaic);
            MosaicPiece piece = GameObject.Find("Piece4").GetComponent<MosaicPiece>();
            Assert.NotEqual(GameObject.Find("Slot4").transform.position, piece.transform.position);
            // Each click turns the piece. The loop stops once it stands at 180 degrees and gives
            // up after four clicks.
            for (int clicks = 0; clicks < 4 && piece.transform.eulerAngles.z != 180f; clicks++)
            {
                ClickOn("Piece4");
            }

            // Dropped on the wrong slot, the piece reads 90 degrees and keeps its collider, so it
            // stays movable.
            Drag("Piece4", "Slot3");
            Assert.Equal(90f, piece.transform.eulerAngles.z);
            Assert.True(piece.GetComponent<PolygonCollider2D>().enabled);
            // Dropped on its own slot, it takes the slot's exact position and its collider is
            // switched off.
            Drag("Piece4", "Slot4");
            Assert.Equal(GameObject.Find("Slot4").transform.position, piece.transform.position);
            Assert.False(piece.GetComponent<PolygonCollider2D>().enabled);
        }

        /// <summary>
        /// The press gets a frame with the pointer still on the piece. MouseTo's own frame then
        /// moves it before the release is seen.
        /// </summary>
        private static void Drag(string from, string to)
        {
            MouseTo(from);
            UnityHost.PressMouseButton(0);
            UnityHost.Frame();
            MouseTo(to);
            UnityHost.ReleaseMouseButton(0);
            UnityHost.Frame();
        }
    }
}
