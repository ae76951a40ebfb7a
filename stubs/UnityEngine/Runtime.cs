// Stand-in for the engine's runtime services (UnityEngine): time, log, application, JSON and
// resources, and the attributes that scripts carry. No engine runs here.
using System.IO;
using System.Text.Json;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float maximumDeltaTime = 1f / 3f;

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static float deltaTime
        {
            get { return unscaledDeltaTime * timeScale; }
        }

        internal static void Advance(float unscaledDelta)
        {
            unscaledDeltaTime = unscaledDelta;
            time += deltaTime;
        }

        internal static void Forget()
        {
            timeScale = 1f;
            unscaledDeltaTime = time = 0f;
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null)
        {
            System.Console.WriteLine(message);
        }

        public static void LogWarning(object message, Object context = null)
        {
            System.Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message, Object context = null)
        {
            System.Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Where saves go: settable by a host or test, by default under the user's local application data.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    /// <summary>
    /// Public fields to and from JSON, through System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    /// <summary>
    /// Art is missing here: each path loads a blank object named after it, the same one each time.
    /// </summary>
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object, new()
        {
            if (!loaded.TryGetValue(path, out Object found))
            {
                found = new T { name = path };
                loaded[path] = found;
            }
            return found as T;
        }
    }

    public sealed class SerializeField : System.Attribute
    {
    }

    public sealed class DisallowMultipleComponent : System.Attribute
    {
    }

    public sealed class ExecuteInEditMode : System.Attribute
    {
    }

    public sealed class TextAreaAttribute : System.Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    public sealed class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
