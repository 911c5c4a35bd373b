/*
 * Holds the header values for a bulk document update: due, document and posting dates, sales
 * employee, discount and comment. Every value is fixed once in the constructor.
 */
using System;

namespace MasterDataManager.DocumentDataManager.Model
{
    public class DocumentManagerSettingsHeader
    {
        /// <summary>
        /// Every value except SalesEmployee has a companion flag ending in Change. The constructor
        /// stores each value and flag as given without validation, so any discount, including a
        /// negative one, is accepted.
        /// </summary>
        public DocumentManagerSettingsHeader(DateTime dueDate, bool dueDateChange, DateTime documentDate, bool documentDateChange, DateTime postingDate, bool postingDateChange, int salesEmployee, double discount, bool discountChange, string comment, bool commentChange)
        {
            DueDate = dueDate;
            DueDateChange = dueDateChange;
            DocumentDate = documentDate;
            DocumentDateChange = documentDateChange;
            PostingDate = postingDate;
            PostingDateChange = postingDateChange;
            SalesEmployee = salesEmployee;
            Discount = discount;
            DiscountChange = discountChange;
            Comment = comment;
            CommentChange = commentChange;
        }

        public DateTime DueDate { get; private set; }
        public bool DueDateChange { get; private set; }
        public DateTime DocumentDate { get; private set; }
        public bool DocumentDateChange { get; private set; }
        public DateTime PostingDate { get; private set; }
        public bool PostingDateChange { get; private set; }
        public int SalesEmployee { get; private set; }
        public double Discount { get; private set; }
        public bool DiscountChange { get; private set; }
        public string Comment { get; private set; }
        public bool CommentChange { get; private set; }
    }
}
