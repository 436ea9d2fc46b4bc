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
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Listeners added at run time; an Instantiate copy starts with none.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in m_Listeners.ToArray())
            {
                listener();
            }
        }
    }
}
