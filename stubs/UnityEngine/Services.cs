// Stand-in for Unity's engine services (UnityEngine: Debug, Application, PlayerPrefs, Resources, LayerMask, Screen, AndroidJava*, KeyCode, TextAnchor, attributes). Only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log(Format(message));
        }

        public static void LogWarning(object message)
        {
            // Unity keeps warnings and errors apart by log type, but this stub sends every level
            // to one Engine.Log and marks warnings and errors only with a text prefix.
            Engine.Log("Warning: " + Format(message));
        }

        public static void LogError(object message)
        {
            Engine.Log("Error: " + Format(message));
        }

        public static void LogException(Exception exception)
        {
            Engine.Log(Format(exception));
        }

        private static string Format(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class Application
    {
        /// <summary>
        /// The URL the last OpenURL would have opened (null before any).
        /// </summary>
        public static string lastOpenedURL { get; set; }

        /// <summary>
        /// Unity hands the URL to the system to open it, but this stub only records it in
        /// lastOpenedURL and writes it to the log.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Engine.Log("OpenURL: " + url);
        }
    }

    /// <summary>
    /// Kept in a JSON file, written on each change, so values outlast a restart. The file is
    /// PLAYERPREFS_PATH, else PlayerPrefs.json in the current directory, until UseFile names
    /// another.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string s_Path;
        private static Dictionary<string, int> s_Values;

        /// <summary>
        /// Switches to the file at path: its values if it exists, none otherwise.
        /// </summary>
        public static void UseFile(string path)
        {
            s_Path = path;
            s_Values = new Dictionary<string, int>();
            if (File.Exists(path))
            {
                try
                {
                    Dictionary<string, int> loaded = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path));
                    if (loaded != null)
                    {
                        s_Values = loaded;
                    }
                }
                catch (JsonException)
                {
                    // An empty or damaged file holds no values.
                }
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            Dictionary<string, int> values = Values;
            string json = JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true });
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_Path));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(s_Path, json);
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (s_Values == null)
                {
                    string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                    UseFile(string.IsNullOrEmpty(path) ? "PlayerPrefs.json" : path);
                }
                return s_Values;
            }
        }
    }

    /// <summary>
    /// Assets are those the game's start registers under their path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (path != null && s_Assets.TryGetValue(path, out asset))
            {
                return asset as T;
            }
            return null;
        }

        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
        }

        public static void Clear()
        {
            s_Assets.Clear();
        }
    }

    [Serializable]
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>();

        [SerializeField]
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>
        /// The project's layer table (name to layer number), supplied by the game's start.
        /// </summary>
        public static void SetLayers(IDictionary<string, int> layers)
        {
            s_Layers.Clear();
            foreach (KeyValuePair<string, int> pair in layers)
            {
                s_Layers[pair.Key] = pair.Value;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (layerName != null && s_Layers.TryGetValue(layerName, out layer))
            {
                return layer;
            }
            return -1;
        }
    }

    /// <summary>
    /// A 720x1280 phone at 320 dpi unless the host sets others; the safe area is the whole screen
    /// unless set.
    /// </summary>
    public static class Screen
    {
        private static Rect? s_SafeArea;

        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320f;

        public static Rect safeArea
        {
            get { return s_SafeArea ?? new Rect(0f, 0f, width, height); }
            set { s_SafeArea = value; }
        }
    }

    /// <summary>
    /// This is not Android: making one throws.
    /// </summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("not Android");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new Exception("not Android");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new Exception("not Android");
        }

        public void Call(string methodName, params object[] args)
        {
            throw new Exception("not Android");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97,
        D = 100
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Unity's attribute also takes two or three component types, kept in m_Type1 and m_Type2, but
    /// this stub accepts only one type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
