/*
 * Drives the first level through UnityHost. OpenLevel starts the game, loads the level scene,
 * dismisses the briefing and caches the Level singleton and its first on-level resource as gold.
 * StartLevel then waits for two colonists and an idle camp; the first test's cancel, which brings
 * gold back to 60, shows the gold right after the start. Each test clicks buildings or UI,
 * advances time with RunFor or RunUntil, and checks the task queue, gold, tooltips, sprites and
 * state names. RunUntil gives false on timeout, so each wait sits inside Assert.True.
 */
using System.Linq;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameLevel = Belmera.Game.Level.Level;

namespace Game.Tests
{
    // The map's first level, started from its briefing, played by clicks on its buildings and buttons.
    public class BuildingsTests : GameTest
    {
        /// <summary>
        /// Set by OpenLevel and null until then, so every helper that reads _level or Gold needs
        /// OpenLevel or StartLevel first.
        /// </summary>
        private GameLevel _level;
        private Resource _gold;

        private void OpenLevel()
        {
            StartGame();
            SwitchTo(Scenes.Level1);
            // The briefing must be clicked away before Level.Instance is read; gold is entry 0 of
            // the on-level resources, and later tests read entries 1 to 3 by index.
            UnityHost.Click(GameObject.Find("BriefingGo"));
            _level = GameLevel.Instance;
            _gold = _level.LevelConfig.OnLevelResources[0].Resource;
        }

        private void StartLevel()
        {
            OpenLevel();
            // Waits up to 6 s for two Colonist clones and for every object named ColonialCamp to
            // be Idle; objects with other names pass the All check.
            Assert.True(UnityHost.RunUntil(() => Colonists().Length == 2 && _level.LevelObjects.All(o => o.name != "ColonialCamp" || o.CurrentStateName == "Idle"), 6f));
        }

        /// <summary>
        /// Only prefab instances carry the (Clone) suffix, so this counts colonists spawned at run
        /// time, hired ones included.
        /// </summary>
        private static LevelObject[] Colonists() => Object.FindObjectsOfType<LevelObject>().Where(o => o.name == "Colonist(Clone)").ToArray();

        /// <summary>
        /// GameObject.Find gives null for a missing name, so this throws instead of returning null.
        /// </summary>
        private static LevelObject Find(string name) => GameObject.Find(name).GetComponent<LevelObject>();

        private float Gold => _level.GetResourceCount(_gold);

        /// <summary>
        /// Each entry is initiator name, a space, then task name, in queue order, e.g. "Sawmill
        /// Chop".
        /// </summary>
        private static string[] Queue() => TaskManager.Instance.TasksQueue.Select(t => t.Initiator.name + " " + t.Task.name).ToArray();

        [Fact]
        public void J30_AClickOnABuildingQueuesItsTaskAndASecondClickCancelsIt()
        {
            StartLevel();

            ClickOn("Sawmill");
            Assert.Equal(new[] { "Sawmill Chop" }, Queue());
            // Queueing Chop takes 5 gold (60 to 55); a second click on the same building empties
            // the queue and refunds the 5.
            Assert.Equal(55, Gold);
            ClickOn("Sawmill");

            Assert.Empty(Queue());
            Assert.Equal(60, Gold);
        }

        [Fact]
        public void ABlockedPathShowsItsStepsAndTheNoPathTooltipAndTooLittleGoldTheNoResourcesTooltip()
        {
            StartLevel();
            Transform path = GameObject.Find("ParentPath").transform;

            ClickOn("GoldMine");

            Assert.Empty(Queue());
            // While the path is blocked nothing is queued and the tooltip names the missing path.
            Assert.Equal("No path leads there", TooltipText("Tooltip"));
            Assert.True(UnityHost.RunUntil(() => path.GetComponentsInChildren<Transform>().Any(step => step.name == "BlockedStep(Clone)"), 1f));
            Assert.Contains(path.GetComponentsInChildren<Transform>(), step => step.name == "FreeStep(Clone)");
            // The cross that marks the block lies between y = -2 and the Rubble's y.
            Assert.InRange(path.GetComponentsInChildren<Transform>().Single(step => step.name == "Cross(Clone)").position.y, -2f, GameObject.Find("Rubble").transform.position.y);
            Assert.True(UnityHost.RunUntil(() => path.childCount == 0, 2f));
            // 60 - 58 leaves 2 gold, so the Sawmill's 5-gold task is short by 3, the number the
            // tooltip shows.
            _level.ModifyResourceCount(_gold, -58);
            ClickOn("Sawmill");
            Assert.Empty(Queue());
            Assert.Equal("Not enough resources 3", TooltipText("Tooltip"));
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Tooltip") == null, 2f));
        }

