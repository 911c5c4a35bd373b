// Stand-in for the report engine's viewer control (CrystalDecisions.Windows.Forms.CrystalReportViewer)
// and its page-click event: a plain control that holds the report it is given and draws nothing.
// A user's click on a report object is ClickObject(hyperlink): the viewer raises ClickPage with
// the object's hyperlink, as the real viewer does for a click on the page.
using System;
using System.Windows.Forms;

namespace CrystalDecisions.Windows.Forms
{
    /// <summary>
    /// Shows a report (here: holds it).
    /// </summary>
    public class CrystalReportViewer : Control
    {
        /// <summary>
        /// The report shown.
        /// </summary>
        public object ReportSource { get; set; }

        public int ActiveViewIndex { get; set; }

        public bool ReuseParameterValuesOnRefresh { get; set; }

        public ToolPanelViewType ToolPanelView { get; set; }

        public BorderStyle BorderStyle { get; set; }

        /// <summary>
        /// Raised when the user clicks on the report's page.
        /// </summary>
        public event PageMouseEventHandler ClickPage;

        /// <summary>
        /// The user clicks a report object with the hyperlink (null: an object without one).
        /// </summary>
        public void ClickObject(string hyperlink)
        {
            var handler = ClickPage;
            if (handler != null)
                handler(this, new PageMouseEventArgs(new ObjectInfo(hyperlink)));
        }
    }

    public delegate void PageMouseEventHandler(object sender, PageMouseEventArgs e);

    /// <summary>
    /// A click on the report's page: the object clicked; Handled stops the viewer's own handling.
    /// </summary>
    public class PageMouseEventArgs : EventArgs
    {
        public PageMouseEventArgs(ObjectInfo objectInfo)
        {
            ObjectInfo = objectInfo;
        }

        public ObjectInfo ObjectInfo { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A report object: its hyperlink.
    /// </summary>
    public class ObjectInfo
    {
        public ObjectInfo(string hyperlink)
        {
            Hyperlink = hyperlink;
        }

        public string Hyperlink { get; private set; }
    }

    /// <summary>
    /// The panel shown beside the report.
    /// </summary>
    public enum ToolPanelViewType
    {
        None,
        GroupTree,
        ParameterPanel
    }
}
