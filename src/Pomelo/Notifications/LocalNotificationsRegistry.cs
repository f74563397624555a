/*
 * Schedules notifications through the EtceteraAndroid plugin and keeps their ids in PlayerPrefs so
 * a later run can cancel them. Add passes each new notification the previous one's id as
 * cancelsNotificationId, and the ids collect in a comma-separated string that Done writes.
 */
using Prime31;
using System;
using UnityEngine;

namespace Pomelo.Notifications
{
    public class LocalNotificationsRegistry
    {
        #region Locals

        const int NotificationSoundStart = 10;
        const int NotificationSoundEnd = 22;
        const string Name = "Dino";
        const string SaveKey = "AndroidNotificationIds";

        int previousNotificationId;
        bool LoadedNotificationsId;
        public string AndroidNotifications;

        #endregion

        public void Reset()
        {
            // -1 is also ScheduleNotification's default cancel id.
            previousNotificationId = -1;
            AndroidNotifications = string.Empty;
        }

        public void Done()
        {
            PlayerPrefs.SetString(SaveKey, AndroidNotifications);
        }

        public int Add(NotificationConfig config)
        {
            previousNotificationId = ScheduleNotification(config, config.Time, previousNotificationId);
            return previousNotificationId;
        }

        public void CancelAllNotifications()
        {
            // The stored string ends with a comma, so "12,13," yields 12, 13 and an empty piece
            // that fails to parse and is skipped.
            string[] ids = PlayerPrefs.GetString(SaveKey).Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                CancelNotification(ids[i]);
            }
            AndroidNotifications = string.Empty;
            Done();

            EtceteraAndroid.cancelAllNotifications();
        }

        public void CancelNotification(string id)
        {
            int intId = 0;
            if (Int32.TryParse(id, out intId))
            {
                EtceteraAndroid.cancelNotification(intId);
            }
        }

        int ScheduleNotification(NotificationConfig config, DateTime time, int cancelId = -1)
        {
            Debug.Log("[" + time.ToShortDateString() + " " + time.ToShortTimeString() + "] " + config.Message);

            // The plugin gets a delay in whole seconds from now, truncated from the target time.
            AndroidNotificationConfiguration notificationConfiguration = new AndroidNotificationConfiguration((long)(time - DateTime.Now).TotalSeconds, Name, config.Message, config.Message);
            notificationConfiguration.largeIcon = "ic_large_default";
            notificationConfiguration.smallIcon = "ic_stat_default";
            // Sound and vibration are on only from hour 10 up to, but not including, hour 22 local
            // time; 21:59 sounds, 22:00 does not.
            notificationConfiguration.sound = notificationConfiguration.vibrate = NotificationSound(config.Time);
            notificationConfiguration.cancelsNotificationId = cancelId;
            int id = EtceteraAndroid.scheduleNotification(notificationConfiguration);
            AndroidNotifications += id + ",";
            return id;
        }

        public bool NotificationSound(DateTime dateTime)
        {
            return dateTime.Hour >= NotificationSoundStart && dateTime.Hour < NotificationSoundEnd;
        }
    }
}
