using System;
using System.Threading.Tasks;

using B1MailChimp.LRF;
using SBO.AddonLogic;
using SBO.Logging;
using SBO.UI;

namespace B1MailChimp.Control
{
    /// <summary>
    /// Runs the sync in the background, with at most one sync at a time.
    /// </summary>
    public class SyncController
    {
        private static bool _mailChimpToSapDoingSync;

        /// <summary>
        /// Syncs MailChimp to SAP in the background
        /// </summary>
        public static void SyncMailChimpToSapEx()
        {
            if (_mailChimpToSapDoingSync)
            {
                if (Addon.AddonData.ConnectedToUi)
                {
                    Notification.StatusbarError(Translation.AlreadyDoingSyncronization);
                }
                return;
            }

            // The flag is set before the task starts, so a second call meanwhile finds it set.
            _mailChimpToSapDoingSync = true;

            // An error is logged and rethrown, so the continuation, which always runs and resets
            // the flag, reports the failure instead of success.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SharedSync.DoSyncEx(message =>
                    {
                        Log.WriteDefaultLogEntry(message);
                        if (Addon.AddonData.ConnectedToUi) Notification.StatusbarWarning(message);
                    });
                }
                catch (Exception ex)
                {
                    Log.WriteDefaultLogEntry("Error during MailChimp sync:" + ex);
                    throw;
                }

            }).ContinueWith(task =>
            {
                _mailChimpToSapDoingSync = false;
                if (Addon.AddonData.ConnectedToUi)
                {
                    if (task.IsFaulted)
                        Notification.StatusbarError(task.Exception.InnerException.Message);
                    else
                        Notification.StatusbarSuccess(Translation.MailChimpSynchronizationComplete);
                }
            });
        }
    }
}
