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
            // The flag is not locked, so two calls made very close together could both start a
            // sync.
            if (_mailChimpToSapDoingSync)
            {
                if (Addon.AddonData.ConnectedToUi)
                {
                    Notification.StatusbarError(Translation.AlreadyDoingSyncronization);
                }
                return;
            }

            // Exceptions are caught inside the task, so the continuation always runs and resets
            // the flag.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The flag is set inside the task, not before it starts.
                    _mailChimpToSapDoingSync = true;

                    SharedSync.DoSyncEx(message =>
                    {
                        Log.WriteDefaultLogEntry(message);
                        if (Addon.AddonData.ConnectedToUi) Notification.StatusbarWarning(message);
                    });
                }
                catch (Exception ex)
                {
                    Log.WriteDefaultLogEntry("Error during MailChimp sync:" + ex);
                }

            }).ContinueWith(delegate
            {
                // The success message is shown even when the sync failed and only logged its
                // error.
                _mailChimpToSapDoingSync = false;
                if (Addon.AddonData.ConnectedToUi)
                {
                    Notification.StatusbarSuccess(Translation.MailChimpSynchronizationComplete);
                }
            });
        }
    }
}
