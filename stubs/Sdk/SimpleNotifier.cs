// Stand-in for the native local-notification plugin behind UnitySimpleNotifier (the game's
// SimpleNotifier wraps it): scheduled notifications are kept and printed, and can be cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnitySimpleNotifier
{
    public class SimpleNotifierImplementor
    {
        public static readonly List<string> Scheduled = new List<string>();

        public virtual void RegisterForNotifications() { }

        public virtual void ScheduleNotification(DateTime dateTime, string title, string body)
        {
            string notification = string.Format("{0:u} {1}: {2}", dateTime, title, body);
            Scheduled.Add(notification);
            Engine.Log("Notification scheduled " + notification);
        }

        public virtual void CancelAllNotifications()
        {
            Scheduled.Clear();
            Engine.Log("Notifications cancelled");
        }
    }

    public class SimpleNotifierAndroid : SimpleNotifierImplementor { }
}
