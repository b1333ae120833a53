// Stand-in for the Simple Android Notifications plug-in: a notification is recorded and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

[assembly: UnityStandIn.StandInAssembly]

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public sealed class Scheduled
        {
            public int id;
            public TimeSpan delay;
            public string title;
            public string message;
        }

        public static readonly List<Scheduled> scheduled = new List<Scheduled>();

        /// <summary>
        /// The icon colour argument is ignored in this stub.
        /// </summary>
        public static int SendWithAppIcon(int id, TimeSpan delay, string title, string message, Color smallIconColor)
        {
            scheduled.RemoveAll(s => s.id == id);
            scheduled.Add(new Scheduled { id = id, delay = delay, title = title, message = message });
            Debug.Log(string.Format("[Notification] #{0} in {1}s: {2} - {3}", id, (int)delay.TotalSeconds, title, message));
            return id;
        }
    }
}
