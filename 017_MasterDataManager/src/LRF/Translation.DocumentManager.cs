/*
 * Holds the English texts of the document manager as public static fields of the shared
 * Translation class, one field per caption, question or label. The fields are mutable, not const,
 * so a value can be replaced at run time, and code that reads the field afterwards sees the new
 * text.
 */
namespace MasterDataManager.LRF
{
    /// <summary>
    /// Texts of the document manager.
    /// </summary>
    public static partial class Translation
    {
        public static string Approved = "Approved";
        /// <summary>
        /// {0} is a format placeholder in this question and the next two. A replacement text must
        /// keep it, or the value put in for it no longer appears.
        /// </summary>
        public static string AreYouSureYouWishToCloseTheSelectedDocuments = "Are you sure you wish to close the {0} selected documents?";
        public static string AreYouSureYouWishToCreateTheReversingDocuments = "Are you sure you wish to create the returns or credit notes of the {0} selected documents?";
        public static string AreYouSureYouWishToUpdateTheGrossProfitBase = "Are you sure you wish to update the gross profit base of the {0} selected documents?";
        public static string BpChannelContact = "Bp channel contact";
        public static string CancelSelectedDocuments = "Cancel selected documents";
        public static string CancellationDate = "Cancellation date";
        public static string CloseSelectedDocuments = "Close selected documents";
        public static string Content = "Content";
        public static string CreateReturnOrCreditNote = "Create return or credit note";
        public static string FederalTaxId = "Federal tax id";
        public static string GrossProfitPriceList = "Gross profit price list";
        public static string Logistics = "Logistics";
        public static string PickAndPackRemark = "Pick and pack remark";
        public static string PostingDate = "Posting date";
        public static string PrintPickingList = "Print picking list";
        public static string PurchaseQuotation = "Purchase quotation";
        public static string RequiredDate = "Required date";
        public static string SummaryType = "Summary type";
        public static string TrackingNumber = "Tracking number";
        public static string UpdateGrossProfitBase = "Update gross profit base";
    }
}
