// Stand-in for the game's device-notification plugin script (NotificationTest): schedules are recorded and printed, no notification is shown.
using System.Collections.Generic;
using UnityEngine;

public class NotificationTest : MonoBehaviour
{
    /// <summary>Id of the repeating daily reminder.</summary>
    public const int DailyReminderId = 1;

    /// <summary>Ids scheduled on the device. Notifications belong to the device, not to one script, so this is shared;
    /// a test that checks it clears it first.</summary>
    public static readonly SortedSet<int> Scheduled = new SortedSet<int>();

    /// <summary>Schedules the daily reminder, repeating every 24 hours. Scheduling it again replaces it.</summary>
    public void PushNotificationLoop()
    {
        Scheduled.Add(DailyReminderId);
        Debug.Log("Notification " + DailyReminderId + " scheduled: daily reminder, repeats every 24 h");
    }

    public void CancerNotification(int id)
    {
        bool was = Scheduled.Remove(id);
        Debug.Log("Notification " + id + " cancelled" + (was ? "" : " (was not scheduled)"));
    }
}
