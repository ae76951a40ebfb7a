// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes are named by the
// build list that Engine.SetBuildScenes sets, and their content is what Engine.SetSceneContent makes.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing loads in the background and AsyncOperation has no progress: each
    /// FinishOperations call works through the queue, finishing unloads at once, and builds a
    /// queued load only on the second call with allowSceneActivation true, since the first only
    /// marks it ready. The scene is then created, filled from Engine's registered content and
    /// announced by sceneLoaded. Turning activation off clears that mark, so two more calls are
    /// needed.
    /// </summary>
    public class AsyncOperation
    {
        internal Scene scene;
        internal bool load;
        internal bool ready;

        public bool isDone { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal sealed class Data
        {
            internal int buildIndex;
            internal string name;
            internal bool loaded;
        }

        internal readonly Data data;

        internal Scene(Data data)
        {
            this.data = data;
        }

        public int buildIndex
        {
            get { return data != null ? data.buildIndex : -1; }
        }

        public string name
        {
            get { return data?.name; }
        }

        public bool IsValid()
        {
            return data != null && data.loaded;
        }
    }

    public static class SceneManager
    {
        internal static Scene.Data dontDestroyOnLoadScene = new Scene.Data { buildIndex = -1, name = "DontDestroyOnLoad", loaded = true };
        static List<Scene.Data> scenes = new List<Scene.Data>();
        static List<AsyncOperation> operations = new List<AsyncOperation>();
        static Scene.Data active;
        static Scene.Data loading;

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount
        {
            get { return scenes.Count; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return Engine.buildScenes.Length; }
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= scenes.Count)
                throw new System.ArgumentException("Invalid scene index " + index);
            return new Scene(scenes[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid())
                return false;
            active = scene.data;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(scenes.Find(s => s.name == name));
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene(scenes.Find(s => s.buildIndex == buildIndex));
        }

        /// <summary>
        /// Loads in the frame after allowSceneActivation is true: content, then sceneLoaded, then isDone.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            // Unlike Unity, where Single first unloads the open scenes, mode is ignored: every
            // load joins the open scenes and sceneLoaded reports Additive.
            AsyncOperation op = new AsyncOperation { load = true, scene = new Scene(new Scene.Data { buildIndex = sceneBuildIndex }) };
            operations.Add(op);
            return op;
        }

        /// <summary>
        /// Destroys the scene's objects, all but those kept by DontDestroyOnLoad.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unlike Unity, which refuses to unload the last loaded scene, the stub unloads it too
            // and is then left with no active scene.
            AsyncOperation op = new AsyncOperation { scene = scene };
            operations.Add(op);
            return op;
        }

        internal static Scene.Data SceneForNewObject()
        {
            return loading ?? active;
        }

        internal static Scene CreateScene(int buildIndex)
        {
            Scene.Data data = new Scene.Data { buildIndex = buildIndex, name = Engine.buildScenes[buildIndex], loaded = true };
            scenes.Add(data);
            return new Scene(data);
        }

        internal static void FillScene(Scene scene)
        {
            if (!Engine.sceneContent.TryGetValue(scene.buildIndex, out System.Action content))
                return;
            loading = scene.data;
            try
            {
                content();
            }
            finally
            {
                loading = null;
            }
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Debug.Log("Loaded scene " + scene.name + " (" + mode + ")");
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void FinishOperations()
        {
            foreach (AsyncOperation op in operations.ToArray())
            {
                if (!op.load)
                {
                    Unload(op.scene.data);
                    op.isDone = true;
                }
                else if (!op.allowSceneActivation)
                {
                    op.ready = false;
                }
                else if (!op.ready)
                {
                    op.ready = true;
                    continue;
                }
                else
                {
                    Scene scene = default(Scene);
                    Engine.CreateDeferred(() =>
                    {
                        scene = CreateScene(op.scene.buildIndex);
                        FillScene(scene);
                    });
                    op.scene = scene;
                    RaiseSceneLoaded(scene, LoadSceneMode.Additive);
                    op.isDone = true;
                }
                if (op.isDone)
                    operations.Remove(op);
            }
        }

        static void Unload(Scene.Data data)
        {
            if (data == null || !scenes.Contains(data))
                return;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.sceneData == data)
                    Engine.DestroyNow(go);
            }
            data.loaded = false;
            Debug.Log("Unloaded scene " + data.name);
            scenes.Remove(data);
            if (active == data)
                active = scenes.Count > 0 ? scenes[0] : null;
        }

        internal static void Forget()
        {
            scenes.Clear();
            operations.Clear();
            active = loading = null;
            sceneLoaded = null;
        }
    }
}
