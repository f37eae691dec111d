// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): no system
// notifications here, so the scheduled reminders are kept in a list and printed as
// "[notification in N s] title: message"; CancelAll clears them. (NotificationCallback is in src/.)
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Biohazard }

    public static class NotificationManager
    {
        private static readonly List<string> scheduled = new List<string>();

        /// <summary>Not a library API: the reminders scheduled and not cancelled, for the host and tests.</summary>
        public static IReadOnlyList<string> Scheduled => scheduled;

        static NotificationManager()
        {
            Engine.ResetStatics += () => scheduled.Clear();
        }

        /// <summary>Schedules a reminder after <paramref name="delay"/>.</summary>
        public static void SendWithAppIcon(System.TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            string line = "[notification in " + delay.TotalSeconds.ToString(CultureInfo.InvariantCulture) + " s] " + title + ": " + message;
            scheduled.Add(line);
            Engine.Output.WriteLine(line);
        }

        public static void CancelAll()
        {
            scheduled.Clear();
            Engine.Output.WriteLine("[notification] cancel all");
        }
    }
}
