/*
 * Shows a Crystal Reports document in a standalone Windows Forms window and turns special report
 * hyperlinks into SAP Business One navigation. A click on a page goes through
 * HandleHyperLinkClick, which opens a B1 form for the linked key, starts a universal function, or
 * reports an unsupported table. CrystalViewerInternal reuses this public static handler. The Email
 * button runs the email report event again against the B1 form whose unique id was passed in. When
 * the window closes or is disposed, the report behind the viewer is closed and disposed, and any
 * failure is logged as a warning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using SAPbobsCOM;
using SAPbouiCOM;
using B1Print.Model;
using SBO.ID;
using SBO.UI;

using Application = SAPbouiCOM.Application;

namespace B1Print.View
{
    public class CrystalViewer : System.Windows.Forms.Form
    {
        #region Variables

        /// <summary>
        /// Unique id of the B1 form the report came from. ButtonEmailClick looks this form up
        /// again; null means emailing is not offered.
        /// </summary>
        private readonly string _parentFormUid;
        /// <summary>
        /// When not null, this configuration is passed to the email event in place of the default
        /// one.
        /// </summary>
        private readonly ReportConfiguration _overriddenConfigurationToUse;

        private IContainer components;
        private System.Windows.Forms.Button buttonEmail;
        internal CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewerComponent;
        #endregion

        public CrystalViewer(string parentFormUid, ReportConfiguration overriddenConfigurationToUse)
        {
            InitializeComponent();
            _parentFormUid = parentFormUid;
            _overriddenConfigurationToUse = overriddenConfigurationToUse;
            // Without a parent form there is nothing for ButtonEmailClick to email against, so the
            // button is hidden.
            if (parentFormUid == null)
            {
                buttonEmail.Visible = false;
            }
            crystalReportViewerComponent.ClickPage += HandleHyperLinkClick;
        }

        private static void HandleHyperLinkClick(object sender, PageMouseEventArgs e)
        {
            HandleHyperLinkClick(e);
        }

        public static void HandleHyperLinkClick(PageMouseEventArgs e)
        {
            string hyperLink = e.ObjectInfo.Hyperlink;
            if (hyperLink != null)
            {
                var regex = new System.Text.RegularExpressions.Regex(@"http://\$b1\$/link\?table=(?<table>.*)\&key=(?<key>.*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                var match = regex.Match(hyperLink);
                if (match.Success)
                {
                    // The drill-down counter rises for every matching link, including links whose
                    // table turns out to be unsupported.
                    Module.Feedback.GoldenArrowDrillDown++;
                    e.Handled = true; // cancel the default displayed description for hyperlink URL target
                    string table = match.Groups["table"].Value;
                    // A table that maps to a B1 object type opens that object's standard form at
                    // the key. The type string is converted to an int and cast to
                    // BoFormObjectEnum, so it has to be numeric.
                    string type = ObjectType.GetFromTable(table);
                    if (!string.IsNullOrEmpty(type))
                    {
                        var sboType = (BoFormObjectEnum)Convert.ToInt32(type);
                        string key = match.Groups["key"].Value;
                        Connection.SboApplication.OpenForm(sboType, null, key);
                    }
                    else if (UniversalFunctions.Control.ConfigurationController.GetConfiguration(table) != null)
                    {
                        // The key is handed over through a static field on the universal functions
                        // module, so it must be set before ActivateUniversalFunction runs.
                        UniversalFunctions.Module.CrystalGoldenArrowKey = match.Groups["key"].Value;
                        UniversalFunctions.Module.ActivateUniversalFunction(SBO.AddonLogic.Addon.AddonData, null, B1Form.ActiveForm, table);
                    }
                    else
                    {
                        Notification.StatusbarError("Not supported crystal table link '{0}'. Please contact partner in order to get it supported", table);
                    }
                }
            }
        }

        private void CrystalViewerFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            try
            {
                // If the viewer has no report source, the cast yields null and Close throws. That
                // exception, like any other here, is only logged as a warning.
                var cr = (ReportDocument)crystalReportViewerComponent.ReportSource;
                cr.Close();
                cr.Dispose();
            }
            catch (Exception exp)
            {
                SBO.Logging.Log.WriteDefaultLogEntry("Could not close Crystal Report Connection (" + exp.Message + ")", SBO.Logging.LogEntryType.Warning);
            }
        }

        private void CrystalViewerLoad(object sender, EventArgs e)
        {
            // Drops always-on-top and then activates the window, so it comes to the front once
            // without staying above other windows.
            TopMost = false;
            Activate();
        }

        private void ButtonEmailClick(object sender, EventArgs e)
        {
            B1Form form;
            // Emailing needs the originating B1 form to still be open; otherwise only a status bar
            // error is shown.
            if (B1Form.IsFormOpen(_parentFormUid, false, out form))
            {
                ExecutionResult executionResult;
                if (_overriddenConfigurationToUse != null)
                {
                    executionResult = new Control.UI.UiReportExecutionController().ReactToEvent(form, ReportEvent.EmailButton, _overriddenConfigurationToUse, true, ExecutionSource.Window);
                }
                else
                {
                    executionResult = new Control.UI.UiReportExecutionController().ReactToEvent(form, ReportEvent.EmailButton, true, ExecutionSource.Window);
                }
                // Block notifications are checked only when FinalizeExecution returns true. The
                // success or error message that follows depends only on executionResult.Executed.
                if (Module.FinalizeExecution(form, executionResult))
                {
                    Module.CheckForBlockNotifications(executionResult);
                }
                if (!executionResult.Executed)
                {
                    Notification.StatusbarError(LRF.Translation.ErrorDuringEmailPleaseCheckErrorWindow);
                }
                else
                {
                    Notification.StatusbarSuccess(LRF.Translation.EmailCompleted);
                }
            }
            else
            {
                Notification.StatusbarError(LRF.Translation.OriginalWindowWasClosedSoUnableToEmail);
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The report is closed here as well as in CrystalViewerFormClosed, whatever the
                // disposing flag is. It happens before the components and the base form are
                // disposed, and exceptions are logged rather than thrown.
                var cr = (ReportDocument)crystalReportViewerComponent.ReportSource;
                cr.Close();
                cr.Dispose();
            }
            catch (Exception exp)
            {
                SBO.Logging.Log.WriteDefaultLogEntry("Could not close Crystal Report Connection (" + exp.Message + ")", SBO.Logging.LogEntryType.Warning);
            }
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the viewer, docked to fill the client area, and a small Email button. The button
        /// is added to Controls before the viewer, which puts it in front in the z-order, so it
        /// stays visible over the docked viewer at (498, 4).
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CrystalViewer));
            crystalReportViewerComponent = new CrystalReportViewer();
            buttonEmail = new System.Windows.Forms.Button();
            SuspendLayout();
            crystalReportViewerComponent.ActiveViewIndex = -1;
            crystalReportViewerComponent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            crystalReportViewerComponent.Cursor = System.Windows.Forms.Cursors.Default;
            crystalReportViewerComponent.Dock = System.Windows.Forms.DockStyle.Fill;
            crystalReportViewerComponent.Location = new Point(0, 0);
            crystalReportViewerComponent.Name = "crystalReportViewerComponent";
            crystalReportViewerComponent.ReuseParameterValuesOnRefresh = true;
            crystalReportViewerComponent.Size = new Size(911, 478);
            crystalReportViewerComponent.TabIndex = 0;
            crystalReportViewerComponent.ToolPanelView = ToolPanelViewType.None;
            buttonEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonEmail.Image = Properties.Resources.email;
            buttonEmail.ImageAlign = ContentAlignment.MiddleLeft;
            buttonEmail.Location = new Point(498, 4);
            buttonEmail.Name = "buttonEmail";
            buttonEmail.Size = new Size(62, 23);
            buttonEmail.TabIndex = 1;
            buttonEmail.Text = "Email";
            buttonEmail.TextAlign = ContentAlignment.MiddleRight;
            buttonEmail.UseVisualStyleBackColor = true;
            buttonEmail.Click += ButtonEmailClick;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(911, 478);
            Controls.Add(buttonEmail);
            Controls.Add(crystalReportViewerComponent);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "CrystalViewer";
            Text = "B1Print and Delivery";
            FormClosed += CrystalViewerFormClosed;
            Load += CrystalViewerLoad;
            ResumeLayout(false);

        }
    }
}
