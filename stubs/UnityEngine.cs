// Stand-in for the Unity engine, which is not rebuilt here. It holds only what the game's scripts
// and the host call, and SceneHost, the host's small way to play the engine as a scene load does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj is not null && !obj.destroyed;
        }

        public static void Destroy(Object obj)
        {
            // Marks the object at once, so it tests false immediately; Unity destroys it after the
            // current frame's updates, and until then it still tests true.
            obj.destroyed = true;
        }
    }

    public class MonoBehaviour : Object
    {
        public void StartCoroutine(string methodName)
        {
            SceneHost.Advance(this, (IEnumerator)SceneHost.Call(this, methodName));
        }

        public void Invoke(string methodName, float time)
        {
            SceneHost.Schedule(this, time, () => SceneHost.Call(this, methodName));
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Only queues the component, whose Awake runs at the next SceneHost.Load or Step; Unity
        /// runs Awake inside AddComponent on an active GameObject.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            SceneHost.notAwake.Add(component);
            return component;
        }
    }

    /// <summary>
    /// For the host alone: plays the engine. Load starts a new scene with the components added
    /// since the last one and runs their Awake in the order added; Step runs any Awake still due,
    /// then Start before a component's first frame, then moves time forward and runs the Invoke
    /// calls and coroutines that are due.
    /// </summary>
    public static class SceneHost
    {
        internal static List<MonoBehaviour> notAwake = new List<MonoBehaviour>();
        static List<MonoBehaviour> notStarted = new List<MonoBehaviour>();
        static List<(MonoBehaviour owner, float due, Action call)> scheduled = new List<(MonoBehaviour, float, Action)>();

        public static void Load()
        {
            scheduled.Clear();
            notStarted.Clear();
            Time.timeSinceLevelLoad = 0;
            RunAwake();
        }

        public static void Step(float seconds)
        {
            RunAwake();
            foreach (MonoBehaviour component in notStarted.ToArray())
            {
                if (component)
                    Call(component, "Start");
            }
            notStarted.Clear();
            Time.timeSinceLevelLoad += seconds;
            List<(MonoBehaviour owner, float due, Action call)> due = scheduled.FindAll(s => s.due <= Time.timeSinceLevelLoad);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var entry in due)
            {
                scheduled.Remove(entry);
                if (entry.owner)
                    entry.call();
            }
        }

        static void RunAwake()
        {
            List<MonoBehaviour> waking = new List<MonoBehaviour>(notAwake);
            notAwake.Clear();
            foreach (MonoBehaviour component in waking)
            {
                notStarted.Add(component);
                Call(component, "Awake");
            }
        }

        internal static object Call(MonoBehaviour target, string methodName)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(target, null);
        }

        internal static void Schedule(MonoBehaviour owner, float delay, Action call)
        {
            scheduled.Add((owner, Time.timeSinceLevelLoad + delay, call));
        }

        internal static void Advance(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                Schedule(owner, wait == null ? 0 : wait.seconds, () => Advance(owner, routine));
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Random
    {
        public static float value
        {
            // NextSingle never returns 1, so this never returns 1 and Range never returns max,
            // while Unity's Random.value and float Range include both ends.
            get { return System.Random.Shared.NextSingle(); }
        }

        public static float Range(float min, float max)
        {
            return min + value * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        /// <summary>
        /// Read once when the class is first used; changes reach the file only through Save,
        /// whereas Unity also writes PlayerPrefs to disk when the application quits.
        /// </summary>
        static Dictionary<string, JsonElement> values = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
            : new Dictionary<string, JsonElement>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out JsonElement value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only a .txt file is found, whereas Unity also loads text assets from .json, .bytes
            // and other extensions.
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
        }
    }

    public static class Application
    {
        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}
