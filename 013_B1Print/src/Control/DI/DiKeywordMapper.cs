using System.Globalization;
using B1Print.Model;
using SBO.Businesslogic;

namespace B1Print.Control.DI
{
    /// <summary>
    /// Fills the keywords of an action's text for a run without a form: DocKey@ is the key of the
    /// record printed (document entry, item code, partner code or custom key), ObjectId@ the
    /// object of the record's form type; then the dynamic syntax is read from the database
    /// (<see cref="ExternalFormPrintingController.TransformDynamicSyntax"/>).
    /// </summary>
    public static class DiKeywordMapper
    {
        public static string ReplaceKeywords(string eventFormType, string text, ExternalFormPrintingData externalFormPrintingData, ExecutionSource executionSource)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text ?? string.Empty;
            }

            // A run from the mass delivery takes the fields of the record's own form type (OINV: 133).
            string formType = ExternalFormPrintingController.CorrectFormTypeForExternalPrinting(eventFormType, externalFormPrintingData);
            text = text.Replace(B1CrystalReportKeywords.DocKey, GetDocKey(externalFormPrintingData));
            text = text.Replace(B1CrystalReportKeywords.ObjectId, string.Format(CultureInfo.InvariantCulture, "{0}", B1CrystalReportKeywords.GetCrystalReportObjectId(formType)));
            return ExternalFormPrintingController.TransformDynamicSyntax(formType, text, externalFormPrintingData);
        }

        /// <summary>
        /// The key of the printed record as report parameters and texts take it.
        /// </summary>
        public static string GetDocKey(ExternalFormPrintingData externalFormPrintingData)
        {
            switch (externalFormPrintingData.ExternalPrintSource)
            {
                case ExternalPrintSource.DocumentPrinting:
                    return externalFormPrintingData.Table == "OITT"
                        ? externalFormPrintingData.DocumentData.ItemCode
                        : externalFormPrintingData.DocumentData.DocEntry.ToString(CultureInfo.InvariantCulture);
                case ExternalPrintSource.CustomPrinting:
                    return externalFormPrintingData.CustomPrintingData.DocKey;
                case ExternalPrintSource.InternalPrinting:
                    return string.Empty;
                default:
                    return externalFormPrintingData.BpCardCode;
            }
        }
    }
}
