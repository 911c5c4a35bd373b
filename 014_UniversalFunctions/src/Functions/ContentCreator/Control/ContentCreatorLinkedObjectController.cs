/*
 * Builds the valid values of a content creator line's linked object column. Each key is a fixed
 * object type code, and each value is the object's name as SboTranslation returns it at the time
 * of the call. Unlike the type column, the codes are written as literals and are not derived from
 * an enum. Each call returns a new dictionary.
 */
using System.Collections.Generic;
using SBO.AddonLogic.LRF;

namespace UniversalFunctions.Functions.ContentCreator.Control
{
    /// <summary>
    /// The objects a content creator linked button can open (U_BOY_LO), keyed by the client's
    /// object type code; the empty entry is a line without a linked object.
    /// </summary>
    public static class ContentCreatorLinkedObjectController
    {
        /// <summary>
        /// The linked objects for the linked object column.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            // The first entry has an empty key and an empty name, so the column can stay blank for
            // a line with no linked object. For example, code "17" shows as
            // SboTranslation.SalesOrder. Every code must appear once, because a repeated key makes
            // the dictionary initializer throw an ArgumentException.
            return new Dictionary<string, string>
            {
                {string.Empty, string.Empty},
                {"1", SboTranslation.GlAccount},
                {"2", SboTranslation.BusinessPartner},
                {"4", SboTranslation.Item},
                {"12", SboTranslation.User},
                {"13", SboTranslation.ArInvoice},
                {"14", SboTranslation.ArCreditMemo},
                {"15", SboTranslation.Delivery},
                {"16", SboTranslation.Return},
                {"17", SboTranslation.SalesOrder},
                {"18", SboTranslation.ApInvoice},
                {"19", SboTranslation.ApCreditMemo},
                {"20", SboTranslation.GoodsReceiptPo},
                {"21", SboTranslation.GoodsReturns},
                {"22", SboTranslation.PurchaseOrder},
                {"23", SboTranslation.SalesQuotation},
                {"24", SboTranslation.IncomingPayment},
                {"30", SboTranslation.JournalEntry},
                {"33", SboTranslation.Activity},
                {"46", SboTranslation.OutgoingPayment},
                {"53", SboTranslation.SalesEmployee},
                {"59", SboTranslation.GoodsReceipt},
                {"60", SboTranslation.GoodsIssue},
                {"63", SboTranslation.Project},
                {"64", SboTranslation.Warehouse},
                {"97", SboTranslation.SalesOpportunity},
                {"171", SboTranslation.Employee},
                {"191", SboTranslation.ServiceCall},
                {"202", SboTranslation.ProductionOrder},
                {"203", SboTranslation.ArDownPayment},
                {"204", SboTranslation.ApDownPayment}
            };
        }
    }
}
