using System;

namespace Elderix.Utilities.EventHelper
{
    /// <summary>
    /// A message that a long-running task sends to whoever shows its progress.
    /// </summary>
    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(string message, NotificationType type)
        {
            Message = message;
            Type = type;
        }

        public string Message { get; private set; }

        public NotificationType Type { get; private set; }
    }
}
