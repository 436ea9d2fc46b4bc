using UnityEngine;

/// <summary>
/// One local notification: when it starts and sendOnStart is set, its message is scheduled Delay
/// seconds ahead.
/// </summary>
public class GM_Notifications : MonoBehaviour
{
    public int Delay;
    public ELANNotification notification = new ELANNotification();

    private void Start()
    {
        if (notification.sendOnStart)
        {
            ELANManager.ScheduleNotification(notification.message, Delay);
        }
    }
}
