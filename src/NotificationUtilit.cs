/*
 * Schedules and cancels local notifications through the Simple Android Notifications package.
 */
using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;


public class NotificationUtilit
{
    public static void Init_Notification()
    {
        
    }

    public static void SetNotification(int badgeCount, string title, string body, int second)
    {
        // The notification fires after the given number of seconds, showing the app icon in white
        // with a bell icon.
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(second), title, body, Color.white, NotificationIcon.Bell);
    }

    public static void CancelAllNotification()
    {
        NotificationManager.CancelAll();
    }
}