        [Fact]
        public void J30_TheIncomeTooltipShowsWhatTheWorkPays()
        {
            StartLevel();

            // A null target reaches SetUiUnderPointer as a null array, which clears the UI list,
            // so the hover falls to the sawmill under the mouse set next.
            UnityHost.PointerOver(null);
            UnityHost.SetMousePosition(Camera.main.WorldToScreenPoint(GameObject.Find("Sawmill").transform.position));
            UnityHost.RunFor(0.5f);
            Assert.Equal("Chop wood 5 + 5", TooltipText("Tooltip"));
            ClickOn("Sawmill");
            Assert.True(UnityHost.RunUntil(() => Queue().Length == 0, 8f));
            // Once the queue empties, resource 1 has gained 5 and the 5 gold paid for the task
            // stays spent.
            Assert.Equal(5, _level.GetResourceCount(_level.LevelConfig.OnLevelResources[1].Resource));
            Assert.Equal(55, Gold);
        }

        [Fact]
        public void ClearingTheRubbleOpensThePathToTheMineWhoseFearTotemSendsTheDiggerBackAfraid()
        {
            StartLevel();

            ClickOn("Rubble");
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("Rubble") == null, 15f));
            Assert.Equal(1, Profile.GetPersistentResourceCount("MosaicPart1"));
            ClickOn("GoldMine");
            Assert.Equal(new[] { "GoldMine Dig" }, Queue());
            // Only the colonist sent to dig is busy, so Single picks him and fails if two are.
            LevelObject digger = Colonists().Single(c => c.CurrentStateName != "Idle");
            Assert.True(UnityHost.RunUntil(() => digger.CurrentStateName == "Run_To_Base_Fear", 10f));

