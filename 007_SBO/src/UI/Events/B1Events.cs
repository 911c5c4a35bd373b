using SAPbouiCOM;

namespace SBO.UI.Events
{
    /// <summary>
    /// A menu event of the client.
    /// </summary>
    public class B1MenuEvent
    {
        public B1MenuEvent(MenuEvent pVal)
        {
            RawEventInfo = pVal;
            BubbleEvent = true;
        }

        public MenuEvent RawEventInfo { get; private set; }
        public bool BubbleEvent { get; set; }
        public string MenuUID => RawEventInfo.MenuUID;
        public bool BeforeAction => RawEventInfo.BeforeAction;
        public bool InnerEvent => RawEventInfo.InnerEvent;

        /// <summary>
        /// After "add" (1282) on a form of the type, fills the item with the next number.
        /// </summary>
        public void SetupAutoNumberControl(B1Form form, string formType, string itemUid)
        {
            if (MenuUID == "1282" && !BeforeAction && form != null && form.TypeEx == formType)
                form.SetNextAutoNumber(itemUid);
        }
    }

    /// <summary>
    /// A right click on a form or one of its items.
    /// </summary>
    public class B1RightClickEvent
    {
        public B1RightClickEvent(ContextMenuInfo eventInfo)
        {
            RawEventInfo = eventInfo;
            BubbleEvent = true;
        }

        public ContextMenuInfo RawEventInfo { get; private set; }
        public bool BubbleEvent { get; set; }
        public string FormUID => RawEventInfo.FormUID;
        public string ItemUID => RawEventInfo.ItemUID;
        public string ColUID => RawEventInfo.ColUID;
        public string ItemUid => ItemUID;
        public string ColUid => ColUID;
        public int Row => RawEventInfo.Row;
        public BoEventTypes EventType => RawEventInfo.EventType;
        public bool BeforeAction => RawEventInfo.BeforeAction;
        public bool ActionSuccess => RawEventInfo.ActionSuccess;
    }

    /// <summary>
    /// A form data event: a business object of a form loaded, added, updated or deleted.
    /// </summary>
    public class B1FormDataEvent
    {
        public B1FormDataEvent(BusinessObjectInfo businessObjectInfo)
        {
            RawEventInfo = businessObjectInfo;
            BubbleEvent = true;
        }

        public BusinessObjectInfo RawEventInfo { get; private set; }
        public bool BubbleEvent { get; set; }
        public string FormUID => RawEventInfo.FormUID;
        public string FormTypeEx => RawEventInfo.FormTypeEx;
        public string Type => RawEventInfo.Type;
        public string ObjectKey => RawEventInfo.ObjectKey;
        public BoEventTypes EventType => RawEventInfo.EventType;
        public bool BeforeAction => RawEventInfo.BeforeAction;
        public bool ActionSuccess => RawEventInfo.ActionSuccess;

        public bool IsDataLoad() => EventType == BoEventTypes.et_FORM_DATA_LOAD;
        public bool IsDataAdd() => EventType == BoEventTypes.et_FORM_DATA_ADD;
        public bool IsDataUpdate() => EventType == BoEventTypes.et_FORM_DATA_UPDATE;
        public bool IsDataDelete() => EventType == BoEventTypes.et_FORM_DATA_DELETE;
    }

    /// <summary>
    /// A print or print preview of a form.
    /// </summary>
    public class B1PrintEvent
    {
        public B1PrintEvent(PrintEventInfo eventInfo)
        {
            RawEventInfo = eventInfo;
            BubbleEvent = true;
        }

        public PrintEventInfo RawEventInfo { get; private set; }
        public bool BubbleEvent { get; set; }
        public string FormUID => RawEventInfo.FormUID;
        public BoEventTypes EventType => RawEventInfo.EventType;
        public bool BeforeAction => RawEventInfo.BeforeAction;
        public bool WithPrintPreview => RawEventInfo.WithPrintPreview;
    }

    /// <summary>
    /// The client asks for the data of a report.
    /// </summary>
    public class B1ReportDataEvent
    {
        public B1ReportDataEvent(ReportDataInfo eventInfo)
        {
            RawEventInfo = eventInfo;
            BubbleEvent = true;
        }

        public ReportDataInfo RawEventInfo { get; private set; }
        public bool BubbleEvent { get; set; }
        public string FormUID => RawEventInfo.FormUID;
        public BoEventTypes EventType => RawEventInfo.EventType;
        public bool BeforeAction => RawEventInfo.BeforeAction;
    }

    /// <summary>
    /// A progress bar of the client was created, changed or released.
    /// </summary>
    public class B1ProgressBarEvent
    {
        public B1ProgressBarEvent(ProgressBarEvent pVal)
        {
            RawEventInfo = pVal;
            BubbleEvent = true;
        }

        public ProgressBarEvent RawEventInfo { get; private set; }
        public bool BubbleEvent { get; set; }
        public BoProgressBarEventTypes EventType => RawEventInfo.EventType;
        public bool BeforeAction => RawEventInfo.BeforeAction;
    }

    /// <summary>
    /// A cockpit widget event, with the widget's form.
    /// </summary>
    public class B1WidgetEvent
    {
        public B1WidgetEvent(WidgetData widgetData, B1Form form)
        {
            RawEventInfo = widgetData;
            B1Form = form;
            BubbleEvent = true;
        }

        public WidgetData RawEventInfo { get; private set; }
        public B1Form B1Form { get; set; }
        public bool BubbleEvent { get; set; }
        public string WidgetUID => RawEventInfo.WidgetUID;
        public string WidgetType => RawEventInfo.WidgetType;
        public BoWidgetEventTypes EventType => RawEventInfo.EventType;
        public bool BeforeAction => RawEventInfo.BeforeAction;

        public bool IsWidgetCreated(string widgetType)
        {
            return WidgetType == widgetType && EventType == BoWidgetEventTypes.wet_Created && !BeforeAction;
        }

        /// <summary>
        /// The widget's content is saved with the cockpit: the time to store its values.
        /// </summary>
        public bool IsWidgetContentSaved(string widgetType)
        {
            return WidgetType == widgetType && EventType == BoWidgetEventTypes.wet_ContentSaved && !BeforeAction;
        }

        public string GetWidgetKeyValue(string key) => RawEventInfo.GetValue(key);

        public void SetWidgetKeyValue(string key, string value) => RawEventInfo.SetValue(key, value);
    }
}
