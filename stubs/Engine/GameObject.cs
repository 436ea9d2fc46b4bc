// Stand-in for the game engine (UnityEngine): GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Cube = 3
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform m_Transform;
        internal bool m_Active = true;
        private string m_Tag = "Untagged";
        internal bool isPrefabRoot;
        internal bool keptOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here. The engine gives a plain Transform to an
            // object that is not built for the UI.
            m_Transform = new RectTransform();
            World.objects.Add(this);
            Attach(m_Transform);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is taken here. The engine throws for a tag that is not defined in the
            // project.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        // In the scene (not a prefab), active in the hierarchy and not destroyed: what messages reach.
        internal bool IsLive
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                var t = m_Transform;
                while (true)
                {
                    if (!t.gameObject.m_Active)
                    {
                        return false;
                    }
                    if (t.m_Parent is null)
                    {
                        return !t.gameObject.isPrefabRoot;
                    }
                    t = t.m_Parent;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            m_Active = value;
            World.RefreshHierarchy(this);
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            components.Add(component);
            World.components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                World.behaviours.Add(behaviour);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + componentType + " is not a component type that can be added");
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                World.ReportProblem("AddComponent: the GameObject '" + name + "' already has a transform");
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first required type is added here. The engine also adds the second and
                // third types that a RequireComponent can name.
                if (require.m_Type0 != null && GetComponent(require.m_Type0) is null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is MonoBehaviour behaviour)
            {
                World.RefreshBehaviour(behaviour);
            }
            return component;
        }

        internal Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var c in components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, result, includeInactive);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            foreach (var child in go.m_Transform.children)
            {
                Collect(child.gameObject, result, includeInactive);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (var go in World.objects)
            {
                // The whole name is compared here. The engine's Find also accepts a path, such as
                // a parent's name, a slash and a child's name.
                if (go.name == name && go.IsLive)
                {
                    return go;
                }
            }
            return null;
        }

        // Every primitive is a cube: a MeshRenderer and a unit box collider.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<Collider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject?.transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string GetName()
        {
            return m_GameObject is null ? base.GetName() : m_GameObject.name;
        }

        internal override void SetName(string value)
        {
            if (m_GameObject is null)
            {
                base.SetName(value);
            }
            else
            {
                m_GameObject.name = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour behaviour)
                {
                    World.RefreshBehaviour(behaviour);
                }
            }
        }
    }
}
