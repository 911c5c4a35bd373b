/*
 * Holds one row of a mass delivery preview. The constructor fixes the key, number and partner that
 * every row has. The settable properties are grouped by record kind (documents, sales
 * opportunities, service calls, knowledge base, activities, transfers, goods receipts and issues,
 * pick lists, production, bills of materials) and are filled by whoever builds the row. Columns
 * nobody sets keep their language defaults.
 */
using System;

namespace B1Print.Model
{
    /// <summary>
    /// One row of the mass delivery preview: the record, its partner and the columns of its type.
    /// </summary>
    public class MassDeliveryPreviewData
    {
        /// <summary>
        /// The four identifying values cannot change after construction; only the type-specific
        /// columns below are settable.
        /// </summary>
        public MassDeliveryPreviewData(int docEntry, int docNum, string bpCardCode, string bpName)
        {
            DocEntry = docEntry;
            DocNum = docNum;
            BpCardCode = bpCardCode;
            BpName = bpName;
        }

        public int DocEntry { get; private set; }
        public int DocNum { get; private set; }
        public string BpCardCode { get; private set; }
        public string BpName { get; private set; }

        /// <summary>
        /// A column left unset holds its default: DateTime.MinValue for dates, 0 for the total,
        /// null for strings.
        /// </summary>
        public DateTime DocumentsDocDate { get; set; }
        public DateTime DocumentsDocDueDate { get; set; }
        public double DocumentsDocTotal { get; set; }
        public string SalesOpportunityName { get; set; }
        public DateTime SalesOpportunityOpenDate { get; set; }
        public string ServiceCallSubject { get; set; }
        public string ServiceContractDescription { get; set; }
        public string KnowledgeBaseSymptom { get; set; }
        public string KnowledgeBaseSolution { get; set; }
        public string ActivityRemarks { get; set; }
        public DateTime InventoryTransferDocDate { get; set; }
        public DateTime InventoryTransferDocDueDate { get; set; }
        public DateTime GoodReceiptAndIssueDocDate { get; set; }
        public DateTime GoodReceiptAndIssueDocDueDate { get; set; }
        public DateTime PickListDate { get; set; }
        public string PickListPicker { get; set; }
        public string PickListStatus { get; set; }
        public DateTime ProductionPostingDate { get; set; }
        public string BoMItemCode { get; set; }
        public string BoMItemName { get; set; }
        public string BoMType { get; set; }
    }
}
