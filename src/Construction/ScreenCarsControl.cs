using UnityEngine;

namespace Construction
{
    /// <summary>
    /// The controls of a car for one driving mode. Several share the root of a car's GUI, so each
    /// shows and hides its own panel.
    /// </summary>
    public class ScreenCarsControl : Screen
    {
        [SerializeField]
        private DrivingMode screenMode;

        [SerializeField]
        private GameObject panel;

        public bool useGeneralDriveControls;

        public DrivingMode ScreenMode { get { return screenMode; } }

        public override void Show()
        {
            panel.SetActive(true);
            OnShow();
        }

        public override void Hide()
        {
            panel.SetActive(false);
        }
    }
}
