using SBO.UI.Events;

namespace SBO.UI
{
    /// <summary>
    /// A reusable group of items placed on a form (see B1UserControl); the form passes its events
    /// on to it.
    /// </summary>
    public interface IB1UserControl
    {
        void Design(B1UserControlPlacement placement);
        void EventItem(B1ItemEvent pVal);
        void EventMenu(B1MenuEvent pVal);
        void EventFormData(B1FormDataEvent pVal);
        void EventRightClick(B1RightClickEvent pVal);
        void EventExternal(ExternalEvent pVal);
        void EventWidget(B1WidgetEvent pVal);
    }
}
