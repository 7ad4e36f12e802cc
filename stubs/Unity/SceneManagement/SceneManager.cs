// Stand-in for the Unity engine: loads and unloads scenes from the host's build list; a scene holds what the host puts into it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public class SceneManager
    {
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<string> s_BuildScenes = new List<string>();
        /// <summary>
        /// Unity builds a scene from its saved file, but here a scene gets only what the actions
        /// registered for its name through OnSceneLoad create when LoadNow runs.
        /// </summary>
        private static readonly Dictionary<string, Action> s_Populate = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> s_PendingLoads = new List<AsyncOperation>();
        private static readonly List<AsyncOperation> s_Queue = new List<AsyncOperation>();
        private static SceneData s_Active;
        private static SceneData s_Loading;
        private static SceneData s_DontDestroy;

        static SceneManager()
        {
            Reset();
        }

        public static int sceneCount => s_Loaded.Count;

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_Loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(s_Loaded.Find(scene => scene.m_Name == name));
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int buildIndex = BuildIndexOf(sceneName);
            if (buildIndex >= 0)
            {
                LoadScene(buildIndex, mode);
            }
        }

        /// <summary>
        /// Unity exposes loading by build index publicly, but here it is private and is reached
        /// only through the name overload.
        /// </summary>
        private static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_BuildScenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build list.");
                return;
            }
            s_PendingLoads.Add(new AsyncOperation(sceneBuildIndex, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int buildIndex = BuildIndexOf(sceneName);
            if (buildIndex < 0)
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation(buildIndex, mode);
            s_Queue.Add(operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            // Unity also accepts a scene name or a Scene, but here only a build index is accepted,
            // matching the first loaded copy that is not already unloading.
            return Unload(s_Loaded.Find(scene => scene.m_BuildIndex == sceneBuildIndex && !scene.m_Unloading));
        }

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (s_DontDestroy == null)
                {
                    s_DontDestroy = new SceneData("DontDestroyOnLoad", -1) { m_IsLoaded = true };
                }
                return s_DontDestroy;
            }
        }

        internal static SceneData SceneForNewObject()
        {
            if (s_Loading != null)
            {
                return s_Loading;
            }
            if (s_Active == null)
            {
                s_Active = new SceneData("Untitled", -1) { m_IsLoaded = true };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        internal static void SetBuildScenes(string[] sceneNames)
        {
            s_BuildScenes.Clear();
            s_BuildScenes.AddRange(sceneNames);
        }

        internal static void OnSceneLoad(string sceneName, Action populate)
        {
            s_Populate.TryGetValue(sceneName, out Action existing);
            s_Populate[sceneName] = existing + populate;
        }

        internal static void LoadFirstScene()
        {
            if (s_BuildScenes.Count == 0)
            {
                throw new InvalidOperationException("No build scenes: call UnityHost.SetBuildScenes first.");
            }
            LoadNow(0, LoadSceneMode.Single);
        }

        internal static void ProcessFrame()
        {
            int frame = Time.frameCount;
            foreach (AsyncOperation load in s_PendingLoads.ToArray())
            {
                if (load.m_StartFrame < frame)
                {
                    s_PendingLoads.Remove(load);
                    LoadNow(load.m_BuildIndex, load.m_Mode);
                }
            }
            foreach (AsyncOperation operation in s_Queue.ToArray())
            {
                if (!operation.m_IsUnload && operation.m_StartFrame < frame)
                {
                    // Unity reports real loading progress, but this stub adds 0.3 on each frame
                    // after the start frame, capped at 0.9.
                    operation.m_Progress = Math.Min(0.9f, operation.m_Progress + 0.3f);
                }
            }
            while (s_Queue.Count > 0)
            {
                AsyncOperation operation = s_Queue[0];
                if (operation.m_StartFrame >= frame)
                {
                    break;
                }
                if (operation.m_IsUnload)
                {
                    s_Queue.RemoveAt(0);
                    UnloadNow(operation.m_Scene);
                }
                else
                {
                    if (operation.m_Progress < 0.9f || !operation.allowSceneActivation)
                    {
                        break;
                    }
                    s_Queue.RemoveAt(0);
                    LoadNow(operation.m_BuildIndex, operation.m_Mode);
                }
                operation.Complete();
            }
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_BuildScenes.Clear();
            s_Populate.Clear();
            s_PendingLoads.Clear();
            s_Queue.Clear();
            s_Active = null;
            s_Loading = null;
            s_DontDestroy = null;
            SceneForNewObject();
        }

        private static int BuildIndexOf(string sceneName)
        {
            int buildIndex = s_BuildScenes.IndexOf(sceneName);
            if (buildIndex < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            }
            return buildIndex;
        }

        private static AsyncOperation Unload(SceneData scene)
        {
            if (scene == null || !s_Loaded.Contains(scene) || scene.m_Unloading)
            {
                return null;
            }
            if (s_Loaded.FindAll(loaded => !loaded.m_Unloading).Count <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene '" + scene.m_Name + "' is not supported.");
                return null;
            }
            scene.m_Unloading = true;
            AsyncOperation operation = new AsyncOperation(scene);
            s_Queue.Add(operation);
            return operation;
        }

        private static void LoadNow(int buildIndex, LoadSceneMode mode)
        {
            SceneData scene = new SceneData(s_BuildScenes[buildIndex], buildIndex);
            List<SceneData> previous = new List<SceneData>(s_Loaded);
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || s_Active == null)
            {
                s_Active = scene;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData other in previous)
                {
                    UnloadNow(other);
                }
            }
            SceneData outer = s_Loading;
            s_Loading = scene;
            Engine.s_SuspendAwake++;
            try
            {
                // Exceptions from these actions are only logged, and the scene is still marked
                // loaded and its roots activated.
                if (s_Populate.TryGetValue(scene.m_Name, out Action populate) && populate != null)
                {
                    populate();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.s_SuspendAwake--;
                s_Loading = outer;
            }
            scene.m_IsLoaded = true;
            ActivateRoots(scene);
            foreach (SceneData other in s_Loaded.ToArray())
            {
                if (other != scene)
                {
                    ActivateRoots(other);
                }
            }
            ActivateRoots(DontDestroyScene);
        }

        private static void ActivateRoots(SceneData scene)
        {
            foreach (GameObject root in scene.m_Roots.ToArray())
            {
                if (!root.m_Destroyed && root.m_ActiveSelf)
                {
                    Engine.Activate(root);
                }
            }
        }

        private static void UnloadNow(SceneData scene)
        {
            if (!s_Loaded.Contains(scene))
            {
                return;
            }
            scene.m_Unloading = true;
            SceneData outer = s_Loading;
            s_Loading = scene;
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (GameObject root in scene.m_Roots.ToArray())
                {
                    Engine.DestroyNow(root);
                }
            }
            s_Loading = outer;
            s_Loaded.Remove(scene);
            scene.m_IsLoaded = false;
            if (s_Active == scene)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            }
        }
    }
}
