using System.Collections.Generic;
using B1Print.Model;

namespace B1Print.Control
{
    /// <summary>
    /// The choice of a configuration per business partner. The selection itself (form
    /// BOY_85_REP_SEL) has no trace in the first commit, so no partner has a choice and the default
    /// configuration is used.
    /// </summary>
    public static class ReportSelectionController
    {
        /// <summary>
        /// Whether the records of a form type belong to a business partner (documents and the
        /// partner form).
        /// </summary>
        public static bool IsFormTypeBpControlled(string formType)
        {
            return SBO.ID.FormType.IsSalesOrPurchaseDocument(formType) || formType == "134";
        }

        public static ReportConfiguration GetReportConfigurationFromBpAndFormType(string bpCode, string formType, ReportConfigurationCollection possibleReportConfigurations)
        {
            return null;
        }
    }
}
