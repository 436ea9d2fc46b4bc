/*
 * Creates the GameManager singleton once, from the first creator that wakes, and copies its
 * inspector flags into it; any later creator does nothing.
 */
namespace Construction
{
    using UnityEngine;

    public class GameManagerCreator : MonoBehaviour
    {
        [SerializeField]
        private bool isDebug;

        [SerializeField]
        private bool isLockLevels = true;

        void Awake()
        {
            if(!Singleton<GameManager>.IsAwake)
            {
                Singleton<GameManager>.Activate();
                Singleton<GameManager>.Instance.IsDebug = isDebug;
                Singleton<GameManager>.Instance.IsLockLevels = isLockLevels; 
            }
        }
    }    
}
