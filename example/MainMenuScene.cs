/*
 * Builds the main menu scene in code: a shared click sound, an EventSystem, a cursor manager with
 * seven named cursor textures, and a canvas. The canvas holds the greeting, Play and the buttons
 * that open the profiles, settings, soundtracks, wallpapers, walkthrough and encyclopedia windows.
 * Populate is the entry point, and every other method is private and reached from it. The click
 * sound sits in a static field that MenuButton, Switch and the sound components read while they
 * are built, so Populate assigns it before making any button. Each window comes from Window and is
 * wired to buttons through its own methods such as Show, Ok and Close.
 */
using System;
using System.Linq;
using System.Reflection;
using Belmera.Common.Audio;
using Belmera.Game.Resources;
using GameCursor;
using Main;
using Option;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Scenes;

namespace Example
{
    // The main menu scene: greeting, Play, the profiles with their windows, settings, extras (soundtracks, wallpapers,
    // walkthrough, encyclopedia), the cursor, localized labels and click sounds.
    public static class MainMenuScene
    {
        /// <summary>
        /// Stays null until Populate sets it. It is then read by each MenuButton with a click
        /// sound, by Switch, and by the hover and toggle sound components.
        /// </summary>
        private static AudioData _click;

        public static void Populate()
        {
            _click = Asset<AudioData>("Click", ("_clip", Clip("click")), ("_volume", 0.5f));
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Add<CursorManager>(new GameObject("CursorManager"), ("normalCursor", Cursor("normal")), ("activeCursor", Cursor("active")),
                ("activeCursorDown", Cursor("down")), ("activeCursorUp", Cursor("up")), ("activeCursorLeft", Cursor("left")),
                ("activeCursorRight", Cursor("right")), ("activeCursorMove", Cursor("move")));
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;

            // The Greeting object holds PlayerName with the UI_hello key and a TextMeshProUGUI.
            Add<PlayerName>(Child("Greeting", canvas), ("_helloTextKey", "UI_hello")).gameObject.AddComponent<TextMeshProUGUI>();
            // Play's click is a no-op. StartGameNewPlayer on the same object receives the LevelMap
            // and Comics scenes.
            Add<StartGameNewPlayer>(MenuButton("Play", canvas, "UI_play", () => { }).gameObject,
                ("levelMap", Scene(Scenes.LevelMap)), ("comics", Scene(Scenes.Comics)));

            // The new-player window is built first because the profiles window's AddPlayer button
            // opens it through newPlayer.Show.
            NewPlayerWindow newPlayer = CreateNewPlayerWindow(canvas);
            Profiles profiles = CreateProfilesWindow(canvas, newPlayer);
            // This button passes clickSound false and instead gets UpMouseToButtonSound with the
            // same click.
            Add<UpMouseToButtonSound>(MenuButton("ProfilesButton", canvas, "UI_profiles", profiles.Show, false).gameObject, ("soundUpButton", _click));
            // The profile error window gets no opening button here, only its own OK to close it.
            CreateProfileErrorWindow(canvas);
            Options options = CreateOptionsWindow(canvas);
            MenuButton("SettingsButton", canvas, "UI_settings", options.Show);
            Soundtracks soundtracks = CreateSoundtracksWindow(canvas);
            MenuButton("SoundtracksButton", canvas, "UI_soundtracks", soundtracks.Show);
            Wallpapers wallpapers = CreateWallpapersWindow(canvas);
            MenuButton("WallpapersButton", canvas, "UI_wallpapers", wallpapers.Show);
            Walkthrough walkthrough = CreateWalkthroughWindow(canvas);
            MenuButton("WalkthroughButton", canvas, "UI_walkthrough", walkthrough.Show);
            EncyclopediaPanel encyclopedia = CreateEncyclopediaWindow(canvas);
            MenuButton("EncyclopediaButton", canvas, "UI_encyclopedia", encyclopedia.Show);
        }

        /// <summary>
        /// Each cursor is a blank 32 by 32 texture, named through its m_Name field, for example
        /// normal or move.
        /// </summary>
        private static Texture2D Cursor(string name)
        {
            Texture2D texture = new Texture2D(32, 32);
            UnityHost.SetField(texture, "m_Name", name);
            return texture;
        }

        /// <summary>
        /// Every menu button gets a CursorButton and a localized Label child. A ButtonClickSound
        /// with the shared click is added unless clickSound is false.
        /// </summary>
        private static Button MenuButton(string name, Transform parent, string labelKey, UnityAction onClick, bool clickSound = true)
        {
            Button button = Button(name, parent, onClick);
            if (clickSound)
            {
                Add<ButtonClickSound>(button.gameObject, ("audioData", _click));
            }
            button.gameObject.AddComponent<CursorButton>();
            Label(button.transform, labelKey);
            return button;
        }

