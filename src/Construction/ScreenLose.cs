/*
 * The failure screen. It plays its optional fail sound each time it is enabled, returns to the
 * menu through the loading screen, or replays the current mission through
 * MissionController.ReplayMission.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Construction
{
    public class ScreenLose : Screen
    {
        [SerializeField]
        private AudioSource failSound;

        public void OnEnable()
        {
            if (failSound != null)
            {
                failSound.Play();
            }
        }

        public void OnMenuClick()
        {
            Singleton<GUIController>.Instance.showScreen<ScreenLoading>();
            SceneManager.LoadScene(GameManager.MENU_SCENE_NAME);
        }

        public void TryAgainClick()
        {
            Singleton<MissionController>.Instance.ReplayMission();
        }
    }
}
