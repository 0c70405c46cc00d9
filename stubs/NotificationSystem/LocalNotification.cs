// Stand-in for the local notifications plug-in (NotificationSystem.LocalNotification). The phone's
// notification service is not rebuilt: each notification is written with Debug.Log, with the time it is
// due, and kept in `notifications` for tests to read.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NotificationSystem
{
    public static class LocalNotification
    {
        public class Notification
        {
            public int id;
            public long delayMs;
            public DateTime due;
            public string title;
            public string message;
            public Color32 color;
            public bool sound;
            public bool vibrate;
            public bool lights;
            public string bigIcon;
        }

        // Every notification sent, in order.
        public static List<Notification> notifications = new List<Notification>();

        public static void SendNotification(int id, long delayMs, string title, string message, Color32 color, bool sound, bool vibrate, bool lights, string bigIcon)
        {
            Notification n = new Notification();
            n.id = id;
            n.delayMs = delayMs;
            n.due = DateTime.Now.AddMilliseconds(delayMs);
            n.title = title;
            n.message = message;
            n.color = color;
            n.sound = sound;
            n.vibrate = vibrate;
            n.lights = lights;
            n.bigIcon = bigIcon;
            notifications.Add(n);
            Debug.Log("Notification " + id + " \"" + title + "\": \"" + message + "\" due " + n.due.ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
