// Stand-in for the Unity engine: the registry of live objects, their life cycle and the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static int s_SuspendAwake;
        private static bool s_InFrame;
        private static bool s_NeedsCompaction;
        private static GameObject s_MouseOver;
        private static GameObject s_MouseDown;

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
            SceneData scene = SceneManager.SceneForNewObject();
            go.m_Scene = scene;
            scene.m_Roots.Add(go);
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.m_GameObject = go;
            go.m_Components.Add(component);
            s_Components.Add(component);
        }

        internal static void ReplaceTransform(GameObject go, RectTransform rect)
        {
            Transform old = go.m_Transform;
            rect.m_GameObject = go;
            rect.m_LocalPosition = old.m_LocalPosition;
            rect.m_LocalEuler = old.m_LocalEuler;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_HasChanged = old.m_HasChanged;
            rect.m_Parent = old.m_Parent;
            rect.m_Children = old.m_Children;
            foreach (Transform child in rect.m_Children)
            {
                child.m_Parent = rect;
            }
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            go.m_Components[go.m_Components.IndexOf(old)] = rect;
            go.m_Transform = rect;
            s_Components[s_Components.IndexOf(old)] = rect;
            old.m_Destroyed = true;
        }

        internal static IEnumerable<GameObject> AliveGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in AliveGameObjects())
                {
                    if (go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)))
            {
                foreach (Component component in s_Components.ToArray())
                {
                    if (!component.m_Destroyed && type.IsInstanceOfType(component) && component.m_GameObject.activeInHierarchy)
                    {
                        yield return component;
                    }
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (active == wasActive)
            {
                return;
            }
            if (active)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (s_SuspendAwake > 0 || go.m_Destroyed)
            {
                return;
            }
            foreach (Component component in go.m_Components.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    AwakeAndEnable(behaviour);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && ReferenceEquals(child.m_Parent, go.m_Transform) && go.activeInHierarchy)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        internal static void AwakeAndEnable(MonoBehaviour behaviour)
        {
            if (s_SuspendAwake > 0)
            {
                return;
            }
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Messages.Send(behaviour, Message.Awake);
            }
            if (behaviour.m_Enabled && !behaviour.m_EnabledCalled && !behaviour.m_Destroyed && behaviour.m_GameObject.activeInHierarchy)
            {
                behaviour.m_EnabledCalled = true;
                Messages.Send(behaviour, Message.OnEnable);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    if (behaviour.m_EnabledCalled)
                    {
                        behaviour.m_EnabledCalled = false;
                        Messages.Send(behaviour, Message.OnDisable);
                    }
                    Coroutines.StopAll(behaviour);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                Deactivate(child.m_GameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || obj.m_PendingDestroy)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name +
                    "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            obj.m_PendingDestroy = true;
            s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            Deactivate(go);
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject member in tree)
            {
                foreach (Component component in member.m_Components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.m_Awoken && !behaviour.m_Destroyed)
                    {
                        Messages.Send(behaviour, Message.OnDestroy);
                    }
                }
            }
            Transform transform = go.m_Transform;
            if (transform.m_Parent != null)
            {
                transform.m_Parent.m_Children.Remove(transform);
                transform.m_Parent = null;
            }
            else
            {
                go.m_Scene?.m_Roots.Remove(go);
            }
            tree.Clear();
            CollectTree(go, tree);
            foreach (GameObject member in tree)
            {
                foreach (Component component in member.m_Components)
                {
                    component.m_Destroyed = true;
                    if (component is MonoBehaviour behaviour)
                    {
                        Coroutines.StopAll(behaviour);
                    }
                }
                member.m_Destroyed = true;
            }
            s_NeedsCompaction = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (behaviour.m_EnabledCalled)
                {
                    behaviour.m_EnabledCalled = false;
                    Messages.Send(behaviour, Message.OnDisable);
                }
                Coroutines.StopAll(behaviour);
                if (behaviour.m_Awoken)
                {
                    Messages.Send(behaviour, Message.OnDestroy);
                }
                Coroutines.StopAll(behaviour);
            }
            component.m_Destroyed = true;
            component.m_GameObject.m_Components.Remove(component);
            s_NeedsCompaction = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, tree);
            }
        }

        internal static void ProcessDestroy()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object obj = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            if (s_NeedsCompaction)
            {
                s_NeedsCompaction = false;
                s_GameObjects.RemoveAll(go => go.m_Destroyed);
                s_Components.RemoveAll(component => component.m_Destroyed);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if ((object)go == null || go.m_Destroyed)
            {
                return;
            }
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneData keep = SceneManager.DontDestroyScene;
            if (go.m_Scene == keep)
            {
                return;
            }
            go.m_Scene?.m_Roots.Remove(go);
            go.m_Scene = keep;
            keep.m_Roots.Add(go);
        }

        internal static void RunFrame(float deltaTime)
        {
            if (s_InFrame)
            {
                throw new InvalidOperationException("A frame cannot be run from inside a frame.");
            }
            s_InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                SceneManager.ProcessFrame();
                StartPass();
                MouseMessages();
                StartPass();
                UpdatePass(Message.Update);
                Coroutines.Resume(false);
                UpdatePass(Message.LateUpdate);
                GuiPass();
                Coroutines.Resume(true);
                ProcessDestroy();
            }
            finally
            {
                s_InFrame = false;
                Input.EndFrame();
            }
        }

        private static void StartPass()
        {
            foreach (Component component in s_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed && behaviour.m_Awoken && !behaviour.m_Started &&
                    behaviour.m_EnabledCalled)
                {
                    behaviour.m_Started = true;
                    Messages.Send(behaviour, Message.Start);
                }
            }
        }

        private static void UpdatePass(Message message)
        {
            foreach (Component component in s_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed && behaviour.m_Started && behaviour.m_EnabledCalled)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Each enabled behaviour gets OnGUI once per frame here, and PressedButtons is cleared
        /// after that single pass, so a press set by the host lasts one frame; Unity calls OnGUI
        /// several times per frame, once for each layout, repaint and input event.
        /// </summary>
        private static void GuiPass()
        {
            foreach (Component component in s_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed && behaviour.m_EnabledCalled &&
                    Messages.Has(behaviour, Message.OnGUI))
                {
                    Messages.Send(behaviour, Message.OnGUI);
                }
            }
            GUILayout.PressedButtons.Clear();
        }

        /// <summary>
        /// Here only a Collider2D found by Physics2D.OverlapPoint under Camera.main, and only mouse
        /// button 0, drive the mouse messages, and with no main camera nothing is hit; Unity also
        /// hit-tests 3D colliders for OnMouseEnter, OnMouseDown and the rest.
        /// </summary>
        private static void MouseMessages()
        {
            GameObject hit = null;
            Camera camera = Camera.main;
            if (camera != null)
            {
                Vector3 world = camera.ScreenToWorldPoint(Input.mousePosition);
                Collider2D collider = Physics2D.OverlapPoint(new Vector2(world.x, world.y));
                if (collider != null)
                {
                    hit = collider.m_GameObject;
                }
            }
            if (!ReferenceEquals(s_MouseOver, hit))
            {
                if (s_MouseOver != null)
                {
                    SendToObject(s_MouseOver, Message.OnMouseExit);
                }
                s_MouseOver = hit;
                if (hit != null)
                {
                    SendToObject(hit, Message.OnMouseEnter);
                }
            }
            if (hit != null)
            {
                SendToObject(hit, Message.OnMouseOver);
            }
            bool down = Input.GetMouseButtonDown(0);
            if (down && hit != null)
            {
                s_MouseDown = hit;
                SendToObject(hit, Message.OnMouseDown);
            }
            else if (!down && Input.GetMouseButton(0) && s_MouseDown != null)
            {
                SendToObject(s_MouseDown, Message.OnMouseDrag);
            }
            if (Input.GetMouseButtonUp(0) && (object)s_MouseDown != null)
            {
                GameObject pressed = s_MouseDown;
                s_MouseDown = null;
                if (pressed != null)
                {
                    SendToObject(pressed, Message.OnMouseUp);
                }
            }
        }

        private static void SendToObject(GameObject go, Message message)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed && behaviour.m_EnabledCalled)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        internal static void ResetAll()
        {
            s_InFrame = false;
            s_SuspendAwake = 0;
            Coroutines.Clear();
            for (int pass = 0; pass < 10 && s_GameObjects.Exists(go => !go.m_Destroyed); pass++)
            {
                foreach (GameObject go in s_GameObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    {
                        DestroyGameObject(go);
                    }
                }
                ProcessDestroy();
            }
            Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_GameObjects.Clear();
            s_Components.Clear();
            s_MouseOver = null;
            s_MouseDown = null;
        }
    }
}
