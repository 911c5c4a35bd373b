/*
 * Writes header settings onto a Documents object. Each date, the discount and the comment are
 * written only when their ...Change flag is set, and the sales employee only when it isn't -999.
 */
using MasterDataManager.DocumentDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.DocumentDataManager.Control
{
    public class DocumentOptionSetterHeader
    {
        private readonly DocumentManagerSettingsHeader _header;

        public DocumentOptionSetterHeader(DocumentManagerSettingsHeader header)
        {
            _header = header;
        }

        public void SetDueDate(Documents doc)
        {
            if (_header.DueDateChange)
            {
                doc.DocDueDate = _header.DueDate;
            }
        }

        /// <summary>
        /// The document date setting goes to TaxDate, while the posting date below goes to DocDate.
        /// </summary>
        public void SetDocumentDate(Documents doc)
        {
            if (_header.DocumentDateChange)
            {
                doc.TaxDate = _header.DocumentDate;
            }
        }

        public void SetPostingDate(Documents doc)
        {
            if (_header.PostingDateChange)
            {
                doc.DocDate = _header.PostingDate;
            }
        }

        public void SetSalesEmployee(Documents doc)
        {
            if (_header.SalesEmployee != -999)
            {
                doc.SalesPersonCode = _header.SalesEmployee;
            }
        }

        /// <summary>
        /// Because the flag alone gates the write, a Discount of 0 with DiscountChange set sets the
        /// document's discount to 0 percent.
        /// </summary>
        public void SetDiscount(Documents doc)
        {
            if (_header.DiscountChange)
            {
                doc.DiscountPercent = _header.Discount;
            }
        }

        public void SetComment(Documents doc)
        {
            if (_header.CommentChange)
            {
                doc.Comments = _header.Comment;
            }
        }
    }
}
