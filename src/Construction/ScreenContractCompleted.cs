/*
 * The screen shown after a contract's last mission. Its menu button shows the loading screen,
 * loads the menu scene and then calls the action that Contract set, which finishes the contract.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Construction
{
    public class ScreenContractCompleted : Screen
    {
        [SerializeField]
        private System.Action onClick;

        public void SetClickAction(System.Action onClick) { this.onClick = onClick; }

        public void OnMenuClick()
        {
            Singleton<GUIController>.Instance.showScreen<ScreenLoading>();
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameManager.MENU_SCENE_NAME);
            if (onClick != null)
                onClick();
        }
    }
}
