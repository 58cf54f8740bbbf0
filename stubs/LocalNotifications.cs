// Stand-in for the phone's local notification service: it keeps what is scheduled and logs it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotifications
{
    public static readonly List<(string message, DateTime time)> Scheduled = new List<(string, DateTime)>();

    public static void CancelAll()
    {
        Scheduled.Clear();
    }

    public static void Schedule(string message, DateTime time)
    {
        Scheduled.Add((message, time));
        Debug.Log("Notification at " + time + ": " + message);
    }
}