        private static TextMeshProUGUI Label(Transform parent, string key, string name = "Label")
        {
            TextMeshProUGUI text = Text(name, parent);
            Add<LocalizedTextMesh>(text.gameObject, ("_localizationKey", key));
            return text;
        }

        private static NewPlayerWindow CreateNewPlayerWindow(Transform canvas)
        {
            NewPlayerWindow window = Window<NewPlayerWindow>("NewPlayer", canvas, out Transform panel);
            Add<NewPlayerWindow>(window.gameObject, ("_nameField", Child("PlayerNameField", panel).AddComponent<TMP_InputField>()));
            MenuButton("CreatePlayer", panel, "UI_ok", window.Ok);
            MenuButton("CancelNewPlayer", panel, "UI_cancel", window.Close);
            return window;
        }

        private static Profiles CreateProfilesWindow(Transform canvas, NewPlayerWindow newPlayer)
        {
            Profiles window = Window<Profiles>("Profiles", canvas, out Transform panel);
            ToggleGroup group = Child("PlayerList", panel).AddComponent<ToggleGroup>();
            // Four player slots, Player1 to Player4, each a Toggle in the PlayerList group with a
            // Name text. The array goes to _playerStrings.
            GameObject[] players = Enumerable.Range(1, 4).Select(i =>
            {
                GameObject player = Child("Player" + i, group.transform);
                Add<Toggle>(player, ("m_Group", group));
                Text("Name", player.transform);
                return player;
            }).ToArray();
            Add<Profiles>(window.gameObject, ("_playerStrings", players), ("_toggleGroup", group),
                ("_addPlayer", MenuButton("AddPlayer", panel, "UI_add_player", newPlayer.Show)),
                ("_deletePlayer", MenuButton("DeletePlayer", panel, "UI_delete_player", window.DeleteSelectedPlayer)));
            MenuButton("SelectPlayer", panel, "UI_ok", window.ChangeSelectedPlayer);
            MenuButton("CloseProfiles", panel, "UI_close", window.Close);
            return window;
        }

        private static void CreateProfileErrorWindow(Transform canvas)
        {
            ProfileErrorWindow window = Window<ProfileErrorWindow>("ProfileError", canvas, out Transform panel);
            Add<ProfileErrorWindow>(window.gameObject, ("_text", Text("ProfileErrorText", panel)), ("_textKey", "UI_profile_corrupted"));
            MenuButton("ProfileErrorOk", panel, "UI_ok", window.Close);
        }

        private static Options CreateOptionsWindow(Transform canvas)
        {
            Options window = Window<Options>("Options", canvas, out Transform panel);
            // Slider changes go straight to OnSoundChange and OnMusicChange. The Shade image is
            // placed on the canvas, not on the panel.
            Slider sound = Child("SoundVolume", panel).AddComponent<Slider>();
            Slider music = Child("MusicVolume", panel).AddComponent<Slider>();
            sound.onValueChanged.AddListener(window.OnSoundChange);
            music.onValueChanged.AddListener(window.OnMusicChange);
            Add<Options>(window.gameObject, ("soundSlider", sound), ("musicSlider", music), ("imageBackGround", Child("Shade", canvas).AddComponent<Image>()));
            // Of the three switches, only the tutorial switch gets scenesNotRestartTutor, holding
            // the MainMenu scene.
            Switch<CalculateCursor>("CursorSwitch", panel);
            Switch<CalculateFullScreen>("FullscreenSwitch", panel);
            Add<CalculateTutorial>(Switch<CalculateTutorial>("TutorialSwitch", panel).gameObject,
                ("scenesNotRestartTutor", new[] { Scene(Scenes.MainMenu) }));
            GameObject difficulty = Child("Difficulty", panel);
            Add<DifficultyOptionCheck>(difficulty, ("nameSceneCheck", Scenes.MainMenu));
            SoundToggleDifficult hard = Add<SoundToggleDifficult>(Child("HardMode", difficulty.transform), ("clickToggle", _click));
            // The toggle's new value is ignored, and every change calls ClickToggle.
            hard.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(isOn => hard.ClickToggle());
            MenuButton("Discard", panel, "UI_discard", window.Discard);
            MenuButton("CloseOptions", panel, "UI_ok", window.Close);
            return window;
        }

