/*
 * The screen shown after a successful mission that is not the contract's last. Next starts the
 * following mission through MissionController, and Menu returns to the menu scene through the
 * loading screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Construction
{
    public class ScreenVictory : Screen
    {
        [SerializeField]
        private GameObject buttonNext;

        protected override void OnShow()
        {
        }

        public void OnMenuClick()
        {
            Singleton<GUIController>.Instance.showScreen<ScreenLoading>();
            SceneManager.LoadScene(GameManager.MENU_SCENE_NAME);
        }

        public void OnNextClick()
        {
            Singleton<MissionController>.Instance.StartNextMission();
        }
    }
}
