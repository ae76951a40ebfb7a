// Stand-in for the engine's player loop (UnityEngine); not part of the engine's API. A host or test
// uses it to set the build's scenes, start the first ones and run frames.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static string[] buildScenes = new string[0];
        internal static Dictionary<int, System.Action> sceneContent = new Dictionary<int, System.Action>();
        static List<Object> toDestroy = new List<Object>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int deferring;
        static int frameCount;

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Exceptions thrown by scripts: the engine logs them and goes on, and so does this.
        /// </summary>
        public static List<System.Exception> Exceptions { get; private set; } = new List<System.Exception>();

        public static void SetBuildScenes(params string[] names)
        {
            buildScenes = names;
        }

        /// <summary>
        /// What loading that scene creates, since scene files are not written.
        /// </summary>
        public static void SetSceneContent(int buildIndex, System.Action content)
        {
            sceneContent[buildIndex] = content;
        }

        /// <summary>
        /// Creates the scenes' content, then wakes it, then raises sceneLoaded for each, as the
        /// engine does at play start. The last scene given is the active one.
        /// </summary>
        public static void LoadFirstScenes(params int[] buildIndexes)
        {
            if (buildIndexes.Length == 0)
                buildIndexes = new[] { 0 };
            List<Scene> scenes = new List<Scene>();
            CreateDeferred(() =>
            {
                foreach (int index in buildIndexes)
                    scenes.Add(SceneManager.CreateScene(index));
                SceneManager.SetActiveScene(scenes[scenes.Count - 1]);
                foreach (Scene scene in scenes)
                    SceneManager.FillScene(scene);
            });
            for (int i = 0; i < scenes.Count; i++)
                SceneManager.RaiseSceneLoaded(scenes[i], i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive);
        }

        public static void Frame(float unscaledDeltaTime = 1f / 60f)
        {
            frameCount++;
            Time.Advance(unscaledDeltaTime);
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.awoken && !mb.started && IsRunning(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.started && IsRunning(mb))
                    Call(mb, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.stopped && c.resumeFrame <= frameCount)
                    Resume(c);
            }
            coroutines.RemoveAll(c => c.stopped);
            SceneManager.FinishOperations();
            foreach (Object obj in toDestroy.ToArray())
                DestroyNow(obj);
            toDestroy.Clear();
        }

        /// <summary>
        /// Destroys every object (their OnDestroy runs), then forgets every scene, coroutine and the time.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            sceneContent.Clear();
            Exceptions.Clear();
            SceneManager.Forget();
            Time.Forget();
            QuitRequested = false;
        }

        internal static void CreateDeferred(System.Action create)
        {
            int first = objects.Count;
            deferring++;
            try
            {
                create();
            }
            finally
            {
                deferring--;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (!mb.awoken && !mb.destroyed && go.activeInHierarchy)
                        Wake(mb);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (deferring == 0 && c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (!active)
                {
                    if (mb.awoken && mb.enabled)
                        Disable(mb);
                }
                else if (!mb.awoken)
                {
                    Wake(mb);
                }
                else if (mb.enabled)
                {
                    Call(mb, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    HierarchyActiveChanged(child.gameObject, active);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.enabled)
                Call(mb, "OnEnable");
            else
                Disable(mb);
        }

        internal static void MarkForDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyComponent(c);
                go.destroyed = true;
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                    Disable(mb);
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>
        /// Runs the body to its next yield; whatever it yields, it resumes in the next frame.
        /// </summary>
        static void Resume(Coroutine c)
        {
            if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
            {
                c.stopped = true;
                return;
            }
            try
            {
                c.stopped = !c.routine.MoveNext();
            }
            catch (System.Exception e)
            {
                c.stopped = true;
                Report(e);
            }
            c.resumeFrame = frameCount + 1;
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            Call(mb, "OnDisable");
            mb.StopAllCoroutines();
        }

        static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                scripts.AddRange(go.GetComponents<MonoBehaviour>());
            return scripts;
        }

        /// <summary>
        /// Calls a message such as Awake or Update by name, wherever the script's classes declare it.
        /// </summary>
        static void Call(MonoBehaviour mb, string message)
        {
            string key = mb.GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (System.Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                methods[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void Report(System.Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e);
        }
    }
}
