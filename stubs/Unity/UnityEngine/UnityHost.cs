// Stand-in for the Unity engine: the player's part, for tests and the start program (not Unity API).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        private static readonly List<string> s_Errors = new List<string>();

        /// Errors and exceptions logged since the last Reset.
        public static IReadOnlyList<string> Errors => s_Errors;

        /// Also writes each logged message to the console.
        public static bool EchoLogs { get; set; }

        /// The folder Application.streamingAssetsPath names.
        public static string StreamingAssetsPath
        {
            get => Application.s_StreamingAssetsPath;
            set => Application.s_StreamingAssetsPath = value;
        }

        /// How many times Application.Quit was called.
        public static int QuitCount => Application.s_QuitCount;

        /// The cursor texture last set (null: the system cursor).
        public static Texture2D CursorTexture => Cursor.LastTexture;

        /// Destroys every object and puts the engine back to its state at start.
        public static void Reset()
        {
            Engine.ResetAll();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Cursor.Reset();
            AudioListener.pause = false;
            Random.InitState(0);
            GUILayout.PressedButtons.Clear();
            EventSystems.EventSystem.UiUnderPointer.Clear();
            Gizmos.color = Color.white;
            s_Errors.Clear();
        }

        /// Runs the static methods marked [RuntimeInitializeOnLoadMethod], BeforeSceneLoad ones first.
        public static void RunInitializeOnLoadMethods(params Assembly[] assemblies)
        {
            List<(MethodInfo method, RuntimeInitializeLoadType loadType)> found = new List<(MethodInfo, RuntimeInitializeLoadType)>();
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attribute =
                            method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attribute != null && method.GetParameters().Length == 0)
                        {
                            found.Add((method, attribute.m_LoadType));
                        }
                    }
                }
            }
            RuntimeInitializeLoadType[] order = { RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad };
            foreach (RuntimeInitializeLoadType loadType in order)
            {
                foreach ((MethodInfo method, RuntimeInitializeLoadType type) in found)
                {
                    if (type != loadType)
                    {
                        continue;
                    }
                    try
                    {
                        method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        /// Sets the scenes of the build; a scene's build index is its position.
        public static void SetBuildScenes(params string[] sceneNames)
        {
            SceneManager.SetBuildScenes(sceneNames);
        }

        /// Adds what runs while the named scene loads; the objects it makes go into that scene.
        public static void OnSceneLoad(string sceneName, Action populate)
        {
            SceneManager.OnSceneLoad(sceneName, populate);
        }

        /// Loads build scene 0 as the only, active scene, as the player does at start.
        public static void LoadFirstScene()
        {
            SceneManager.LoadFirstScene();
        }

        /// Runs one frame in Unity's order, then clears the input of that frame.
        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (deltaTime < 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(deltaTime));
            }
            Engine.RunFrame(deltaTime);
        }

        /// Runs frames until the given unscaled time has passed.
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            RunUntil(() => false, seconds, deltaTime);
        }

        /// Runs frames until the condition holds (true) or the given unscaled time has passed (false).
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float deltaTime = 1f / 60f)
        {
            if (deltaTime <= 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(deltaTime));
            }
            double elapsed = 0;
            while (!condition())
            {
                if (elapsed >= maxSeconds - 1e-6)
                {
                    return false;
                }
                Frame(deltaTime);
                elapsed += deltaTime;
            }
            return true;
        }

        /// Puts the mouse at a screen position from the next frame on.
        public static void SetMousePosition(Vector3 position)
        {
            Input.SetMousePosition(position);
        }

        /// Presses a mouse button: down in the next frame, held after.
        public static void PressMouseButton(int button)
        {
            Input.PressMouseButton(button);
        }

        /// Releases a mouse button: up in the next frame.
        public static void ReleaseMouseButton(int button)
        {
            Input.ReleaseMouseButton(button);
        }

        /// Presses a key: down in the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        /// Releases a key: up in the next frame.
        public static void ReleaseKey(KeyCode key)
        {
            Input.ReleaseKey(key);
        }

        /// Closes the game as the player does: every active script gets OnApplicationQuit.
        public static void Quit()
        {
            foreach (Component component in Engine.s_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed && behaviour.m_EnabledCalled)
                {
                    Messages.Send(behaviour, Message.OnApplicationQuit);
                }
            }
        }

        /// Sets the UI objects EventSystem.RaycastAll reports as under the pointer (the active ones), until set again; none to clear.
        public static void SetUiUnderPointer(params GameObject[] objects)
        {
            EventSystems.EventSystem.UiUnderPointer.Clear();
            EventSystems.EventSystem.UiUnderPointer.AddRange(objects ?? Array.Empty<GameObject>());
        }

        /// Clicks a UI object as the pointer would: its first handler up the hierarchy gets the click; false if none handles it.
        public static bool Click(GameObject target)
        {
            SetUiUnderPointer(target);
            return EventSystems.EventSystem.ExecuteHierarchy<EventSystems.IPointerClickHandler>(target, (handler, data) => handler.OnPointerClick(data));
        }

        /// Drags on a UI object as the pointer would: pressed on it and moved to a screen point, where its first drag handler up the
        /// hierarchy gets the drag; false if none handles it.
        public static bool Drag(GameObject target, Vector3 to)
        {
            SetUiUnderPointer(target);
            Input.SetMousePosition(to);
            return EventSystems.EventSystem.ExecuteHierarchy<EventSystems.IDragHandler>(target, (handler, data) => handler.OnDrag(data));
        }

        /// Moves the pointer onto a UI object (null: off every object): the previous one gets pointer exit, the new one pointer enter.
        public static void PointerOver(GameObject target)
        {
            GameObject previous = EventSystems.EventSystem.UiUnderPointer.FirstOrDefault();
            if (previous != null && previous != target)
            {
                EventSystems.EventSystem.ExecuteHierarchy<EventSystems.IPointerExitHandler>(previous, (handler, data) => handler.OnPointerExit(data));
            }
            SetUiUnderPointer(target);
            if (target != null && previous != target)
            {
                EventSystems.EventSystem.ExecuteHierarchy<EventSystems.IPointerEnterHandler>(target, (handler, data) => handler.OnPointerEnter(data));
            }
        }

        /// Types text on the keyboard for the next frame (Input.inputString).
        public static void TypeText(string text)
        {
            Input.TypeText(text);
        }

        /// Presses the GUILayout button or SelectionGrid entry with this label for the OnGUI calls of the next frame.
        public static void PressGuiButton(string label)
        {
            GUILayout.PressedButtons.Add(label);
        }

        /// Sets an instance field of any access, searched up the class hierarchy, as a scene or asset file would.
        public static void SetField(object target, string fieldName, object value)
        {
            FieldInfo field = FindField(target, fieldName);
            field.SetValue(target, Convert(value, field.FieldType, fieldName));
        }

        /// Reads an instance field of any access, searched up the class hierarchy.
        public static T GetField<T>(object target, string fieldName)
        {
            return (T)FindField(target, fieldName).GetValue(target);
        }


        /// Makes an object of a [Serializable] class as a scene or asset file holds it: serialized fields left unset are empty, not null.
        public static T New<T>()
        {
            return (T)New(typeof(T));
        }

        /// Makes an object of a [Serializable] class, private nested ones included, as a scene or asset file holds it.
        public static object New(Type type)
        {
            object value = Cloner.CreateInstance(type);
            Cloner.InitializeSerializedFields(value);
            return value;
        }

        /// Sets the monitor's resolution (Screen.currentResolution) and the window's size.
        public static void SetScreenResolution(int width, int height)
        {
            Screen.SetMonitor(width, height);
        }

        internal static void Record(string message, bool isError)
        {
            if (isError)
            {
                s_Errors.Add(message);
            }
            if (EchoLogs)
            {
                Console.WriteLine(message);
            }
        }

        private static FieldInfo FindField(object target, string fieldName)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = type.GetField(fieldName, flags) ?? type.GetField("<" + fieldName + ">k__BackingField", flags);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException("Type '" + target.GetType().FullName + "' has no instance field '" + fieldName + "'.");
        }

        private static object Convert(object value, Type fieldType, string fieldName)
        {
            if (value == null || fieldType.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                if (fieldType.IsEnum)
                {
                    return Enum.ToObject(fieldType, value);
                }
                if (fieldType.IsPrimitive && value is IConvertible)
                {
                    return System.Convert.ChangeType(value, fieldType);
                }
            }
            catch (Exception e)
            {
                throw new ArgumentException("Cannot set field '" + fieldName + "' of type " + fieldType.FullName + " to a " +
                    value.GetType().FullName + ".", e);
            }
            throw new ArgumentException("Cannot set field '" + fieldName + "' of type " + fieldType.FullName + " to a " +
                value.GetType().FullName + ".");
        }
    }
}
