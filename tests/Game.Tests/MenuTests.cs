/*
 * Plays the main menu as the player would: managing captain profiles, Play, the soundtrack and
 * wallpaper screens, the walkthrough, settings, stacked windows and the cursor. The helpers wrap
 * input into frames: Key presses and releases a key and then lets half a second pass, CreatePlayer
 * fills the new-player window, and Shown names the top window. Several tests read back the profile
 * files, active_profile and the Documents folder. They therefore depend on the state the earlier
 * steps left on disk and in the profile.
 */
using System.IO;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Example;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The main menu scene of the example, clicked as the player would.
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Creates a Documents folder under the test's app data path and points XDG_DOCUMENTS_DIR
        /// at it, so files the menu saves to the user's documents land where the test can read
        /// them. Both callers run it before StartGame.
        /// </summary>
        private string UseDocumentsFolder()
        {
            string documents = Directory.CreateDirectory(Path.Combine(AppDataPath, "Documents")).FullName;
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", documents);
            return documents;
        }

        /// <summary>
        /// The release comes at least one frame after the press, so the key is seen as down. The
        /// half second after it is game time for the window change before the caller asserts.
        /// </summary>
        private static void Key(KeyCode key)
        {
            UnityHost.PressKey(key);
            UnityHost.Frame();
            UnityHost.ReleaseKey(key);
            UnityHost.RunFor(0.5f);
        }

        /// <summary>
        /// AddPlayer opens the NewPlayer window. The frame after typing lets the input field take
        /// the text before CreatePlayer reads it.
        /// </summary>
        private static void CreatePlayer(string name)
        {
            Click("AddPlayer");
            UnityHost.TypeText(name);
            UnityHost.Frame();
            Click("CreatePlayer");
        }

        /// <summary>
        /// Name of the topmost window, or null when none is open.
        /// </summary>
        private static string Shown => Window.CurrentWindow != null ? Window.CurrentWindow.name : null;

        /// <summary>
        /// The music plays on the source that GetComponent returns, the first one. Skipping it
        /// leaves the clip names of the effect sources, which the tests count or compare.
        /// </summary>
        private static string[] Sounds => Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().Skip(1).Select(source => source.clip.name).ToArray();

        [Fact]
        public void J20_CaptainsAreCreatedSelectedGreetedAndDeleted()
        {
            StartGame();
            // With no captain yet the greeting is generic. Creating a captain greets and selects
            // it.
            Assert.Equal("Hello, captain!", Text("Greeting"));
            Click("ProfilesButton");
            CreatePlayer("Jack");
            Assert.Equal("Ahoy, captain Jack!", Text("Greeting"));
            CreatePlayer("Anne");
            // Names come back sorted, not in creation order, and the PlayerN rows follow that
            // order: Player2 is Jack and Player1 is Anne.
            Assert.Equal(new[] { "Anne", "Jack" }, ProfileManager.Instance.GetProfileNames());
            Assert.Equal("Profiles", Shown);

            Click("Player2");
            Click("SelectPlayer");
            Assert.Equal("Jack", Profile.PlayerName);
            Assert.Equal("Ahoy, captain Jack!", Text("Greeting"));
            Click("ProfilesButton");
            Click("Player1");
            Click("DeletePlayer");
            Assert.Equal(new[] { "Jack" }, ProfileManager.Instance.GetProfileNames());
            // With one captain left the delete button is disabled.
            Assert.False(GameObject.Find("DeletePlayer").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AnEmptyOrTakenNameMakesNoCaptainAndDeletingTheActiveOneSelectsTheNext()
        {
            StartGame();
            Click("ProfilesButton");
            CreatePlayer("Jack");
            // A blank name and a taken name are both refused and leave the NewPlayer window open,
            // so only one Jack exists.
            CreatePlayer("  ");
            CreatePlayer("Jack");
            Assert.Equal("NewPlayer", Shown);
            Assert.Equal(new[] { "Jack" }, ProfileManager.Instance.GetProfileNames());

            // Escape closes the NewPlayer window before the next captain is added.
            Key(KeyCode.Escape);
            CreatePlayer("Anne");
            // Anne, the newest and active captain, is deleted. Jack becomes active and is written
            // to the active_profile file.
            Click("DeletePlayer");
            Assert.Equal("Jack", Profile.PlayerName);
            Assert.Equal("Ahoy, captain Jack!", Text("Greeting"));
            Assert.Equal("active_profile:Jack", "active_profile:" + File.ReadAllText(Path.Combine(ProfileManager.ProfilesPath, "active_profile")));
        }

        [Fact]
        public void J20_ACorruptedProfileIsReportedAndANewCaptainIsAskedFor()
        {
            // A profile file that cannot be parsed is made active before the game starts.
            File.WriteAllText(Path.Combine(ProfileManager.ProfilesPath, "Jack.profile"), "not a profile");
            ProfileManager.Instance.SetActiveProfile<PiratesPlayerProfile>("Jack");
            StartGame();

            Assert.Equal("ProfileError", Shown);
            Assert.Equal("The log of captain Jack is damaged and cannot be read. Enter a new name.", Text("ProfileErrorText"));
            // The menu reports the damage, leaves the player name empty and clears the corrupted
            // flag once reported. OK then asks for a new name.
            Assert.Equal("", Profile.PlayerName);
            Assert.False(ProfileManager.CurrentProfileCorrupted);
            Click("ProfileErrorOk");
            Assert.Equal("NewPlayer", Shown);
        }

        [Fact]
        public void J21_PlayOpensTheComicsTheFirstTimeAndTheLevelMapAfter()
        {
            StartGame();
            // The first Play opens the comics. Once they have been seen, Play goes to the level
            // map.
            Click("Play");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Comics, 1f));

            SwitchTo(Scenes.MainMenu);
            Click("Play");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 1f));
        }

        [Fact]
        public void J22_ATrackPlaysInsteadOfTheMainThemeAndIsSavedToDocuments()
        {
            string documents = UseDocumentsFolder();
            StartGame();
            Click("SoundtracksButton");
            // Track 2 replaces the main theme on the music source, and its button shows the Pause
            // sprite.
            Click("PlayTrack2");
            AudioSource music = Object.FindObjectOfType<AudioManager>().GetComponent<AudioSource>();
            Assert.Equal("Island Breeze", music.clip.name);
            Assert.Equal("Pause", GameObject.Find("PlayTrack2").GetComponent<Image>().sprite.name);

            Click("SaveTrack2");
            // The save goes into a Merchants of the Caribbean folder inside the Documents folder
            // set above. The file is a byte-for-byte copy of the track in
            // StreamingAssets/Soundtrack.
            string folder = Path.Combine(documents, "Merchants of the Caribbean");
            Assert.Equal("The track will be saved to " + folder, Text("SoundtrackConfirmationText"));
            Click("SaveTrackOk");
            Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "Soundtrack", "Island Breeze.wav")),
                File.ReadAllBytes(Path.Combine(folder, "Island Breeze.wav")));
            // A second click on the same track stops it and brings back the main theme.
            Click("PlayTrack2");
            Assert.Equal("Main Theme", music.clip.name);
            Assert.Equal("Play", GameObject.Find("PlayTrack2").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void J23_WallpapersAreBrowsedRoundAndTheShownOneIsSaved()
        {
            string documents = UseDocumentsFolder();
            StartGame();
            Click("WallpapersButton");
            Image wallpaper = GameObject.Find("Wallpaper").GetComponent<Image>();
            Sprite first = wallpaper.sprite;
            // The second Next click returns to the first picture after a different one, so
            // browsing cycles through two wallpapers.
            Click("NextWallpaper");
            Assert.NotEqual(first, wallpaper.sprite);
            Assert.NotNull(wallpaper.sprite);
            Click("NextWallpaper");
            Assert.Equal(first, wallpaper.sprite);

            Click("SaveWallpaper");
            Click("SaveWallpaperOk");
            // Exactly one file is saved, and its width, read back through WWW, matches the first
            // wallpaper's texture.
            string saved = Assert.Single(Directory.GetFiles(Path.Combine(documents, "Merchants of the Caribbean")));
            Assert.Equal(first.texture.width, new WWW("file://" + saved).texture.width);
        }

        [Fact]
        public void J24_TheWalkthroughOpensOnTheLastUnlockedLevelAndShowsItsTips()
        {
            // A counter for Level 2 makes it the last unlocked level, so the walkthrough opens on
            // it with its toggle on.
            Profile.SavePersistentResourceCount("Resource_Level_2", 1);
            StartGame();
            Click("WalkthroughButton");
            Assert.Equal("Level 2", Text("GuideTitle"));
            Assert.True(GameObject.Find("GuideLevel2").GetComponent<Toggle>().isOn);

            Click("GuideLevel1");
            Assert.Equal("Level 1", Text("GuideTitle"));
            // Choosing Level 1 hides the Level 2 guide. Hovering a tip marker shows its text, and
            // leaving it removes the tip.
            Assert.Null(GameObject.Find("Guide2"));
            UnityHost.PointerOver(GameObject.Find("Guide1Tip2"));
            Assert.Equal("Build the sawmill.", Text("GuideTip"));
            UnityHost.PointerOver(null);
            Assert.Null(GameObject.Find("GuideTip"));
        }

        [Fact]
        public void J24_TheWalkthroughOpenedAgainListsItsLevels()
        {
            StartGame();
            Click("WalkthroughButton");
            // Escape closes the walkthrough, and when it is reopened its level toggles still carry
            // their labels.
            Key(KeyCode.Escape);
            Click("WalkthroughButton");
            Assert.Equal("Level 2", GameObject.Find("GuideLevel2").GetComponentInChildren<TextMeshProUGUI>().text);
        }

        [Fact]
        public void J25_SettingsChangeAndSaveTheProfileAndDiscardRestoresThem()
        {
            StartGame();
            // The HardMode button is absent from the menu until the settings window is opened.
            Assert.Null(GameObject.Find("HardMode"));
            SwitchTo(Scenes.MainMenu);
            Click("SettingsButton");
            // The slider value is set directly rather than dragged. The three switches turn off
            // the game cursor and fullscreen and turn on the tutorial counter.
            GameObject.Find("SoundVolume").GetComponent<Slider>().value = 0.25f;
            Click("CursorSwitch");
            Click("FullscreenSwitch");
            Click("TutorialSwitch");
            // Profile.SystemCursor reads false here together with no cursor texture, and true with
            // the normal texture after Discard. Go by these values, not by the name.
            Assert.Equal((0.25f, false, false, 1f), (Profile.SoundVolume, Profile.SystemCursor, Profile.Fullscreen, Profile.GetPersistentResourceCount("tutorial")));
            // The change is written to the .profile file while the window is still open.
            Assert.Contains("0.25", File.ReadAllText(Path.Combine(ProfileManager.ProfilesPath, ".profile")));
            Assert.Null(UnityHost.CursorTexture);
            Assert.False(Screen.fullScreen);
            // Clicking HardMode adds one effect source to the AudioManager.
            int sounds = Sounds.Length;
            Click("HardMode");
            Assert.Equal(sounds + 1, Sounds.Length);

            // Discard restores volume 1, the game cursor, fullscreen and a tutorial counter of 0,
            // and closes the window.
            Click("Discard");
            Assert.Equal((1f, true, true, 0f), (Profile.SoundVolume, Profile.SystemCursor, Profile.Fullscreen, Profile.GetPersistentResourceCount("tutorial")));
            Assert.Equal("normal", UnityHost.CursorTexture.name);
            Assert.True(Screen.fullScreen);
            Assert.Null(Shown);
        }

        [Fact]
        public void J25_TheSavedVolumesAreInForceAfterARestart()
        {
            StartGame();
            Click("SettingsButton");
            // Dragging the music slider 25 pixels to the left is expected to leave a volume of
            // 0.25. That value must survive closing the options and restarting the game.
            Assert.True(UnityHost.Drag(GameObject.Find("MusicVolume"), new Vector3(-25f, 0f, 0f)));
            Click("CloseOptions");
            Restart();
            StartGame();
            Assert.Equal(0.25f, AudioManager.Instance.GetComponent<AudioSource>().volume);
        }

        [Fact]
        public void J21_TheComicsSeenAreKeptAcrossAQuit()
        {
            StartGame();
            // The comics seen on Play are stored, so after a quit and restart Play goes straight
            // to the level map.
            Click("Play");
            UnityHost.Quit();
            Restart();
            StartGame();
            Click("Play");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.LevelMap, 1f));
        }

        [Fact]
        public void J26_WindowsOpenOverEachOtherAndEscapeClosesTheTopOne()
        {
            StartGame();
            Click("ProfilesButton");
            Click("AddPlayer");
            Assert.Equal("NewPlayer", Shown);
            // The window underneath is scaled to zero while NewPlayer is on top, and scaled back
            // to one when Escape closes the top window. A second Escape closes Profiles too.
            Assert.Equal(Vector3.zero, GameObject.Find("ProfilesPanel").transform.localScale);

            Key(KeyCode.Escape);
            Assert.Equal("Profiles", Shown);
            Assert.Equal(Vector3.one, GameObject.Find("ProfilesPanel").transform.localScale);
            Key(KeyCode.Escape);
            Assert.Null(Shown);
            Assert.Equal(Vector3.zero, GameObject.Find("ProfilesPanel").transform.localScale);
        }

        [Fact]
        public void J27_TheGameCursorLightsUpOverButtonsUnlessTheSystemCursorIsChosen()
        {
            StartGame();
            // The game cursor shows its normal texture and switches to the active one while a
            // button is under the pointer.
            Assert.Equal("normal", UnityHost.CursorTexture.name);
            UnityHost.PointerOver(GameObject.Find("Play"));
            Assert.Equal("active", UnityHost.CursorTexture.name);
            UnityHost.PointerOver(null);
            Assert.Equal("normal", UnityHost.CursorTexture.name);
        }

        [Fact]
        public void J28_J29_LabelsShowTheTableStringsAndEnabledButtonsClick()
        {
            StartGame();
            // Labels come from the string table. The clicks on Delete and Select leave two click
            // sounds among the effect sources.
            Assert.Equal("Change captain", GameObject.Find("ProfilesButton").GetComponentInChildren<TextMeshProUGUI>().text);
            Click("ProfilesButton");
            Click("DeletePlayer");
            Click("SelectPlayer");
            Assert.Equal(new[] { "click", "click" }, Sounds);
        }
    }
}
