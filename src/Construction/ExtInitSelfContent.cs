/*
 * At task start, fills the current car's own content storage with the configured type and count.
 * Physics-based content is also registered with CarController. Nothing happens without a car or a
 * storage, and finishing the task does nothing.
 */
using UnityEngine;

namespace Construction
{
    public class ExtInitSelfContent : MonoBehaviour, ITaskExtension
    {
        [SerializeField]
        private ContentType contentType;

        [SerializeField]
        private int count;

        public void FinishTask()
        {
        }

        public void StartTask()
        {
            Car currentCar = Singleton<CarController>.Instance.CurrentCar;
            if (currentCar != null && currentCar.ContentStorage != null)
            {
                currentCar.ContentStorage.Init(contentType, count);
                // Only physics content is handed to CarController; other content stays in the
                // storage alone.
                if(currentCar.ContentStorage.CurrentContent.IsPhysics)
                {
                    Singleton<CarController>.Instance.AddPhysicContent(currentCar.ContentStorage.CurrentContent);
                }
            }
        }
    }
}