        /// <summary>
        /// On sits at x 20 and Off at x -20 under the switch, next to a knob button. The switch
        /// gets both, plus the shared click as soundClick. Bounding T to CalculateSwitch lets the
        /// cursor, fullscreen and tutorial switches share this builder.
        /// </summary>
        private static T Switch<T>(string name, Transform parent) where T : CalculateSwitch
        {
            GameObject switchObject = Child(name, parent);
            Transform on = Child("On", switchObject.transform).transform;
            on.localPosition = new Vector3(20, 0, 0);
            Transform off = Child("Off", switchObject.transform).transform;
            off.localPosition = new Vector3(-20, 0, 0);
            Child(name + "Knob", switchObject.transform).AddComponent<Button>();
            return Add<T>(switchObject, ("open", on), ("close", off), ("soundClick", _click));
        }

        private static Soundtracks CreateSoundtracksWindow(Transform canvas)
        {
            Soundtracks window = Window<Soundtracks>("Soundtracks", canvas, out Transform panel);
            // The confirmation's _soundtracks and _localeKey are passed into Window, and its text
            // is added afterwards.
            SoundtrackConfirmation confirmation = Window<SoundtrackConfirmation>("SoundtrackConfirmation", canvas, out Transform confirmationPanel,
                ("_soundtracks", window), ("_localeKey", "UI_soundtrack_save"));
            Add<SoundtrackConfirmation>(confirmation.gameObject, ("_text", Text("SoundtrackConfirmationText", confirmationPanel)));
            MenuButton("SaveTrackOk", confirmationPanel, "UI_ok", confirmation.Ok);
            MenuButton("SaveTrackCancel", confirmationPanel, "UI_cancel", confirmation.Close);
            Button[] playButtons = new Button[2];
            for (int i = 0; i < playButtons.Length; i++)
            {
                // track copies i so each lambda keeps its own index: PlayTrack1 and SaveTrack1 act
                // on 0, and PlayTrack2 and SaveTrack2 on 1. Capturing i itself would give 2 to
                // every button once the loop ends.
                int track = i;
                playButtons[i] = MenuButton("PlayTrack" + (i + 1), panel, "UI_play_track", () => window.PlayPause(track));
                playButtons[i].gameObject.AddComponent<Image>();
                MenuButton("SaveTrack" + (i + 1), panel, "UI_save", () => window.SaveTrack(track));
            }
            // ButtonState is a non-public nested type, so the play and pause states are built by
            // reflection. _tracks and _trackNames list the same two tracks in the same order.
            Type stateType = typeof(Soundtracks).GetNestedType("ButtonState", BindingFlags.NonPublic);
            Add<Soundtracks>(window.gameObject, ("_mainTrack", Clip("Main Theme")), ("_tracks", new[] { Clip("Sea Shanty"), Clip("Island Breeze") }),
                ("_playPauseButtons", playButtons), ("_trackNames", new[] { "Sea Shanty.wav", "Island Breeze.wav" }), ("_confirmationWindow", confirmation),
                ("_playsSpriteState", ButtonState(stateType, Sprite("Play"))), ("_pauseSpriteState", ButtonState(stateType, Sprite("Pause"))));
            MenuButton("CloseSoundtracks", panel, "UI_close", window.Close);
            return window;
        }

        /// <summary>
        /// Creates the state with Activator and sets only its NormalSprite field, found by name.
        /// </summary>
        private static object ButtonState(Type stateType, Sprite normalSprite)
        {
            object state = Activator.CreateInstance(stateType);
            stateType.GetField("NormalSprite").SetValue(state, normalSprite);
            return state;
        }

        private static Wallpapers CreateWallpapersWindow(Transform canvas)
        {
            Wallpapers window = Window<Wallpapers>("Wallpapers", canvas, out Transform panel);
            WallpaperConfirmation confirmation = Window<WallpaperConfirmation>("WallpaperConfirmation", canvas, out Transform confirmationPanel,
                ("wallpapers", window), ("localeKey", "UI_wallpaper_save"));
            Add<WallpaperConfirmation>(confirmation.gameObject, ("text", Text("WallpaperConfirmationText", confirmationPanel)));
            MenuButton("SaveWallpaperOk", confirmationPanel, "UI_ok", confirmation.Ok);
            Add<Wallpapers>(window.gameObject, ("_image", Child("Wallpaper", panel).AddComponent<Image>()), ("_confirmationWindow", confirmation));
            // The previous and next buttons scroll by -1 and 1.
            MenuButton("PreviousWallpaper", panel, "UI_previous", () => window.Scroll(-1));
            MenuButton("NextWallpaper", panel, "UI_next", () => window.Scroll(1));
            MenuButton("SaveWallpaper", panel, "UI_save", window.SaveWallpaper);
            MenuButton("CloseWallpapers", panel, "UI_close", window.Close);
            return window;
        }

