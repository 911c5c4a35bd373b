namespace UniversalFunctions.Functions.CrystalReport.Model
{
    /// <summary>
    /// The file format a report is saved in (U_BOY_CRSAVEFILEFOR holds the number). An empty field
    /// reads as 0, which is Pdf.
    /// </summary>
    public enum CrystalReportSaveFormat
    {
        Pdf = 0,
        Excel = 1,
        Word = 2,
        Rtf = 3
    }
}
