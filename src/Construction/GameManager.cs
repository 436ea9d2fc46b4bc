/*
 * Holds debug and level-lock flags in a singleton that survives scene loads, then starts the story
 * flow. In Start it activates the PlayerProfile singleton. A frame later it either shows a story
 * screen that raises the AppStart story event when done, or raises that event at once.
 */
namespace Construction
{
    using GM.Localization;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class GameManager : Singleton<GameManager>
    {
        public static string GAME_SCENE_NAME = "Construction_Map";
        public static string MENU_SCENE_NAME = "menu";

        private bool isLockLevels = false;
        private bool isDebug = true;

        public bool IsDebug{
            get{
                return isDebug;
            }
            set{
                isDebug = value;
            }
        }

        public bool IsLockLevels {
            get {
                return isLockLevels;
            }
            set {
                isLockLevels = value;
            }
        }

        /// <summary>
        /// Persists across scene loads.
        /// </summary>
        void Awake()
        {
            Debug.Log("Game manager awake!");
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Outside debug builds, debug is forced off and levels are locked whatever the field
        /// defaults and the creator's flags (set after Awake).
        /// </summary>
        private void Start() {
            if(!Debug.isDebugBuild){
                this.isDebug = false;
                this.isLockLevels = true;
            }

            Singleton<PlayerProfile>.Activate();

            StartCoroutine(ShowStartScreenEvent());
        }

        System.Collections.IEnumerator ShowStartScreenEvent()
        {
            // The one-frame wait lets the checks below run after the Start of every object that
            // was present in the first frame.
            yield return null;
            // When the profile's history step is above 1, AppStart is raised only from the story
            // screen's callback instead of immediately.
            if (Singleton<PlayerProfile>.Instance.CurrentHistoryStepId > 1)
            {
                var storyUi = Singleton<GUIController>.Instance.FindScreenWithCast<StoryUI>();
                storyUi.Init(StoryNpc.First, MonoSingleton<LocalizationService>.Instance.GetTextByKey("nosstory.1"), () =>
                {
                    Singleton<StoryController>.Instance.RaiseEvent(StoryEvent.AppStart);
                });
                Singleton<GUIController>.Instance.showScreen(storyUi);
            }
            else
            {
                Singleton<StoryController>.Instance.RaiseEvent(StoryEvent.AppStart);
            }
        }
    }
}
