using SBO.Logging;

namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// Tells the maker's external add-ons (the plugin programs started beside the add-on with the
    /// client's AppID) of events in the add-on's forms. There is no channel to them in this
    /// project, so each event is written to the log.
    /// </summary>
    public static class ElderixExternalEventSender
    {
        /// <summary>
        /// A form of the add-on has finished loading: the client (its AppId), the form, the
        /// client user and the Windows user.
        /// </summary>
        public static void InformEventToElderixAddonLoad(int appId, string formUid, string username, string windowsUsername)
        {
            Log.WriteDefaultLogEntry(string.Format("Form {0} loaded (client {1}, user {2}, Windows user {3}); no external add-on to inform", formUid, appId, username, windowsUsername), LogEntryType.Information);
        }
    }
}
