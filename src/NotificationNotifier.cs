/*
 * At startup, cancels any pending local notifications and schedules a new series. It spawns prefab
 * copies, and each is set to send on start with the localized "push.1" text and a growing delay.
 * Release builds create ten and debug builds two, with the same first delay.
 */
using GM.Localization;
using UnityEngine;

public class NotificationNotifier : MonoBehaviour {
    [SerializeField] private GameObject notiPrefab;
    private const int SECONDS_IN_HALF_DAY = 43200;
    private const int SECONDS_IN_HALF_DAY_DEBUG = SECONDS_IN_HALF_DAY;
    private const int MAX_PUSH_COUNT = 10;
    private const int DEBUG_MAX_PUSH_COUNT = 2;

    private void Start() {
        ELANManager.CancelAllNotifications();
        var notification = Instantiate(notiPrefab).GetComponent<GM_Notifications>();
        var firstDelay = Debug.isDebugBuild ? SECONDS_IN_HALF_DAY_DEBUG : SECONDS_IN_HALF_DAY;
        var maxCount = Debug.isDebugBuild ? DEBUG_MAX_PUSH_COUNT : MAX_PUSH_COUNT;

        notification.Delay = firstDelay;
        notification.notification.sendOnStart = true;
        notification.notification.message = MonoSingleton<LocalizationService>.Instance.GetTextByKey("push.1");
        // Starts at 1 because the first notification is set up above; with ten, the last delay is
        // 43200 + 86400 * 9 = 820800.
        for (var i = 1; i < maxCount; ++i) {
            notification = Instantiate(notiPrefab).GetComponent<GM_Notifications>();
            // The gap is twice firstDelay, a whole day. Example: with 43200, the delays are 43200, 129600, 216000.
            notification.Delay = firstDelay + (firstDelay * 2) * i;
            notification.notification.sendOnStart = true;
            notification.notification.message = MonoSingleton<LocalizationService>.Instance.GetTextByKey("push.1");
        }
    }
}
