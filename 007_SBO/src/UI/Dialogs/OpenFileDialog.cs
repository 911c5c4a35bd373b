namespace SBO.UI.Dialogs
{
    /// <summary>
    /// Asks the user for a file to open.
    /// </summary>
    public static class OpenFileDialog
    {
        /// <summary>
        /// The existing file the user chose, or an empty text when cancelled.
        /// </summary>
        public static string ChooseFile(CommonDialogFilterTypes filterType = CommonDialogFilterTypes.All)
        {
            return CommonDialogFunctions.ChooseFile(new System.Windows.Forms.OpenFileDialog { RestoreDirectory = true, CheckFileExists = true, Filter = CommonDialogFunctions.GetFilter(filterType) });
        }

        public static string ChooseFile(System.Windows.Forms.OpenFileDialog dialog)
        {
            return CommonDialogFunctions.ChooseFile(dialog);
        }
    }
}
