// Stand-in for the game engine (UnityEngine): the base Object, with destroy, copy and find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A destroyed object compares equal to null and tests false, as in the engine.
    public class Object
    {
        private static int s_NextId;

        internal readonly int instanceId = ++s_NextId;
        private string m_Name = "";
        internal bool destroyed;
        internal bool markedForDestroy;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            World.Destroy(obj);
        }

        public static void DestroyObject(Object obj)
        {
            World.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component component)
            {
                go = component.gameObject;
            }
            if (go is null || go.destroyed)
            {
                return;
            }
            // Marks the root of the target's whole hierarchy as kept, so a child object is kept
            // too; Unity applies DontDestroyOnLoad only to root objects and logs a warning for a
            // child.
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            // Only game objects and components are searched, so a type such as ScriptableObject or
            // Sprite gives an empty array here, where Unity also returns its loaded instances.
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
            {
                foreach (var go in World.objects)
                {
                    if (go.IsLive && go is T t)
                    {
                        result.Add(t);
                    }
                }
            }
            else
            {
                foreach (var c in World.components)
                {
                    if (!c.destroyed && c is T t && c.gameObject.IsLive)
                    {
                        result.Add(t);
                    }
                }
            }
            return result.ToArray();
        }

        private static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return destroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only constructs the object: no Awake or OnEnable is sent to it, unlike Unity's
            // CreateInstance.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public sealed class Sprite : Object
    {
    }
}
