// Stand-in for the client's UI API (SAPbouiCOM): the event handler delegates and the event info
// objects the client hands to the add-on.
namespace SAPbouiCOM
{
    public delegate void ItemEventHandler(string FormUID, ref ItemEvent pVal, out bool BubbleEvent);
    public delegate void MenuEventHandler(ref MenuEvent pVal, out bool BubbleEvent);
    public delegate void RightClickEventHandler(ref ContextMenuInfo eventInfo, out bool BubbleEvent);
    public delegate void FormDataEventHandler(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent);
    public delegate void PrintEventHandler(ref PrintEventInfo eventInfo, out bool BubbleEvent);
    public delegate void ReportDataEventHandler(ref ReportDataInfo eventInfo, out bool BubbleEvent);
    public delegate void ProgressBarEventHandler(ref ProgressBarEvent pVal, out bool BubbleEvent);
    public delegate void StatusBarEventHandler(string Text, BoStatusBarMessageType messageType);
    public delegate void WidgetEventHandler(ref WidgetData pWidgetData, out bool BubbleEvent);
    public delegate void AppEventHandler(BoAppEventTypes EventType);

    /// <summary>An item or form event.</summary>
    public class ItemEvent
    {
        public string FormUID { get; internal set; }
        public string FormTypeEx { get; internal set; }
        public int FormType { get; internal set; }
        public int FormTypeCount { get; internal set; }
        /// <summary>The form's mode as the number of its <see cref="BoFormMode"/>.</summary>
        public int FormMode { get; internal set; }

        public string ItemUID { get; internal set; } = string.Empty;
        public string ColUID { get; internal set; } = string.Empty;
        public int Row { get; internal set; } = -1;
        public BoEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool ActionSuccess { get; internal set; }
        public bool InnerEvent { get; internal set; }
        public bool ItemChanged { get; internal set; }
        public int CharPressed { get; internal set; }
        public BoModifiersEnum Modifiers { get; internal set; }
        public int PopUpIndicator { get; internal set; }
    }

    /// <summary>The item event of a choose-from-list pick; SelectedObjects is filled after the pick.</summary>
    public class ChooseFromListEvent : ItemEvent
    {
        public string ChooseFromListUID { get; internal set; }
        public DataTable SelectedObjects { get; internal set; }
    }

    public class MenuEvent
    {
        public string MenuUID { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool InnerEvent { get; internal set; }
    }

    /// <summary>A right click on a form or an item.</summary>
    public class ContextMenuInfo
    {
        public string FormUID { get; internal set; }
        public string ItemUID { get; internal set; } = string.Empty;
        public string ColUID { get; internal set; } = string.Empty;
        public int Row { get; internal set; } = -1;
        public BoEventTypes EventType { get; internal set; } = BoEventTypes.et_RIGHT_CLICK;
        public bool BeforeAction { get; internal set; }
        public bool ActionSuccess { get; internal set; }
    }

    /// <summary>A form data event (add, update, delete, load of the form's business object).</summary>
    public class BusinessObjectInfo
    {
        public string FormUID { get; internal set; }
        public string FormTypeEx { get; internal set; }
        /// <summary>The business object type of the form.</summary>
        public string Type { get; internal set; }
        /// <summary>The record key as XML.</summary>
        public string ObjectKey { get; internal set; }
        public BoEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool ActionSuccess { get; internal set; }
    }

    public class PrintEventInfo
    {
        public string FormUID { get; internal set; }
        public BoEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool WithPrintPreview { get; internal set; }
    }

    public class ReportDataInfo
    {
        public string FormUID { get; internal set; }
        public BoEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
    }

    public class ProgressBarEvent
    {
        public BoProgressBarEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
    }

    public class WidgetData
    {
        public string WidgetUID { get; internal set; }
        public string WidgetType { get; internal set; }
        /// <summary>The form the add-on shows in the widget; the add-on sets it when the widget is created.</summary>
        public string FormUID { get; set; }
        public BoWidgetEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }

        /// <summary>The values the widget keeps between sessions, by key (empty when none).</summary>
        public string GetValue(string Key) => Values.TryGetValue(Key, out var value) ? value : string.Empty;
        public void SetValue(string Key, string Value) => Values[Key] = Value ?? string.Empty;

        internal System.Collections.Generic.Dictionary<string, string> Values { get; set; } = new System.Collections.Generic.Dictionary<string, string>();
    }
}
