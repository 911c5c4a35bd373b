/*
 * Gives a plugin a default for every IPlugin member, so a subclass overrides only the events and
 * setup steps it needs. Each event handler that takes bubbleEvent sets it to true, and the status
 * bar and setup hooks do nothing. EventFilter starts empty and is what SetupEventFilter returns,
 * so a subclass can fill it instead of overriding that method.
 */
using SAPbouiCOM;

namespace Elderix.Plugin
{
    /// <summary>
    /// Base of a partner plugin: every event lets the event go on, every setup does nothing. A
    /// plugin overrides what it handles.
    /// </summary>
    public abstract class PluginAdapter : IPlugin
    {
        protected PluginAdapter()
        {
            // Created here so EventFilter is never null and SetupEventFilter always has a list to
            // return, even when nothing was added.
            EventFilter = new PluginEventFilter();
        }

        public string PluginPath { get; set; }
        public Application SboApplication { get; set; }
        public SAPbobsCOM.Company SboCompany { get; set; }
        public PluginEventFilter EventFilter { get; private set; }

        /// <summary>
        /// False by default, so the plugin does not ask for its product identifier to be checked; a
        /// subclass that overrides this should also give a ProductIdentifier.
        /// </summary>
        public virtual bool LicenseCheck { get { return false; } }
        public virtual string ProductIdentifier { get { return string.Empty; } }

        public virtual void ItemEvent(string formUid, ref ItemEvent pVal, ref bool bubbleEvent) { bubbleEvent = true; }
        public virtual void MenuEvent(ref MenuEvent pVal, ref bool bubbleEvent) { bubbleEvent = true; }
        public virtual void RightClickEvent(ref ContextMenuInfo eventInfo, ref bool bubbleEvent) { bubbleEvent = true; }
        public virtual void FormDataEvent(ref BusinessObjectInfo businessObjectInfo, ref bool bubbleEvent) { bubbleEvent = true; }
        public virtual void PrintEvent(ref PrintEventInfo eventInfo, ref bool bubbleEvent) { bubbleEvent = true; }
        public virtual void ProgressBarEvent(ref ProgressBarEvent pVal, ref bool bubbleEvent) { bubbleEvent = true; }
        public virtual void ReportDataEvent(ref ReportDataInfo eventInfo, ref bool bubbleEvent) { bubbleEvent = true; }
        public virtual void StatusBarEvent(string text, BoStatusBarMessageType messageType) { }

        public virtual void PostLicenseCheck(bool licenseIsValid) { }
        public virtual void SetupLanguage() { }
        public virtual void SetupMenuItems() { }
        /// <summary>
        /// These leave the ref flag as it came in, so a plugin that does not override them reports
        /// no metadata change of its own.
        /// </summary>
        public virtual void SetupTables(ref bool metadataChanges) { }
        public virtual void SetupFields(ref bool metadataChanges) { }
        public virtual void SetupKeys(ref bool metadataChanges) { }
        public virtual void SetupUDO(ref bool metadataChanges) { }
        public virtual void SetupData() { }
        public virtual void SetupUserPermissionTree() { }
        public virtual PluginEventFilter SetupEventFilter() { return EventFilter; }
        public virtual void RemoveMenuItems() { }
        public virtual void EventShutdown(bool fullShutdown) { }
    }
}
