using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.Control;
using B1Print.Control.DI;
using B1Print.Model;
using SBO.UI;

namespace B1Print.View
{
    /// <summary>
    /// The mass delivery (form BOY_85_CDPRINT, not in this build): its worker runs the ticked rows
    /// of a preview as one batch without a form.
    /// </summary>
    public static class MassDeliveryForm
    {
        /// <summary>
        /// Runs a preview's rows on its own thread: the preview's button is disabled and its
        /// "executing" flag set (the preview cannot be closed meanwhile), each row runs through
        /// <see cref="DiReportExecutionController"/>, then the created e-mails are sent and, when
        /// nothing failed, the SQL actions run. The result is shown in the status bar.
        /// </summary>
        public class WorkerClass
        {
            private readonly B1Form _form;
            private readonly List<ExternalFormPrintingData> _data;
            private readonly ReportEvent _reportEvent;
            private readonly ReportConfiguration _reportConfiguration;
            private readonly string _buttonUid;
            private readonly string _executingUid;

            public WorkerClass(B1Form form, List<ExternalFormPrintingData> data, ReportEvent reportEvent,
                ReportConfiguration reportConfiguration, string buttonUid, string executingUid)
            {
                _form = form;
                _data = data;
                _reportEvent = reportEvent;
                _reportConfiguration = reportConfiguration;
                _buttonUid = buttonUid;
                _executingUid = executingUid;
            }

            public void Generer()
            {
                // A failure on this thread must not end the client: it is shown as an error.
                try
                {
                    SetExecuting(true);
                    var errors = Run();
                    if (errors.Count == 0)
                        Notification.StatusbarSuccess(LRF.Translation.GenerationComplete);
                    else
                        Notification.StatusbarError(string.Join("; ", errors.Select(error => error.Message)));
                }
                catch (Exception ex)
                {
                    Notification.StatusbarError(ex.Message);
                }
                finally
                {
                    SetExecuting(false);
                }
            }

            private List<ExecutionError> Run()
            {
                var errors = new List<ExecutionError>();
                var controller = new DiReportExecutionController();
                controller.Notify += Module.ShowNotificationFromExecution;
                var postExecutionResult = new PostExecutionResult();
                string formType = _form.TypeEx;
                controller.BatchBegin(_data.Count);
                try
                {
                    foreach (ExternalFormPrintingData data in _data)
                    {
                        // Custom rows take the configurations of their own form type, account
                        // balance rows those of the account balance.
                        if (data.ExternalPrintSource == ExternalPrintSource.CustomPrinting)
                            formType = data.CustomPrintingData.FormType;
                        else if (data.ExternalPrintSource == ExternalPrintSource.AccountBalancePrinting)
                            formType = AccountBalanceForm.FormType;
                        errors.AddRange(controller.ReactToEventBatchRun(formType, _reportEvent, data, _reportConfiguration,
                            postExecutionResult, Guid.NewGuid().ToString(), ExecutionSource.External).Errors);
                        controller.BatchIncrementCounter(1);
                    }

                    var createdEmailController = new DiCreatedEmailController();
                    createdEmailController.Notify += Module.ShowNotificationFromExecution;
                    errors.AddRange(createdEmailController.SendEmails(postExecutionResult.CreatedEmails, formType, ExecutionSource.External,
                        postExecutionResult.EventParameters).Select(error => error.Value));
                    if (errors.Count == 0)
                    {
                        foreach (SqlAction sqlAction in postExecutionResult.SqlActions)
                            errors.AddRange(SqlActionHelper.ExecuteSql(sqlAction));
                    }
                }
                finally
                {
                    controller.BatchEnd();
                }

                return errors;
            }

            private void SetExecuting(bool executing)
            {
                _form.UserDatasources[_executingUid].ValueAsString = executing ? "Y" : "N";
                _form.Items[_buttonUid].Enabled = !executing;
            }
        }
    }
}
