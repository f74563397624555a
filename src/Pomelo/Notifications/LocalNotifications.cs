/*
 * Static entry point that rebuilds scheduled notifications: ReScheduleAll cancels everything,
 * resets a lazily created shared registry, lets each handler on Registers add notifications, then
 * stores the resulting ids through Done.
 */
using System;

namespace Pomelo.Notifications
{
    public class LocalNotifications
    {
        public static Action<LocalNotificationsRegistry> Registers;

        static LocalNotificationsRegistry registry;
        static LocalNotificationsRegistry Registry
        {
            get
            {
                if (registry == null) registry = new LocalNotificationsRegistry();
                return registry;
            }
        }

        public static void RegisterForNotifications()
        {
        }

        public static void ResetBadge()
        {
        }

        public static void CancelAllNotifications()
        {
            Registry.CancelAllNotifications();
        }

        public static void ReScheduleAll()
        {
            CancelAllNotifications();
            Registry.Reset();
            // With no handlers attached, an empty id list is stored.
            if (Registers != null) Registers(Registry);
            Registry.Done();
        }
    }
}
