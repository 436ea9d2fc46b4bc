using UnityEngine;

namespace Construction
{
    /// <summary>
    /// A screen of the GUI. Showing activates it, so its OnEnable runs, then calls OnShow.
    /// </summary>
    public class Screen : MonoBehaviour
    {
        public virtual void Show()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        protected virtual void OnShow()
        {
        }
    }
}
