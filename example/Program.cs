/*
 * Runs the game under UnityHost in real time at 60 frames a second, and after each frame prints
 * every described value that changed since it was last printed. A background thread queues console
 * lines. The main loop takes none until the main menu is up, then runs at most one per pass. After
 * each one it waits a delay measured on the wall clock while frames keep running. Exit code 1
 * means the game quit itself, the menu did not come within 30 seconds of game time, or errors were
 * logged; 0 means input ended with no errors.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // The Unity player's part: the scenes with what they hold, frames in real time, what changes on screen printed, and the player's
    // typed input (a name clicks, over NAME, drag NAME NAME, drag SLIDER PLACE, <KEY>, wait SECONDS, ?, other text is typed; an empty line quits).
    public static class Program
    {
        /// <summary>
        /// Wall-clock seconds of frames that run after a handled command before the next line is
        /// taken, so its effects show first.
        /// </summary>
        private const float CommandPause = 0.5f;

        /// <summary>
        /// The last value printed per key; Frame prints a key only when its joined value differs
        /// from this.
        /// </summary>
        private static readonly Dictionary<string, string> Shown = new Dictionary<string, string>();
        /// <summary>
        /// Paces both frames and command delays on real time, not game time.
        /// </summary>
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        /// <summary>
        /// Frames run so far; frame n is due n × 1000 / 60 ms after start.
        /// </summary>
        private static int _frame;

        public static int Main()
        {
            UnityHost.Reset();
            UnityHost.EchoLogs = true;
            Scenes.Register();
            UnityHost.RunInitializeOnLoadMethods(typeof(PiratesPlayerProfile).Assembly);
            Console.WriteLine($"Profiles: {ProfileManager.ProfilesPath}");
            UnityHost.LoadFirstScene();
            // Puts the pointer at the screen centre before any command moves it.
            UnityHost.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));

            // Console lines pass from the reader thread to the main loop here, so frames never
            // wait on input.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            // A background thread, so a ReadLine still blocked when Main returns does not keep the
            // process alive.
            new Thread(() =>
            {
                string line;
                // Reading stops at end of input or at the first empty line; either one ends the
                // session.
                while ((line = Console.In.ReadLine()) != null && line.Length > 0)
                {
                    lines.Add(line);
                }
                // Marks the queue finished; once it is also drained, IsCompleted turns true and
                // the loop quits.
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            bool menuReached = false;
            float nextCommand = 0f;
            while (true)
            {
                // One frame per pass, also during delays and before the menu, so the game keeps
                // running between commands.
                Frame();
                if (UnityHost.QuitCount > 0)
                {
                    Console.WriteLine("The game quit (another copy holds the lock).");
                    return 1;
                }
                if (!menuReached)
                {
                    // The menu counts as reached only when it is the active scene, it is the only
                    // loaded scene and no Preloader remains; lines typed before then wait in the
                    // queue.
                    menuReached = SceneManager.GetActiveScene().name == Scenes.MainMenu && SceneManager.sceneCount == 1 &&
                        UnityEngine.Object.FindObjectOfType<Preloader>() == null;
                    if (menuReached)
                    {
                        Console.WriteLine($"{Time.time:F2}s main menu active; type a name to click it, ? for the names, an empty line quits");
                    }
                    else if (Time.time > 30f)
                    {
                        // Game time, not wall time: 30 seconds of frames at the paced rate.
                        Console.WriteLine("The main menu was not reached.");
                        return 1;
                    }
                    continue;
                }
                // Still inside the delay returned by the last command: run frames only.
                if ((float)Clock.Elapsed.TotalSeconds < nextCommand)
                {
                    continue;
                }
                // IsCompleted needs both the end of input and an empty queue, so every queued line
                // runs before quitting.
                if (lines.IsCompleted)
                {
                    UnityHost.Quit();
                    return UnityHost.Errors.Count == 0 ? 0 : 1;
                }
                // TryTake does not block, so a pass with no line just runs its frame.
                if (lines.TryTake(out string command))
                {
                    Console.WriteLine("> " + command);
                    // E.g. a handled command at 12.0 s on the clock lets the next one in at 12.5
                    // s; "wait 3" at 12.0 s lets it in at 15.0 s.
                    nextCommand = (float)Clock.Elapsed.TotalSeconds + Run(command.Trim());
                }
            }
        }

        private static void Frame()
        {
            // Sleeps until this frame is due: frame 30 is due at 500 ms, so at 480 ms on the clock
            // it sleeps 20 ms. When behind, Math.Max gives 0 and frames run back to back until
            // they catch up.
            Thread.Sleep(Math.Max(0, (int)(_frame++ * 1000f / 60f - Clock.ElapsedMilliseconds)));
            UnityHost.Frame();
            // Pairs that share a key merge into one entry.
            List<IGrouping<string, string>> states = Describe().GroupBy(pair => pair.Key, pair => pair.Value).ToList();
            // Only sprite keys are reported as hidden; other keys that vanish keep their stored
            // value and print again only if they return changed. ToList copies the keys because
            // the loop removes from Shown.
            foreach (string hidden in Shown.Keys.Where(key => key.StartsWith("sprite ") && states.All(state => state.Key != key)).ToList())
            {
                Shown.Remove(hidden);
                Console.WriteLine($"{Time.time:F2}s {hidden}: hidden");
            }
            foreach (IGrouping<string, string> state in states)
            {
                // Sorting makes the value independent of the order objects are found in, so a
                // reordering alone prints nothing.
                string value = string.Join("; ", state.OrderBy(text => text));
                if (!Shown.TryGetValue(state.Key, out string shown) || shown != value)
                {
                    Shown[state.Key] = value;
                    Console.WriteLine($"{Time.time:F2}s {state.Key}: {value}");
                }
            }
        }

        // Runs one line of input; returns how long to let the game run before the next one.
        private static float Run(string command)
        {
            // Splits into the first word and the rest, e.g. "drag A B" gives "drag" and "A B".
            string[] words = command.Split(' ', 2);
            if (command == "?")
            {
                // Lists each visible clickable name once, sorted.
                Console.WriteLine("  " + string.Join(", ", Visible<Transform>().Where(IsClickable).Select(t => t.name).Distinct().OrderBy(name => name)));
            }
            else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
            {
                // Returns the given seconds instead of the pause: "wait 2" lets two seconds of
                // frames pass, and zero or less lets the next line in on the next pass.
                return seconds;
            }
            else if (command.StartsWith("<") && command.EndsWith(">") && Enum.TryParse(command.Trim('<', '>'), true, out KeyCode key))
            {
                // Trim strips every angle bracket at either end and the key name parses ignoring
                // case, so "<space>" works; the key stays down for exactly one frame.
                UnityHost.PressKey(key);
                Frame();
                UnityHost.ReleaseKey(key);
            }
            else if (words[0] == "over" && words.Length == 2 && Find(words[1]) is GameObject target)
            {
                // UI objects take the pointer directly; world objects clear the UI pointer and
                // move the mouse onto their screen point.
                if (target.transform is RectTransform)
                {
                    UnityHost.PointerOver(target);
                }
                else
                {
                    UnityHost.PointerOver(null);
                    UnityHost.SetMousePosition(ScreenPoint(target));
                }
            }
            else if (words[0] == "drag" && words.Length == 2 && words[1].Split(' ') is string[] ends && ends.Length == 2 &&
                Find(ends[0]) is GameObject from && Find(ends[1]) is GameObject to)
            {
                // A frame runs after the press at the first object and another after the move to
                // the second, so press, move and release reach the game in separate frames.
                UnityHost.PointerOver(null);
                UnityHost.SetMousePosition(ScreenPoint(from));
                UnityHost.PressMouseButton(0);
                Frame();
                UnityHost.SetMousePosition(ScreenPoint(to));
                Frame();
                UnityHost.ReleaseMouseButton(0);
            }
            else if (words[0] == "drag" && words.Length == 2 && words[1].Split(' ') is string[] along && along.Length == 2 &&
                float.TryParse(along[1], out float place) && Find(along[0])?.GetComponent<Slider>() is Slider slider)
            {
                // Tried only when the second word is not a visible object's name. The place is a
                // fraction of the slider's width from its left edge: with width 200 and a centred
                // pivot rect.x is -100, so place 0.5 gives offset 0, the centre.
                Rect rect = ((RectTransform)slider.transform).rect;
                UnityHost.Drag(slider.gameObject, slider.transform.position + new Vector3(rect.x + place * rect.width, 0f, 0f));
            }
            else if (Find(command) is GameObject clicked && IsClickable(clicked.transform))
            {
                // Find takes the first visible object with the name, so if that one is not
                // clickable the command falls through even when another of that name is.
                Click(clicked);
            }
            else if (Visible<TMP_InputField>().Any(field => field.isFocused))
            {
                // Text that matched nothing goes to a focused input field, if one is visible.
                UnityHost.TypeText(command);
            }
            else
            {
                // Returns zero, so a mistyped line costs no pause.
                Console.WriteLine($"  nothing named '{command}' can be clicked now (? lists the names)");
                return 0f;
            }
            return CommandPause;
        }

        private static void Click(GameObject target)
        {
            if (target.transform is RectTransform)
            {
                UnityHost.Click(target);
                return;
            }
            // World objects: clear the UI pointer, move onto the object, and run a frame between
            // move, press and release; the release is seen by the frames of the command pause.
            UnityHost.PointerOver(null);
            UnityHost.SetMousePosition(ScreenPoint(target));
            Frame();
            UnityHost.PressMouseButton(0);
            Frame();
            UnityHost.ReleaseMouseButton(0);
        }

        /// <summary>
        /// UI positions are used as they stand; world positions go through the main camera, or stay
        /// raw world coordinates when there is none.
        /// </summary>
        private static Vector3 ScreenPoint(GameObject target) =>
            target.transform is RectTransform || Camera.main == null ? target.transform.position : Camera.main.WorldToScreenPoint(target.transform.position);

        /// <summary>
        /// Matches names exactly, case included; null when no visible object has the name.
        /// </summary>
        private static GameObject Find(string name) => Visible<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;

        /// <summary>
        /// Clickable means a 2D collider or any component handling pointer clicks; this decides
        /// both the "?" list and plain-name clicks.
        /// </summary>
        private static bool IsClickable(Transform target) =>
            target.GetComponent<Collider2D>() != null || target.GetComponents<Component>().Any(component => component is IPointerClickHandler);

        // The active objects not inside a window scaled to nothing: what the player can see.
        private static IEnumerable<T> Visible<T>() where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().Where(component =>
            {
                for (Transform t = component.transform; t != null; t = t.parent)
                {
                    // The object itself or any ancestor with exactly zero scale hides it; a tiny
                    // nonzero scale still counts as visible.
                    if (t.localScale == Vector3.zero)
                    {
                        return false;
                    }
                }
                return true;
            });

        /// <summary>
        /// Yields key/value pairs for Frame to compare; the scenes, window, screen and cursor keys
        /// come every frame, the rest only while their objects exist.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> Describe()
        {
            yield return Pair("scenes", string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt)
                .Select(scene => scene.name + (scene == SceneManager.GetActiveScene() ? " (active)" : ""))));
            yield return Pair("window", Window.CurrentWindow != null ? Window.CurrentWindow.name : "none");
            yield return Pair("screen", $"{Screen.width}x{Screen.height}" + (Screen.fullScreen ? " fullscreen" : " windowed"));
            yield return Pair("cursor", UnityHost.CursorTexture != null ? UnityHost.CursorTexture.name : "system");
            // Colliders on LevelObjects are left out; those appear under "level objects" when a
            // Level exists.
            foreach (Collider2D collider in Visible<Collider2D>().Where(collider => collider.GetComponent<Belmera.Game.LevelObject.LevelObject>() == null))
            {
                Vector3 position = collider.transform.position;
                float angle = collider.transform.eulerAngles.z;
                // Unity's eulerAngles.z runs from 0 to 360, so a turn of -90 prints as "turned
                // 270".
                yield return Pair("object " + collider.name, $"at ({position.x:F1}, {position.y:F1})" + (angle != 0f ? $" turned {angle:F0}" : "") +
                    (collider.enabled ? "" : " (not clickable)"));
            }
            // Only images partly filled or showing a sprite; a sprite-less image prints its fill
            // as a percentage, a sprite with an empty name prints its texture size instead.
            foreach (IGrouping<string, Image> images in Visible<Image>().Where(image => image.fillAmount < 1f || image.sprite != null).GroupBy(image => image.name))
            {
                yield return Pair("image " + images.Key, string.Join(" ", images.Select(image => image.sprite == null ? $"{image.fillAmount:P0}" :
                    string.IsNullOrEmpty(image.sprite.name) ? $"{image.sprite.texture.width}x{image.sprite.texture.height}" : image.sprite.name)));
            }
            foreach (IGrouping<string, SpriteRenderer> renderers in Visible<SpriteRenderer>().Where(renderer => renderer.sprite != null).GroupBy(renderer => renderer.name))
            {
                // Counts repeats per sprite name, e.g. three renderers named Tile all showing
                // Stone print "Stone x3".
                yield return Pair("sprite " + renderers.Key, string.Join(" ", renderers.GroupBy(renderer => renderer.sprite.name)
                    .Select(sprites => sprites.Key + (sprites.Count() > 1 ? " x" + sprites.Count() : ""))));
            }
            // Keyed by parent and name, so texts with the same name under different parents stay
            // apart.
            foreach (IGrouping<string, TMP_Text> texts in Visible<TMP_Text>().GroupBy(text => text.transform.parent?.name + "/" + text.name))
            {
                yield return Pair("text " + texts.Key, string.Join(" ", texts.Select(text => text.text.Trim())));
            }
            foreach (Toggle toggle in Visible<Toggle>())
            {
                yield return Pair("toggle " + toggle.name, (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : " (locked)"));
            }
            foreach (Selectable selectable in Visible<Selectable>().Where(selectable => !(selectable is Toggle)))
            {
                // Keyed by the lowercased type name, e.g. "button Play" or "slider Volume";
                // sliders print their value, others whether they are interactable.
                yield return Pair(selectable.GetType().Name.ToLower() + " " + selectable.name, selectable is Slider slider ? $"{slider.value:F2}" :
                    selectable.interactable ? "enabled" : "disabled");
            }
            Belmera.Game.Level.Level level = UnityEngine.Object.FindObjectOfType<Belmera.Game.Level.Level>();
            if (level != null)
            {
                yield return Pair("level", (level.Started ? "started; " : "not started; ") + string.Join(", ",
                    level.LevelConfig.OnLevelResources.Select(resource => $"{resource.Resource.name} {level.GetResourceCount(resource.Resource):F0}")));
                yield return Pair("level objects", string.Join(", ", level.LevelObjects.Select(levelObject => $"{levelObject.name} {levelObject.CurrentStateName}")));
                Vector3 camera = Camera.main.transform.position;
                yield return Pair("camera", $"at ({camera.x:F0}, {camera.y:F0})");
            }
            // Reads _stateName, _integers and _floats through UnityHost.GetField, and lists an
            // animator only when one of them holds something.
            foreach (Animator animator in Visible<Animator>().Where(animator => UnityHost.GetField<string>(animator, "_stateName") != null ||
                UnityHost.GetField<Dictionary<int, int>>(animator, "_integers").Count > 0 || UnityHost.GetField<Dictionary<int, float>>(animator, "_floats").Count > 0))
            {
                yield return Pair("animator " + animator.name, string.Join(" ", new[] { UnityHost.GetField<string>(animator, "_stateName") }
                    .Concat(UnityHost.GetField<Dictionary<int, int>>(animator, "_integers").Values.Select(value => value.ToString()))
                    .Concat(UnityHost.GetField<Dictionary<int, float>>(animator, "_floats").Values.Select(value => value.ToString("F2"))).Where(value => value != null)));
            }
            AudioManager audioManager = UnityEngine.Object.FindObjectOfType<AudioManager>();
            if (audioManager != null)
            {
                AudioSource[] sources = audioManager.GetComponents<AudioSource>();
                // The first AudioSource on the manager is read as the music; every further source
                // counts as a played sound.
                yield return Pair("music", sources.Length > 0 && sources[0].clip != null ? $"{sources[0].clip.name} at {sources[0].volume:F2}" : "none");
                yield return Pair("sounds played", sources.Skip(1).Count().ToString());
            }
        }

        private static KeyValuePair<string, string> Pair(string key, string value) => new KeyValuePair<string, string>(key, value);
    }
}
