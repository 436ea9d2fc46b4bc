/*
 * At task start, finds the ContainerControl under the current car and passes it the
 * emptyAllContent flag. A car without a container is left unchanged, and finishing the task does
 * nothing.
 */
using UnityEngine;

namespace Construction
{
    public class ExtContainerSetup : MonoBehaviour, ITaskExtension
    {
        [SerializeField]
        private bool emptyAllContent = true;

        public void FinishTask()
        {
        }

        public void StartTask()
        {
            GameObject carObject = Singleton<CarController>.Instance.CurrentCar.gameObject;
            ContainerControl container = carObject.GetComponentInChildren<ContainerControl>();
            if(container != null)
            {
                container.SetEmptyAllContentState(emptyAllContent);
            }
        }
    }
}
