using Belmera.Game.Resources;
using Belmera.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    // The game's scenes in build order, and what scene and asset files hold, written the plainest way: objects, components, serialized fields.
    public static class Scenes
    {
        public const string Splash = "Splash";
        public const string Start = "Start";
        public const string MainMenu = "MainMenu";
        public const string Comics = "Comics";
        public const string LevelMap = "LevelMap";
        public const string Level1 = "Level_1";
        public const string Level2 = "Level_2";
        public const string Collector1 = "Collector_1";
        public const string SeaBattle1 = "SeaBattle_1";
        public const string Expedition1 = "Expedition_1";
        public const string Mosaic = "Mosaic";
        public const string Comics2 = "Comics_2";

        /// <summary>
        /// The array index is the build index, so Splash is loaded first.
        /// </summary>
        private static readonly string[] BuildOrder = { Splash, Start, MainMenu, Comics, LevelMap, Level1, Level2, Collector1, SeaBattle1, Expedition1, Mosaic, Comics2 };

        // Puts the scenes into the build list, with what each holds; the splash is loaded first.
        public static void Register()
        {
            UnityHost.SetBuildScenes(BuildOrder);
            UnityHost.OnSceneLoad(Splash, SplashScene.Populate);
            UnityHost.OnSceneLoad(Start, StartScene.Populate);
            UnityHost.OnSceneLoad(MainMenu, MainMenuScene.Populate);
            UnityHost.OnSceneLoad(Comics, ComicsScene.Populate);
            UnityHost.OnSceneLoad(LevelMap, LevelMapScene.Populate);
            UnityHost.OnSceneLoad(Level2, Level2Scene.Populate);
            UnityHost.OnSceneLoad(SeaBattle1, SeaBattleScene.Populate);
            UnityHost.OnSceneLoad(Mosaic, MosaicScene.Populate);
            UnityHost.OnSceneLoad(Comics2, ComicsScene.PopulateWarfare);
            // Collector_1 gets only a comics check whose scene field points at Comics_2.
            UnityHost.OnSceneLoad(Collector1, () => Add<ComicsCheck_lvl_27>(new GameObject("ComicsCheck"),
                ("resourceCheckComics", Asset<Resource>("Comics_Warfare")), ("sceneComics", Scene(Comics2))));
            UnityHost.OnSceneLoad(Level1, Level1Scene.Populate);
            UnityHost.OnSceneLoad(Expedition1, ExpeditionScene.Populate);
        }

        /// <summary>
        /// Creates the asset, names it through m_Name, then applies the fields. A later field with
        /// the same name overwrites an earlier one.
        /// </summary>
        public static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject, new()
        {
            T asset = new T();
            UnityHost.SetField(asset, "m_Name", name);
            Set(asset, fields);
            return asset;
        }

        public static T Data<T>(params (string field, object value)[] fields)
        {
            T data = UnityHost.New<T>();
            Set(data, fields);
            return data;
        }

        /// <summary>
        /// Reuses an existing component of the type, so repeated calls set fields on one component
        /// instead of adding a second.
        /// </summary>
        public static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            Set(component, fields);
            return component;
        }

        public static GameObject Child(string name, Transform parent)
        {
            // RectTransform makes the child usable by UI components. Passing false to SetParent
            // keeps its local values.
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick)
        {
            Button button = Child(name, parent).AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        public static TextMeshProUGUI Text(string name, Transform parent) => Child(name, parent).AddComponent<TextMeshProUGUI>();

        public static T Window<T>(string name, Transform parent, out Transform panel, params (string field, object value)[] fields) where T : Window
        {
            GameObject window = Child(name, parent);
            panel = Child(name + "Panel", window.transform).transform;
            // The first call wires the panel and linear curves. The second applies the caller's
            // fields on the same component and can override them.
            Add<T>(window, ("_window", panel.gameObject), ("curveOpen", Linear()), ("curveClose", Linear()));
            return Add<T>(window, fields);
        }

        public static GameObject WorldObject(string name, Transform parent, Vector2 position)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent, false);
            // The Vector2 converts with z = 0.
            gameObject.transform.localPosition = position;
            return gameObject;
        }

        public static GameObject MainCamera(float z)
        {
            GameObject camera = new GameObject("Main Camera");
            // The tag is written through its serialized field.
            UnityHost.SetField(camera, "m_Tag", "MainCamera");
            camera.transform.position = new Vector3(0, 0, z);
            camera.AddComponent<Camera>();
            return camera;
        }

        public static SceneField Scene(string sceneName) => Data<SceneField>(("_sceneName", sceneName));

        public static AudioClip Clip(string name)
        {
            AudioClip clip = UnityHost.New<AudioClip>();
            UnityHost.SetField(clip, "m_Name", name);
            return clip;
        }

        public static Sprite Sprite(string name)
        {
            // An 8x8 texture, with the pivot at the bottom-left corner.
            Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            UnityHost.SetField(sprite, "m_Name", name);
            return sprite;
        }

        /// <summary>
        /// Keys (0,0) and (1,1) with slopes of 1, so the value equals the time across 0..1. For
        /// example, 0.5 gives 0.5.
        /// </summary>
        public static AnimationCurve Linear() =>
            Data<AnimationCurve>(("m_Keys", new[] { new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f) }));

        /// <summary>
        /// Fields are written in the given order, so later entries win.
        /// </summary>
        private static void Set(object target, (string field, object value)[] fields)
        {
            foreach ((string field, object value) in fields)
            {
                UnityHost.SetField(target, field, value);
            }
        }
    }
}
