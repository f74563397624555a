/*
 * A notification's message and the DateTime it is meant for.
 */
using System;

namespace Pomelo.Notifications
{
    public class NotificationConfig
    {
        public DateTime Time;
        public string Message;
    }
}
