// Stand-in for the OneSignal push SDK (an outside service, not rebuilt): Init keeps the
// handler; the host's `push <action>` command delivers a notification to it.
using System.Collections.Generic;
using UnityEngine;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
    static NotificationReceived handler;

    internal static void Reset() { handler = null; }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationDelegate)
    {
        handler = notificationDelegate;
    }

    /// <summary>Host-facing: a push notification opened by the user.</summary>
    public static void Deliver(string message, Dictionary<string, object> additionalData)
    {
        Engine.Log("OneSignal notification: " + message);
        if (handler != null) handler(message, additionalData, true);
    }
}
