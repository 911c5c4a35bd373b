/*
 * Hosts the shared Crystal report viewer inside a SAP Business One form of type BOY_85_CVCFORM and
 * keeps that .NET window in step with the B1 form's resize, activate and close events. OpenForm
 * creates the viewer, opens it under this form type, and wires its page clicks to
 * CrystalViewer.HandleHyperLinkClick and its Email event to CrystalViewerEmail. The email path
 * mirrors the standalone viewer: the parent form id and an optional report configuration ride
 * along in EmailEventArgs.
 */
using System.Windows.Forms;
using B1Print.LRF;
using B1Print.Model;
using CrystalDecisions.CrystalReports.Engine;
using SBO.AddonLogic;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.UI;
using SBO.UI.Events;
using SAPbouiCOM;
using Shared.View;

namespace B1Print.View
{
    public class CrystalViewerInternal : ModuleFormAdapter
    {
        #region Constants
        public const string FormType = "BOY_85_CVCFORM";
        #endregion

        public CrystalViewerInternal(AddonData addonData)
            : base(addonData)
        { }

        /// <summary>
        /// Base handling runs first, and only events of this form type are routed after that. For
        /// resize and activate, the .NET window is found by the B1 form's unique id, and the event
        /// is ignored if no window is found. On close, the id goes to DotNetForm.FormClosed without
        /// any lookup.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.EventType == BoEventTypes.et_FORM_RESIZE)
                {
                    var f = DotNetForm.GetFormsByUniqueId(eventForm.UniqueID);
                    if (f != null)
                    {
                        f.Resized();
                    }
                }
                else if (pVal.EventType == BoEventTypes.et_FORM_ACTIVATE)
                {
                    var f = DotNetForm.GetFormsByUniqueId(eventForm.UniqueID);
                    if (f != null)
                    {
                        f.Active();
                    }
                }
                else if (pVal.EventType == BoEventTypes.et_FORM_CLOSE)
                {
                    DotNetForm.FormClosed(eventForm.UniqueID);
                }
            }
        }

        /// <summary>
        /// Adds the viewer form's events that its window follows (resize, activate, close) to a
        /// module's filter.
        /// </summary>
        public static void AddToEventFilter(AddonEventFilter eventFilter)
        {
            eventFilter.Add(BoEventTypes.et_FORM_RESIZE, FormType);
            eventFilter.Add(BoEventTypes.et_FORM_ACTIVATE, FormType);
            eventFilter.Add(BoEventTypes.et_FORM_CLOSE, FormType);
        }

        public static void OpenForm(ReportDocument reportDocument, string parentFormUid, ReportConfiguration overriddenConfigurationToUse)
        {
            // The parent form id and the optional configuration travel inside the EmailEventArgs,
            // which comes back to CrystalViewerEmail when the user emails.
            var crystalViewer = new Shared.View.CrystalViewer(reportDocument, parentFormUid, new EmailEventArgs(parentFormUid, overriddenConfigurationToUse));
            crystalViewer.OpenForm(FormType, Translation.B1PrintAndDelivery);

            // The click and email handlers are attached only after the form has been opened under
            // its form type.
            crystalViewer.ClickPage += CrystalViewerClickPage;
            crystalViewer.Email += CrystalViewerEmail;
            
        }

        /// <summary>
        /// Follows the same flow as CrystalViewer.ButtonEmailClick, and the parent B1 form must
        /// still be open. e.Parameter is used as the configuration only when it is a
        /// ReportConfiguration. Anything else, including null, falls back to the ReactToEvent
        /// overload that takes no configuration.
        /// </summary>
        private static void CrystalViewerEmail(EmailEventArgs e)
        {
            B1Form form;

            if (B1Form.IsFormOpen(e.ParentFormUid, false, out form))
            {
                ExecutionResult executionResult;
                var customConfig = e.Parameter as ReportConfiguration;
                if (customConfig != null)
                {
                    executionResult = new Control.UI.UiReportExecutionController().ReactToEvent(form, ReportEvent.EmailButton, customConfig, true, ExecutionSource.Window);
                }
                else
                {
                    executionResult = new Control.UI.UiReportExecutionController().ReactToEvent(form, ReportEvent.EmailButton, true, ExecutionSource.Window);
                }
                if (Module.FinalizeExecution(form, executionResult))
                {
                    Module.CheckForBlockNotifications(executionResult);
                }
                if (!executionResult.Executed)
                {
                    Notification.StatusbarError(Translation.ErrorDuringEmailPleaseCheckErrorWindow);
                }
                else
                {
                    Notification.StatusbarSuccess(Translation.EmailCompleted);
                }
            }
            else
            {
                Notification.StatusbarError(Translation.OriginalWindowWasClosedSoUnableToEmail);
            }
        }

        private static void CrystalViewerClickPage(CrystalDecisions.Windows.Forms.PageMouseEventArgs e)
        {
            // Reuses the standalone viewer's hyperlink handling, so both viewers drill down the
            // same way.
            CrystalViewer.HandleHyperLinkClick(e);
        }
    }
}
