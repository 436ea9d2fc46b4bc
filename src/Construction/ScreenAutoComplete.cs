using UnityEngine.SceneManagement;

namespace Construction
{
    /// <summary>
    /// Shown instead of the lose screen after three failures in a row.
    /// </summary>
    public class ScreenAutoComplete : Screen
    {
        public void OnMenuClick()
        {
            Singleton<GUIController>.Instance.showScreen<ScreenLoading>();
            SceneManager.LoadScene(GameManager.MENU_SCENE_NAME);
        }

        public void TryAgainClick()
        {
            Singleton<MissionController>.Instance.ReplayMission();
        }

        public void CompleteClick()
        {
            // Counts the mission as a success: its progress is saved and the failure streak ends.
            Singleton<MissionController>.Instance.ForceCompleteMission();
        }
    }
}
