using System.Collections.Generic;
using SAPbouiCOM;

namespace Elderix.Plugin
{
    /// <summary>
    /// A partner plugin as the add-on loads it from the plugin folder: it gets the client's raw
    /// events, and each sets bubbleEvent to true to let the event go on.
    /// </summary>
    public interface IPlugin
    {
        string PluginPath { get; set; }
        Application SboApplication { get; set; }
        SAPbobsCOM.Company SboCompany { get; set; }

        /// <summary>
        /// Whether the plugin runs only when its product identifier is valid in the licence.
        /// </summary>
        bool LicenseCheck { get; }
        string ProductIdentifier { get; }

        void ItemEvent(string formUid, ref ItemEvent pVal, ref bool bubbleEvent);
        void MenuEvent(ref MenuEvent pVal, ref bool bubbleEvent);
        void RightClickEvent(ref ContextMenuInfo eventInfo, ref bool bubbleEvent);
        void FormDataEvent(ref BusinessObjectInfo businessObjectInfo, ref bool bubbleEvent);
        void PrintEvent(ref PrintEventInfo eventInfo, ref bool bubbleEvent);
        void ProgressBarEvent(ref ProgressBarEvent pVal, ref bool bubbleEvent);
        void ReportDataEvent(ref ReportDataInfo eventInfo, ref bool bubbleEvent);
        void StatusBarEvent(string text, BoStatusBarMessageType messageType);

        void PostLicenseCheck(bool licenseIsValid);
        void SetupLanguage();
        void SetupMenuItems();
        void SetupTables(ref bool metadataChanges);
        void SetupFields(ref bool metadataChanges);
        void SetupKeys(ref bool metadataChanges);
        void SetupUDO(ref bool metadataChanges);
        void SetupData();
        void SetupUserPermissionTree();
        PluginEventFilter SetupEventFilter();
        void RemoveMenuItems();
        void EventShutdown(bool fullShutdown);
    }

    /// <summary>
    /// The events a plugin asks for, per event type the form types (none: every form).
    /// </summary>
    public class PluginEventFilter : List<PluginFilterEntry>
    {
        public void Add(BoEventTypes eventType, params string[] formTypes)
        {
            Add(new PluginFilterEntry(eventType, formTypes));
        }
    }

    public class PluginFilterEntry
    {
        public PluginFilterEntry(BoEventTypes eventType, params string[] formTypes)
        {
            EventType = eventType;
            FormTypes = new List<string>(formTypes);
        }

        public BoEventTypes EventType { get; private set; }
        public List<string> FormTypes { get; private set; }
    }
}
