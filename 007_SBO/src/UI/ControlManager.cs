using System;
using System.Threading;

namespace SBO.UI
{
    /// <summary>
    /// Guards objects of the client's UI API against use from other threads: the UI thread is
    /// the one registered (or, when none is, the first one that checks).
    /// </summary>
    public static class ControlManager
    {
        public enum ControlManagerType
        {
            Ui,
            Di
        }

        private static int _uiThreadId;

        /// <summary>
        /// Makes the calling thread the UI thread.
        /// </summary>
        public static void RegisterUiThread()
        {
            _uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Throws when UI objects are used from a thread other than the UI thread; DI objects may
        /// be used from any thread.
        /// </summary>
        public static void ThrowExceptionOnWrongThreadUsage(ControlManagerType type)
        {
            if (type != ControlManagerType.Ui)
                return;
            var current = Thread.CurrentThread.ManagedThreadId;
            Interlocked.CompareExchange(ref _uiThreadId, current, 0);
            if (_uiThreadId != current)
                throw new InvalidOperationException("The client's UI objects can only be used from the UI thread");
        }
    }
}
