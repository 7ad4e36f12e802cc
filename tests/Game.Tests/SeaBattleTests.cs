/*
 * Plays the first sea battle through its briefing and countdown and its incidents, which take deck
 * spawn points and are fixed with crew and timber. It also covers boarding pirates and bombs, the
 * crew refill, the upgrade bought on the map, and winning or losing with the saved record.
 * StartBattle writes chances in percent into the scene's pirate battle settings before the
 * briefing is closed, then lets two seconds pass so the countdown has ended. Most tests then let
 * game time pass and read the indicator texts, which show "value / max".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Example;
using Profile;
using SeaBattle;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using BattleLevel = Belmera.Game.Level.Level;

namespace Game.Tests
{
    // The first sea battle, reached from the main menu by the game's own switches, played by clicks and by letting time pass.
    public class SeaBattleTests : GameTest
    {
        /// <summary>
        /// Counts scene objects by exact name, including the "(Clone)" suffix that instantiated
        /// copies carry.
        /// </summary>
        private static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

        // Opens the battle with the incidents' chances in percent changed from the scene's, and starts it from the briefing.
        private static void StartBattle(params (string chance, float percent)[] chances)
        {
            // The fields are set after the scene loads and before StartBattle is clicked, so
            // incident generation sees the changed chances. The two seconds afterwards cover the
            // countdown.
            StartGame();
            SwitchTo(Scenes.SeaBattle1);
            foreach ((string chance, float percent) in chances)
            {
                UnityHost.SetField(SeaButtleManadger.Instance.GetPirateSeaBattle(), chance, percent);
            }
            Click("StartBattle");
            UnityHost.RunFor(2f);
        }

        /// <summary>
        /// Lowers the resource behind the named indicator through the level's own counter. As the
        /// tests show, this is enough to bring up the win or lose panel.
        /// </summary>
        private static void Damage(string indicator, float amount) =>
            BattleLevel.Instance.ModifyResourceCount(GameObject.Find(indicator).GetComponent<SeaBattle.Indicator>().Resource, -amount);

        [Fact]
        public void J53_TheBriefingSendsTheEnemyOffAndTheCountdownStartsTheBattle()
        {
            StartGame();
            SwitchTo(Scenes.SeaBattle1);
            LevelObject enemy = GameObject.Find("EnemyShip").GetComponent<LevelObject>();
            // Before Start the briefing is at full scale and the enemy idles.
            Assert.Equal(Vector3.one, GameObject.Find("BriefingPanel").transform.localScale);
            Assert.Equal("Idle", enemy.CurrentStateName);

            // Start hides the briefing and sends the enemy to its point. The countdown begins at 3
            // while the battle is not yet started.
            Click("StartBattle");
            Assert.Equal(Vector3.zero, GameObject.Find("BriefingPanel").transform.localScale);
            Assert.Equal("RunToPoint", enemy.CurrentStateName);
            Image countdown = GameObject.Find("Countdown").GetComponent<Image>();
            Assert.Equal("3", countdown.sprite.name);
            Assert.False(BattleLevel.Instance.Started);
            Assert.True(UnityHost.RunUntil(() => BattleLevel.Instance.Started, 2f));
            // When the battle starts, the countdown sits on 1, fully transparent and scaled to
            // zero.
            Assert.Equal(("1", 0f), (countdown.sprite.name, countdown.color.a));
            Assert.Equal(Vector3.zero, countdown.transform.localScale);
        }

        [Fact]
        public void J54_AnIncidentTakesASpawnPointAndTheEnemyFiresWhileTheCannonShootsBack()
        {
            // Only the shot hole has a chance; every other incident is set to zero.
            StartBattle(("shot_Hole", 100f), ("ship_Fire", 0f), ("blocage", 0f), ("grapnel", 0f));
            // The smoke clones present at this point form the baseline for the check at the end.
            int smokes = Count("CannonSmoke(Clone)");
            UnityHost.RunFor(4f);

            Transform hole = Object.FindObjectOfType<ActionSeaBattle>().transform;
            Assert.Equal("ShotHole(Clone)", hole.name);
            // The hole sits on one of the three decks, and that deck's spawn point object is gone
            // while the hole holds it.
            Assert.Contains(new[] { "Deck1", "Deck2", "Deck3" }, deck => GameObject.Find(deck).transform.position == hole.position &&
                GameObject.Find(deck + "Point") == null);
            // After four seconds the ship is at 85 of 100 and the enemy at 180 of 200.
            Assert.Equal("85 / 100", Text("HpIndicatorText"));
            // A gun's Shot trigger is looked up by its hash in the animator's private _bools
            // dictionary.
            Assert.Contains(Object.FindObjectsOfType<Animator>(), gun => UnityHost.GetField<Dictionary<int, bool>>(gun, "_bools").ContainsKey(Animator.StringToHash("Shot")));
            Assert.NotNull(GameObject.Find("CannonShot"));
            Assert.Equal("180 / 200", Text("EnemyHpIndicatorText"));
            // The smoke from these shots is gone again 3.2 seconds later.
            UnityHost.RunFor(3.2f);
            Assert.Equal(smokes, Count("CannonSmoke(Clone)"));
        }

        [Fact]
        public void J54_AClickedIncidentIsFixedByASailorForItsCostsAndLeavesItsSpawnPoint()
        {
            StartBattle(("shot_Hole", 100f), ("ship_Fire", 0f), ("blocage", 0f), ("grapnel", 0f), ("generation_2_Time", 100f));
            UnityHost.RunFor(4f);
            LevelObject hole = GameObject.Find("ShotHole(Clone)").GetComponent<LevelObject>();
            // The deck whose spawn point is missing is the one the hole took.
            string deck = new[] { "Deck1", "Deck2", "Deck3" }.First(name => GameObject.Find(name + "Point") == null);
            ClickOn("ShotHole(Clone)");
            // Clicking the hole sends a sailor and takes its costs at once: timber goes from 20 to
            // 16 and crew from 10 to 8.
            Assert.Equal(("16 / 20", "8 / 10"), (Text("TimberIndicatorText"), Text("CrewIndicatorText")));
            Assert.True(UnityHost.RunUntil(() => hole.CurrentStateName == "Fixed", 4f));
            // A fixed hole drops a coin.
            Assert.NotNull(GameObject.Find("Coin(Clone)"));
            UnityHost.RunFor(0.6f);
            // Unity's == treats the destroyed hole as null, and the deck's spawn point is back.
            Assert.True(hole == null && GameObject.Find(deck + "Point") != null);
            // With the hole fixed the ship is at 95 of 100.
            Assert.Equal("95 / 100", Text("HpIndicatorText"));
        }

        [Fact]
        public void J55_AReleasedGrapnelSendsItsPiratesAway()
        {
            // The grapnel keeps the scene's chance while the listed incidents are at zero, and a
            // pirate arrives within nine seconds.
            StartBattle(("shot_Hole", 0f), ("ship_Fire", 0f), ("blocage", 0f), ("shipboard_Hole", 0f), ("flood", 0f));
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Pirate(Clone)") != null, 9f));
            // Releasing the grapnel removes it and its pirate.
            ClickOn("Grapnel(Clone)");
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Grapnel(Clone)") == null, 5f));
            Assert.Null(GameObject.Find("Pirate(Clone)"));
        }

        [Fact]
        public void J55_APirateBoardsFromTheGrapnelFallsAfterThreeClicksAndHisBombGoesOff()
        {
            StartBattle(("shot_Hole", 0f), ("ship_Fire", 0f), ("blocage", 0f), ("shipboard_Hole", 0f), ("flood", 0f));
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Pirate(Clone)") != null, 9f));
            Assert.NotNull(GameObject.Find("Grapnel(Clone)"));
            ClickOn("Pirate(Clone)");
            ClickOn("Pirate(Clone)");
            // Two clicks leave a third of the pirate's health bar, so a pirate takes three hits.
            Assert.Equal(1f / 3f, GameObject.Find("PirateHp").GetComponent<Image>().fillAmount, 3);

            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Bomb(Clone)") != null, 3f));
            // The hit points are read before the bomb goes off. 0.2 seconds after the bomb is gone
            // the ship has lost 25, so 85 / 100 would become 60 / 100.
            string hp = Text("HpIndicatorText");
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Bomb(Clone)") == null, 4f));
            UnityHost.RunFor(0.2f);
            Assert.Equal(int.Parse(hp.Split(' ')[0]) - 25 + " / 100", Text("HpIndicatorText"));
            // The third click removes the pirate.
            ClickOn("Pirate(Clone)");
            Assert.Null(GameObject.Find("Pirate(Clone)"));
        }

        [Fact]
        public void J56_IndicatorsFollowTheShipsAndABlockedCrewsEnergyRefillsToTheFull()
        {
            // Hull and timber start full. With blocage at 100 the crew drops to 6 of 10 within 4.5
            // seconds, then refills by 2 at most 1.1 seconds apart up to 10.
            StartBattle(("shot_Hole", 0f), ("ship_Fire", 0f), ("blocage", 100f), ("grapnel", 0f));
            Assert.Equal(("100 / 100", "20 / 20"), (Text("HpIndicatorText"), Text("TimberIndicatorText")));
            Assert.True(UnityHost.RunUntil(() => Text("CrewIndicatorText") == "6 / 10", 4.5f));
            Assert.Equal("180 / 200", Text("EnemyHpIndicatorText"));
            Assert.True(UnityHost.RunUntil(() => Text("CrewIndicatorText") == "8 / 10", 1.1f));
            Assert.True(UnityHost.RunUntil(() => Text("CrewIndicatorText") == "10 / 10", 1.1f));
        }

        [Fact]
        public void J56_AnUpgradeBoughtOnTheMapArmsTheBattleShipsSecondCannon()
        {
            StartGame();
            // One upgrade applied on the map arms Cannon2 in the battle.
            Profile.SavePersistentResourceCount("ShipUpgrade", 1);
            SwitchTo(Scenes.LevelMap);
            Click("UpgradeShip");
            SwitchTo(Scenes.SeaBattle1);
            Assert.NotNull(GameObject.Find("Cannon2"));
            Click("StartBattle");
            UnityHost.RunFor(5.2f);
            // With both cannons the enemy is at 160 of 200 after 5.2 seconds; the single-cannon
            // tests above read 180.
            Assert.Equal("160 / 200", Text("EnemyHpIndicatorText"));
        }

        [Fact]
        public void J57_ABattleLeftAloneIsLostAndItsSilencedCannonsLeaveTheEnemyAfloat()
        {
            // With the scene's own chances and no clicks, the battle is lost within 35 seconds.
            // Twenty more seconds keep the lose panel up and the enemy in RunToPoint.
            StartBattle();
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow?.name == "LosePanel", 35f));
            UnityHost.RunFor(20f);
            Assert.Equal("LosePanel", Window.CurrentWindow.name);
            Assert.Equal("RunToPoint", GameObject.Find("EnemyShip").GetComponent<LevelObject>().CurrentStateName);
        }

        [Fact]
        public void J57_SinkingTheEnemyWinsSavesTheRecordForTheMapAndUnlocksTheBattleTrophy()
        {
            // With no incidents the cannons sink the enemy. The win percentage, at least 40, is
            // saved as the sea battle record and shown as "N %".
            StartBattle(("shot_Hole", 0f), ("ship_Fire", 0f), ("blocage", 0f), ("grapnel", 0f));
            Assert.True(UnityHost.RunUntil(() => Window.CurrentWindow?.name == "WinPanel", 35f));
            float record = Profile.GetPersistentResourceCount("Resource_SeaBattle_1");
            Assert.True(record >= 40);
            Assert.Equal(record + " %", Text("WinPercent"));
            // Winning also sets Achieve_BattleShip to 100.
            Assert.Equal(100, Profile.GetPersistentResourceCount("Achieve_BattleShip"));

            Click("WinPanelToMap");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 2f));
            // The map shows the same record without the space.
            Assert.Equal(record + "%", Text("SeaBattle1Record"));
        }

        [Fact]
        public void J57_AWreckedShipLosesStopsTheIncidentsAndRestartReplaysTheBattle()
        {
            StartBattle(("grapnel", 0f));
            // Taking the full 100 hit points loses the battle within half a second, and ten
            // seconds later no incident is left.
            Damage("HpIndicator", 100);
            UnityHost.RunFor(0.5f);
            Assert.Equal("LosePanel", Window.CurrentWindow.name);
            UnityHost.RunFor(10f);
            Assert.Empty(Object.FindObjectsOfType<ActionSeaBattle>());

            // Restart reloads the battle at full health with the briefing shown again.
            Click("LoseRestart");
            Assert.True(UnityHost.RunUntil(() => Text("HpIndicatorText") == "100 / 100", 2f));
            Assert.Equal(Vector3.one, GameObject.Find("BriefingPanel").transform.localScale);
        }

        [Fact]
        public void ChancesPickTheIncidentATakenPointIsNotUsedTwiceAndTheSecondGenerationFallsBackToRandom()
        {
            // Every chance is 0 except ship_Fire, which is 100.
            StartBattle(("shot_Hole", 0f), ("ship_Fire", 100f), ("blocage", 0f), ("shipboard_Hole", 0f), ("flood", 0f), ("grapnel", 0f));
            UnityHost.RunFor(13f);
            ActionSeaBattle[] incidents = Object.FindObjectsOfType<ActionSeaBattle>();
            // After 13 seconds exactly one fire exists, along with a shipboard hole or a flood
            // despite their zero chance, and no shot hole or blockage.
            Assert.Equal(1, incidents.Count(incident => incident.name == "ShipFire(Clone)"));
            Assert.Contains(incidents, incident => incident.name == "ShipboardHole(Clone)" || incident.name == "Flood(Clone)");
            Assert.DoesNotContain(incidents, incident => incident.name == "ShotHole(Clone)" || incident.name == "Blocage(Clone)");
        }

        [Fact]
        public void AWinBelowTheRecordKeepsItButClearsTheIncidentsAndSavesABetterOneReplacesIt()
        {
            StartBattle(("shot_Hole", 100f), ("ship_Fire", 0f), ("blocage", 0f), ("grapnel", 0f));
            // The record of 95 is saved after the battle has started.
            Profile.SavePersistentResourceCount("Resource_SeaBattle_1", 95);
            UnityHost.RunFor(4f);
            // The hole leaves the ship at 85, so sinking the enemy wins with 85 %. That is below
            // 95, so the record stays, incidents are cleared, and a profile file still holds the
            // record key.
            Damage("EnemyHpIndicator", 200);
            UnityHost.RunFor(0.5f);
            Assert.Equal("85 %", Text("WinPercent"));
            Assert.Equal(95, Profile.GetPersistentResourceCount("Resource_SeaBattle_1"));
            Assert.Empty(Object.FindObjectsOfType<ActionSeaBattle>());
            Assert.Contains(Directory.GetFiles(ProfileManager.ProfilesPath), file => File.ReadAllText(file).Contains("Resource_SeaBattle_1"));

            // Restart waits for full health and half a second before the briefing is started
            // again. An undamaged win at 100 % then replaces the record of 95.
            Click("WinRestart");
            Assert.True(UnityHost.RunUntil(() => Text("HpIndicatorText") == "100 / 100", 2f));
            UnityHost.RunFor(0.5f);
            Click("StartBattle");
            UnityHost.RunFor(2f);
            Damage("EnemyHpIndicator", 200);
            UnityHost.RunFor(0.5f);
            Assert.Equal(100, Profile.GetPersistentResourceCount("Resource_SeaBattle_1"));
        }
    }
}
