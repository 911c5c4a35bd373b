namespace SBO.UI.Dialogs
{
    /// <summary>
    /// Asks the user where to save a file.
    /// </summary>
    public static class SaveFileDialog
    {
        /// <summary>
        /// The path the user chose, or an empty text when cancelled.
        /// </summary>
        public static string ChooseFile(CommonDialogFilterTypes filterType = CommonDialogFilterTypes.All)
        {
            return CommonDialogFunctions.ChooseFile(new System.Windows.Forms.SaveFileDialog { RestoreDirectory = true, Filter = CommonDialogFunctions.GetFilter(filterType) });
        }

        /// <summary>
        /// Shows a save dialog the caller has set up; the chosen file, or an empty text.
        /// </summary>
        public static string ChooseFile(System.Windows.Forms.SaveFileDialog dialog)
        {
            return CommonDialogFunctions.ChooseFile(dialog);
        }
    }
}
