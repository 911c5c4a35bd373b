namespace SBO.UI.Dialogs
{
    /// <summary>
    /// The kinds of file a file dialog offers.
    /// </summary>
    public enum CommonDialogFilterTypes
    {
        All,
        RPT,
        CrystalReport,
        XmlFiles
    }
}
