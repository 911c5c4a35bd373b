/*
 * Drives a tabbed manager over sales and purchase documents whose type can be switched while the
 * form is open. The current object type is the shared state. It starts as sales orders and is
 * replaced by ChangeDocumentType when the type combo changes. Every action reads it when it runs,
 * so the grid query, header conditions, user fields and controller calls follow the same type.
 * Each button, and Execute, goes through Run with a confirmation text and a delegate. Run gives
 * that delegate the ticked document entries and the transaction flag, and the delegate passes them
 * to DocumentManagerController.
 */
using System.Collections.Generic;
using MasterDataManager.DocumentDataManager.Control;
using MasterDataManager.DocumentDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace MasterDataManager.DocumentDataManager.View
{
    /// <summary>
    /// The document manager: pick a document type, find its documents by a condition, set the
    /// values of the tabs and execute them on the ticked documents, or close, cancel, reverse
    /// (return or credit note) them or set their gross profit base price list.
    /// </summary>
    [B1Form(FormType, B1EventTypes.ItemPressed, B1EventTypes.ComboSelect, B1EventTypes.DoubleClick, B1EventTypes.Validate)]
    public class DocumentManagerForm : TabbedManagerForm<IDocuments>
    {
        public const string FormType = "BOY_81_DOCMDM";
        private const string StaticTextDocumentType = "BOY_D_S1";
        private const string ComboBoxDocumentType = "BOY_D_CB1";
        private const string UserDatasourceDocumentType = "BOY_D_U1";
        private const string ComboBoxPriceList = "BOY_D_CB2";
        private const string UserDatasourcePriceList = "BOY_D_U2";
        private const string ButtonClose = "BOY_131";
        private const string ButtonCancel = "BOY_132";
        private const string ButtonReverse = "BOY_133";
        private const string ButtonGrossProfit = "BOY_134";

        private readonly DocumentHeaderTab _headerTab;
        private readonly DocumentContentTab _contentTab;
        private readonly DocumentLogisticsTab _logisticsTab;
        private readonly DocumentAccountingTab _accountingTab;

        /// <summary>
        /// Opens on sales orders: the same object type goes to the base and to SelectFrom, so the
        /// grid query and the type combo agree before any choice. The four tabs must exist before
        /// Open, which takes their captions and instances in the same order.
        /// </summary>
        public DocumentManagerForm()
            : base(Translation.DocumentMasterDataManager, SBO.ID.ObjectType.Order, SelectFrom(SBO.ID.ObjectType.Order), SboTranslation.Document, SboTranslation.BpName,
                Translation.NoDocumentsSelected, () => FeedbackController.UsageOfDocumentManager++)
        {
            _headerTab = new DocumentHeaderTab(this);
            _contentTab = new DocumentContentTab(this);
            _logisticsTab = new DocumentLogisticsTab(this);
            _accountingTab = new DocumentAccountingTab(this);
            Open(new[] { Translation.Header, Translation.Content, Translation.Logistics, Translation.Accounting }, _headerTab, _contentTab, _logisticsTab, _accountingTab);
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            // The base handles its own items first; the form type check then ignores events that
            // belong to other forms.
            base.EventItem(pVal);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsComboSelect(ComboBoxDocumentType))
            {
                ChangeDocumentType();
            }
            else if (pVal.IsItemPressed(ButtonClose))
            {
                // Each lambda reads ObjectType when Run invokes it, so the action applies to the
                // type the form holds at that moment.
                Run<int>(Translation.AreYouSureYouWishToCloseTheSelectedDocuments, (docEntries, useTransactions) => DocumentManagerController.CloseSelectedDocuments(docEntries, useTransactions, ObjectType));
            }
            else if (pVal.IsItemPressed(ButtonCancel))
            {
                Run<int>(Translation.AreYouSureYouWantToCancel + " ({0})?", (docEntries, useTransactions) => DocumentManagerController.CancelSelectedDocuments(docEntries, useTransactions, ObjectType));
            }
            else if (pVal.IsItemPressed(ButtonReverse))
            {
                Run<int>(Translation.AreYouSureYouWishToCreateTheReversingDocuments, (docEntries, useTransactions) => DocumentManagerController.ReverseFromSelectedDocuments(docEntries, useTransactions, ObjectType));
            }
            else if (pVal.IsItemPressed(ButtonGrossProfit))
            {
                // The price list is read before Run, so the lambda captures the list chosen at the
                // time of the click.
                var priceList = UserDatasources[UserDatasourcePriceList].ValueAsInteger;
                Run<int>(Translation.AreYouSureYouWishToUpdateTheGrossProfitBase, (docEntries, useTransactions) => DocumentManagerController.UpdateGrossProfitListForSelectedDocuments(docEntries, priceList, useTransactions, ObjectType));
            }
        }

        /// <summary>
        /// Conditions, result grid and user fields follow the chosen document type; the found
        /// documents of the former type are cleared.
        /// </summary>
        private void ChangeDocumentType()
        {
            var documentType = UserDatasources[UserDatasourceDocumentType].ValueAsString;
            // An empty choice, or picking the current type again, returns without touching the
            // form, so the found documents are kept.
            if (string.IsNullOrEmpty(documentType) || documentType == ObjectType)
            {
                return;
            }

            // ObjectType changes first; the header control and the UDF tab each receive the new
            // type before they are refilled.
            ObjectType = documentType;
            // The whole refill runs inside Freeze, which is released when the using block ends.
            using (Freeze())
            {
                HeaderUserControl.ObjectType = documentType;
                HeaderUserControl.Fill();
                ResultUserControl.SetSource(SelectFrom(documentType), documentType);
                UdfTab.ObjectType = documentType;
                UdfTab.Fill();
            }
        }

        protected override void Execute()
        {
            // The options of all tabs are gathered inside the lambda, when Run invokes it. The
            // four tabs, the UDF and advanced options and useTransactions are bundled into one
            // DocumentManagerSettings for the current object type.
            Run<int>(Translation.AreYouSureYouWantToUpdateTheDocuments + " ({0})?", (docEntries, useTransactions) => DocumentManagerController.Execute(docEntries,
                new DocumentManagerSettings(_headerTab.GetOptions(), _contentTab.GetOptions(), _logisticsTab.GetOptions(), _accountingTab.GetOptions(),
                    new ManagerSettingsUdf(UdfTab.GetOptions()), new SettingsAdvanced(AdvancedTab.GetOptions()), useTransactions), ObjectType), true);
        }

        protected override void FillTabs()
        {
            // The type combo gets its values from DocumentTypes and is then set to the current
            // ObjectType, so it shows the type the grid uses. The price list combo is filled
            // before base.FillTabs runs.
            ComboBoxes[ComboBoxDocumentType].SetValidValues(DocumentTypes());
            ComboBoxes[ComboBoxDocumentType].SetDatasourceValue(ObjectType);
            ComboBoxes[ComboBoxPriceList].SetValidValues(ValidValuesHelper.Common.Pricelists, true);
            base.FillTabs();
        }

        /// <summary>
        /// The key (DocEntry) and name (partner name) of the document type's header table.
        /// </summary>
        private static string SelectFrom(string documentType)
        {
            // The doubled braces survive string.Format as {0} and {1}. For a header table T the
            // result is T."DocEntry" AS {0}, T."CardName" AS {1} FROM T, with the column aliases
            // left for later formatting.
            return string.Format("{0}.\"DocEntry\" AS {{0}}, {0}.\"CardName\" AS {{1}} FROM {0}", SBO.ID.Table.GetFromObjectType(documentType));
        }

        /// <summary>
        /// The document types the controller handles, keyed by their object types.
        /// </summary>
        private static Dictionary<string, string> DocumentTypes()
        {
            // Keys are object types and values are captions, so the combo stores the object type
            // that ChangeDocumentType reads back; there are six sales and six purchase types.
            return new Dictionary<string, string>
            {
                {SBO.ID.ObjectType.Quotation, SboTranslation.SalesQuotation},
                {SBO.ID.ObjectType.Order, SboTranslation.SalesOrder},
                {SBO.ID.ObjectType.DeliveryNotes, SboTranslation.Delivery},
                {SBO.ID.ObjectType.DeliveryNoteReturns, SboTranslation.Return},
                {SBO.ID.ObjectType.Invoice, SboTranslation.ArInvoice},
                {SBO.ID.ObjectType.CreditMemo, SboTranslation.ArCreditMemo},
                {SBO.ID.ObjectType.PurchaseQuotation, Translation.PurchaseQuotation},
                {SBO.ID.ObjectType.PurchaseOrder, SboTranslation.PurchaseOrder},
                {SBO.ID.ObjectType.GoodsReceiptPo, SboTranslation.GoodsReceiptPo},
                {SBO.ID.ObjectType.GoodsReturns, SboTranslation.GoodsReturns},
                {SBO.ID.ObjectType.PurchaseInvoice, SboTranslation.ApInvoice},
                {SBO.ID.ObjectType.PurchaseCreditMemo, SboTranslation.ApCreditMemo}
            };
        }

        protected override void DesignItems(int specialPane)
        {
            // The type datasource holds up to 20 characters of object type; its caption and combo
            // are placed to the right of the header control's find button.
            UserDatasources.Add(UserDatasourceDocumentType, BoDataType.dt_SHORT_TEXT, 20);
            var documentTypeCaption = StaticTexts.Add(StaticTextDocumentType, Translation.DocumentType, 100);
            var documentType = ComboBoxes.Add(ComboBoxDocumentType, true, UserDatasourceDocumentType, 150);
            documentTypeCaption.PlaceRightTo(HeaderUserControl.ButtonFind);
            documentType.PlaceRightTo(documentTypeCaption);

            UserDatasources.Add(UserDatasourcePriceList, BoDataType.dt_SHORT_TEXT, 20);
            // The special pane stacks the close, cancel and reverse buttons and the price list
            // combo downward from position 410,100. The gross profit button sits to the right of
            // the combo whose value it uses.
            var buttonClose = Buttons.AddToPane(specialPane, ButtonClose, Translation.CloseSelectedDocuments, 250);
            var buttonCancel = Buttons.AddToPane(specialPane, ButtonCancel, Translation.CancelSelectedDocuments, 250);
            var buttonReverse = Buttons.AddToPane(specialPane, ButtonReverse, Translation.CreateReturnOrCreditNote, 250);
            var priceList = ComboBoxes.AddToPane(specialPane, ComboBoxPriceList, true, UserDatasourcePriceList, 250);
            var buttonGrossProfit = Buttons.AddToPane(specialPane, ButtonGrossProfit, Translation.UpdateGrossProfitBase, 250);
            buttonClose.Move(410, 100);
            buttonCancel.PlaceBelow(buttonClose);
            buttonReverse.PlaceBelow(buttonCancel);
            priceList.PlaceBelow(buttonReverse);
            buttonGrossProfit.PlaceRightTo(priceList);
        }
    }
}
