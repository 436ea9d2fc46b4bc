// Stand-in for the game engine (UnityEngine): time, input, screen, log, application, JSON and attributes.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        private static float s_DeltaTime;
        private static float s_TimeScale = 1f;

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float unscaledDelta)
        {
            s_DeltaTime = unscaledDelta * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_DeltaTime = 0f;
            s_TimeScale = 1f;
        }
    }

    public struct Touch
    {
        private Vector2 m_Position;
        private Vector2 m_DeltaPosition;

        // Host side: a finger on the screen.
        public Touch(Vector2 position, Vector2 deltaPosition)
        {
            m_Position = position;
            m_DeltaPosition = deltaPosition;
        }

        public Vector2 position
        {
            get { return m_Position; }
        }

        public Vector2 deltaPosition
        {
            get { return m_DeltaPosition; }
        }
    }

    // What the host set through Host.SetAxis, SetMouseButton and SetTouches.
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<int> mouseButtons = new HashSet<int>();
        internal static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        /// <summary>
        /// An axis name that the host never set gives 0 here; Unity throws an ArgumentException for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out var value) ? value : 0f;
        }

        public static bool GetMouseButton(int button)
        {
            return mouseButtons.Contains(button);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        internal static void Reset()
        {
            axes.Clear();
            mouseButtons.Clear();
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 unless the host changes these fields, where Unity reports the real
        /// window size.
        /// </summary>
        internal static int s_Width = 1280;
        internal static int s_Height = 720;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return Host.IsDebugBuild; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + Text(message));
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Host.PersistentDataPath; }
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened; the URL is only logged and recorded for the host.
            Debug.Log("Application.OpenURL: " + url);
            Host.OpenedUrls.Add(url);
        }
    }

    // System.Text.Json with fields.
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json writes public fields and public properties and skips private fields
        /// even with SerializeField, while Unity's JsonUtility writes public and SerializeField
        /// fields and no properties.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options(false));
        }

        private static JsonSerializerOptions Options(bool indented)
        {
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = indented };
        }
    }

    // Named only by a using alias in the game's code.
    public static class Random
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }

    // AddComponent adds the required component first when the object lacks it.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
