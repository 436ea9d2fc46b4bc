/*
 * The pause screen. Each time it is enabled, it fills in the current mission's caption with the
 * one-based number and its first description slide, and hides the two debug buttons outside debug
 * builds. Its buttons resume by restoring the previous screen, return to the menu, replay the
 * mission, or, in debug builds, force-complete the current mission or jump to the last one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Construction
{
    public class ScreenPause : Screen
    {
        [SerializeField]
        private Text missionName;

        [SerializeField]
        private Text missionText;

        [SerializeField]
        private Button debugButtonNext;

        [SerializeField]
        private Button debugButtonLast;

        public void OnEnable()
        {
            Mission mission = Singleton<MissionController>.Instance.CurrentMission;
            // With no description keys, the previous text stays in place.
            if (mission.MissionDiscription.Length > 0)
            {
                this.missionText.text = GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(mission.MissionDiscription[0]);
            }
            this.missionName.text = GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey("missionNameText") + " " + (mission.MissionNumber + 1);
            if (!Debug.isDebugBuild)
            {
                debugButtonNext.gameObject.SetActive(false);
                debugButtonLast.gameObject.SetActive(false);
            }
        }

        public void OnResumeClick()
        {
            Singleton<GUIController>.Instance.RestoreScreen();
        }

        public void OnMenuClick()
        {
            Singleton<GUIController>.Instance.showScreen<ScreenLoading>();
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameManager.MENU_SCENE_NAME);
        }

        public void TryAgainClick()
        {
            Singleton<MissionController>.Instance.ReplayMission();
        }

        /// <summary>
        /// The build check is repeated here, so the action does nothing in a release build even if
        /// it is reached.
        /// </summary>
        public void DebugNextMission()
        {
            if (Debug.isDebugBuild)
            {
                // Forced completion counts as a success, so the victory or contract completed
                // screen follows.
                Singleton<MissionController>.Instance.ForceCompleteMission();
            }
        }

        public void DebugLastMission()
        {
            if (Debug.isDebugBuild)
            {
                // Interrupts the running mission and restarts the contract at its last mission.
                Singleton<MissionController>.Instance.StartLastMission();
            }
        }
    }
}
