namespace SBO.UI.Events
{
    /// <summary>
    /// Which phase of a client event a check matches: before the client acts, after it, after it
    /// succeeded, or the after phase of a form whose content is initialised (form load, UDO form
    /// visible), including forms the client opens in the background.
    /// </summary>
    public enum EventState
    {
        Before,
        After,
        AfterSuccess,
        AfterInitContent,
        AfterForFormsOpeningInBackgroundOtherwiseWithoutAction
    }

    /// <summary>
    /// The kinds of events the add-on raises itself for its own forms.
    /// </summary>
    public enum ExternalEventType
    {
        FormVisible,
        /// <summary>The client's window was activated again (e.g. after another program had the focus).</summary>
        WindowsActivate
    }

    /// <summary>
    /// An event the add-on raises itself, e.g. when one of its forms loaded from XML is shown.
    /// </summary>
    public class ExternalEvent
    {
        public ExternalEventType EventType { get; private set; }
        public string FormUID { get; private set; }
        public string FormTypeEx { get; private set; }

        public ExternalEvent(ExternalEventType eventType, string formUid, string formTypeEx)
        {
            EventType = eventType;
            FormUID = formUid;
            FormTypeEx = formTypeEx;
        }
    }

    internal static class EventStateMatcher
    {
        /// <summary>
        /// Whether an event in the given phase matches the state asked for.
        /// </summary>
        internal static bool Matches(EventState state, bool beforeAction, bool actionSuccess)
        {
            switch (state)
            {
                case EventState.Before:
                    return beforeAction;
                case EventState.AfterSuccess:
                    return !beforeAction && actionSuccess;
                default:
                    return !beforeAction;
            }
        }
    }
}
