/*
 * Drives a hosted Unity runtime through the game's start-up: the splash images, the Start scene
 * with its lock file and screen setup, the background load and activation of the main menu, scene
 * switches with a loading bar, and saving and reloading a player profile. Most tests first call
 * BuildStartScenes to register the build scenes and their load callbacks. They then load the first
 * build scene and advance simulated time with Frame, RunFor or RunUntil before asserting on
 * images, scenes, screen mode and quit count. The _logo and _progress fields are set only by those
 * load callbacks, so they can be used only after Splash or Start has loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Example;
using Profile;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        /// <summary>
        /// Set when the Splash scene loads; null before that, so tests wait for the scene before
        /// reading it.
        /// </summary>
        private Image _logo;
        /// <summary>
        /// The Start scene's Progress image; its fillAmount is the loading-bar value that J03
        /// samples.
        /// </summary>
        private Image _progress;

        /// <summary>
        /// J02 checks that this file cannot be opened exclusively while Start runs, and the
        /// second-copy test holds it open itself.
        /// </summary>
        private string LockFile => Path.Combine(ProfileManager.ProfilesPath, "unique.tmp");

        /// <summary>
        /// The order of the names is the build order, and LoadFirstScene starts at the first one.
        /// Each scene's lookup callback is registered after its Populate callback for the same
        /// scene.
        /// </summary>
        private void BuildStartScenes(params string[] sceneNames)
        {
            UnityHost.SetBuildScenes(sceneNames);
            UnityHost.OnSceneLoad("Splash", SplashScene.Populate);
            UnityHost.OnSceneLoad("Splash", () => _logo = GameObject.Find("Logo").GetComponent<Image>());
            UnityHost.OnSceneLoad("Start", StartScene.Populate);
            UnityHost.OnSceneLoad("Start", () => _progress = GameObject.Find("Progress").GetComponent<Image>());
            // MainMenu and Level get only one named object each, so loading them just yields a
            // non-empty scene.
            UnityHost.OnSceneLoad("MainMenu", () => new GameObject("Menu"));
            UnityHost.OnSceneLoad("Level", () => new GameObject("Level"));
        }

        /// <summary>
        /// A name not among the loaded scenes gives an invalid Scene, whose isLoaded is false, so
        /// this never throws.
        /// </summary>
        private static bool IsLoaded(string sceneName) => SceneManager.GetSceneByName(sceneName).isLoaded;

        [Fact]
        public void J01_SplashImagesShowInTurnAClickSkipsThenTheNextSceneLoads()
        {
            BuildStartScenes("Splash", "Start", "MainMenu");
            UnityHost.LoadFirstScene();

            // Waits up to one simulated second for the first splash, which is the 64-pixel-wide
            // image.
            Assert.True(UnityHost.RunUntil(() => _logo.sprite != null, 1f));
            Assert.Equal(64, _logo.sprite.texture.width);
            // After half a second the fade-in is complete and the colour, alpha included, is fully
            // white.
            UnityHost.RunFor(0.5f);
            Assert.Equal(Color.white, _logo.color);

            // One click skips to the 32-wide second splash on the next frame without loading
            // Start.
            _logo.GetComponentInParent<SplashManager>().ClickSplash();
            UnityHost.Frame();
            Assert.Equal(32, _logo.sprite.texture.width);
            Assert.False(IsLoaded("Start"));

            // The last splash is not skippable by time alone: Start is still absent after 2.5 s
            // and appears within the next second, loaded alongside Splash.
            UnityHost.RunFor(2.5f);
            Assert.False(IsLoaded("Start"));
            Assert.True(UnityHost.RunUntil(() => IsLoaded("Start"), 1f));
            Assert.True(IsLoaded("Splash"));
        }

        [Fact]
        public void SplashFadesInAndIsStretchedOrShownAtNativeSizeAsConfigured()
        {
            BuildStartScenes("Splash", "Start", "MainMenu");
            UnityHost.LoadFirstScene();
            UnityHost.RunUntil(() => _logo.sprite != null, 1f);
            // At 0.1 s into the fade, alpha must be strictly between the start and end values.
            UnityHost.Frame(0.1f);
            Assert.InRange(_logo.color.a, 0.1f, 0.9f);
            // The first splash keeps its native 64x32 size, while the second is stretched to
            // 800x600.
            Assert.Equal(new Vector2(64, 32), new Vector2(_logo.rectTransform.rect.width, _logo.rectTransform.rect.height));

            Assert.True(UnityHost.RunUntil(() => _logo.sprite.texture.width == 32, 3f));
            Assert.Equal(new Vector2(800, 600), new Vector2(_logo.rectTransform.rect.width, _logo.rectTransform.rect.height));
        }

        [Fact]
        public void AClickCountsOnlyOnceASplashIsShownAndNotAfterTheLast()
        {
            BuildStartScenes("Splash", "Start", "MainMenu");
            UnityHost.LoadFirstScene();
            UnityHost.Frame();
            SplashManager splashManager = _logo.GetComponentInParent<SplashManager>();

            // A click before any splash is visible is ignored, so the first image is still the
            // 64-wide one.
            splashManager.ClickSplash();
            Assert.True(UnityHost.RunUntil(() => _logo.sprite != null, 1f));
            Assert.Equal(64, _logo.sprite.texture.width);

            Assert.True(UnityHost.RunUntil(() => IsLoaded("Start"), 6f));
            int startScenes = 0;
            // This counter is registered after Start has loaded, so it counts only a new load that
            // a late click might trigger.
            UnityHost.OnSceneLoad("Start", () => startScenes++);
            splashManager.ClickSplash();
            UnityHost.RunFor(0.5f);
            Assert.Equal(0, startScenes);
        }

        [Fact]
        public void J02_StartHoldsTheLockSetsTheResolutionAndLoadsTheMenuInTheBackground()
        {
            // With Fullscreen off in the profile, Start must pick windowed mode at 1365x768.
            Profile.Fullscreen = false;
            BuildStartScenes("Start", "MainMenu");
            UnityHost.LoadFirstScene();
            UnityHost.Frame();

            // The exclusive open fails with IOException only because Start already holds the file
            // open without sharing.
            Assert.Throws<IOException>(() => File.Open(LockFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Assert.Equal((1365, 768), (Screen.width, Screen.height));

            UnityHost.RunFor(0.2f);
            // A non-null AsyncOperation after 0.2 s shows the menu is loading in the background,
            // and a quit count of zero shows the lock was acquired.
            Assert.NotNull(ScreenSizeManager.Instance.AsyncOperation);
            Assert.Equal(0, UnityHost.QuitCount);
        }

        [Fact]
        public void ASecondCopyQuitsWhileTheLockIsHeld()
        {
            // File.Open with OpenOrCreate needs the profiles directory to exist.
            Directory.CreateDirectory(ProfileManager.ProfilesPath);
            // The lock is held only while Start runs its first frame, which is enough for it to
            // detect the other copy.
            using (File.Open(LockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                BuildStartScenes("Start", "MainMenu");
                UnityHost.LoadFirstScene();
                UnityHost.Frame();
            }
            Assert.Equal(1, UnityHost.QuitCount);
        }

        [Fact]
        public void FullscreenKeepsTheScreenHeightAndClampsTheAspectTo16By9()
        {
            // 2560x1080 is wider than 16:9, so the height stays at 1080 and the width is clamped
            // to 1080 * 16 / 9 = 1920.
            UnityHost.SetScreenResolution(2560, 1080);
            BuildStartScenes("Start", "MainMenu");
            UnityHost.LoadFirstScene();
            UnityHost.Frame();

            Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
            Assert.Equal((1920, 1080), (Screen.width, Screen.height));
        }

        [Fact]
        public void TheStartActivatesTheMainMenuAndUnloadsTheStartScenes()
        {
            BuildStartScenes("Splash", "Start", "MainMenu");
            UnityHost.LoadFirstScene();

            // Covers the whole chain Splash, Start, MainMenu within ten seconds; both start scenes
            // must be gone afterwards.
            Assert.True(UnityHost.RunUntil(() => IsLoaded("MainMenu") && !IsLoaded("Start"), 10f));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(IsLoaded("Splash"));
            // The bar must have reached full, compared to two decimal places.
            Assert.Equal(1f, _progress.fillAmount, 2);
            // A destroyed or absent Preloader makes FindObjectOfType return null, which converts
            // to false.
            Assert.False(Object.FindObjectOfType<Preloader>(), "the loading bar is hidden");
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void J03_SceneSwitchShowsFillsAndHidesTheLoadingBarAndTheCursor()
        {
            BuildStartScenes("Splash", "Start", "MainMenu", "Level");
            UnityHost.LoadFirstScene();
            // Loads Start additively right away instead of waiting through the splash timers.
            SceneManager.LoadScene("Start", LoadSceneMode.Additive);
            UnityHost.RunUntil(() => IsLoaded("MainMenu") && !IsLoaded("Start"), 5f);
            // The bar's parent is the preloader object whose active state the scene switch
            // toggles.
            GameObject preloader = _progress.transform.parent.gameObject;
            List<SceneSwitcherEventType> events = new List<SceneSwitcherEventType>();
            List<float> fills = new List<float>();
            EventManager.Instance.AddEventListener<SceneSwitcherEvent>(e => events.Add(e.EventSubtype));

            // Showing the bar and hiding the cursor happen synchronously inside SwitchScene,
            // before any frame runs.
            SceneSwitcher.Instance.SwitchScene("Level");
            Assert.True(preloader.activeSelf);
            Assert.False(Cursor.visible);
            // Records the fill on every check until the preloader hides, so the whole progress
            // sequence is captured.
            Assert.True(UnityHost.RunUntil(() =>
            {
                fills.Add(_progress.fillAmount);
                return !preloader.activeSelf;
            }, 5f));

            Assert.Equal(SceneSwitcherEventType.SCENE_SWITCH, events[0]);
            Assert.Contains(SceneSwitcherEventType.SWITCH_PROGRESS, events);
            Assert.Equal(SceneSwitcherEventType.SWITCH_COMPLETE, events[^1]);
            Assert.Equal(0f, fills[0]);
            // Comparing with a sorted copy proves the fill never decreases during the switch.
            Assert.Equal(fills, new List<float>(fills).OrderBy(fill => fill));
            Assert.True(_progress.fillAmount >= 1f);
            Assert.True(Cursor.visible);
            Assert.Equal("Level", SceneManager.GetActiveScene().name);
            Assert.False(SceneSwitcher.IsSwitching);
        }

        [Fact]
        public void J04_ProfileKeepsCountersResultsStarsAndAchievementsPerGameModeAndReadsThemBack()
        {
            ProfileManager.Instance.SetActiveProfile<PiratesPlayerProfile>("Anna");
            PiratesPlayerProfile profile = Profile;
            // The second save replaces the first, so the read-back value is 15, not 25.
            profile.SavePersistentResourceCount("Gold", 10);
            profile.SavePersistentResourceCount("Gold", 15);
            profile.GetLevelResult("Level_1").StarsCount = 3;
            profile.GetLevelResult("Level_2").StarsCount = 2;
            // Stars total 3 + 2 = 5, of which 4 are consumed; the second Admiral completion must
            // not undo the first.
            profile.ConsumeStars(4);
            profile.CompleteAchievement("Admiral");
            profile.CompleteAchievement("Admiral");
            // In mode 0 none of the values written so far show, so they are kept per game mode;
            // mode 1 is restored before saving and the read-back shows them again.
            profile.GameMode = 0;
            Assert.Equal(0, profile.GetPersistentResourceCount("Gold"));
            Assert.Equal(0, profile.TotalStarsCount);
            Assert.False(profile.IsAchievementComplete("Admiral"));
            profile.GameMode = 1;
            ProfileManager.Instance.SaveActiveProfile();

            // After Reset, Profile yields a new instance loaded from disk, as the NotSame check
            // confirms.
            UnityHost.Reset();
            PiratesPlayerProfile readBack = Profile;
            Assert.NotSame(profile, readBack);
            Assert.Equal("Anna", readBack.PlayerName);
            Assert.Equal(15, readBack.GetPersistentResourceCount("Gold"));
            Assert.Equal(5, readBack.TotalStarsCount);
            Assert.Equal(4, readBack.StarsConsumed);
            Assert.Equal(3, readBack.GetLevelResult("Level_1").StarsCount);
            Assert.True(readBack.IsAchievementComplete("Admiral"));
            // Saving the same profile again adds no second name.
            Assert.Equal(new[] { "Anna" }, ProfileManager.Instance.GetProfileNames());
        }
    }
}
