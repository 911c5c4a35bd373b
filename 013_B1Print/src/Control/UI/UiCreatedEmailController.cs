/*
 * Sends created emails from a form context. It stores the form and event parameters in fields so
 * that the overridden AddDeliveryLogEntry, called by the base send logic, can write a UI delivery
 * log entry against that form.
 */
using System.Collections.Generic;
using B1Print.Model;
using SBO.Logging;
using SBO.UI;

namespace B1Print.Control.UI
{
    public class UiCreatedEmailController : CreatedEmailController
    {
        private B1Form _eventForm;
        private EventParameters _eventParameters;

        public UiCreatedEmailController() : base("Ui", ExtendedLogCategory.GuiControl) {}

        public List<KeyValuePair<string, ExecutionError>> SendEmails(IEnumerable<CreatedEmail> createdEmails, B1Form eventForm, 
            ExecutionSource executionSource, EventParameters eventParameters)
        {
            // These fields have to be set before the base SendEmails runs, because the log
            // callback reads them.
            _eventForm = eventForm;
            _eventParameters = eventParameters;
            return SendEmails(createdEmails, executionSource);
        }

        protected override void AddDeliveryLogEntry(string notes, ExternalFormPrintingData externalFormPrintingData)
        {
            UiDeliveryLogController.AddDeliveryLogEntry(ReportActionType.EmailReport, notes, _eventForm, _eventParameters);
        }
    }
}
