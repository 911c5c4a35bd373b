using System;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using SBO.AddonLogic.LRF;
using SBO.Logging;

namespace Shared.View
{
    /// <summary>
    /// A report viewer standing in a client form (see <see cref="DotNetForm"/>): the report with an
    /// e-mail button when it was run from a client form. Clicks on the report's page and the
    /// e-mail button are handed to the caller; the report is closed with the window.
    /// </summary>
    public class CrystalViewer : DotNetForm
    {
        private readonly CrystalReportViewer _viewer;

        public event Action<PageMouseEventArgs> ClickPage;
        public event Action<EmailEventArgs> Email;

        public CrystalViewer(ReportDocument reportDocument, string parentFormUid, EmailEventArgs emailEventArgs)
        {
            _viewer = new CrystalReportViewer { Dock = DockStyle.Fill, ReportSource = reportDocument, ToolPanelView = ToolPanelViewType.None };
            _viewer.ClickPage += (sender, e) =>
            {
                if (ClickPage != null)
                    ClickPage(e);
            };
            var email = new Button { Text = SboTranslation.Email, Dock = DockStyle.Top, Visible = parentFormUid != null };
            email.Click += (sender, e) =>
            {
                if (Email != null)
                    Email(emailEventArgs);
            };
            Controls.Add(_viewer);
            Controls.Add(email);
            Width = 900;
            Height = 600;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                var report = (ReportDocument)_viewer.ReportSource;
                report.Close();
                report.Dispose();
            }
            catch (Exception exp)
            {
                Log.WriteDefaultLogEntry("Could not close Crystal Report Connection (" + exp.Message + ")", LogEntryType.Warning);
            }
            base.OnFormClosed(e);
        }
    }
}
