/*
 * Keeps one vehicle-specific GUI object under this transform, registers its ScreenCarsControl
 * components with the GUIController singleton, and shows the one that matches a driving mode.
 * AddDriveGui must run before SetGuiMode, which reads currentDriveGui without a null check.
 * RemoveDriveGui unregisters the same screens before it destroys the object.
 */
using UnityEngine;

namespace Construction
{
    public class DriveGui: MonoBehaviour
    {
        [SerializeField]
        private GameObject generalGui;

        private GameObject currentDriveGui;
        
        public void AddDriveGui(GameObject newGui)
        {
            currentDriveGui = newGui;
            // Passing false keeps the GUI's local layout values instead of preserving its world
            // position.
            currentDriveGui.transform.SetParent(transform, false);
            var screens = currentDriveGui.GetComponents<ScreenCarsControl>();

            foreach (var screen in screens)
            {
                Singleton<GUIController>.Instance.AddScreen(screen);
            }

            SetGuiMode(DrivingMode.DriveMode);
        }
        public void RemoveDriveGui()
        {
            if (currentDriveGui == null)
            {
                return;
            }
            var screens = currentDriveGui.GetComponents<ScreenCarsControl>();

            foreach (var screen in screens)
            {
                Singleton<GUIController>.Instance.RemoveScreen(screen);
            }
            
            DestroyObject(currentDriveGui);
            currentDriveGui = null;
        }

        public void SetGuiMode(DrivingMode mode)
        {
            var screens = currentDriveGui.GetComponents<ScreenCarsControl>();
            if(screens.Length == 0)
            {
                return;
            }
            // Falls back to the first screen when no screen has the requested mode; when several
            // screens match, the last one wins.
            var needScreen = screens[0];

            foreach (var screen in screens)
            {
                if (screen.ScreenMode == mode)
                {
                    needScreen = screen;
                }
            }
            
            Singleton<GUIController>.Instance.showScreen(needScreen);
            
            if (needScreen.useGeneralDriveControls)
            {
                generalGui.SetActive(true);
            }
            else
            {
                generalGui.SetActive(false);
            }
        }
    }
}
