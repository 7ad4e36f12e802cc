using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Profile;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // The Unity player's part for the game's start: the first scenes with what they hold, then frames in real time until the main menu is active.
    public static class Program
    {
        private const string SplashScene = "Splash";
        private const string StartScene = "Start";
        private const string MainMenuScene = "MainMenu";

        public static int Main()
        {
            UnityHost.Reset();
            UnityHost.EchoLogs = true;
            UnityHost.SetBuildScenes(SplashScene, StartScene, MainMenuScene);
            UnityHost.OnSceneLoad(SplashScene, PopulateSplashScene);
            UnityHost.OnSceneLoad(StartScene, PopulateStartScene);
            UnityHost.OnSceneLoad(MainMenuScene, () => new GameObject("MainMenu"));

            UnityHost.RunInitializeOnLoadMethods(typeof(PiratesPlayerProfile).Assembly);
            Console.WriteLine($"Profiles: {ProfileManager.ProfilesPath}");
            UnityHost.LoadFirstScene();

            Image logo = null;
            Sprite shownSplash = null;
            string loadedScenes = null;
            float fill = -1f;
            Stopwatch clock = Stopwatch.StartNew();
            for (int frame = 0; frame < 60 * 30; frame++)
            {
                Thread.Sleep(Math.Max(0, (int)(frame * 1000f / 60f - clock.ElapsedMilliseconds)));
                UnityHost.Frame();
                if (UnityHost.QuitCount > 0)
                {
                    Console.WriteLine("Another copy of the game is running: quit.");
                    return 1;
                }
                logo = logo != null ? logo : UnityEngine.Object.FindObjectOfType<Image>();
                if (logo != null && logo.sprite != null && logo.sprite != shownSplash)
                {
                    shownSplash = logo.sprite;
                    Console.WriteLine($"{Time.time:F2}s splash image {shownSplash.texture.width}x{shownSplash.texture.height}");
                }
                string scenes = DescribeScenes();
                if (scenes != loadedScenes)
                {
                    loadedScenes = scenes;
                    Console.WriteLine($"{Time.time:F2}s scenes: {scenes}");
                }
                Preloader preloader = UnityEngine.Object.FindObjectOfType<Preloader>();
                Image progress = preloader != null ? UnityHost.GetField<Image>(preloader, "progress") : null;
                if (progress != null && !Mathf.Approximately(progress.fillAmount, fill))
                {
                    fill = progress.fillAmount;
                    Console.WriteLine($"{Time.time:F2}s loading bar {fill:P0}");
                }
                if (SceneManager.GetActiveScene().name == MainMenuScene && SceneManager.sceneCount == 1 && preloader == null)
                {
                    Console.WriteLine($"{Time.time:F2}s main menu loaded and active, screen {Screen.width}x{Screen.height}; Enter quits");
                    Task<string> quit = Task.Run(Console.In.ReadLine);
                    while (!quit.IsCompleted)
                    {
                        Thread.Sleep(1000 / 60);
                        UnityHost.Frame();
                    }
                    return UnityHost.Errors.Count == 0 ? 0 : 1;
                }
            }
            Console.WriteLine("The main menu was not reached.");
            return 1;
        }

        private static void PopulateSplashScene()
        {
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            Image logo = new GameObject("Logo", typeof(RectTransform)).AddComponent<Image>();
            logo.transform.SetParent(canvas.transform, false);
            SplashManager splashManager = canvas.AddComponent<SplashManager>();
            UnityHost.SetField(splashManager, "logo", logo);
            UnityHost.SetField(splashManager, "nextSceneToSplash", Scene(StartScene));
        }

        private static void PopulateStartScene()
        {
            GameObject screenSizeManager = new GameObject("ScreenSizeManager");
            screenSizeManager.SetActive(false);
            UnityHost.SetField(screenSizeManager.AddComponent<ScreenSizeManager>(), "sceneMainMenu", Scene(MainMenuScene));
            screenSizeManager.SetActive(true);

            GameObject preloader = new GameObject("Preloader", typeof(RectTransform));
            preloader.SetActive(false);
            Image progress = new GameObject("Progress", typeof(RectTransform)).AddComponent<Image>();
            progress.transform.SetParent(preloader.transform, false);
            UnityHost.SetField(preloader.AddComponent<Preloader>(), "progress", progress);
            preloader.SetActive(true);
        }

        private static SceneField Scene(string sceneName)
        {
            SceneField sceneField = new SceneField();
            UnityHost.SetField(sceneField, "_sceneName", sceneName);
            return sceneField;
        }

        private static string DescribeScenes()
        {
            string scenes = "";
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                scenes += (i > 0 ? ", " : "") + scene.name + (scene == SceneManager.GetActiveScene() ? " (active)" : "");
            }
            return scenes;
        }
    }
}
