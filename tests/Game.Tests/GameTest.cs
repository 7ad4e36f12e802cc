using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils;
using Example;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts from a fresh engine and a fresh profile folder, as a new player start would, and fails on any error the host logged.
    public abstract class GameTest : IDisposable
    {
        protected readonly string AppDataPath;

        protected GameTest()
        {
            AppDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
            // Set before Restart, so everything Restart starts already sees the test folder as the
            // config home.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppDataPath);
            Restart();
        }

        // Starts the program anew over the same profile folder, as after the player quit.
        protected static void Restart()
        {
            // Asserted before Reset, so errors logged by the run being ended fail the test here
            // instead of being dropped.
            Assert.Empty(UnityHost.Errors);
            UnityHost.Reset();
            // Clears the private static flag so the initialize-on-load methods below run the
            // profile setup again, as in a new process.
            typeof(PiratesPlayerProfile).GetField("_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            UnityHost.RunInitializeOnLoadMethods(typeof(PiratesPlayerProfile).Assembly);
        }

        public void Dispose()
        {
            // Errors are copied before Reset, and the folder is deleted before the assert, so a
            // failing test still cleans up.
            string[] errors = UnityHost.Errors.ToArray();
            UnityHost.Reset();
            Directory.Delete(AppDataPath, true);
            Assert.True(errors.Length == 0, string.Join("\n", errors));
        }

        // Starts the game as the player does, through the splash and start scenes, until the main menu is active.
        protected static void StartGame()
        {
            Scenes.Register();
            UnityHost.LoadFirstScene();
            // Centred so the cursor does not sit at a screen edge, where a level scrolls the
            // camera.
            UnityHost.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            Assert.True(UnityHost.RunUntil(() => SceneManager.sceneCount == 1 && SceneManager.GetActiveScene().name == Scenes.MainMenu, 10f));
            UnityHost.RunFor(0.1f);
        }

        protected static void SwitchTo(string sceneName)
        {
            SceneSwitcher.Instance.SwitchScene(sceneName);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == sceneName, 2f));
            UnityHost.RunFor(0.5f);
        }

        protected static PiratesPlayerProfile Profile => ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>();

        protected static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

        protected static string TooltipText(string name) =>
            string.Join(" ", GameObject.Find(name).GetComponentsInChildren<TMP_Text>().Select(text => text.text.Trim()).Where(text => text.Length > 0));

        // Clicks a level object as the player does: the mouse over it, pressed and released.
        protected static void ClickOn(string name)
        {
            UnityHost.PointerOver(null);
            UnityHost.SetMousePosition(Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position));
            // A frame after each step, so hover, press and release reach the level in separate
            // frames.
            UnityHost.Frame();
            UnityHost.PressMouseButton(0);
            UnityHost.Frame();
            UnityHost.ReleaseMouseButton(0);
            UnityHost.Frame();
        }

        protected static void Click(string name)
        {
            Assert.True(UnityHost.Click(GameObject.Find(name)), name);
            UnityHost.RunFor(0.5f);
        }
    }
}
