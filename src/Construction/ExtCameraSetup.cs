/*
 * A task extension that switches the main camera from skybox to solid-colour clearing when a task
 * starts. It sets the skybox back at finish only when both flags are set, so restoreSkyBox alone
 * has no effect.
 */
using UnityEngine;

namespace Construction
{
    public class ExtCameraSetup : MonoBehaviour, ITaskExtension
    {
        [SerializeField]
        private bool disableSkyBox;

        [SerializeField]
        private bool restoreSkyBox;

        public void FinishTask()
        {
            if(disableSkyBox && restoreSkyBox)
            {
                Camera.main.clearFlags = CameraClearFlags.Skybox;
            }
        }

        public void StartTask()
        {
            if(disableSkyBox)
            {
                Camera.main.clearFlags = CameraClearFlags.Color;
            }
        }
    }
}
