/*
 * Copies accounting settings onto a Documents object, one field per method. Each write is skipped
 * when its setting holds the no-change marker: -999 for integers, "X" for strings, or a false
 * ...Change flag for dates and the federal tax id.
 */
using MasterDataManager.DocumentDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.DocumentDataManager.Control
{
    public class DocumentOptionSetterAccounting
    {
        private readonly DocumentManagerSettingsAccounting _accounting;

        public DocumentOptionSetterAccounting(DocumentManagerSettingsAccounting accounting)
        {
            _accounting = accounting;
        }

        /// <summary>
        /// PaymentTerms is written to PaymentGroupCode, and any value other than -999 is written,
        /// including 0 or a negative number.
        /// </summary>
        public void PaymentTerms(Documents doc)
        {
            if (_accounting.PaymentTerms != -999)
            {
                doc.PaymentGroupCode = _accounting.PaymentTerms;
            }
        }

        public void PaymentMethod(Documents doc)
        {
            // The comparison with "X" is exact and case-sensitive, so "x" or an empty string is
            // written to the document.
            if (_accounting.PaymentMethod != "X")
            {
                doc.PaymentMethod = _accounting.PaymentMethod;
            }
        }

        public void BpProject(Documents doc)
        {
            if (_accounting.BpProject != "X")
            {
                doc.Project = _accounting.BpProject;
            }
        }

        /// <summary>
        /// Dates have no marker value, so the separate CancelationDateChange flag alone decides
        /// whether to write.
        /// </summary>
        public void CancelationDate(Documents doc)
        {
            if (_accounting.CancelationDateChange)
            {
                doc.CancelDate = _accounting.CancelationDate;
            }
        }

        public void RequiredDate(Documents doc)
        {
            if (_accounting.RequiredDateChange)
            {
                doc.RequriedDate = _accounting.RequiredDate;
            }
        }

        public void Indicator(Documents doc)
        {
            if (_accounting.Indicator != "X")
            {
                doc.Indicator = _accounting.Indicator;
            }
        }

        public void FederalTaxId(Documents doc)
        {
            if (_accounting.FederalTaxIdChange)
            {
                doc.FederalTaxID = _accounting.FederalTaxId;
            }
        }
    }
}
