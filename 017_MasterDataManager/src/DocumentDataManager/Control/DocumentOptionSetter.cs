/*
 * Applies one configured set of changes to an SAP Business One Documents object by handing each
 * settings section to its own setter. The constructor splits DocumentManagerSettings into header,
 * content, logistics, accounting, UDF and advanced parts, and keeps each one in a read-only setter
 * for the object's lifetime. SetData runs these setters on the same document in a fixed order,
 * with reflection-driven advanced properties and UDFs at the end.
 */
using System.Globalization;
using MasterDataManager.DocumentDataManager.Model;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;


namespace MasterDataManager.DocumentDataManager.Control
{
    public class DocumentOptionSetter
    {
        private readonly DocumentOptionSetterHeader _header;
        private readonly DocumentOptionSetterContent _content;
        private readonly DocumentOptionSetterLogistics _logistics;
        private readonly DocumentOptionSetterAccounting _accounting;
        private readonly DocumentOptionSetterUdf _udfs;
        private readonly SetterAdvanced _advanced;

        public DocumentOptionSetter(DocumentManagerSettings settings)
        {
            _header = new DocumentOptionSetterHeader(settings.Header);
            _content = new DocumentOptionSetterContent(settings.Content);
            _logistics = new DocumentOptionSetterLogistics(settings.Logistics);
            _accounting = new DocumentOptionSetterAccounting(settings.Accounting);
            _udfs = new DocumentOptionSetterUdf(settings.Udfs);
            _advanced = new SetterAdvanced(settings.Advanced);
        }

        /// <summary>
        /// Each call writes only the fields whose setting marks a change, and the settings are
        /// read-only, so one instance can be applied to many documents.
        /// </summary>
        internal void SetData(Documents doc)
        {
            _header.SetDueDate(doc);
            _header.SetDocumentDate(doc);
            _header.SetPostingDate(doc);
            _header.SetSalesEmployee(doc);
            _header.SetDiscount(doc);
            _header.SetComment(doc);

            _content.SetSummaryType(doc);

            _logistics.AllowPartialDelivery(doc);
            _logistics.Approved(doc);
            _logistics.BpChannelContact(doc);
            _logistics.BpChannelName(doc);
            _logistics.PickAndPackRemark(doc);
            _logistics.SetPrintPickingList(doc);
            _logistics.ShippingType(doc);
            _logistics.TrackpingNumber(doc);

            _accounting.BpProject(doc);
            _accounting.CancelationDate(doc);
            _accounting.FederalTaxId(doc);
            _accounting.Indicator(doc);
            _accounting.PaymentMethod(doc);
            _accounting.PaymentTerms(doc);
            _accounting.RequiredDate(doc);

            // DocEntry is passed as invariant-culture text, the same form the UDF setter uses when
            // it fills SQL queries.
            _advanced.SetAdvanced(doc, typeof(IDocuments), doc.DocEntry.ToString(CultureInfo.InvariantCulture));

            // UDFs run last, so a PROPERTY: UDF that reads a document property sees the values set
            // by the calls above.
            _udfs.SetUdfs(doc);
        }
    }
}
