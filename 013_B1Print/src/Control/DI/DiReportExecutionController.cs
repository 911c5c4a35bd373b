/*
 * Runs the report actions configured for a form event. For the form type it picks a report
 * configuration, preferring one assigned to the business partner, then the default, then the
 * first. For each matching configuration line it maps parameters, gets a Crystal report document
 * (fresh or from the batch cache) and dispatches the line's action: show, print, save, email, SQL,
 * activity, internal message, or multiple and conditional groups that recurse. Emails and SQL
 * statements are only collected into a PostExecutionResult; ReactToNoneBatchRun sends and runs
 * them afterwards, while batch callers pass their own result object. BatchBegin,
 * BatchIncrementCounter and BatchEnd bracket a batch: they share cached reports and a chosen
 * printer across calls and add a counter to notifications. BatchEnd must run after a batch so
 * cached documents are released.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elderix.Crystal.Control;
using Elderix.Utilities;
using CrystalDecisions.CrystalReports.Engine;
using SAPbobsCOM;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.ID;
using SBO.UI.Dialogs;
using CrystalReportController = Elderix.Crystal.Control.CrystalReportController;
using ExecutionSource = B1Print.Model.ExecutionSource;
using LRF = B1Print.LRF;
using ReportSelectionController = B1Print.Control.ReportSelectionController;
using Shared.Control;

namespace B1Print.Control.DI
{
    /// <summary>
    /// One instance keeps batch state between calls, so one batch sequence should go through a
    /// single instance from BatchBegin to BatchEnd.
    /// </summary>
    public class DiReportExecutionController
    {
        /// <summary>
        /// True between BatchBegin and BatchEnd. Outside a batch, each report is closed after use.
        /// Inside a batch, reports are cached and the printer choice is reused. The per-event
        /// success notification is also skipped in a batch.
        /// </summary>
        private bool _inBatchRun;
        /// <summary>
        /// One-based position shown in batch notifications; BatchBegin sets it to 1 and the caller
        /// advances it through BatchIncrementCounter.
        /// </summary>
        private int _inBatchCount;
        /// <summary>
        /// Total shown after the position in batch notifications; a value of -1 makes
        /// CreateNotification leave the counter prefix off.
        /// </summary>
        private int _inBatchTotalCount;
        /// <summary>
        /// Batch report cache keyed by CrystalReportDefinition.Code. Execute's finally block fills
        /// it only during a batch, GetReportToUse reads from it, and BatchEnd hands it to
        /// EmptyReportCache.
        /// </summary>
        private Dictionary<string, Model.Report> _cachedReports = new Dictionary<string, Model.Report>();
        /// <summary>
        /// Stored on the first successful printer-dialog choice in batch mode when nothing is
        /// stored yet; once set, later dialog prints in batch mode reuse it without showing the
        /// dialog again.
        /// </summary>
        private PrinterSettings _cachedBatchPrinterSettings;
        /// <summary>
        /// Set when the user cancels a printer choice. In batch mode it makes every later print
        /// action throw at once, which aborts the rest of the batch's printing. BatchBegin and
        /// BatchEnd reset it.
        /// </summary>
        private bool _printerselectionCancel;

        public delegate void NotificationDelegate(Model.NotificationEventArgs e);

        public delegate void ActionDelegate(Model.ActionEventArgs e);

        /// <summary>
        /// Raised by CreateNotification with progress, success and clear messages.
        /// </summary>
        public event NotificationDelegate Notify;

        /// <summary>
        /// Raised through OnActionDone once per top-level action that finished without an
        /// exception.
        /// </summary>
        public event ActionDelegate ActionDone;

        public void OnActionDone(Model.ReportActionType reportAction)
        {
            // Copying the event into a local first means a subscriber that unsubscribes between
            // the null check and the call cannot cause a null invocation.
            ActionDelegate handler = ActionDone;
            if (handler != null) handler(new Model.ActionEventArgs(reportAction));
        }

        /// <summary>
        /// Resets the cancel flag and counter on every call. The cache is replaced only when no
        /// batch is running, so a second BatchBegin before BatchEnd keeps the reports cached so
        /// far. Example: BatchBegin(5) makes the next notification read "1/5: ..."; BatchBegin(-1)
        /// shows no prefix.
        /// </summary>
        public void BatchBegin(int totalCount)
        {
            _printerselectionCancel = false;
            _inBatchCount = 1;
            _inBatchTotalCount = totalCount;
            if (!_inBatchRun)
            {
                _cachedReports = new Dictionary<string, Model.Report>();
                _inBatchRun = true;
            }
        }

        /// <summary>
        /// The caller advances the position itself. Example: after BatchBegin(10), two calls with 1
        /// make notifications read "3/10: ...".
        /// </summary>
        public void BatchIncrementCounter(int increment)
        {
            _inBatchCount += increment;
        }

        /// <summary>
        /// Does nothing unless a batch is running. The flag is cleared before the Clear
        /// notification is sent, so that empty message gets no counter prefix.
        /// </summary>
        public void BatchEnd()
        {
            if (_inBatchRun)
            {
                _printerselectionCancel = false;
                ReportExecutionControllerHelper.EmptyReportCache(_cachedReports);
                _inBatchRun = false;
                CreateNotification(string.Empty, Model.NotificationType.Clear);
            }
        }

        /// <summary>
        /// Batch entry without an override: passing null makes ReactToEvent look the configuration
        /// up from the form type. Emails and SQL go into the caller's postExecutionResult and are
        /// not sent here.
        /// </summary>
        public Model.ExecutionResult ReactToEventBatchRun(string eventFormType, Model.ReportEvent reportEvent,
                                                          Model.ExternalFormPrintingData externalFormPrintingData,
                                                          Model.PostExecutionResult postExecutionResult,
                                                          string runGuid, ExecutionSource executionSource)
        {
            return ReactToEvent(eventFormType, reportEvent, externalFormPrintingData, null, postExecutionResult,
                                runGuid, executionSource);
        }

        /// <summary>
        /// Batch entry with a configuration chosen by the caller; a null override behaves like the
        /// other overload.
        /// </summary>
        public Model.ExecutionResult ReactToEventBatchRun(string eventFormType, Model.ReportEvent reportEvent,
                                                          Model.ExternalFormPrintingData externalFormPrintingData,
                                                          Model.ReportConfiguration overriddenConfigurationToUse,
                                                          Model.PostExecutionResult postExecutionResult,
                                                          string runGuid, ExecutionSource executionSource)
        {
            return ReactToEvent(eventFormType, reportEvent, externalFormPrintingData, overriddenConfigurationToUse,
                                postExecutionResult,
                                runGuid, executionSource);
        }

        /// <summary>
        /// Single run: uses its own PostExecutionResult and a new run Guid, and afterwards sends
        /// the collected emails and runs the collected SQL.
        /// </summary>
        public Model.ExecutionResult ReactToNoneBatchRun(string eventFormType, Model.ReportEvent reportEvent,
                                                          Model.ExternalFormPrintingData externalFormPrintingData,
                                                          Model.ReportConfiguration overriddenConfigurationToUse,
                                                          Model.ExecutionSource executionSource)
        {
            var postExecutionResult = new Model.PostExecutionResult();
            Model.ExecutionResult executionResult = ReactToEvent(eventFormType, reportEvent, externalFormPrintingData,
                                                                 overriddenConfigurationToUse,
                                                                 postExecutionResult, Guid.NewGuid().ToString(),
                                                                 executionSource);
            // When no configuration was found, this is the initial result from ReactToEvent,
            // Executed is false, and the parameters are not used.
            Model.EventParameters parameters = executionResult.EventParameters;

            if (executionResult.Executed)
            {
                var createdEmailController = new DiCreatedEmailController();
                // Email progress goes to the module's notification display instead of this
                // controller's Notify event.
                createdEmailController.Notify += Module.ShowNotificationFromExecution;
                // Each entry SendEmails returns carries its error in Value; those errors are added
                // to the action errors already in the result.
                executionResult.Errors.AddRange(
                    createdEmailController.SendEmails(postExecutionResult.CreatedEmails, eventFormType,
                                                      executionSource,
                                                      parameters)
                                          .Select(executionError => executionError.Value));

                // Collected SQL runs only when no action and no email reported an error, so one
                // failed print or email suppresses every SQL action of this run.
                if (executionResult.Errors.Count == 0)
                {
                    // Errors returned for each statement are added, and the loop goes on with the
                    // next statement.
                    foreach (Model.SqlAction sqlAction in postExecutionResult.SqlActions)
                    {
                        executionResult.Errors.AddRange(SqlActionHelper.ExecuteSql(sqlAction));
                    }
                }
            }

            return executionResult;
        }

        private Model.ExecutionResult ReactToEvent(string eventFormType, Model.ReportEvent reportEvent,
                                                   Model.ExternalFormPrintingData externalFormPrintingData,
                                                   Model.ReportConfiguration overriddenConfigurationToUse,
                                                   Model.PostExecutionResult postExecutionResult,
                                                   string runGuid, Model.ExecutionSource executionSource)
        {
            // Returned unchanged when no configuration applies, or when the missing Crystal
            // runtime error below is swallowed: not executed and no errors.
            var result = new Model.ExecutionResult(false, new List<Model.ExecutionError>(), null);

            Model.ReportConfiguration reportConfigurationToUse = overriddenConfigurationToUse ??
                                                                 GetReportConfigurationToUse(eventFormType,
                                                                                             externalFormPrintingData);

            if (reportConfigurationToUse != null)
            {
                try
                {
                    // The same parameters object is put on postExecutionResult so the later email
                    // and SQL step uses the configuration this run used.
                    var parameters = new Model.EventParameters(reportConfigurationToUse, string.Empty);
                    postExecutionResult.EventParameters = parameters;
                    result = Execute(eventFormType, reportEvent, externalFormPrintingData, postExecutionResult,
                                     runGuid,
                                     executionSource, parameters);

                    // Inside a batch the success message is left to the caller, so the counter
                    // notifications are not interrupted.
                    if (result.Executed && !_inBatchRun)
                    {
                        CreateNotification(LRF.Translation.GenerationComplete, Model.NotificationType.Success);
                    }
                }
                catch (Exception ex)
                {
                    // Only exceptions recognised as a missing Crystal Reports runtime are
                    // absorbed. Those return the default not-executed result. Anything else is
                    // rethrown with its original stack trace.
                    if (!MissingCrystalReportRuntimeController.ErrorIsRegardingMissingCrystalRuntime(executionSource, ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Processes each configuration line that is non-null, reacts to this event and has a
        /// report definition. The executed flag is reset for every line, so the result reflects the
        /// last line. Example: line one prints fine, and line two's report has no document, so
        /// Executed comes back false. markAsPrinted keeps the value from the last line whose action
        /// was read.
        /// </summary>
        private Model.ExecutionResult Execute(string eventFormType, Model.ReportEvent reportEvent,
                                              Model.ExternalFormPrintingData externalFormPrintingData,
                                              Model.PostExecutionResult postExecutionResult, string runGuid,
                                              Model.ExecutionSource executionSource, Model.EventParameters eventParameters)
        {
            var executionErrors = new List<Model.ExecutionError>();
            bool executed = false;
            bool markAsPrinted = false;

            foreach (
                Model.ReportConfigurationLine configurationLine in
                    eventParameters.ReportConfiguration.Lines.Where(
                        configurationLine =>
                        configurationLine != null &&
                        configurationLine.ShouldReactOnEvent(reportEvent) &&
                        configurationLine.CrystalReportDefinition != null))
            {
                // Assumed true up front; a missing document or a caught error turns it back to
                // false.
                executed = true;
                CreateNotification(LRF.Translation.GettingReportToUse, Model.NotificationType.Warning);
                // Declared outside the try so the catch can tell whether an action was reached and
                // the finally can release the report.
                Model.ReportAction action = null;
                Model.Report currentReport = null;
                try
                {
                    // Fills the Crystal parameter values named by the report definition from the
                    // form data and event parameters; the same dictionary also goes to
                    // GetReportToUse.
                    Dictionary<string, object> parameters = DiCrystalReportParameterMapper.MapParameters(eventFormType,
                                                                                                         configurationLine
                                                                                                             .
                                                                                                             CrystalReportDefinition
                                                                                                             .
                                                                                                             Parameters,
                                                                                                         externalFormPrintingData,
                                                                                                         eventParameters);

                    // May return a document from the batch cache, in which case its parameters are
                    // replaced just below.
                    currentReport = ReportExecutionControllerHelper.GetReportToUse(executionSource,
                                                                                   configurationLine, parameters,
                                                                                   _cachedReports);
                    // A report without a document is skipped silently: no action, no error, only
                    // Executed set to false.
                    if (currentReport.ReportDocument != null)
                    {
                        // Parameters must be set before the action runs, because every action
                        // renders this document.
                        CrystalReportController.SetParameters(currentReport.ReportDocument, parameters);
                        action = ReportExecutionControllerHelper.GetActionToPerform(reportEvent, configurationLine);
                        markAsPrinted = action.MarkAsPrinted;

                        PerformAction(eventFormType, action, currentReport, externalFormPrintingData,
                                      postExecutionResult,
                                      runGuid, executionSource, eventParameters);
                        // Sub-actions of multiple or conditional actions do not raise ActionDone;
                        // only this top-level action does.
                        OnActionDone(action.Type);
                    }
                    else
                    {
                        executed = false;
                    }
                }
                catch (Exception ex)
                {
                    // Errors after the action was read are recorded and the loop goes on with the
                    // next line. Failures before that point are rethrown and abort the remaining
                    // lines: parameter mapping, loading the report, setting parameters, or reading
                    // the action. ReactToEvent absorbs only the missing-runtime case.
                    executed = false;
                    if (action != null)
                    {
                        executionErrors.Add(new Model.ExecutionError(
                            string.Format("Error performing action: [{0}] ({1})", action, ex.Message), ex));
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    // Runs on success and failure alike, so every loaded report is either cached
                    // or closed, unless it is marked as not disposable.
                    if (currentReport != null)
                    {
                        // During a batch a disposable report is cached under its definition code.
                        // If that code is already present, for example because the report came
                        // from the cache, nothing is added. A report left on screen by ShowReport
                        // is not disposable and is never cached.
                        if (_inBatchRun && currentReport.CanBeDisposed &&
                            !_cachedReports.ContainsKey(configurationLine.CrystalReportDefinition.Code))
                        {
                            _cachedReports.Add(configurationLine.CrystalReportDefinition.Code, currentReport);
                        }
                        else if (!_inBatchRun && currentReport.ReportDocument != null && currentReport.CanBeDisposed)
                        {
                            // Outside a batch the document is closed before it is disposed, once
                            // the action is finished.
                            currentReport.ReportDocument.Close();
                            currentReport.ReportDocument.Dispose();
                        }
                    }
                }
            }

            return new Model.ExecutionResult(executed, executionErrors, markAsPrinted, eventParameters);
        }

        /// <summary>
        /// Dispatches one action and recurses for multiple and conditional actions, which share the
        /// same report. A null action does nothing. The result starts as an empty note, so show,
        /// multiple and conditional actions still log an empty delivery entry. The email action
        /// returns null and logs none.
        /// </summary>
        private void PerformAction(string eventFormType,
                                   Model.ReportAction action, Model.Report report,
                                   Model.ExternalFormPrintingData externalFormPrintingData,
                                   Model.PostExecutionResult postExecutionResult,
                                   string runGuid, Model.ExecutionSource executionSource,
                                   Model.EventParameters parameters)
        {
            if (action != null)
            {
                var performActionResult = new Model.PerformActionResult(string.Empty);

                switch (action.Type)
                {
                    case Model.ReportActionType.ShowReport:
                        CreateNotification(LRF.Translation.DisplayingReport, Model.NotificationType.Warning);
                        Control.Functions.CrystalReportDisplayer.Show(action, report.ReportDocument, null,
                                                                      parameters.ReportConfiguration);
                        // The viewer keeps using the document, so Execute must neither cache nor
                        // close it.
                        report.CanBeDisposed = false;
                        break;
                    case Model.ReportActionType.PrintReport:
                        CreateNotification(LRF.Translation.PrintingReport, Model.NotificationType.Warning);
                        performActionResult = PerformActionPrint(eventFormType, action, report,
                                                                 externalFormPrintingData, executionSource);
                        break;
                    case Model.ReportActionType.SaveReport:
                        CreateNotification(LRF.Translation.SavingReport, Model.NotificationType.Warning);
                        performActionResult = PerformActionSave(eventFormType, action, report.ReportDocument,
                                                                externalFormPrintingData, executionSource);
                        break;
                    case Model.ReportActionType.EmailReport:
                        CreateNotification(LRF.Translation.CreatingEmail, Model.NotificationType.Warning);
                        performActionResult = PerformActionEmail(eventFormType, action, report.ReportDocument,
                                                                 externalFormPrintingData, postExecutionResult,
                                                                 runGuid, executionSource);
                        break;
                    case Model.ReportActionType.SqlAction:
                        CreateNotification(LRF.Translation.PreparingSQL, Model.NotificationType.Warning);
                        performActionResult = PerformActionSQL(eventFormType, action, externalFormPrintingData,
                                                               postExecutionResult, executionSource, runGuid);
                        break;
                    // Sub-actions run in order. A nested multiple action throws only when it is
                    // reached, after the sub-actions before it have already run. An exception from
                    // any sub-action reaches Execute's catch and is recorded against the top-level
                    // action.
                    case Model.ReportActionType.MultipleActions:
                        foreach (Model.ReportAction subAction in action.ReportActionMultiple.SubActions)
                        {
                            if (subAction.Type == Model.ReportActionType.MultipleActions)
                            {
                                throw new ApplicationException(
                                    "It is not allowed to have a multiple action as a sub-action for another multiple-action. Please correct the configuration");
                            }

                            PerformAction(eventFormType, subAction, report, externalFormPrintingData,
                                          postExecutionResult,
                                          runGuid, executionSource, parameters);
                        }
                        break;
                    case Model.ReportActionType.CreateActivity:
                        CreateNotification(LRF.Translation.CreateActivity, Model.NotificationType.Warning);
                        performActionResult = PerformActionCreateActivity(eventFormType, action,
                                                                          report.ReportDocument,
                                                                          externalFormPrintingData, executionSource,
                                                                          parameters);
                        break;
                    // The query result picks the branches. No match means nothing is done. Direct
                    // conditional children are rejected before any branch runs, and the others
                    // then run in the order returned.
                    case Model.ReportActionType.ConditionalAction:
                        List<Model.ReportAction> subActions = GetConditionalActions(eventFormType, action,
                                                                                    externalFormPrintingData,
                                                                                    executionSource);

                        if (subActions.Count != 0)
                        {
                            if (subActions.Any(x => x.Type == Model.ReportActionType.ConditionalAction))
                            {
                                throw new ApplicationException(
                                    "It is not allowed to have conditional actions as a sub-action for another conditional-action. Please correct the configuration");
                            }

                            foreach (Model.ReportAction subAction in subActions)
                            {
                                PerformAction(eventFormType, subAction, report, externalFormPrintingData,
                                              postExecutionResult,
                                              runGuid, executionSource, parameters);
                            }
                        }
                        break;
                    case Model.ReportActionType.InternalMessage:
                        CreateNotification(LRF.Translation.CreatingInternalMessage, Model.NotificationType.Warning);
                        performActionResult = PerformActionInternalMessage(eventFormType, action,
                                                                           report.ReportDocument,
                                                                           externalFormPrintingData, executionSource,
                                                                           parameters);
                        break;
                    default:
                        // Any action type not listed here stops the action with an exception,
                        // which Execute records as an error.
                        throw new ArgumentOutOfRangeException();
                }

                // Delivery logging is switched on in the base configuration. The returned notes go
                // into the log: file name, printer and copies, activity number, or message
                // summary.
                if (BaseConfigurationController.GetBaseConfiguration().UseDeliveryLog && performActionResult != null)
                {
                    DiDeliveryLogController.AddDeliveryLogEntry(eventFormType, action.Type, performActionResult.Notes,
                                                                externalFormPrintingData, parameters);
                }
            }
        }

        /// <summary>
        /// Sends an internal message to the users in the configured user string. Subject and
        /// message have keywords replaced. A document link and a report attachment are added only
        /// when the action asks for them.
        /// </summary>
        private Model.PerformActionResult PerformActionInternalMessage(string eventFormType, Model.ReportAction action,
                                                                       ReportDocument reportDocument,
                                                                       Model.ExternalFormPrintingData
                                                                           externalFormPrintingData,
                                                                       ExecutionSource executionSource, Model.EventParameters parameters)
        {
            Model.ReportActionInternalMessage reportActionInternalMessage = action.ReportActionInternalMessage;
            List<string> users = UserController.GetUsersFromStringWithUsers(reportActionInternalMessage.Users);
            string subject = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionInternalMessage.Subject,
                                                             externalFormPrintingData, executionSource);
            string message = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionInternalMessage.Message,
                                                             externalFormPrintingData, executionSource);
            BoMsgPriorities priority = reportActionInternalMessage.Priority;
            BoObjectTypes? objectType = null;
            string docKey = null;
            // Link key rules: custom configurations use the custom DocKey. Document forms use
            // ItemCode when the table is OITT, otherwise DocEntry written with invariant culture.
            // Account balance forms use the BP card code. Any other form leaves the key null.
            if (reportActionInternalMessage.AddInternalLink)
            {
                if (parameters.ReportConfiguration.Type.IsCustom)
                {
                    docKey = externalFormPrintingData.CustomPrintingData.DocKey;
                }
                else
                {
                    string currentFormType = eventFormType;
                    if (ExternalFormPrintingController.IsFormTypeDocumentPrinting(currentFormType))
                    {
                        string table = externalFormPrintingData.Table;
                        if (table == "OITT")
                        {
                            docKey = externalFormPrintingData.DocumentData.ItemCode;
                        }
                        else
                        {
                            docKey = externalFormPrintingData.DocumentData.DocEntry.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else if (ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(currentFormType)
                        || ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(currentFormType))
                    {
                        docKey = externalFormPrintingData.BpCardCode;
                    }
                }
                // GetFromTable returns the object type as text, which is turned into a number and
                // cast to the enum. Example: text "13" becomes the BoObjectTypes member with value
                // 13. Non-numeric text makes Convert.ToInt32 throw.
                objectType =
                    (BoObjectTypes)Convert.ToInt32(ObjectType.GetFromTable(externalFormPrintingData.Table));
            }

            int? attachment = null;
            // The template is keyword-replaced before AttachmentController exports the document;
            // the returned id is passed on with the message.
            if (reportActionInternalMessage.AttachReport)
            {
                string template = DiKeywordMapper.ReplaceKeywords(eventFormType,
                    reportActionInternalMessage.AttachReportTemplate, externalFormPrintingData, executionSource);
                attachment = AttachmentController.CreateAttachment(reportDocument, template,
                                                                   reportActionInternalMessage.AttachReportType);
            }

            // Title and description are replaced even when no link is added; the values are passed
            // along either way.
            string title = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionInternalMessage.InternalLinkTitle, externalFormPrintingData,
                                                           executionSource);
            string description = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionInternalMessage.InternalLinkDescription, externalFormPrintingData,
                                                                 executionSource);

            CreateInternalMessage.SendInternalMessage(users, subject, message, priority, objectType, docKey, title,
                                                      description, attachment);
            // The note keeps the raw user string and the replaced subject, for example "To: a;b:
            // subject: Invoice 100".
            return new Model.PerformActionResult("To: " + reportActionInternalMessage.Users + ": subject: " + subject);
        }

        /// <summary>
        /// Runs the keyword-replaced condition query on the read-only data layer and compares its
        /// text result with every possible-action key, ignoring case with invariant rules. Example:
        /// a result of "yes" selects the entries keyed "YES" or "Yes". Every matching entry is
        /// returned in its configured order.
        /// </summary>
        private List<Model.ReportAction> GetConditionalActions(string eventFormType, Model.ReportAction action,
                                                               Model.ExternalFormPrintingData externalFormPrintingData,
                                                               ExecutionSource executionSource)
        {
            string query = action.ReportActionConditionalAction.ConditionQuery;
            query = DiKeywordMapper.ReplaceKeywords(eventFormType, query, externalFormPrintingData, executionSource);

            string result = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(query);
            string resultToUpper = result.ToUpperInvariant();

            return action.ReportActionConditionalAction.PossibleActions
                         .Where(x => x.Key.ToUpperInvariant() == resultToUpper)
                         .Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Nothing runs here: the keyword-replaced statement is stored with its action and run
        /// Guid. ReactToNoneBatchRun runs it only after all emails went out without errors; batch
        /// callers handle their own list. The delivery entry is written at this point, not when the
        /// statement runs.
        /// </summary>
        private Model.PerformActionResult PerformActionSQL(string eventFormType, Model.ReportAction action,
                                                           Model.ExternalFormPrintingData externalFormPrintingData,
                                                           Model.PostExecutionResult postExecutionResult,
                                                           Model.ExecutionSource executionSource, string runGuid)
        {
            postExecutionResult.SqlActions.Add(new Model.SqlAction(
                                                   DiKeywordMapper.ReplaceKeywords(eventFormType,
                                                                                   action.ReportActionSql.Sql,
                                                                                   externalFormPrintingData,
                                                                                   executionSource),
                                                   action, runGuid));
            return new Model.PerformActionResult(string.Empty);
        }

        /// <summary>
        /// Prints the report with a copy count from the configuration. The printer comes from the
        /// dialog when one is used, and from the configured or default printer otherwise.
        /// </summary>
        private Model.PerformActionResult PerformActionPrint(string eventFormType, Model.ReportAction action,
                                                             Model.Report report,
                                                             Model.ExternalFormPrintingData externalFormPrintingData,
                                                             Model.ExecutionSource executionSource)
        {
            // After a cancelled printer choice in a batch, every later print fails here before
            // anything else is done.
            if (_inBatchRun && _printerselectionCancel)
            {
                throw new Exception(LRF.Translation.UserCanceledPrinterSelectionAbortingPrinting);
            }

            PrinterSettings printerSettings = null;
            // The copy count can hold keywords or an SQL-prefixed expression, and is resolved to
            // plain text before parsing.
            string numberOfCopies = DiKeywordMapper.ReplaceKeywords(eventFormType,
                                                                    action.ReportActionPrint.NumberOfCopies,
                                                                    externalFormPrintingData, executionSource);

            if (B1DynamicSyntax.IsSqlPrefixed(numberOfCopies))
            {
                numberOfCopies = B1DynamicSyntax.HandleSpecialSqlReplacement(numberOfCopies);
            }

            int copies;
            // Parsed as an invariant-culture integer. Example: "2" gives two copies, while "two"
            // or an empty string throws. The error text shows the configured value, not the
            // resolved one.
            if (!int.TryParse(numberOfCopies, NumberStyles.Integer, CultureInfo.InvariantCulture, out copies))
            {
                throw new ApplicationException(string.Format(LRF.Translation.NumberOfCopiesCouldNotBeDetermined,
                                                             action.ReportActionPrint.NumberOfCopies));
            }

            // The dialog is offered only in an interactive session; without one the configured
            // printer name is used with no prompt.
            if (action.ReportActionPrint.UsePrinterDialog && Environment.UserInteractive)
            {
                // The prepared dialog, holding the copy count and configured printer, is passed to
                // PrinterDialog.ChoosePrinter only in batch mode; the non-batch branch calls the
                // parameterless overload.
                var printDialog = new PrintDialog {PrinterSettings = {Copies = (short) copies}};
                if (!string.IsNullOrEmpty(action.ReportActionPrint.PrinterName))
                {
                    printDialog.PrinterSettings.PrinterName = action.ReportActionPrint.PrinterName;
                }

                if (_inBatchRun)
                {
                    // The first choice in a batch is kept. A cancel sets the flag and throws, so
                    // this and every later print in the batch fail.
                    if (_cachedBatchPrinterSettings == null)
                    {
                        printerSettings = PrinterDialog.ChoosePrinter(printDialog);
                        if (printerSettings != null)
                        {
                            _cachedBatchPrinterSettings = printerSettings;
                        }
                        else
                        {
                            _printerselectionCancel = true;
                            throw new Exception(LRF.Translation.UserCanceledPrinterSelectionAbortingPrinting);
                        }
                    }
                    printerSettings = _cachedBatchPrinterSettings;
                }
                else
                {
                    // Outside a batch the user is asked on every print. The cancel flag set here
                    // is only checked in batch mode, and BatchBegin clears it.
                    PrinterSettings options = PrinterDialog.ChoosePrinter();
                    if (options != null)
                    {
                        printerSettings = options;
                    }
                    else
                    {
                        _printerselectionCancel = true;
                        throw new Exception(LRF.Translation.UserCanceledPrinterSelectionAbortingPrinting);
                    }
                }
            }

            // printerSettings is null unless a dialog was used, so the configured printer name and
            // copy count then decide the output.
            Control.Functions.CrystalReportPrinter.Print(report.ReportDocument, action.ReportActionPrint.PrinterName,
                                                         copies, printerSettings);

            // The logged printer name is the dialog choice if there was one. Otherwise it is the
            // configured name, or the translated default-printer label when that name is empty.
            string printedOnPrinter;
            if (printerSettings != null)
            {
                printedOnPrinter = printerSettings.PrinterName;
            }
            else
            {
                printedOnPrinter = string.IsNullOrEmpty(action.ReportActionPrint.PrinterName) ? LRF.Translation.DefaultPrinter : action.ReportActionPrint.PrinterName;
            }

            return new Model.PerformActionResult(string.Format(LRF.Translation.PrintedOnPrinterCopies, printedOnPrinter, copies));
        }

        /// <summary>
        /// Builds an email for later sending. Recipients, subject, body and attachment file name
        /// follow the business partner's language. Returns null, so PerformAction writes no
        /// delivery log entry for emails.
        /// </summary>
        private Model.PerformActionResult PerformActionEmail(string eventFormType, Model.ReportAction action,
                                                             ReportDocument reportDocument,
                                                             Model.ExternalFormPrintingData externalFormPrintingData,
                                                             Model.PostExecutionResult postExecutionResult,
                                                             string runGuid, Model.ExecutionSource executionSource)
        {
            Model.BusinessPartnerModel bp = DiBusinessPartnerMapper.GetBpModel(eventFormType, externalFormPrintingData);
            Model.ReportActionEmail reportActionEmail = action.ReportActionEmail;

            List<EmailElement> recipients = DiEmailMapper.GetEmails(eventFormType, reportActionEmail.Recipients,
                                                                    externalFormPrintingData, bp, executionSource);
            string emailSubject = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionEmail.GetSubject(bp.Lang),
                                                                  externalFormPrintingData, executionSource);
            string emailBody = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionEmail.GetBody(bp.Lang),
                                                               externalFormPrintingData, executionSource);

            // A unique folder name per call keeps attachments of different emails apart. The
            // folder is created only when the report itself is attached.
            string tempDirPath = Path.GetTempPath() + @"\B1PRINT_" + Guid.NewGuid();

            var attachments = new List<string>();
            var additionalAttachments = new List<string>();

            // NoType means the report is not attached; additional attachments can still be added.
            if (reportActionEmail.AttachmentType != Model.ReportExportType.NoType)
            {
                Directory.CreateDirectory(tempDirPath);

                // The language-specific file template is keyword-replaced and made file-safe with
                // underscores. Export returns the name actually written, and that name is
                // attached.
                string attachmentFileName = tempDirPath + @"\" +
                                            FileMapper.MakeFileSafe(
                                                DiKeywordMapper.ReplaceKeywords(eventFormType,
                                                                                reportActionEmail.
                                                                                    GetAttachmentFileTemplate(bp.Lang),
                                                                                externalFormPrintingData,
                                                                                executionSource), "_");
                attachmentFileName = Control.Functions.CrystalReportFileExporter.Export(reportDocument,
                                                                              reportActionEmail.AttachmentType,
                                                                              attachmentFileName);
                attachments.Add(attachmentFileName);
            }

            // The additional attachment list is split on semicolons with empty entries dropped.
            // Example: "C:\a.pdf;;C:\docs" gives two entries. Each entry is keyword-replaced and
            // resolved through SQL replacement. A multi-row SQL entry can produce several paths,
            // and an entry that resolves to empty text is skipped.
            if (!string.IsNullOrEmpty(reportActionEmail.AdditionalAttachments))
            {
                foreach (
                    string additionalAttachment in
                        reportActionEmail.AdditionalAttachments.Split(new[] { ';' },
                                                                      StringSplitOptions.RemoveEmptyEntries))
                {
                    string replacedAdditionalAttachment = DiKeywordMapper.ReplaceKeywords(eventFormType, additionalAttachment,
                                                                                           externalFormPrintingData,
                                                                                           executionSource);
                    replacedAdditionalAttachment =
                            B1DynamicSyntax.HandleSpecialSqlReplacement(replacedAdditionalAttachment);

                    if (EmailMapperHelper.IsSqlMultiPrefixed(replacedAdditionalAttachment))
                    {
                        foreach (string attachment in EmailMapperHelper.HandleSpecialSqlMultiReplacement(replacedAdditionalAttachment))
                        {
                            HandleAdditionalAttachment(additionalAttachments, attachment, reportActionEmail.IgnoreMissingAdditionalAttachments);
                        }
                    }
                    else if (!string.IsNullOrEmpty(replacedAdditionalAttachment))
                    {
                        HandleAdditionalAttachment(additionalAttachments, replacedAdditionalAttachment, reportActionEmail.IgnoreMissingAdditionalAttachments);
                    }
                }
            }

            // The sender comes from the SMTP configuration for this source: the server
            // configuration for external runs and the client configuration for window runs. A
            // missing configuration leaves the sender empty, and any other source throws.
            string sender = string.Empty;
            switch (executionSource)
            {
                case ExecutionSource.External:
                    if (reportActionEmail.SmtpConfigurationServer != null)
                    {
                        sender = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionEmail.SmtpConfigurationServer.FromEmail,
                                                                 externalFormPrintingData, executionSource);
                    }
                    break;
                case ExecutionSource.Window:
                    if (reportActionEmail.SmtpConfiguration != null)
                    {
                        sender = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionEmail.SmtpConfiguration.FromEmail,
                                                                 externalFormPrintingData, executionSource);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("executionSource");
            }

            // The email is only recorded here. The temp folder path travels with it so the sending
            // side knows where the exported report lies.
            postExecutionResult.CreatedEmails.Add(new Model.CreatedEmail(recipients, emailSubject, emailBody,
                                                                         attachments, additionalAttachments,
                                                                         action, tempDirPath, externalFormPrintingData,
                                                                         runGuid, sender));

            return null;
        }

        /// <summary>
        /// Creates an activity for the business partner of the printed object. Objects without a BP
        /// code are rejected up front.
        /// </summary>
        private Model.PerformActionResult PerformActionCreateActivity(string eventFormType, Model.ReportAction action,
                                                                      ReportDocument reportDocument,
                                                                      Model.ExternalFormPrintingData
                                                                          externalFormPrintingData,
                                                                      ExecutionSource executionSource, Model.EventParameters parameters)
        {
            Model.BusinessPartnerModel bp = DiBusinessPartnerMapper.GetBpModel(eventFormType, externalFormPrintingData);

            if (string.IsNullOrEmpty(bp.BpCode))
            {
                throw new Exception(LRF.Translation.YouCantCreateACreateActivityActionOnAnObjectThatDoesNotHaveABusinessPartnerAttached);
            }

            Model.ReportActionCreateActivity reportActionCreateActivity = action.ReportActionCreateActivity;

            // Remarks and content get keywords replaced. Subject is not replaced, because it is
            // passed on as a number below.
            string remarks = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionCreateActivity.Remarks,
                                                             externalFormPrintingData, executionSource);
            string content = DiKeywordMapper.ReplaceKeywords(eventFormType, reportActionCreateActivity.Content,
                                                             externalFormPrintingData, executionSource);

            BoActivities activity = reportActionCreateActivity.Activity;
            int activityType = reportActionCreateActivity.ActivityType;
            string subject = reportActionCreateActivity.Subject;

            // Empty strings, unlike the nulls in the internal message path, are passed when no
            // document is linked.
            string docKey = string.Empty;
            string objectType = string.Empty;

            // Same key rules as the internal message link. Here the object type stays as the text
            // from GetFromTable.
            if (reportActionCreateActivity.LinkDocument)
            {
                if (parameters.ReportConfiguration.Type.IsCustom)
                {
                    docKey = externalFormPrintingData.CustomPrintingData.DocKey;
                }
                else
                {
                    string currentFormType = eventFormType;

                    if (ExternalFormPrintingController.IsFormTypeDocumentPrinting(currentFormType))
                    {
                        string table = externalFormPrintingData.Table;
                        if (table == "OITT")
                        {
                            docKey = externalFormPrintingData.DocumentData.ItemCode;
                        }
                        else
                        {
                            docKey = externalFormPrintingData.DocumentData.DocEntry.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else if (ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(currentFormType) ||
                        ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(currentFormType))
                    {
                        docKey = externalFormPrintingData.BpCardCode;
                    }
                }
                objectType = ObjectType.GetFromTable(externalFormPrintingData.Table);
            }

            Model.CreateActivityContactPersonType contactPersonType = reportActionCreateActivity.ContactPersonType;
            bool linkDocument = reportActionCreateActivity.LinkDocument;

            int? attachment = null;
            if (reportActionCreateActivity.AttachReport)
            {
                string template = DiKeywordMapper.ReplaceKeywords(eventFormType,
                    reportActionCreateActivity.AttachReportTemplate, externalFormPrintingData, executionSource);
                attachment = AttachmentController.CreateAttachment(reportDocument, template,
                                                                   reportActionCreateActivity.AttachReportType);
            }

            bool personal = reportActionCreateActivity.Personal;
            bool inactive = reportActionCreateActivity.Inactive;
            bool closed = reportActionCreateActivity.Closed;
            int assignedTo = reportActionCreateActivity.AssignedTo;
            bool reminder = reportActionCreateActivity.Reminder;
            double reminderPeriod = reportActionCreateActivity.ReminderPeriod;
            BoDurations reminderType = reportActionCreateActivity.ReminderType;
            Model.CreateActivityUserType userType = reportActionCreateActivity.UserType;

            // The subject is converted to an integer here, so non-numeric subject text throws
            // before the activity is created. The returned activity number becomes the delivery
            // note.
            int activityCode = CreateActivityController.CreateActivity(bp, remarks, content, activity, activityType,
                                                                       Convert.ToInt32(subject), contactPersonType,
                                                                       linkDocument,
                                                                       docKey, objectType, attachment, personal, inactive,
                                                                       closed, assignedTo, reminder, reminderPeriod,
                                                                       reminderType, userType);

            return new Model.PerformActionResult(string.Format(LRF.Translation.CreatedActivityWithNumber, activityCode));
        }

        /// <summary>
        /// An existing file is added as is. An existing folder adds the files directly inside it,
        /// without subfolders. A path that is neither throws, unless missing attachments are
        /// ignored; then it is skipped. The file check comes first, so a file path is never treated
        /// as a folder.
        /// </summary>
        private static void HandleAdditionalAttachment(List<string> additionalAttachmentsList, string attachment, bool ignoreMissingAttachment)
        {
            if (File.Exists(attachment))
            {
                additionalAttachmentsList.Add(attachment);
            }
            else if (Directory.Exists(attachment))
            {
                additionalAttachmentsList.AddRange(Directory.GetFiles(attachment));
            }
            else
            {
                if (!ignoreMissingAttachment)
                {
                    throw new FileNotFoundException(
                        string.Format("Could not find the additional attachment: {0}. Please verify that the file exist and you have access to it.", attachment));
                }
            }
        }

        /// <summary>
        /// Exports the report to a file name built from the language-specific template,
        /// keyword-replaced and made file-safe. Static because it uses no batch state.
        /// </summary>
        private static Model.PerformActionResult PerformActionSave(string eventFormType, Model.ReportAction action,
                                                                   ReportDocument reportDocument,
                                                                   Model.ExternalFormPrintingData
                                                                       externalFormPrintingData,
                                                                   ExecutionSource executionSource)
        {
            Model.BusinessPartnerModel bp = DiBusinessPartnerMapper.GetBpModel(eventFormType, externalFormPrintingData);
            string fileName =
                FileMapper.MakeFileSafe(
                    DiKeywordMapper.ReplaceKeywords(eventFormType,
                                                    action.ReportActionSave.GetTemplateFileName(bp.Lang),
                                                    externalFormPrintingData, executionSource), "_");
            // The exporter returns the name actually written; that name is opened and logged.
            fileName = Control.Functions.CrystalReportFileExporter.Export(reportDocument,
                                                                action.ReportActionSave.ReportExportType,
                                                                fileName);

            // Opens the exported file with the system's associated program when the action asks
            // for it.
            if (action.ReportActionSave.OpenAfterGeneration)
            {
                ExternalLauncher.Run(fileName);
            }

            return new Model.PerformActionResult(fileName);
        }

        /// <summary>
        /// Chooses the configuration for the form type after it is corrected for external printing.
        /// For BP-controlled form types the BP assignment comes first, then the default, then the
        /// first configuration. Returns null when no configuration exists for that form type.
        /// </summary>
        public static Model.ReportConfiguration GetReportConfigurationToUse(string eventFormType,
                                                                            Model.ExternalFormPrintingData
                                                                                externalFormPrintingData)
        {
            string correctFormTypeForExternalPrinting =
                ExternalFormPrintingController.CorrectFormTypeForExternalPrinting(eventFormType,
                                                                                  externalFormPrintingData);

            Model.ReportConfiguration reportConfigurationToUse = null;

            Model.ReportConfigurationCollection configurations =
                ReportConfigurationController.GetConfigurations()
                                             .GetConfigurationsFromFormType(correctFormTypeForExternalPrinting);

            if (configurations.Count > 0)
            {
                if (ReportSelectionController.IsFormTypeBpControlled(correctFormTypeForExternalPrinting))
                {
                    reportConfigurationToUse = GetBpSelectedReportConfiguration(eventFormType, configurations,
                                                                                externalFormPrintingData,
                                                                                correctFormTypeForExternalPrinting);
                }

                if (reportConfigurationToUse == null)
                {
                    reportConfigurationToUse = configurations.GetDefault(correctFormTypeForExternalPrinting);
                }

                if (reportConfigurationToUse == null)
                {
                    reportConfigurationToUse = configurations.GetFirst(correctFormTypeForExternalPrinting);
                }
            }

            return reportConfigurationToUse;
        }

        /// <summary>
        /// Returns null when the printed object has no BP code or no assignment matches, so the
        /// caller falls back to the default configuration.
        /// </summary>
        private static Model.ReportConfiguration GetBpSelectedReportConfiguration(string eventFormType, Model.ReportConfigurationCollection possibleReportConfigurations, Model.ExternalFormPrintingData externalFormPrintingData, string correctFormTypeForExternalPrinting)
        {
            Model.ReportConfiguration reportConfigurationToUse = null;
            string bpCode = DiBusinessPartnerMapper.GetBpModel(eventFormType, externalFormPrintingData).BpCode;

            if (!string.IsNullOrEmpty(bpCode))
            {
                reportConfigurationToUse =
                    ReportSelectionController.GetReportConfigurationFromBpAndFormType(bpCode,
                                                                                      correctFormTypeForExternalPrinting,
                                                                                      possibleReportConfigurations);
            }
            return reportConfigurationToUse;
        }

        /// <summary>
        /// Does nothing without subscribers. In a batch with a known total the message gets a
        /// counter. Example: position 3 of 10 turns "Printing" into "3/10: Printing".
        /// </summary>
        private void CreateNotification(string message, Model.NotificationType type)
        {
            if (Notify != null)
            {
                if (_inBatchRun && _inBatchTotalCount != -1)
                {
                    message = string.Format("{0}/{1}: {2}", _inBatchCount, _inBatchTotalCount, message);
                }

                Notify(new Model.NotificationEventArgs(message, type));
            }
        }
    }
}
