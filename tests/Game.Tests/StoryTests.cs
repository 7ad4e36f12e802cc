using Belmera.Common.Profiles;
using Example;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Comics, dialogs, tutorials and the expedition, reached by the game's own switches.
    public class StoryTests : GameTest
    {
        private static PiratesPlayerProfile Profile => ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();

        private static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

        private static bool Interactable(string name) => GameObject.Find(name).GetComponent<Button>().interactable;

        [Fact]
        public void J45_TheComicsReaderPagesThroughAndLeadsOnToTheMap()
        {
            StartGame();
            Click("Play");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Comics, 1f));
            UnityHost.RunFor(0.1f);
            Assert.Equal("The governor's letter: the colony needs a new captain.", Text("ComicsText"));
            Assert.False(Interactable("ComicsBack") || Interactable("ComicsExit"));

            Click("ComicsSkip");
            Assert.Equal("Raise the colony again, captain, and the sea is yours!", Text("ComicsText"));
            Assert.False(Interactable("ComicsNext"));
            Click("ComicsBack");
            Assert.Equal("Storms have scattered the fleet across the islands.", Text("ComicsText"));
            Click("ComicsExit");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 1f));
        }

        [Fact]
        public void J45_OneTimeComicsShowOnceBeforeTheirLevelAndMapComicsOnceTheirThresholdIsReached()
        {
            StartGame();
            SceneSwitcher(Scenes.Collector1);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Comics2, 2f));
            Assert.Equal(100, Profile.GetPersistentResourceCount("Comics_Warfare"));
            SwitchTo(Scenes.Collector1);
            UnityHost.RunFor(1f);
            Assert.Equal(Scenes.Collector1, SceneManager.GetActiveScene().name);

            Profile.SavePersistentResourceCount("allGold", 1000);
            SceneSwitcher(Scenes.LevelMap);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Comics, 2f));
            SwitchTo(Scenes.LevelMap);
            UnityHost.RunFor(1f);
            Assert.Equal(Scenes.LevelMap, SceneManager.GetActiveScene().name);
        }

        private static void SceneSwitcher(string sceneName) => Belmera.Common.SceneManagement.SceneSwitcher.Instance.SwitchScene(sceneName);
    }
}
