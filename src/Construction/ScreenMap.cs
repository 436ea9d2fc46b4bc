/*
 * Places markers on a map image each time the screen is shown. The car and the current target are
 * projected with mapCamera to pixel positions and scaled to the image's size, and the car marker
 * is rotated to match the car's heading. The target marker is hidden when MissionController has no
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Construction
{
    public class ScreenMap : Screen
    {
        [SerializeField]
        private Camera mapCamera;

        [SerializeField]
        private Image userMarker;

        [SerializeField]
        private Image targetMarker;

        [SerializeField]
        private RawImage mapImage;

        protected override void OnShow()
        {
            Car car = Singleton<CarController>.Instance.CurrentCar;
            Vector3 carPosOnPanel = mapCamera.WorldToScreenPoint(car.transform.position);
            userMarker.rectTransform.anchoredPosition = ConvertPosToMap(carPosOnPanel);
            float carRotY = car.transform.eulerAngles.y;

            // Yaw turns clockwise seen from above, a positive UI z rotation counter-clockwise, so the
            // negated yaw makes the marker turn with the car's heading.
            userMarker.rectTransform.rotation = UnityEngine.Quaternion.AngleAxis(-carRotY, Vector3.forward);

            // The target is the TargetPoint of the running task.
            Transform target = Singleton<MissionController>.Instance.CurrentTarget;
            if (target != null)
            {
                Vector3 targetPosOnPanel = mapCamera.WorldToScreenPoint(target.position);
                targetMarker.gameObject.SetActive(true);
                targetMarker.rectTransform.anchoredPosition = ConvertPosToMap(targetPosOnPanel);
            }
            else
            {
                targetMarker.gameObject.SetActive(false);
            }
        }

        public void OnResumeClick()
        {
            Singleton<GUIController>.Instance.RestoreScreen();
        }

        /// <summary>
        /// Scales a camera pixel position by the image size over the texture size on each axis; for
        /// example, a 400x300 image over an 800x600 texture maps (200, 100) to (100, 50). The
        /// result is used as an anchored position.
        /// </summary>
        private Vector2 ConvertPosToMap(Vector3 screenPos)
        {
            Vector2 multiplicator = mapImage.rectTransform.sizeDelta;
            multiplicator.x /= (mapImage.mainTexture.width);
            multiplicator.y /= (mapImage.mainTexture.height);
            multiplicator.x *= screenPos.x;
            multiplicator.y *= screenPos.y;
            return multiplicator;
        }
    }
}
