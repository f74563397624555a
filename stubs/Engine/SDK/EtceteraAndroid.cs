// Stand-in for Prime31.EtceteraAndroid (Prime31 Etcetera plugin, not available here): keeps the
// scheduled local notifications by id; nothing is shown.
using System.Collections.Generic;

namespace Prime31
{
    public class EtceteraAndroid
    {
        static readonly Dictionary<int, AndroidNotificationConfiguration> scheduled = new Dictionary<int, AndroidNotificationConfiguration>();
        static int lastId;

        // Stand-in only: what is scheduled now, for tests.
        public static IReadOnlyDictionary<int, AndroidNotificationConfiguration> scheduledNotifications
        {
            get { return scheduled; }
        }

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            scheduled[++lastId] = config;
            return lastId;
        }

        public static void cancelNotification(int notificationId)
        {
            scheduled.Remove(notificationId);
        }

        public static void cancelAllNotifications()
        {
            scheduled.Clear();
        }
    }
}
