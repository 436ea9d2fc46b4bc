// Stand-in for the game engine (UnityEngine.UI, UnityEngine.Events): UI graphics that keep their state
// and draw nothing, and the event type.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
        [SerializeField]
        private Events.UnityEvent m_OnClick = new Events.UnityEvent();

        // Invoked by the event system (Host.Press) when the player presses the button.
        public Events.UnityEvent onClick
        {
            get { return m_OnClick; }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Two kinds of listener: those wired in a scene or prefab by its maker (persistent: serialized, so
    // an Instantiate copy calls them on the copy's objects) and those added at run time (not copied).
    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized]
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        internal void AddPersistentListener(Object target, string methodName, bool argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }
            foreach (var listener in m_Listeners.ToArray())
            {
                listener();
            }
        }
    }

    // A public method of the target that takes the wired bool argument (as GameObject.SetActive).
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool argument;

        internal void Invoke()
        {
            if (!target)
            {
                return;
            }
            var method = target.GetType().GetMethod(methodName, new[] { typeof(bool) });
            if (method == null)
            {
                throw new MissingMethodException(target.GetType().Name, methodName);
            }
            method.Invoke(target, new object[] { argument });
        }
    }
}