            // In the fear state his first child is shown and his task has left the queue; the
            // child is hidden again once he is Idle.
            Assert.True(digger.transform.GetChild(0).gameObject.activeSelf);
            Assert.Empty(Queue());
            Assert.Equal(50, Gold);
            Assert.True(UnityHost.RunUntil(() => digger.CurrentStateName == "Idle", 10f));
            Assert.False(digger.transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void J31_TheTaskMenuOpensWithItsPricesAndTooltipsAndAButtonQueuesItsTask()
        {
            StartLevel();
            // Set to 10 first; the last assertion checks that the harvest leaves this profile
            // count unchanged.
            Profile.SavePersistentResourceCount("Plantation_tasks", 10);
            int tutorialClicks = 0;
            // Counts every TutorialEvent raised; opening the plantation menu is expected to raise
            // two.
            Belmera.Common.Events.EventManager.Instance.AddEventListener<global::Level.Tutorial.TutorialEvent>(e => tutorialClicks++);

            ClickOn("Plantation");
            UnityHost.RunFor(0.5f);
            Assert.Equal(2, tutorialClicks);
            // Assert.Equal goes through Vector3.Equals, exact per component, so the button must be
            // at exactly scale one after the half second.
            Assert.Equal(Vector3.one, GameObject.Find("HarvestButton").transform.localScale);
            Assert.Equal("10", GameObject.Find("HarvestPrice").GetComponent<TMP_Text>().text);
            Assert.Equal("20", GameObject.Find("ReplantPrice").GetComponent<TMP_Text>().text);
            UnityHost.PointerOver(GameObject.Find("ReplantButton"));
            UnityHost.RunFor(0.5f);
            Assert.Equal("Replant the field Costs: 1 20 Income: + 4", TooltipText("TaskTooltip"));
            UnityHost.Click(GameObject.Find("HarvestButton"));

            Assert.Equal(new[] { "Plantation Harvest" }, Queue());
            // The harvest costs the 10 shown in HarvestPrice: 60 gold drops to 50.
            Assert.Equal(50, Gold);
            // The check shows while the task is queued and is hidden once the queue has emptied.
            Assert.True(GameObject.Find("PlantationCheck").GetComponent<Image>().enabled);
            Assert.True(UnityHost.RunUntil(() => Queue().Length == 0, 15f));
            Assert.False(GameObject.Find("PlantationCheck").GetComponent<Image>().enabled);
            Assert.Equal(4, _level.GetResourceCount(_level.LevelConfig.OnLevelResources[2].Resource));
            Assert.Equal(10, Profile.GetPersistentResourceCount("Plantation_tasks"));
        }

        [Fact]
        public void J32_TheStartStopButtonStartsStopsAndRestartsTheDistillery()
        {
            StartLevel();
            LevelObject distillery = Find("Distillery");
            Button button = GameObject.Find("DistilleryStartStop").GetComponent<Button>();

            // Gives the distillery 4 of resource 2 to work with; the stall test below starts it
            // without this.
            _level.ModifyResourceCount(_level.LevelConfig.OnLevelResources[2].Resource, 4);
            UnityHost.Click(button.gameObject);
            // The sprite names what the next click does: Stop while running, Start while stopped.
            Assert.Equal("Stop", button.image.sprite.name);
            Assert.Equal(new[] { "Distillery Tend" }, Queue());
            Assert.True(UnityHost.RunUntil(() => distillery.CurrentStateName == "Working_Repeat", 10f));
            Assert.Equal("Producing", GameObject.Find("DistilleryBar").GetComponent<Image>().sprite.name);
            UnityHost.Click(button.gameObject);
            // Stopping takes effect within the click, with no frame run.
            Assert.Equal("Stop", distillery.CurrentStateName);
            Assert.Equal("Start", button.image.sprite.name);
            UnityHost.RunFor(1f);
            UnityHost.Click(button.gameObject);

            Assert.Equal("Stop", button.image.sprite.name);
            // After a restart the state reached is Working, not Working_Repeat as after the first
            // start.
            Assert.True(UnityHost.RunUntil(() => distillery.CurrentStateName == "Working", 10f));
        }

        [Fact]
        public void TheBarsFollowWorkAndProductionAndAStalledProducerGetsAnArrow()
        {
            // OpenLevel only, so the camp is still producing its first colonists and its Progress
            // can be watched.
            OpenLevel();
            ObjectProducerComponent camp = Object.FindObjectOfType<ObjectProducerComponent>();
            Image colonistFill = GameObject.Find("ColonistFill").GetComponent<Image>();

            Assert.True(UnityHost.RunUntil(() => camp.Progress > 0.5f, 2f));
            // Read in the same frame, the fill equals the camp's progress exactly.
            Assert.Equal(camp.Progress, colonistFill.fillAmount);
            Assert.Equal("Stalled", GameObject.Find("TavernBar").GetComponent<Image>().sprite.name);
            // FindObjectOfType returns a single UIFollow, so this expects the one found to target
            // the stalled tavern's bar; target is read by reflection.
            Assert.Same(GameObject.Find("TavernBar"), UnityHost.GetField<GameObject>(Object.FindObjectOfType<UIFollow>(), "target"));
            Assert.True(UnityHost.RunUntil(() => Colonists().Length == 2, 5f));
            ClickOn("Sawmill");
            Image sawmillFill = GameObject.Find("SawmillFill").GetComponent<Image>();
            // The sawmill's fill is shown only while work runs and is hidden within 3 s after
            // passing half.
            Assert.True(UnityHost.RunUntil(() => sawmillFill.enabled && sawmillFill.fillAmount > 0.5f, 5f));
            Assert.True(UnityHost.RunUntil(() => !sawmillFill.enabled, 3f));
        }

        [Fact]
        public void J32_TheDistilleryStallsWithoutSugarAndTheTavernWorksAgainWhenRumComes()
        {
            StartLevel();
            LevelObject tavern = Find("Tavern");
            Assert.Equal("Stop", tavern.CurrentStateName);

            UnityHost.Click(GameObject.Find("DistilleryStartStop"));
            // Without resource 2 the distillery's bar turns Stalled, and within a second every
            // colonist is Idle.
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("DistilleryBar").GetComponent<Image>().sprite?.name == "Stalled", 10f));
            Assert.True(UnityHost.RunUntil(() => Colonists().All(colonist => colonist.CurrentStateName == "Idle"), 1f));
            // Any arrow may match, since more than one UIFollow can exist here.
            Assert.Contains(Object.FindObjectsOfType<UIFollow>(), arrow => UnityHost.GetField<GameObject>(arrow, "target") == GameObject.Find("DistilleryBar"));
            _level.ModifyResourceCount(_gold, -10);
            _level.ModifyResourceCount(_level.LevelConfig.OnLevelResources[3].Resource, 2);
            // After taking 10 gold and adding 2 of resource 3, gold must reach 54 with the tavern
            // stopped and resource 3 used up, within 3 s.
            Assert.True(UnityHost.RunUntil(() => Gold == 54 && tavern.CurrentStateName == "Stop", 3f));
            Assert.Equal(0, _level.GetResourceCount(_level.LevelConfig.OnLevelResources[3].Resource));
        }

        [Fact]
        public void J33_AColonistIsHiredWithGoldAndComesOutOfTheCamp()
        {
            StartLevel();
            Assert.Equal("2", GameObject.Find("ColonistCount").GetComponent<TMP_Text>().text);

            ClickOn("ColonialCamp");
            UnityHost.RunFor(0.5f);
            UnityHost.Click(GameObject.Find("HireColonist"));
            // Hiring costs 20: 60 gold drops to 40 and the camp shows +1 coming.
            Assert.Equal(40, Gold);
            Assert.Equal("+1", GameObject.Find("ColonistsComing").GetComponent<TMP_Text>().text);
            Assert.True(UnityHost.RunUntil(() => Colonists().Length == 3, 3f));

            Assert.Equal("3", GameObject.Find("ColonistCount").GetComponent<TMP_Text>().text);
            // The cast drops z, and Assert.Equal uses Vector2.Equals, exact rather than the
            // tolerant ==, so the newest colonist must stand at exactly (-8, -2).
            Assert.Equal(new Vector2(-8, -2), (Vector2)Colonists().Last().transform.position);
        }

        [Fact]
        public void J33_OrderingAReplantHexesTheColonistsAtWorkWhoseTasksAreCancelledAndRefunded()
        {
            StartLevel();
            ClickOn("Sawmill");
            LevelObject worker = Colonists().Single(c => c.CurrentStateName != "Idle");
            // Waits until work has started, so the replant below hits a colonist at work.
            Assert.True(UnityHost.RunUntil(() => Find("Sawmill").GetComponent<Belmera.Game.LevelObject.Components.Work.WorkComponent>().WorkStarted, 5f));

            ClickOn("Plantation");
            UnityHost.RunFor(0.5f);
            UnityHost.Click(GameObject.Find("ReplantButton"));

            // Replant takes 20 and the cancelled Chop refunds 5: 60 - 5 - 20 + 5 = 40, and the
            // worker is Idle at once.
            Assert.Equal(new[] { "Plantation Replant" }, Queue());
            Assert.Equal("Idle", worker.CurrentStateName);
            Assert.Equal(40, Gold);
        }

        [Fact]
        public void AColonistHexedOnHisWayStillDoesHisTaskAndIsIdleAgain()
        {
            StartLevel();
            ClickOn("Sawmill");
            ClickOn("Plantation");
            UnityHost.RunFor(0.2f);
            UnityHost.Click(GameObject.Find("ReplantButton"));
            // Here the replant comes 0.2 s after the orders, while colonists are still on their
            // way; a hexed one still finishes, and all are Idle within 12 s.
            Assert.Contains(Colonists(), c => c.CurrentStateName == "Hex");
            Assert.True(UnityHost.RunUntil(() => Queue().Length == 0 && Colonists().All(c => c.CurrentStateName == "Idle"), 12f));
        }

        [Fact]
        public void HiringWithoutEnoughGoldShowsWhatTheTaskCosts()
        {
            StartLevel();
            // 60 - 50 leaves 10 gold, below the hire's cost of 20.
            _level.ModifyResourceCount(_gold, -50);

            ClickOn("ColonialCamp");
            UnityHost.Click(GameObject.Find("HireColonist"));
            UnityHost.RunFor(0.5f);

            Assert.Equal(10, Gold);
            Assert.Equal("NoResourceBack", GameObject.Find("TaskTooltip").GetComponent<Image>().sprite.name);
            // Unlike the sawmill tooltip, which showed the shortfall, this one shows 20, the full
            // cost, and gold stays at 10.
            Assert.Equal("Not enough resources 20", TooltipText("TaskTooltip"));
        }

        [Fact]
        public void J34_TheTotemsSlowColonistsInTheirRangeAndBarClicksOnTheHutWhileTheyAreIdle()
        {
            StartLevel();

            ClickOn("Rubble");
            NavGraphAgent agent = Colonists().Single(c => c.CurrentStateName != "Idle").GetComponent<NavGraphAgent>();
            // The digger drops below speed 1 while x lies between -3 and 1, and is back at 4 once
            // past x = -1.
            Assert.True(UnityHost.RunUntil(() => agent.Speed < 1f, 5f));
            Assert.InRange(agent.transform.position.x, -3f, 1f);
            Assert.True(UnityHost.RunUntil(() => agent.Speed == 4f, 10f));
            Assert.True(agent.transform.position.x > -1f);
            // While the totems are Idle a click on the Hut queues nothing, so only the Rubble task
            // remains.
            ClickOn("Hut");
            Assert.Single(Queue());
            Find("BanTotem").CurrentStateName = "Sleep";
            Find("DarknessTotem").CurrentStateName = "Sleep";
            // With both totems asleep, Hut Repair queues; the next click on the Hut cancels it, as
            // in the first test.
            ClickOn("Hut");
            Assert.Contains("Hut Repair", Queue());
            ClickOn("Hut");
            Find("BanTotem").CurrentStateName = "Idle";
            Find("DarknessTotem").CurrentStateName = "Idle";
            // After half a second with the totems Idle again, clicks on the Hut are barred once
            // more.
            UnityHost.RunFor(0.5f);

            ClickOn("Hut");
            Assert.Single(Queue());
        }

        [Fact]
        public void J35_AnAbilityCoolsDownActivatesItsBonusForItsDurationAndCoolsDownAgain()
        {
            StartLevel();
            Button button = GameObject.Find("FullSail").GetComponent<Button>();
            Image fill = GameObject.Find("FullSailFill").GetComponent<Image>();
            // The ability starts cooling down; its button must turn interactable within 2 s.
            Assert.True(UnityHost.RunUntil(() => button.interactable, 2f));

            UnityHost.Click(button.gameObject);
            Assert.Single(_level.GetBonuses<RunnerSpeedBonus>());
            Assert.Equal("FullSailActive", button.image.sprite.name);
            UnityHost.RunFor(5f);
            // Five seconds in, the fill is near half and the button is disabled; with the bonus
            // gone within 6 more seconds, its duration is expected near 10 s.
            Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
            Assert.False(button.enabled);
            Assert.True(UnityHost.RunUntil(() => !_level.GetBonuses<RunnerSpeedBonus>().Any(), 6f));
            // Once the bonus ends the button shows its normal sprite but stays non-interactable
            // while it cools down again.
            Assert.False(button.interactable);
            Assert.Equal("FullSail", button.image.sprite.name);
        }

        [Fact]
        public void CashBackPaysForEachBuildingItAffectsAndPlanOverfulfilmentHiresFaster()
        {
            StartLevel();
            // Gives the abilities time to cool down before their buttons are clicked.
            UnityHost.RunFor(5f);

            UnityHost.Click(GameObject.Find("CashBack"));
            Assert.Equal(66, Gold);
            UnityHost.Click(GameObject.Find("PlanOverfulfilment"));
            ClickOn("ColonialCamp");
            UnityHost.Click(GameObject.Find("HireColonist"));

            // With PlanOverfulfilment active, the third colonist must appear within 1.2 s, against
            // the 3 s the plain hire test allows.
            Assert.True(UnityHost.RunUntil(() => Colonists().Length == 3, 1.2f));
        }
    }
}
