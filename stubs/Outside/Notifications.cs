// Stand-in for the phone's local notification service: it keeps what is scheduled (message and delay
// in seconds) so that a run can read it back; nothing is delivered.
using System.Collections.Generic;

[System.Serializable]
public class ELANNotification
{
    public bool sendOnStart;
    public string message;
}

public static class ELANManager
{
    public static readonly List<KeyValuePair<string, long>> Scheduled = new List<KeyValuePair<string, long>>();

    public static void ScheduleNotification(string message, long delaySeconds)
    {
        Scheduled.Add(new KeyValuePair<string, long>(message, delaySeconds));
    }

    public static void CancelAllNotifications()
    {
        Scheduled.Clear();
    }
}
