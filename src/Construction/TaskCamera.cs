/*
 * A task step driven by a CameraHelper shot. OnStart starts the shot and subscribes to its end.
 * While the shot plays, Update copies the helper's position and rotation onto the main camera,
 * which is cached in OnStart. When the shot finishes, NextStep runs one second later through
 * Invoke.
 */
using UnityEngine;

namespace Construction
{
    public class TaskCamera : Task
    {
        [SerializeField]
        private CameraHelper cameraHelper = null;
        private Camera mainCamera;

        protected override void OnStart()
        {
            if (cameraHelper != null)
            {
                cameraHelper.StartAnimation();
                cameraHelper.SetFinishAnimationFunc(OnFinishAnimation);
            }

            mainCamera = Camera.main;
        }

        protected override void OnFinish()
        {
            if (cameraHelper != null)
            {
                cameraHelper.ClearFinishAnimationFunc();
            }
        }

        public void OnFinishAnimation()
        {
            Invoke("NextStep", 1);
        }

        private void Update()
        {
            if(cameraHelper != null && cameraHelper.IsPlaying)
            {
                mainCamera.transform.position = cameraHelper.transform.position;
                mainCamera.transform.rotation = cameraHelper.transform.rotation;
            }
        }
    }
}
