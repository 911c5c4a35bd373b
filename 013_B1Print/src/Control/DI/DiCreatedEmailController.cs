using System.Collections.Generic;
using B1Print.Model;
using SBO.Logging;

namespace B1Print.Control.DI
{
    /// <summary>
    /// Sends the e-mails a run without a form created, gathering grouped ones per recipient and
    /// sending them after the single ones; each sent e-mail gets a delivery-log row.
    /// </summary>
    public class DiCreatedEmailController : CreatedEmailController
    {
        private string _eventFormType;
        private EventParameters _eventParameters;

        public DiCreatedEmailController() : base("Di", ExtendedLogCategory.B1Print) {}

        public List<KeyValuePair<string, ExecutionError>> SendEmails(IEnumerable<CreatedEmail> createdEmails, string eventFormType, 
            ExecutionSource executionSource, EventParameters eventParameters)
        {
            _eventFormType = eventFormType;
            _eventParameters = eventParameters;
            return SendEmails(createdEmails, executionSource);
        }

        protected override void AddDeliveryLogEntry(string notes, ExternalFormPrintingData externalFormPrintingData)
        {
            DiDeliveryLogController.AddDeliveryLogEntry(_eventFormType, ReportActionType.EmailReport, notes, externalFormPrintingData, _eventParameters);
        }
    }
}
