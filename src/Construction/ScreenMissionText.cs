/*
 * Shows a mission's description as a series of localized slides, with a caption built from the
 * mission number. InitText stores the keys and the callback, resets to before the first slide and
 * shows slide 0. Each later SetNextSlide shows the next key, and stepping past the last slide
 * hides all screens and calls onTextRead, which Contract uses to start the mission.
 */
using UnityEngine;
using UnityEngine.UI;

using GM.Localization;

namespace Construction
{
    public class ScreenMissionText : Screen
    {
        [SerializeField]
        private Text missionDescText;

        [SerializeField]
        private Text missionCaptionText;

        private System.Action onTextRead;

        private int currentSlide = -1;
        private int missionNumber;

        private string[] missionDescription;

        public void SetNextSlide()
        {
            currentSlide++;
            // With an empty description, the first call from InitText already ends the sequence.
            if (currentSlide >= missionDescription.Length)
            {
                Singleton<GUIController>.Instance.HideAllScreens();
                if (onTextRead != null)
                {
                    onTextRead();
                }

                return;
            }

            Debug.Log("Set text of currentSlide: " + currentSlide);
           
            missionDescText.text = MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(missionDescription[currentSlide]);
            // The number is shown as passed in; Contract passes the one-based value.
            missionCaptionText.text = MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey("missionNameText") +" "+ missionNumber;
        }

        public void InitText(int missionNumber, string[] missionDescriptions, System.Action onTextRead)
        {
            Debug.Log("1");
            this.onTextRead = onTextRead;
            this.missionNumber = missionNumber;
            this.missionDescription = missionDescriptions;
            // Resetting to -1 makes the following SetNextSlide show slide 0.
            this.currentSlide = -1;

            SetNextSlide();

            if (!GameManager.Instance.IsDebug)
            {
                MIBEVO_Show.Instance.ShowNow();
            }
        }
    }
}