        private static Walkthrough CreateWalkthroughWindow(Transform canvas)
        {
            Walkthrough window = Window<Walkthrough>("Walkthrough", canvas, out Transform panel);
            Button openClose = Button("GuidePanelButton", panel, () => { });
            // The open/close button first gets a no-op click, then an Image passed in as its
            // target graphic.
            Add<Button>(openClose.gameObject, ("m_TargetGraphic", openClose.gameObject.AddComponent<Image>()));
            GameObject levelList = Child("LevelList", panel);
            ToggleGroup group = levelList.AddComponent<ToggleGroup>();
            // Two levels. Each has a guide image holding the tip groups Tips1 and Tips2, each with
            // a ButtonWalkthrough child such as Guide1Tip2. The guide is hidden, and a toggle
            // entry, GuideLevel1 or GuideLevel2, joins the LevelList group.
            for (int level = 1; level <= 2; level++)
            {
                GameObject guide = Child("Guide" + level, panel);
                guide.AddComponent<Image>();
                // ToArray runs the Select at once, so each guide's tips read the current level.
                GameObject[] hotspots = Enumerable.Range(1, 2).Select(i =>
                {
                    GameObject hotspotGroup = Child("Tips" + i, guide.transform);
                    Child("Guide" + level + "Tip" + i, hotspotGroup.transform).AddComponent<ButtonWalkthrough>();
                    return hotspotGroup;
                }).ToArray();
                Add<Walkthrough_MoveImage>(guide, ("listGameObject", hotspots.ToList()));
                guide.SetActive(false);
                GameObject entry = Child("GuideLevel" + level, levelList.transform);
                Toggle toggle = Add<Toggle>(entry, ("m_Group", group));
                Text("Name", entry.transform);
                // Each entry gets a Resource_Level_N asset and a Level_N config with the prefix
                // key UI_level and the level number as text, for example _levelNum "2" for
                // Level_2.
                Walkthrough_lvl walkthroughLevel = Add<Walkthrough_lvl>(entry, ("resource", Asset<Resource>("Resource_Level_" + level)),
                    ("imageWalkhrough", guide.GetComponent<Image>()), ("keyLocal", "Walkthrough_level_" + level),
                    ("config", Asset<PiratesLevelConfig>("Level_" + level, ("_levelPrefixKey", "UI_level"), ("_levelNum", level.ToString()))));
                // walkthroughLevel is declared inside the loop body, so each toggle passes its own
                // entry to CalculateToggle, on both checking and unchecking.
                toggle.onValueChanged.AddListener(isOn => window.CalculateToggle(walkthroughLevel));
            }
            // The tip is a child of GuideTooltips on the canvas. WalkthroughToolTip is added to
            // that parent, and the tip starts hidden.
            GameObject tip = Child("GuideTip", Child("GuideTooltips", canvas).transform);
            Add<WalkthroughToolTip>(tip.transform.parent.gameObject, ("toolTip", tip), ("textToolTip", tip.AddComponent<TextMeshProUGUI>()));
            tip.SetActive(false);
            // Six button sprites, GuideButton0 to GuideButton5. The animator is added to the
            // panel.
            Add<Walkthrough>(window.gameObject, ("textName", Text("GuideTitle", panel)), ("butOpenClosed", openClose),
                ("arraySpriteBut", Enumerable.Range(0, 6).Select(i => Sprite("GuideButton" + i)).ToArray()),
                ("animator", panel.gameObject.AddComponent<Animator>()), ("gameObjectScrollRect", levelList), ("transformClosed_Open_Panel", panel));
            MenuButton("CloseWalkthrough", panel, "UI_close", window.Close);
            return window;
        }

        private static EncyclopediaPanel CreateEncyclopediaWindow(Transform canvas)
        {
            EncyclopediaPanel window = Window<EncyclopediaPanel>("Encyclopedia", canvas, out Transform panel);
            string[] pages = { "Ships", "Colonists", "Market" };
            // One container per page: ShipsPage, ColonistsPage and MarketPage.
            GameObject[] containers = pages.Select(page => Child(page + "Page", panel)).ToArray();
            Button[] tabs = new Button[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                GameObject container = containers[i];
                int tab = i;
                // The lambda reads tabs[tab] only when clicked, after the loop has filled the
                // array, so each tab selects its own button. container and tab are per-iteration
                // copies. The label keys are UI_ships, UI_colonists and UI_market.
                tabs[i] = MenuButton(pages[i] + "Tab", panel, "UI_" + pages[i].ToLower(), () =>
                {
                    window.SelectContainer(container);
                    window.SelectButton(tabs[tab]);
                });
            }
            Add<EncyclopediaPanel>(window.gameObject, ("listGameObject", containers.ToList()), ("listButton", tabs.ToList()),
                ("imageBackGround", Child("EncyclopediaShade", canvas).AddComponent<Image>()));
            MenuButton("CloseEncyclopedia", panel, "UI_close", window.Close);
            return window;
        }
    }
}
