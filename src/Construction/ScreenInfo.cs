/*
 * A screen with a counter showing remaining steps over total steps. UpdateText hides the text when
 * isActive is false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Construction
{
    public class ScreenInfo : Screen
    {
        public Text currentText;

        public void UpdateText(int StepsCount, int currentSteps, bool isActive)
        {
            if (currentText.gameObject != null)
            {
                if (!isActive)
                {
                    currentText.gameObject.SetActive(false);
                }
                else
                {
                    currentText.gameObject.SetActive(true);
                    // For example, StepsCount 5 and currentSteps 2 display "3 / 5".
                    currentText.text = (StepsCount - currentSteps) + " / " + StepsCount;
                }
            }
        }
    }
}
