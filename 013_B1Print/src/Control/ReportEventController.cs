/*
 * Builds the choice lists for report events, keyed by each event's integer value as an
 * invariant-culture string and labelled with translated text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using B1Print.LRF;
using B1Print.Model;
using SBO.AddonLogic.LRF;

namespace B1Print.Control
{
    public static class ReportEventController
    {
        /// <summary>
        /// Converting through Convert.ToInt32 with the invariant culture gives a plain digit key,
        /// so an event whose value is 2 becomes "2".
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {Convert.ToInt32(ReportEvent.EmailButton).ToString(CultureInfo.InvariantCulture), SboTranslation.Email},
                {Convert.ToInt32(ReportEvent.PrintPreviewButton).ToString(CultureInfo.InvariantCulture), Translation.PrintPreview},
                {Convert.ToInt32(ReportEvent.PrintButton).ToString(CultureInfo.InvariantCulture), SboTranslation.Print},
                {Convert.ToInt32(ReportEvent.PdfButton).ToString(CultureInfo.InvariantCulture), Translation.SaveAsFile},
            };
        }

        /// <summary>
        /// Holds the same four entries plus "-1" for doing nothing, listed first. The -1 key must
        /// stay distinct from every ReportEvent integer value, or the dictionary initializer throws
        /// on the duplicate key.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValuesIncludingDoNothingOption()
        {
            return new Dictionary<string, string>
            {
                {"-1", Translation.DoNothing},
                {Convert.ToInt32(ReportEvent.EmailButton).ToString(CultureInfo.InvariantCulture), SboTranslation.Email},
                {Convert.ToInt32(ReportEvent.PrintPreviewButton).ToString(CultureInfo.InvariantCulture), Translation.PrintPreview},
                {Convert.ToInt32(ReportEvent.PrintButton).ToString(CultureInfo.InvariantCulture), SboTranslation.Print},
                {Convert.ToInt32(ReportEvent.PdfButton).ToString(CultureInfo.InvariantCulture), Translation.SaveAsFile},
            };
        }
    }
}
