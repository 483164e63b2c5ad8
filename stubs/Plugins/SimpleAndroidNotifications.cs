// Stand-in for the Simple Android Notifications plug-in: scheduled notifications are kept in a list and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public static class NotificationManager
    {
        public static readonly List<(int Id, TimeSpan Delay, string Title, string Message)> Scheduled = new List<(int, TimeSpan, string, string)>();
        private static int _lastId;

        /// <summary>
        /// smallIconColor is ignored, and nothing reaches the device; the call only records the
        /// notification and logs it.
        /// </summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            int id = ++_lastId;
            Scheduled.Add((id, delay, title, message));
            Debug.Log($"Notification {id} scheduled in {delay.TotalSeconds} s: {title} / {message} ({smallIcon})");
            return id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications: all cancelled");
        }
    }
}
