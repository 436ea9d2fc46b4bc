// Stand-in for the game engine (UnityEngine): the host side. A program or a test plays the engine's
// part through these calls: it builds scenes and prefabs, runs frames and sets the input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-persistent-data");

        // Exceptions thrown by messages, coroutines and Invoke calls, and the errors the engine logs
        // (a coroutine on an inactive object, a missing Invoke method or scene, ...).
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static List<string> OpenedUrls { get; } = new List<string>();

        public static bool IsDebugBuild { get; set; }

        // Created when first read.
        public static string PersistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        // A clean engine: every object destroyed (OnDisable and OnDestroy still reach awake scene
        // components), no scenes, time 0, scale 1, no input, release build, no URLs, no errors.
        // PersistentDataPath is kept.
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            Input.Reset();
            IsDebugBuild = false;
            OpenedUrls.Clear();
            Errors.Clear();
            RenderTexture.active = null;
        }

        public static void RegisterScene(string name, Action build)
        {
            World.scenes[name] = build;
        }

        // Destroys every scene object that DontDestroyOnLoad did not keep, then builds the scene.
        public static void LoadScene(string name)
        {
            World.BeginBusy();
            try
            {
                World.LoadSceneNow(name);
            }
            finally
            {
                World.EndBusy();
            }
        }

        // Runs build with messages held back; then Awake and OnEnable reach the new active components
        // in creation order. Start comes in the next frame.
        public static void Build(Action build)
        {
            World.Build(build);
        }

        // A GameObject outside the scene; whatever is parented under it belongs to the prefab.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefabRoot = true;
            return go;
        }

        // One frame: Start, Update, due Invoke calls, due coroutines, LateUpdate, rigidbody motion,
        // trigger messages, the frame's destroys, then a scene load asked for during the frame.
        public static void Frame(float deltaTime)
        {
            World.Frame(deltaTime);
        }

        // Frames of deltaTime until that much host time (unscaled) has passed.
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            if (deltaTime <= 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(deltaTime));
            }
            var frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (var i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down)
            {
                Input.mouseButtons.Add(button);
            }
            else
            {
                Input.mouseButtons.Remove(button);
            }
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        // The event system: the player presses a button; only an active, enabled and interactable one
        // invokes its onClick.
        public static void Press(UI.Button button)
        {
            if (button.gameObject.IsLive && button.enabled && button.interactable)
            {
                button.onClick.Invoke();
            }
        }

        // The inspector: wires a persistent listener, as a scene's or prefab's maker does: the target's
        // public method of that name, called with the bool argument.
        public static void AddPersistentListener(Events.UnityEvent unityEvent, Object target, string methodName, bool argument)
        {
            unityEvent.AddPersistentListener(target, methodName, argument);
        }

        // The inspector: sets a field of any access (searching base classes), or else a property.
        // Numbers are converted to the field's type.
        public static void Set(object target, string field, object value)
        {
            var f = FindField(target, field);
            if (f != null)
            {
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            var p = FindProperty(target, field);
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, Convert(value, p.PropertyType));
                return;
            }
            throw new MissingFieldException(target.GetType().FullName, field);
        }

        public static T Get<T>(object target, string field)
        {
            var f = FindField(target, field);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
            var p = FindProperty(target, field);
            if (p != null && p.CanRead)
            {
                return (T)p.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().FullName, field);
        }

        private static FieldInfo FindField(object target, string name)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Flags);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        private static PropertyInfo FindProperty(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, Flags);
                if (p != null)
                {
                    return p;
                }
            }
            return null;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            if (type.IsPrimitive && value is IConvertible)
            {
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            return value;
        }
    }
}
