/*
 * Runs the report configuration that matches a form event. It picks a configuration for the form,
 * can block the run while the form is in add or update mode, and then handles each configuration
 * line that reacts to the event. For each such line it loads a Crystal report document, maps
 * parameters from the form into it and performs the configured action. Show, print, save, activity
 * and internal-message actions take effect at once. Email and SQL actions are only queued in a
 * PostExecutionResult that is shared by the whole run and tagged with one GUID. After generation
 * the non-batch entry path sends the queued emails and runs the queued SQL only if no error was
 * recorded, and progress messages go out through the Notify event.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elderix.Crystal.Control;
using Elderix.Utilities;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using B1Print.Control.Functions;
using B1Print.LRF;
using B1Print.Model;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.AddonLogic;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.View;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.ID;
using Shared.Control;
using UniversalFunctions;
using FileAccess = System.IO.FileAccess;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;

namespace B1Print.Control.UI
{
    /// <summary>
    /// Controller for the execution of reports
    /// </summary>
    public class UiReportExecutionController
    {
        /// <summary>
        /// Determines if to perform the execution of reports
        /// </summary>
        /// <param name="eventForm">Form where the event comes from</param>
        /// <param name="reportEvent">Type of report-event</param>
        /// <param name="doAddAndUpdateBlockCheck">whether to check for add and update mode</param>
        /// <param name="executionSource">the source from where the event occurs</param>
        /// <returns>whether the ui was executed</returns>
        public ExecutionResult ReactToEvent(B1Form eventForm, ReportEvent reportEvent, bool doAddAndUpdateBlockCheck, ExecutionSource executionSource)
        {
            // No form data object key and no override are passed, so the configuration comes from
            // the form-type lookup and the base data object is used.
            return ReactToNoneBatchRun(eventForm, reportEvent, null, null, doAddAndUpdateBlockCheck, executionSource);
        }

        /// <summary>
        /// Determines if to perform the execution of reports
        /// </summary>
        /// <param name="eventForm">Form where the event comes from</param>
        /// <param name="reportEvent">Type of report-event</param>
        /// <param name="overriddenConfigurationToUse">override which configuration to use</param>
        /// <param name="doAddAndUpdateBlockCheck">whether to check for add and update mode</param>
        /// <param name="executionSource">the source from where the event occurs</param>
        /// <returns>whether the ui was executed</returns>
        public ExecutionResult ReactToEvent(B1Form eventForm, ReportEvent reportEvent, ReportConfiguration overriddenConfigurationToUse, bool doAddAndUpdateBlockCheck, ExecutionSource executionSource)
        {
            // The caller's configuration replaces the form-type lookup, and the key stays null, so
            // the base data object is used.
            return ReactToNoneBatchRun(eventForm, reportEvent, null, overriddenConfigurationToUse, doAddAndUpdateBlockCheck, executionSource);
        }

        /// <summary>
        /// Determines if to perform the execution of reports
        /// </summary>
        /// <param name="eventForm">Form where the event comes from</param>
        /// <param name="reportEvent">Type of report-event</param>
        /// <param name="formDataObjectKey">the key of the form data object</param>
        /// <param name="executionSource">the source from where the event occurs</param>
        /// <returns>whether the ui was executed</returns>
        public ExecutionResult ReactToEvent(B1Form eventForm, ReportEvent reportEvent, string formDataObjectKey, ExecutionSource executionSource)
        {
            // The add/update block check is always off here, so this overload runs even while the
            // form is in add or update mode.
            return ReactToNoneBatchRun(eventForm, reportEvent, formDataObjectKey, null, false, executionSource);
        }

        /// <summary>
        /// Reacts on event which does not depend on the batch run (non batch)
        /// </summary>
        /// <param name="eventForm">the form to initiate comfirmation on</param>
        /// <param name="reportEvent">the triggered event</param>
        /// <param name="formDataObjectKey">the key of the form data object to use (null if the base is to be used)</param>
        /// <param name="overriddenConfigurationToUse">override which configuration to use</param>
        /// <param name="doAddAndUpdateBlockCheck">whether to check for add and update mode</param>
        /// <param name="executionSource">the source from where the event occurs</param>
        /// <returns>whether the ui was reacted</returns>
        private ExecutionResult ReactToNoneBatchRun(B1Form eventForm, ReportEvent reportEvent,
            string formDataObjectKey, ReportConfiguration overriddenConfigurationToUse, bool doAddAndUpdateBlockCheck, ExecutionSource executionSource)
        {
            // Begin and End entries bracket the work; an exception thrown in between skips the End
            // entry.
            const string methodName = "UiReactToNoneBatchRun";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            // One PostExecutionResult collects the queued emails and SQL actions from every
            // configuration line and every nested sub-action of this run, so they are handled once
            // after all reports are generated.
            PostExecutionResult postExecutionResult = new PostExecutionResult();
            // A new GUID per call tags each queued email and SQL action with this single run.
            ExecutionResult executionResult = ReactToEvent(eventForm, reportEvent, formDataObjectKey, overriddenConfigurationToUse, doAddAndUpdateBlockCheck, postExecutionResult, Guid.NewGuid().ToString(), executionSource);

            //Things are OK, go on doing other things (post execution actions)
            if (executionResult.Executed)
            {
                // Emails are sent only here, after all reports are generated, and their
                // notifications go to Module.ShowNotificationFromExecution instead of this
                // controller's Notify event.
                UiCreatedEmailController uiCreatedEmailController = new UiCreatedEmailController();
                uiCreatedEmailController.Notify += Module.ShowNotificationFromExecution;
                // Only the Value of each item that SendEmails returns is appended, so email
                // failures join the generation errors in the same list.
                executionResult.Errors.AddRange(uiCreatedEmailController.SendEmails(postExecutionResult.CreatedEmails, eventForm, executionSource, executionResult.EventParameters).Select(executionError => executionError.Value));

                //Executed SQLs only when no errors occured doring execution
                if (executionResult.Errors.Count == 0)
                {
                    // This loop runs only when neither generation nor email sending recorded an
                    // error; a single failed email therefore stops every queued SQL action.
                    // Statements run in queue order, and one statement's errors do not stop the
                    // later ones.
                    foreach (SqlAction sql in postExecutionResult.SqlActions)
                    {
                        executionResult.Errors.AddRange(SqlActionHelper.ExecuteSql(sql));
                    }
                }
            }

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            // When Executed is false, nothing queued is sent or run, even if earlier lines had
            // already queued emails or SQL.
            return executionResult;

        }

        // do not comment the xml for delegate and event!
        public delegate void NotificationDelegate(NotificationEventArgs e);
        /// <summary>
        /// Raised by CreateNotification for progress and success messages; with no subscriber the
        /// messages are dropped.
        /// </summary>
        public event NotificationDelegate Notify;

        /// <summary>
        /// Holds the main steps of one run: resolve the configuration, apply the optional
        /// add/update block, then build EventParameters and delegate to Execute. With no
        /// configuration it returns a not-executed result with an empty error list.
        /// </summary>
        private ExecutionResult ReactToEvent(B1Form eventForm, ReportEvent reportEvent, 
            string formDataObjectKey, ReportConfiguration overriddenConfigurationToUse, bool doAddAndUpdateBlockCheck, 
            PostExecutionResult postExecutionResult, string runGuid, ExecutionSource executionSource)
        {
            const string methodName = "UiReactToEvent";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            // This default stays the result when no configuration is found or when a
            // missing-runtime exception is swallowed below.
            ExecutionResult executionResult = new ExecutionResult(false, new List<ExecutionError>(), null);

            // An override always wins; the form-type lookup may return null, and then nothing
            // runs.
            ReportConfiguration reportConfigurationToUse = overriddenConfigurationToUse ?? GetReportConfigurationToUse(eventForm);

            //Report config is OK, go on...
            if (reportConfigurationToUse != null)
            {
                //Check formtype for add and update
                if (doAddAndUpdateBlockCheck)
                {
                    // The block only concerns add and update modes; in any other mode the check is
                    // skipped.
                    if (eventForm.Mode == BoFormMode.fm_ADD_MODE || eventForm.Mode == BoFormMode.fm_UPDATE_MODE)
                    {

                        // clearDoc becomes true when at least one line has an action for the
                        // pressed button. For example, PrintButton with any line whose PrintAction
                        // is set blocks the run. Events not listed leave it false.
                        bool clearDoc = false;

                        switch (reportEvent)
                        {
                            case ReportEvent.PrintButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.PrintAction != null);
                                break;
                            case ReportEvent.PrintPreviewButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.PreviewAction != null);
                                break;
                            case ReportEvent.EmailButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.EmailAction != null);
                                break;
                            case ReportEvent.PdfButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.PdfAction != null);
                                break;
                            case ReportEvent.WordButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.WordAction != null);
                                break;
                            case ReportEvent.ExcelButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.ExcelAction != null);
                                break;
                            case ReportEvent.SmsButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.SmsAction != null);
                                break;
                            case ReportEvent.FaxButton:
                                clearDoc = reportConfigurationToUse.Lines.Any(x => x.FaxAction != null);
                                break;
                        }
                        // The same eight button events get the AllowDraftPrinting exception and
                        // the block; any other event passes through.
                        switch (reportEvent)
                        {
                            case ReportEvent.PrintButton:
                            case ReportEvent.PrintPreviewButton:
                            case ReportEvent.EmailButton:
                            case ReportEvent.PdfButton:
                            case ReportEvent.WordButton:
                            case ReportEvent.ExcelButton:
                            case ReportEvent.SmsButton:
                            case ReportEvent.FaxButton:
                                {
                                    // With AllowDraftPrinting enabled, two cases are let through
                                    // despite add/update mode: a sales or purchase form whose
                                    // combo box "81" holds "6", and form type "940" whose user
                                    // datasource SYS_109 holds "6".
                                    if (BaseConfigurationController.GetBaseConfiguration().AllowDraftPrinting)
                                    {
                                        if (FormType.IsSalesOrPurchaseDocument(eventForm.TypeEx))
                                        {
                                            if (eventForm.ComboBoxes["81"].SelectedValue == "6")
                                            {
                                                clearDoc = false;
                                            }
                                        }
                                        else if (eventForm.TypeEx == "940" && eventForm.UserDatasources["SYS_109"].ValueAsString == "6")
                                        {
                                            clearDoc = false;
                                        }
                                    }
                                    if (clearDoc)
                                    {
                                        // Returning early leaves Executed false, so the caller
                                        // sends no email and runs no SQL. The caller receives
                                        // BlockedMessage to show, and the End log entry is not
                                        // written on this path.
                                        executionResult.Blocked = true;
                                        executionResult.BlockedMessage = Translation.CannotExecuteB1PrintAndDeliveryInAddOrUpdateMode;
                                        return executionResult;
                                    }
                                    break;
                                }
                        }

                    }
                }


                //Trying our best to execute
                try
                {
                    //Building EventParameters from ReportConfiguration and eventForm
                    EventParameters eventParameters = new EventParameters(reportConfigurationToUse, formDataObjectKey);

                    //Executing the report and returns if it was handled and if it should be marked as printed
                    executionResult = Execute(reportEvent, eventForm, eventParameters, postExecutionResult, runGuid);

                    if (executionResult.Executed)
                    {
                        // This success message appears only when Execute reports the run as
                        // handled.
                        CreateNotification(Translation.GenerationComplete, NotificationType.Success);
                    }
                }
                catch (Exception ex)
                {
                    // Only an exception recognised as a missing Crystal runtime is swallowed, and
                    // the default not-executed result is then returned; every other exception
                    // propagates to the caller.
                    if (!MissingCrystalReportRuntimeController.ErrorIsRegardingMissingCrystalRuntime(executionSource, ex))
                    {
                        throw;
                    }
                }

            }

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            return executionResult;
        }

        /// <summary>
        /// Executes the report
        /// </summary>
        /// <param name="reportEvent">Type of report-event</param>
        /// <param name="eventForm">Form where the event comes from</param>
        /// <param name="eventParameters">parameters related to the event</param>
        /// <param name="postExecutionResult">Actions performed more than once per execution</param>
        /// <param name="runGuid">the GUID given to the execution</param>
        /// <returns>whether it was handled and if it should be marked as printed</returns>
        private ExecutionResult Execute(ReportEvent reportEvent, B1Form eventForm, EventParameters eventParameters, PostExecutionResult postExecutionResult, string runGuid)
        {
            const string methodName = "UiExcute";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);
            
            // Collects failures from actions so that one failing line does not stop the others.
            var executionErrors = new List<ExecutionError>();

            // handled and markAsPrinted are overwritten by every processed line, so after the loop
            // they describe only the last line. With no matching lines both stay false.
            bool handled = false;
            bool markAsPrinted = false;


            //Filter to get all valid (print, printpreview...) lines from report configuration
            IEnumerable<ReportConfigurationLine> configurationLines = eventParameters.ReportConfiguration.Lines.Where(configurationLine => configurationLine != null && configurationLine.ShouldReactOnEvent(reportEvent) && configurationLine.CrystalReportDefinition != null);

            // Lines are taken in configuration order; null lines, lines that don't react to this
            // event and lines without a report definition are skipped.
            foreach (ReportConfigurationLine configurationLine in configurationLines)
            {
                // Set before any work so a line counts as handled unless its document fails to
                // load or its action throws. For example, if line one succeeds but line two's
                // document is null, the run ends with Executed false.
                handled = true;

                CreateNotification(Translation.GettingReportToUse, NotificationType.Warning);
                // Declared outside the try so the catch can tell whether an action was chosen and
                // the finally can dispose the document.
                ReportAction actionToPerform = null;
                Report report = null;
                try
                {
                    // Parameters come from the form fields named by the report definition and are
                    // used twice: while loading the document and again in SetParameters.
                    Dictionary<string, object> parameters = UiCrystalReportParameterMapper.MapParameters(eventForm, configurationLine.CrystalReportDefinition.Parameters, eventParameters);
                    report = GetReportToUse(configurationLine, parameters);
                    // GetReportToUse returns a container with a null document after it has shown a
                    // load error itself, so that line is marked unhandled without adding an error
                    // entry.
                    if (report.ReportDocument != null)
                    {
                        CrystalReportController.SetParameters(report.ReportDocument, parameters);

                        actionToPerform = ReportExecutionControllerHelper.GetActionToPerform(reportEvent, configurationLine);
                        // The flag is taken from the action before it runs, so it stays set even
                        // if PerformAction throws.
                        markAsPrinted = actionToPerform.MarkAsPrinted;

                        PerformAction(actionToPerform, report, eventForm, postExecutionResult, runGuid, eventParameters);
                    }
                    else
                    {
                        handled = false;
                    }
                }
                catch (Exception exception)
                {
                    // A failure after an action was chosen is recorded and the loop moves on to
                    // the next line.
                    handled = false;
                    if (actionToPerform != null)
                    {
                        executionErrors.Add(new ExecutionError(string.Format("Error performing action: [{0}] ({1})", actionToPerform, exception.Message), exception));
                    }
                    else
                    {
                        // Failures before an action is chosen (mapping, loading, SetParameters or
                        // action lookup) end the whole run; the finally block still disposes the
                        // document first.
                        throw;
                    }
                }
                finally
                {
                    // Runs for every line, including ones that threw. A report being shown has
                    // CanBeDisposed cleared so the viewer keeps using its document; every other
                    // document is closed and disposed here.
                    if (report != null && report.ReportDocument != null && report.CanBeDisposed)
                    {
                        //Dispose of report
                        report.ReportDocument.Close();
                        report.ReportDocument.Dispose();
                    }
                }
            }
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);

            // Combines the last line's handled flag, all collected errors and the last
            // markAsPrinted value, and attaches eventParameters so the email step can use them.
            return new ExecutionResult(handled, executionErrors, markAsPrinted, eventParameters);
        }


        /// <summary>
        /// Gets the report from configurationline using specified parameters
        /// </summary>
        /// <param name="configurationLine">The line which to get the report from</param>
        /// <param name="parameters">The parameters of the report</param>
        /// <returns>The reportcontainer which might be disposable</returns>
        private Report GetReportToUse(ReportConfigurationLine configurationLine, Dictionary<string, object> parameters)
        {
            const string methodName = "UiGetReportToUse";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            // The current database information supplies the user name and password for every data
            // source mode.
            DatabaseInformation databaseInformation = DatabaseInformationController.GetDatabaseInformation();

            ReportDocument reportDocument = null;

            // The shared-folder placeholder is resolved before loading, and this same path is
            // shown in the error form on failure.
            string crystalReportFilePath = ReportExecutionControllerHelper.ReplaceSharedFolder(configurationLine.CrystalReportDefinition.CrystalReportFilePath);
            try
            {
                string username = databaseInformation.DatabaseUsername;
                string password = databaseInformation.DatabasePassword;

                //Datasource defaults
                bool useIntegratedSecurity = false;
                // These defaults are what AsInReport passes: null server and database, no
                // type-name change and no HTML support.
                string server = null;
                string database = null;
                bool changeTypeName = false;

                bool htmlSupport = false;

                // ThisDatabase fills in the current server, database and integrated-security
                // setting and turns on the type-name change. ThisDatabaseCompatibleConnection does
                // the same and also enables HTML support. Both then jump to AsInReport, which
                // performs the actual load.
                switch (configurationLine.CrystalReportDefinition.ReportDataSource)
                {
                    case ReportDatasource.ThisDatabase:
                        //Set specific DB info
                        server = databaseInformation.Server;
                        database = databaseInformation.Database;
                        useIntegratedSecurity = databaseInformation.UseIntegratedSecurity;

                        changeTypeName = true;
                        // C# forbids falling through between cases, so goto case reuses the
                        // AsInReport load with the values just set.
                        goto case ReportDatasource.AsInReport;
                    case ReportDatasource.ThisDatabaseCompatibleConnection:
                        //Set specific DB info
                        server = databaseInformation.Server;
                        database = databaseInformation.Database;
                        useIntegratedSecurity = databaseInformation.UseIntegratedSecurity;

                        changeTypeName = true;
                        htmlSupport = true;
                        goto case ReportDatasource.AsInReport;

                    case ReportDatasource.AsInReport:

                        // The engine is told HANA when the add-on runs on a HANA connection,
                        // otherwise SQL.
                        Elderix.Crystal.Model.DatabaseSource databaseSource = Addon.IsHanaConnection ? Elderix.Crystal.Model.DatabaseSource.Hana : Elderix.Crystal.Model.DatabaseSource.Sql;

                        //Use username/password from SBO
                        reportDocument = CrystalReportController.GetReportDocument(crystalReportFilePath, server, database, username, password, useIntegratedSecurity, htmlSupport, changeTypeName, parameters, databaseSource);
                        break;

                    default:
                        // An unknown data source is caught below like any load error, so it ends
                        // up in the error form instead of propagating.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                // Load errors are shown to the user and not rethrown; reportDocument stays null,
                // which Execute treats as an unhandled line.
                CrystalErrorForm.OpenForm(ex, crystalReportFilePath,
                    new AdditionalInformation("SAP Crystal Reports runtime engine for .NET Framework (13.x)",
                    "B1 Print & Delivery"));
            }

            // The container is always marked disposable; PerformAction clears the mark only for
            // shown reports.
            Report reportContainer = new Report(reportDocument, true);

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            return reportContainer;
        }


        /// <summary>
        /// Performs the action
        /// </summary>
        /// <param name="action">the action to perform</param>
        /// <param name="report">the report container</param>
        /// <param name="eventForm">the event form</param>
        /// <param name="postExecutionResult">Actions performed only once per execution</param>
        /// <param name="runGuid">the GUID of the execution</param>
        /// <param name="eventParameters">the eventparameters</param>
        private void PerformAction(ReportAction action, Report report, B1Form eventForm, PostExecutionResult postExecutionResult, string runGuid, EventParameters eventParameters)
        {
            const string methodName = "UiPerformAction";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            // A null action does nothing and writes no delivery log entry.
            if (action != null)
            {
                // Starts as a result with empty notes, so Show, Multiple and Conditional actions
                // still log an entry with empty notes when the delivery log is on. Actions that
                // return null, namely email and a cancelled print dialog, log nothing.
                PerformActionResult actionResult = new PerformActionResult(string.Empty);

                switch (action.Type)
                {
                    case ReportActionType.ShowReport:
                        CreateNotification(Translation.DisplayingReport, NotificationType.Warning);
                        string eventformUniqueId = null;
                        if (eventParameters.ReportConfiguration.Type.Code != "00000035") // do not use event form to show Delivery Doc from add on!
                        {
                            // Outside the excluded configuration type, the viewer receives the
                            // form's UniqueID.
                            eventformUniqueId = eventForm.UniqueID;
                        }
                        CrystalReportDisplayer.Show(action, report.ReportDocument, eventformUniqueId, eventParameters.ReportConfiguration);
                        // Keeps Execute's finally block from disposing the document while the
                        // viewer still displays it.
                        report.CanBeDisposed = false;
                        break;

                    case ReportActionType.PrintReport:
                        CreateNotification(Translation.PrintingReport, NotificationType.Warning);
                        // Returns null when the user cancels the printer dialog, which skips the
                        // delivery log entry.
                        actionResult = PerformActionPrint(action, report, eventForm, eventParameters);
                        break;

                    case ReportActionType.SaveReport:
                        CreateNotification(Translation.SavingReport, NotificationType.Warning);
                        actionResult = PerformActionSave(action, report.ReportDocument, eventForm, eventParameters);
                        break;

                    case ReportActionType.EmailReport:
                        CreateNotification(Translation.CreatingEmail, NotificationType.Warning);
                        actionResult = PerformActionEmail(action, report.ReportDocument, eventForm, postExecutionResult, runGuid, eventParameters);
                        break;

                    case ReportActionType.SqlAction:
                        CreateNotification(Translation.PreparingSQL, NotificationType.Warning);
                        // The statement is only queued here; ReactToNoneBatchRun executes it after
                        // the emails are sent.
                        actionResult = PerformActionSQL(eventForm, action, postExecutionResult, runGuid, eventParameters);
                        break;

                    case ReportActionType.MultipleActions:
                        // Sub-actions run in order against the same report and the same
                        // post-execution queue, and each writes its own delivery log entry.
                        foreach (ReportAction subAction in action.ReportActionMultiple.SubActions)
                        {
                            // The check happens per sub-action, so sub-actions before the nested
                            // one have already run when the exception is thrown. Execute records
                            // it as an action error because an action was chosen. Only
                            // multiple-in-multiple is rejected; a conditional sub-action may
                            // itself hold multiple actions.
                            if (subAction.Type == ReportActionType.MultipleActions)
                            {
                                throw new ApplicationException("It is not allowed to have a multiple action as a sub-action for another multiple-action. Please correct the configuration");
                            }
                            PerformAction(subAction, report, eventForm, postExecutionResult, runGuid, eventParameters);
                        }
                        break;

                    case ReportActionType.CreateActivity:
                        CreateNotification(Translation.CreatingActivity, NotificationType.Warning);
                        actionResult = PerformActionCreateActivity(action, report.ReportDocument, eventForm, eventParameters);
                        break;

                    case ReportActionType.ConditionalAction:

                        // Zero matches leaves this action without effect.
                        List<ReportAction> conditionalActions = GetConditionalActions(action, eventForm, eventParameters);

                        if (conditionalActions.Count > 0)
                        {
                            // Checked before any of the matched actions run, so if one is
                            // conditional, none of the set executes.
                            if (conditionalActions.Any(x => x.Type == ReportActionType.ConditionalAction))
                            {
                                throw new ApplicationException("It is not allowed to have conditional actions as a sub-action for another conditional-action. Please correct the configuration");
                            }
                            foreach (ReportAction subAction in conditionalActions)
                            {
                                PerformAction(subAction, report, eventForm, postExecutionResult, runGuid, eventParameters);
                            }
                        }
                        break;

                    case ReportActionType.InternalMessage:
                        CreateNotification(Translation.CreatingInternalMessage, NotificationType.Warning);
                        actionResult = PerformInternalMessage(action, report.ReportDocument, eventForm, eventParameters);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Written only when the base configuration enables the delivery log; it records
                // the action type and the notes returned by the action.
                if (BaseConfigurationController.GetBaseConfiguration().UseDeliveryLog && actionResult != null)
                {
                    UiDeliveryLogController.AddDeliveryLogEntry(action.Type, actionResult.Notes, eventForm, eventParameters);
                }
            }
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
        }

        /// <summary>
        /// Sends an internal message right away instead of queuing it. Subject, message, attachment
        /// name and link texts all go through keyword replacement in the business partner's
        /// language.
        /// </summary>
        private PerformActionResult PerformInternalMessage(ReportAction action, ReportDocument reportDocument, B1Form eventForm, EventParameters eventParameters)
        {
            ReportActionInternalMessage reportActionInternalMessage = action.ReportActionInternalMessage;

            // The configured users text is turned into a list of users, while the raw text is kept
            // for the delivery log notes.
            List<string> users = UserController.GetUsersFromStringWithUsers(reportActionInternalMessage.Users);
            BusinessPartnerModel businessPartnerModel = UiBusinessPartnerMapper.GetBpModel(eventForm, eventParameters);
            string subject = UiKeywordMapper.ReplaceKeywords(eventForm, reportActionInternalMessage.Subject, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);
            string message = UiKeywordMapper.ReplaceKeywords(eventForm, reportActionInternalMessage.Message, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);

            BoMsgPriorities priority = reportActionInternalMessage.Priority;

            BoObjectTypes? objectType = null;
            string crystalReportDocKey = null;
            // With an internal link, the document key and the object type are both derived from
            // the form.
            if (reportActionInternalMessage.AddInternalLink)
            {
                crystalReportDocKey = B1CrystalReportKeywords.GetCrystalReportDocKey(eventForm).ToString();
                // The object id from the form type is converted to an integer and cast to
                // BoObjectTypes; text that is not numeric throws a FormatException.
                objectType = (BoObjectTypes)Convert.ToInt32(B1CrystalReportKeywords.GetCrystalReportObjectId(eventForm.TypeEx).ToString());
            }

            int? attachment =
                null;
 
            // The report is stored as an attachment under the keyword-replaced name, and its
            // numeric id is passed to the message; without this option the attachment stays null.
            if (reportActionInternalMessage.AttachReport)
            {
                String attachmentName = UiKeywordMapper.ReplaceKeywords(eventForm, reportActionInternalMessage.AttachReportTemplate, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);

                attachment =
                    AttachmentController.CreateAttachment(reportDocument, attachmentName, reportActionInternalMessage.AttachReportType);
            }
            string internalMessageTitle = UiKeywordMapper.ReplaceKeywords(eventForm,
                reportActionInternalMessage.InternalLinkTitle, eventParameters.FormDataObjectKey,
                businessPartnerModel.Lang, eventParameters);

            string internalMessageDescription = UiKeywordMapper.ReplaceKeywords(eventForm,
                reportActionInternalMessage.InternalLinkDescription, eventParameters.FormDataObjectKey,
                businessPartnerModel.Lang, eventParameters);

            CreateInternalMessage.SendInternalMessage(users, subject, message, priority, objectType, crystalReportDocKey, internalMessageTitle, internalMessageDescription, attachment);
            // The notes hold the raw configured users text and the subject after replacement.
            return new PerformActionResult("To: " + reportActionInternalMessage.Users + ": subject: " + subject );
        }

        /// <summary>
        /// Keywords in the condition query are replaced and the query runs on the read-only data
        /// layer. The result is compared case-insensitively with the keys of PossibleActions, and
        /// every matching entry is kept in collection order. For example, a result of "yes" matches
        /// the key "Yes".
        /// </summary>
        private List<ReportAction> GetConditionalActions(ReportAction action, B1Form eventForm, EventParameters eventParameters)
        {
            string conditionalActionsQuery = action.ReportActionConditionalAction.ConditionQuery;
            BusinessPartnerModel businessPartnerModel = UiBusinessPartnerMapper.GetBpModel(eventForm, eventParameters);
            conditionalActionsQuery = UiKeywordMapper.ReplaceKeywords(eventForm, conditionalActionsQuery, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);

            string resultToUpper = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(conditionalActionsQuery).ToUpperInvariant();

            return action.ReportActionConditionalAction.PossibleActions.Where(x => x.Key.ToUpperInvariant() == resultToUpper).Select(x => x.Value).ToList();
        }


        /// <summary>
        /// Only keyword replacement happens now; the statement is queued with the run GUID and runs
        /// after the emails, and only if the run recorded no error. The empty notes mean the
        /// delivery log entry has no text.
        /// </summary>
        private PerformActionResult PerformActionSQL(B1Form eventForm, ReportAction action, PostExecutionResult postExecutionResult, string runGuid, EventParameters eventParameters)
        {
            BusinessPartnerModel businessPartnerModel = UiBusinessPartnerMapper.GetBpModel(eventForm, eventParameters);
            postExecutionResult.SqlActions.Add(new SqlAction(UiKeywordMapper.ReplaceKeywords(eventForm, action.ReportActionSql.Sql, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters), action, runGuid));
            return new PerformActionResult(string.Empty);
        }

        private PerformActionResult PerformActionPrint(ReportAction action, Report report, B1Form eventForm, EventParameters eventParameters)
        {
            const string methodName = "UiPerformActionPrint";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            // Keyword replacement here gets no language, because the copy count does not depend on
            // the business partner.
            string numberOfCopiesAsString = UiKeywordMapper.ReplaceKeywords(eventForm, action.ReportActionPrint.NumberOfCopies, eventParameters.FormDataObjectKey, null, eventParameters);

            // A SQL-prefixed value is replaced through the dynamic-syntax helper before parsing.
            if (B1DynamicSyntax.IsSqlPrefixed(numberOfCopiesAsString))
            {
                numberOfCopiesAsString = B1DynamicSyntax.HandleSpecialSqlReplacement(numberOfCopiesAsString);
            }

            int numberOfCopies;

            // The parse uses the invariant culture and integer style: "2" gives 2, while "2.0" or
            // an empty value throws with the original template in the message.
            if (!int.TryParse(numberOfCopiesAsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out numberOfCopies))
            {
                throw new ApplicationException(string.Format(Translation.NumberOfCopiesCouldNotBeDetermined, action.ReportActionPrint.NumberOfCopies));
            }

            PrinterSettings printerSettings = null;
            if (action.ReportActionPrint.UsePrinterDialog)
            {
                // The dialog starts with the computed copies and, when one is configured, with the
                // configured printer.
                PrintDialog printDialog = new PrintDialog { PrinterSettings = { Copies = (short)numberOfCopies } };

                if (!string.IsNullOrEmpty(action.ReportActionPrint.PrinterName))
                {
                    printDialog.PrinterSettings.PrinterName = action.ReportActionPrint.PrinterName;
                }

                // A cancelled dialog returns null from the whole method, so nothing is printed and
                // no delivery log entry is written.
                PrinterSettings chosenPrinterSetting = PrinterDialog.ChoosePrinter(printDialog);

                if (chosenPrinterSetting != null)
                {
                    printerSettings = chosenPrinterSetting;
                }
                else
                {
                    return null;
                }
            }

            // Without the dialog, printerSettings is null and only the configured printer name,
            // which may be empty, and the copy count are passed.
            CrystalReportPrinter.Print(report.ReportDocument, action.ReportActionPrint.PrinterName, numberOfCopies, printerSettings);

            string actualPrinter;

            // The notes name the printer actually used: the dialog's choice, else the configured
            // name, else the translated default-printer label.
            if (printerSettings != null)
            {
                actualPrinter = printerSettings.PrinterName;
            }
            else
            {
                actualPrinter = string.IsNullOrEmpty(action.ReportActionPrint.PrinterName) ? Translation.DefaultPrinter : action.ReportActionPrint.PrinterName;
            }

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            return new PerformActionResult(string.Format(Translation.PrintedOnPrinterCopies, actualPrinter, numberOfCopies));
        }


        /// <summary>
        /// Builds the email and queues it; sending happens later in ReactToNoneBatchRun.
        /// Recipients, subject, body and file names are resolved now through keyword replacement in
        /// the business partner's language.
        /// </summary>
        private PerformActionResult PerformActionEmail(ReportAction action, ReportDocument reportDocument, B1Form eventForm, PostExecutionResult postExecutionResult, string runGuid, EventParameters eventParameters)
        {
            const string methodName = "UiPerformActionEmail";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            BusinessPartnerModel businessPartnerModel = UiBusinessPartnerMapper.GetBpModel(eventForm, eventParameters);

            //Prepare recipients
            List<EmailElement> recipients = UiEmailMapper.GetEmails(eventForm, action.ReportActionEmail.Recipients, eventParameters.FormDataObjectKey, businessPartnerModel, eventParameters);

            //Prepare subject
            string subject = UiKeywordMapper.ReplaceKeywords(eventForm, action.ReportActionEmail.GetSubject(businessPartnerModel.Lang), eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);

            //Prepare body
            string body = UiKeywordMapper.ReplaceKeywords(eventForm, action.ReportActionEmail.GetBody(businessPartnerModel.Lang), eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);
            
            //Temp folder to put the email.pdf in
            string exportFolder = Path.GetTempPath() + "\\B1PRINT_" + Guid.NewGuid();

            //Prepare filenames
            List<string> filesToAttach = new List<string>();
            // Report exports and additional attachments are kept in separate lists and passed
            // separately to CreatedEmail.
            List<string> additionalAttachments = new List<string>();

            //Export to temp folder with correct filename
            if (action.ReportActionEmail.AttachmentType != ReportExportType.NoType)
            {
                // The unique temp folder is created only when the report is attached, but its path
                // is passed to CreatedEmail in every case.
                Directory.CreateDirectory(exportFolder);
                // The keyword-replaced template is made file-safe with "_" as the replacement
                // before it is placed in the temp folder.
                string exportFile = exportFolder + "\\" + FileMapper.MakeFileSafe(UiKeywordMapper.ReplaceKeywords(eventForm, action.ReportActionEmail.GetAttachmentFileTemplate(businessPartnerModel.Lang), eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters), "_");
                // The path the exporter returns, not the one passed in, is what gets attached.
                exportFile = CrystalReportFileExporter.Export(reportDocument, action.ReportActionEmail.AttachmentType, exportFile);
                filesToAttach.Add(exportFile);
            }

            //Check if more than one additional attachments is sent in parameter
            if (!string.IsNullOrEmpty(action.ReportActionEmail.AdditionalAttachments))
            {
                // Entries are separated by semicolons and empty ones are dropped; for example
                // "a.pdf;;C:\docs" yields two entries.
                foreach (string addAtt in action.ReportActionEmail.AdditionalAttachments.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string fileName = UiKeywordMapper.ReplaceKeywords(eventForm, addAtt, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);
                    // Each entry goes through keyword replacement and single-value SQL
                    // replacement; a multi-SQL prefix then expands into several paths.
                    fileName = B1DynamicSyntax.HandleSpecialSqlReplacement(fileName);

                    if (EmailMapperHelper.IsSqlMultiPrefixed(fileName))
                    {
                        foreach (string att in EmailMapperHelper.HandleSpecialSqlMultiReplacement(fileName))
                        {
                            HandleAdditionalAttachment(additionalAttachments, att, action.ReportActionEmail.IgnoreMissingAdditionalAttachments);
                        }
                    }
                    else if (!string.IsNullOrEmpty(fileName))
                    {
                        // An entry that is empty after replacement is skipped without error.
                        HandleAdditionalAttachment(additionalAttachments, fileName, action.ReportActionEmail.IgnoreMissingAdditionalAttachments);
                    }
                }
            }   

            // send from SMTP
            string fromOverride = string.Empty;
            // The sender override is filled only when the action has its own SMTP configuration;
            // otherwise it stays empty.
            if (action.ReportActionEmail.SmtpConfiguration != null)
            {
                fromOverride = UiKeywordMapper.ReplaceKeywords(eventForm, action.ReportActionEmail.SmtpConfiguration.FromEmail, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);
            }

            //Put email in post execution actions
            postExecutionResult.CreatedEmails.Add(new CreatedEmail(recipients, subject, body, filesToAttach, additionalAttachments, action, exportFolder, null, runGuid, fromOverride));

            // Null is returned so no delivery log entry is written at this point.
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            //Email has no return value
            return null;
        }

        /// <summary>
        /// Creates an activity for the form's business partner at once. Remarks, content and
        /// attachment name are keyword-replaced, and the new activity's number is returned in the
        /// notes.
        /// </summary>
        private PerformActionResult PerformActionCreateActivity(ReportAction action, ReportDocument reportDocument, B1Form eventForm, EventParameters eventParameters)
        {
            const string methodName = "UiPerformActionCreateActivity";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            BusinessPartnerModel businessPartnerModel = UiBusinessPartnerMapper.GetBpModel(eventForm, eventParameters);
            // Without a business partner code the action throws, and Execute records it as an
            // action error.
            if (string.IsNullOrEmpty(businessPartnerModel.BpCode))
            {
                throw new Exception(Translation.YouCantCreateACreateActivityActionOnAnObjectThatDoesNotHaveABusinessPartnerAttached);
            }

            //remarks
            ReportActionCreateActivity createActivity = action.ReportActionCreateActivity;
            string remarks = UiKeywordMapper.ReplaceKeywords(eventForm, createActivity.Remarks, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);

            //Prepare content
            string content = UiKeywordMapper.ReplaceKeywords(eventForm, createActivity.Content, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);

            //Prepare activity type
            BoActivities activity = createActivity.Activity;
            int activityType = createActivity.ActivityType;
            // The subject is kept as text and converted with Convert.ToInt32 in the call below;
            // non-numeric text throws a FormatException there.
            string subject = createActivity.Subject;

            //Prepare LinkDocument
            string linkDocumentObjectId = string.Empty;
            string linkDocumentObjType = string.Empty;
          // Linking fills the document key and the object id from the form; otherwise both stay
          // empty strings.
          if (createActivity.LinkDocument)
          {
             linkDocumentObjectId = B1CrystalReportKeywords.GetCrystalReportDocKey(eventForm).ToString();
             linkDocumentObjType = B1CrystalReportKeywords.GetCrystalReportObjectId(eventForm.TypeEx).ToString();
          }

            //Prepare ContactPersonType
            CreateActivityContactPersonType createActivityContactPersonType = createActivity.ContactPersonType;
            // This flag is tied to LinkDocument, not to a setting of its own.
            bool useCPCodeOnCustomer = createActivity.LinkDocument;

            //Prepare AttachReport
            int? attachment = null;
            if (createActivity.AttachReport)
            {
                string attachmentName = UiKeywordMapper.ReplaceKeywords(eventForm, createActivity.AttachReportTemplate, eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters);

                // The attachment id is null unless AttachReport is set.
                attachment = AttachmentController.CreateAttachment(reportDocument, attachmentName, createActivity.AttachReportType);
            }

            bool personal = createActivity.Personal;
            bool inactive = createActivity.Inactive;
            bool closed = createActivity.Closed;
            int assignedTo = createActivity.AssignedTo;
            bool reminder = createActivity.Reminder;
            double reminderPeriod = createActivity.ReminderPeriod;
            BoDurations reminderType = createActivity.ReminderType;

            CreateActivityUserType userType = createActivity.UserType;

            int activityCode = CreateActivityController.CreateActivity(businessPartnerModel, remarks, content, activity, activityType, Convert.ToInt32(subject),
                createActivityContactPersonType, useCPCodeOnCustomer, linkDocumentObjectId, linkDocumentObjType, attachment, personal, inactive, closed, assignedTo, reminder, reminderPeriod, reminderType, userType);

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            return new PerformActionResult(string.Format(Translation.CreatedActivityWithNumber, activityCode));
        }

        /// <summary>
        /// An existing file is added as is, and an existing folder adds only its top-level files. A
        /// missing path throws FileNotFoundException unless ignoreMissingAttachment is set, in
        /// which case it is skipped.
        /// </summary>
        private static void HandleAdditionalAttachment(List<string> additionalAttachmentsList, string attachment, bool ignoreMissingAttachment)
        {
            if (File.Exists(attachment))
            {
                additionalAttachmentsList.Add(attachment);
            }
            else if (Directory.Exists(attachment))
            {
                //Only add files not folders
                additionalAttachmentsList.AddRange(Directory.GetFiles(attachment));
            }
            else
            {
                if (!ignoreMissingAttachment)
                {
                    throw new FileNotFoundException(string.Format("Could not find the additional attachment: {0}. Please verify that the file exist and you have access to it.", attachment));
                }
            }
        }

        /// <summary>
        /// Saves the report straight to the file the template resolves to, with no temp folder. The
        /// notes hold the final path returned by the exporter.
        /// </summary>
        private static PerformActionResult PerformActionSave(ReportAction action, ReportDocument reportDocument, B1Form eventForm, EventParameters eventParameters)
        {
            const string methodName = "UiPerformActionSave";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);

            // The business partner's language selects the file-name template and drives keyword
            // replacement.
            BusinessPartnerModel businessPartnerModel = UiBusinessPartnerMapper.GetBpModel(eventForm, eventParameters);

            //File name to save as
            string exportFile = FileMapper.MakeFileSafe(UiKeywordMapper.ReplaceKeywords(eventForm, action.ReportActionSave.GetTemplateFileName(businessPartnerModel.Lang), eventParameters.FormDataObjectKey, businessPartnerModel.Lang, eventParameters), "_");

            //Export to fileformat
            exportFile = CrystalReportFileExporter.Export(reportDocument, action.ReportActionSave.ReportExportType, exportFile);

            // The exported file is opened only when OpenAfterGeneration is set.
            if (action.ReportActionSave.OpenAfterGeneration)
            {
                ExternalLauncher.Run(exportFile);
            }
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            return new PerformActionResult(exportFile);
        }

        /// <summary>
        /// Gets the report config to use
        /// </summary>
        /// <param name="eventForm">The form to get the report from</param>
        /// <returns>the report configuration</returns>
        public static ReportConfiguration GetReportConfigurationToUse(B1Form eventForm)
        {
            const string methodName = "GetReportConfigurationToUse";
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - Begin", ExtendedLogCategory.B1Print);
            ReportConfiguration reportConfiguration = null;

            // The corrected form type is used both for the candidate lookup and for each selection
            // step below.
            string correctFormTypeForExternalPrinting = UiFormTypeController.CorrectFormtypeForUse(eventForm.TypeEx);

            ReportConfigurationCollection possibleReportConfigurations = ReportConfigurationController.GetConfigurations().GetConfigurationsFromFormType(correctFormTypeForExternalPrinting);

            // No candidates means null is returned and the caller does nothing.
            if (possibleReportConfigurations.Count > 0)
            {
                //See if there is a possible connection between BP (report-configurations-document-lines) and the formtype
                if (ReportSelectionController.IsFormTypeBpControlled(correctFormTypeForExternalPrinting))
                {
                    // For business-partner-controlled form types, a partner-specific configuration
                    // is tried first.
                    reportConfiguration = GetBpSelectedReportConfiguration(eventForm, possibleReportConfigurations, correctFormTypeForExternalPrinting);
                }

                // If there is no partner-specific match, the default for the form type is used,
                // and failing that the first candidate. For example, a form type with two
                // candidates and no default gets the first one.
                if (reportConfiguration == null)
                {
                    //Connection was not found.
                    //Get the default
                    reportConfiguration = possibleReportConfigurations.GetDefault(correctFormTypeForExternalPrinting);
                }

                if (reportConfiguration == null)
                {
                    //No BP report configuration or default was found => get first
                    reportConfiguration = possibleReportConfigurations.GetFirst(correctFormTypeForExternalPrinting);
                }
            }

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + methodName + " - End", ExtendedLogCategory.B1Print);
            return reportConfiguration;
        }

        /// <summary>
        /// Gets the report configuration to use from BP
        /// </summary>
        /// <param name="eventForm">the form to get the bp from</param>
        /// <param name="possibleReportConfigurations">a list of report configurations to filter by</param>
        /// <param name="correctFormTypeForExternalPrinting">the formtype to filter and use</param>
        /// <returns>the correct report configuration to use, NULL if no connection was found</returns>
        private static ReportConfiguration GetBpSelectedReportConfiguration(B1Form eventForm, ReportConfigurationCollection possibleReportConfigurations, string correctFormTypeForExternalPrinting)
        {
            ReportConfiguration reportConfiguration = null;
            // No event parameters are passed, so the partner is read from the form's base data.
            string bpCode = UiBusinessPartnerMapper.GetBpModel(eventForm, null).BpCode;

            // An empty partner code returns null, which makes the caller fall back to the default
            // configuration.
            if (!string.IsNullOrEmpty(bpCode))
            {
                reportConfiguration = ReportSelectionController.GetReportConfigurationFromBpAndFormType(bpCode, correctFormTypeForExternalPrinting, possibleReportConfigurations);
            }
            return reportConfiguration;
        }



        private void CreateNotification(string message, NotificationType type)
        {
            // Messages are dropped when nothing subscribes to Notify.
            if (Notify != null)
            {
                Notify(new NotificationEventArgs(message, type));
            }
        }

    }
}
