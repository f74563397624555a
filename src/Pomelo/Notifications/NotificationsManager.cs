/*
 * Clears the badge and all scheduled notifications at start and whenever the app regains focus,
 * and reschedules them on losing focus once the game reports ready.
 */
using UnityEngine;

namespace Pomelo.Notifications
{
    public class NotificationsManager : MonoBehaviour
    {
        void Start()
        {
            LocalNotifications.RegisterForNotifications();
            Clear();
        }

        void Clear()
        {
            LocalNotifications.ResetBadge();
            LocalNotifications.CancelAllNotifications();
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Clear();
            }
            else
            {
                if (Game.Instance.Ready) LocalNotifications.ReScheduleAll();
            }
        }
    }
}
