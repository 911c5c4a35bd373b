/*
 * Event data carrying a message text and its notification type, both set only by the constructor.
 */
using System;

namespace B1Print.Model
{
    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(string message, NotificationType type)
        {
            Message = message;
            Type = type;
        }

        public string Message { get; private set; }
        public NotificationType Type { get; private set; }
    }
}
