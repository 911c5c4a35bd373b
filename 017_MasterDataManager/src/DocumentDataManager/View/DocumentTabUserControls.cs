/*
 * Four option tabs of the document manager, each built on the item manager's generic option tab.
 * AddOptions registers one item per option and keeps the returned datasource id in a field.
 * GetOptions reads those ids back through Date, Number, Integer, Text and Changed and passes the
 * values, in constructor order, to one settings object. Most free values go out with a Changed
 * flag beside them, while combo and yes/no choices go out as a single integer or text.
 */
using MasterDataManager.DocumentDataManager.Model;
using MasterDataManager.ItemMasterDataManager.View;
using MasterDataManager.LRF;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;

namespace MasterDataManager.DocumentDataManager.View
{
    /// <summary>
    /// The document manager's option tabs, one per settings object of the document controller,
    /// built on the item manager's option tab.
    /// </summary>
    internal class DocumentHeaderTab : ItemOptionsTab<DocumentManagerSettingsHeader>
    {
        /// <summary>
        /// Each field holds the datasource id returned by AddValue or AddCombo; it stays null until
        /// AddOptions has run, so GetOptions depends on AddOptions being called first.
        /// </summary>
        private string _dueDate, _documentDate, _postingDate, _salesEmployee, _discount, _comment;

        public DocumentHeaderTab(B1Form form) : base(form, "BOY_DH") { }

        protected override void AddOptions(int paneLevel)
        {
            _dueDate = AddValue(paneLevel, SboTranslation.DueDate, BoDataType.dt_DATE);
            _documentDate = AddValue(paneLevel, Translation.DocumentDate, BoDataType.dt_DATE);
            _postingDate = AddValue(paneLevel, Translation.PostingDate, BoDataType.dt_DATE);
            // The sales employee choice is read as an integer, with no Changed flag beside it.
            _salesEmployee = AddCombo(paneLevel, SboTranslation.SalesEmployee, () => ValidValuesHelper.Common.SalesEmployees, true);
            _discount = AddValue(paneLevel, Translation.TotalDiscount);
            _comment = AddValue(paneLevel, SboTranslation.Comments);
        }

        public override DocumentManagerSettingsHeader GetOptions()
        {
            // Arguments must stay in the order of the settings constructor, where each date and
            // free value is followed by its Changed flag.
            return new DocumentManagerSettingsHeader(Date(_dueDate), Changed(_dueDate), Date(_documentDate), Changed(_documentDate), Date(_postingDate), Changed(_postingDate),
                Integer(_salesEmployee), Number(_discount), Changed(_discount), Text(_comment), Changed(_comment));
        }
    }

    internal class DocumentContentTab : ItemOptionsTab<DocumentManagerSettingsContent>
    {
        private string _summaryType;

        public DocumentContentTab(B1Form form) : base(form, "BOY_DC") { }

        protected override void AddOptions(int paneLevel)
        {
            // The combo is built from the members of the BoDocSummaryTypes enumeration, and
            // Integer returns the chosen member's number.
            _summaryType = AddCombo(paneLevel, Translation.SummaryType, EnumValues<BoDocSummaryTypes>, true);
        }

        public override DocumentManagerSettingsContent GetOptions()
        {
            return new DocumentManagerSettingsContent(Integer(_summaryType));
        }
    }

    /// <summary>
    /// Logistics; the settings' language is never applied by the controller, so it has no item.
    /// </summary>
    internal class DocumentLogisticsTab : ItemOptionsTab<DocumentManagerSettingsLogistics>
    {
        private string _pick, _approved, _partial, _pickRemark, _channel, _channelContact, _shipping, _tracking;

        public DocumentLogisticsTab(B1Form form) : base(form, "BOY_DL") { }

        protected override void AddOptions(int paneLevel)
        {
            _pick = AddYesNo(paneLevel, Translation.PrintPickingList);
            _approved = AddYesNo(paneLevel, Translation.Approved);
            _partial = AddYesNo(paneLevel, Translation.AllowPartialDeliveryOfSalesOrder);
            _pickRemark = AddValue(paneLevel, Translation.PickAndPackRemark);
            _channel = AddValue(paneLevel, Translation.BpChannelCode);
            _channelContact = AddValue(paneLevel, Translation.BpChannelContact);
            _shipping = AddCombo(paneLevel, Translation.ShippingType, () => ValidValuesHelper.Common.ShippingTypes, true);
            _tracking = AddValue(paneLevel, Translation.TrackingNumber);
        }

        public override DocumentManagerSettingsLogistics GetOptions()
        {
            // The channel code is read with ChangedText and Module.IgnoreValueString, and the
            // contact with ChangedInteger, which has no Changed flag of its own.
            // Module.IgnoreValueInteger fills a constructor slot that no item on this tab sets.
            return new DocumentManagerSettingsLogistics(Integer(_pick), Integer(_approved), Integer(_partial), Text(_pickRemark), Changed(_pickRemark),
                ChangedText(_channel, Module.IgnoreValueString), Changed(_channel), ChangedInteger(_channelContact), Integer(_shipping), Module.IgnoreValueInteger,
                Text(_tracking), Changed(_tracking));
        }
    }

    internal class DocumentAccountingTab : ItemOptionsTab<DocumentManagerSettingsAccounting>
    {
        private string _paymentTerms, _paymentMethod, _project, _cancelDate, _requiredDate, _indicator, _taxId;

        public DocumentAccountingTab(B1Form form) : base(form, "BOY_DA") { }

        protected override void AddOptions(int paneLevel)
        {
            _paymentTerms = AddCombo(paneLevel, SboTranslation.PaymentTerms, () => ValidValuesHelper.Common.PaymentTerms, true);
            _paymentMethod = AddCombo(paneLevel, SboTranslation.PaymentMethod, () => ValidValuesHelper.Common.PaymentMethods, false);
            _project = AddCombo(paneLevel, Translation.Project, () => ValidValuesHelper.Common.Projects, false);
            _cancelDate = AddValue(paneLevel, Translation.CancellationDate, BoDataType.dt_DATE);
            _requiredDate = AddValue(paneLevel, Translation.RequiredDate, BoDataType.dt_DATE);
            _indicator = AddCombo(paneLevel, SboTranslation.Indicator, () => ValidValuesHelper.Common.Indicators, false);
            _taxId = AddValue(paneLevel, Translation.FederalTaxId);
        }

        public override DocumentManagerSettingsAccounting GetOptions()
        {
            // Payment terms go out as an integer code, while payment method, project and indicator
            // go out as text codes; only the two dates and the tax id carry a Changed flag.
            return new DocumentManagerSettingsAccounting(Integer(_paymentTerms), Text(_paymentMethod), Text(_project), Date(_cancelDate), Changed(_cancelDate),
                Date(_requiredDate), Changed(_requiredDate), Text(_indicator), Text(_taxId), Changed(_taxId));
        }
    }
}
