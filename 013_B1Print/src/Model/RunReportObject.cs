/*
 * Two small records fixed at construction. ReportSelection ties a selection type to a numeric
 * report configuration code. ReportSelectionOrderElement gives a selection type its position
 * through an Order number and carries a UdfUid string.
 */
using SAPbobsCOM;

namespace B1Print.Model
{
    public class ReportSelection
    {
        public ReportSelection(SelectionType selectionType, int reportConfigurationCode)
        {
            SelectionType = selectionType;
            ReportConfigurationCode = reportConfigurationCode;
        }

        public SelectionType SelectionType { get; private set; }
        public int ReportConfigurationCode { get; private set; }
    }

    public class ReportSelectionOrderElement
    {
        public ReportSelectionOrderElement(int order, SelectionType selectionType, string udfUid)
        {
            Order = order;
            SelectionType = selectionType;
            UdfUid = udfUid;
        }

        public int Order { get; private set; }
        public SelectionType SelectionType { get; private set; }
        public string UdfUid { get; private set; }
    }
}
