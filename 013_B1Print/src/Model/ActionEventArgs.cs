using System;

namespace B1Print.Model
{
    /// <summary>
    /// Tells handlers which report action a run without a form has just performed.
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(ReportActionType reportAction)
        {
            ReportAction = reportAction;
        }

        public ReportActionType ReportAction { get; private set; }
    }
}
