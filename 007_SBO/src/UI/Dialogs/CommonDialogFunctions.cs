using System.Windows.Forms;

namespace SBO.UI.Dialogs
{
    /// <summary>
    /// Shows the add-on's file dialogs (WinForms) on the add-on's own thread.
    /// </summary>
    public static class CommonDialogFunctions
    {
        public static string GetFilter(CommonDialogFilterTypes filterType = CommonDialogFilterTypes.All)
        {
            switch (filterType)
            {
                case CommonDialogFilterTypes.RPT:
                case CommonDialogFilterTypes.CrystalReport:
                    return "Crystal Reports (*.rpt)|*.rpt|All files (*.*)|*.*";
                case CommonDialogFilterTypes.XmlFiles:
                    return "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                default:
                    return "All files (*.*)|*.*";
            }
        }

        /// <summary>
        /// The file the user chose, or an empty text when the dialog was cancelled.
        /// </summary>
        internal static string ChooseFile(FileDialog dialog)
        {
            using (dialog)
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
        }
    }
}
