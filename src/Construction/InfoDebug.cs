/*
 * A debug overlay that shows the current contract and mission numbers, one-based, after
 * MissionController raises OnStarted. Start deactivates it outside debug builds, and OnEnable and
 * OnDisable keep the subscription paired.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Construction
{
    public class InfoDebug : MonoBehaviour
    {
        public Text contructText;
        public Text missionText;

        void OnEnable()
        {
            Singleton<MissionController>.Instance.OnStarted += SetText;
        }

        void Start()
        {
            if(!Debug.isDebugBuild)
            {
                gameObject.SetActive(false);
            }
        }

        void OnDisable()
        {
            Singleton<MissionController>.Instance.OnStarted -= SetText;
        }

        void SetText()
        {
            // OnStarted fires right after StartContract, but with a prefab the mission only starts
            // a frame later, so the text is read after a one-second wait; contract Id 0 and
            // mission 1 then display as 1 and 2.
            Invoke("Delay", 1f);
        }

        void Delay()
        {
            contructText.text = "Contruct: " + (Singleton<MissionController>.Instance.CurrentContract.Id + 1).ToString();
            missionText.text = "Mission: " + (Singleton<MissionController>.Instance.CurrentMission.MissionNumber + 1).ToString();
        }

    }
}
