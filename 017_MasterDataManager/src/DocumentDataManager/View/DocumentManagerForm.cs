using System;
using System.Collections.Generic;
using MasterDataManager.BusinessPartnerMasterDataManager.View;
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
    public class DocumentManagerForm : ModuleFormAdapterEx
    {
        public const string FormType = "BOY_81_DOCMDM";
        private const string FolderPrefix = "BOY_18";
        private const string StaticTextDocumentType = "BOY_D_S1";
        private const string ComboBoxDocumentType = "BOY_D_CB1";
        private const string UserDatasourceDocumentType = "BOY_D_U1";
        private const string ComboBoxPriceList = "BOY_D_CB2";
        private const string UserDatasourcePriceList = "BOY_D_U2";
        private const string ButtonClose = "BOY_131";
        private const string ButtonCancel = "BOY_132";
        private const string ButtonReverse = "BOY_133";
        private const string ButtonGrossProfit = "BOY_134";

        private struct Panelevel
        {
            public const int Header = 1;
            public const int Content = 2;
            public const int Logistics = 3;
            public const int Accounting = 4;
            public const int Udf = 5;
            public const int Advanced = 6;
            public const int Special = 7;
        }

        private readonly BusinessPartnerHeaderUserControl _headerUserControl;
        private readonly KeyNameResultUserControl _resultUserControl;
        private readonly FooterUserControl _footerUserControl;
        private readonly DocumentHeaderTab _headerTab;
        private readonly DocumentContentTab _contentTab;
        private readonly DocumentLogisticsTab _logisticsTab;
        private readonly DocumentAccountingTab _accountingTab;
        private readonly UdfTabUserControl _udfTab;
        private readonly AdvancedTabUserControl _advancedTab;
        private string _documentType = SBO.ID.ObjectType.Order;

        public DocumentManagerForm()
            : base(Translation.DocumentMasterDataManager, SAPbouiCOM.BoFormBorderStyle.fbs_FixedNoTitle, 1028, 540)
        {
            ConditionController.AddDefaultConditions();

            _headerUserControl = new BusinessPartnerHeaderUserControl(this, Find, _documentType);
            _footerUserControl = new FooterUserControl(this, Execute, ResetAllSettings);
            _resultUserControl = new KeyNameResultUserControl(this, SelectFrom(_documentType), _documentType, SboTranslation.Document, SboTranslation.BpName);
            _headerTab = new DocumentHeaderTab(this);
            _contentTab = new DocumentContentTab(this);
            _logisticsTab = new DocumentLogisticsTab(this);
            _accountingTab = new DocumentAccountingTab(this);
            _udfTab = new UdfTabUserControl(this, _documentType);
            _advancedTab = new AdvancedTabUserControl(this);

            B1UserControls.AddRange(new B1UserControl[] { _headerUserControl, _footerUserControl, _resultUserControl, _headerTab, _contentTab, _logisticsTab, _accountingTab, _udfTab, _advancedTab });

            DesignForm();

            using (Freeze())
            {
                AddEnviromentInformationToTitle();
                _resultUserControl.Format();
                _headerUserControl.Fill();
                ComboBoxes[ComboBoxDocumentType].SetValidValues(DocumentTypes());
                ComboBoxes[ComboBoxDocumentType].SetDatasourceValue(_documentType);
                ComboBoxes[ComboBoxPriceList].SetValidValues(ValidValuesHelper.Common.Pricelists, true);
                foreach (var tab in new OptionsTabUserControl[] { _headerTab, _contentTab, _logisticsTab, _accountingTab })
                {
                    tab.Fill();
                    tab.Reset();
                }
                _udfTab.Fill();
                _udfTab.Format();
                _advancedTab.Fill<IDocuments>();
                _advancedTab.Format();
                Folders[FolderPrefix + "_1"].Focus();
                PaneLevel = Panelevel.Header;
            }
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            pVal.HandleFolderPaneSwitch(this, FolderPrefix);
            if (pVal.IsComboSelect(ComboBoxDocumentType))
            {
                ChangeDocumentType();
            }
            else if (pVal.IsItemPressed(ButtonClose))
            {
                Run(Translation.AreYouSureYouWishToCloseTheSelectedDocuments, (docEntries, useTransactions) => DocumentManagerController.CloseSelectedDocuments(docEntries, useTransactions, _documentType));
            }
            else if (pVal.IsItemPressed(ButtonCancel))
            {
                Run(Translation.AreYouSureYouWantToCancel + " ({0})?", (docEntries, useTransactions) => DocumentManagerController.CancelSelectedDocuments(docEntries, useTransactions, _documentType));
            }
            else if (pVal.IsItemPressed(ButtonReverse))
            {
                Run(Translation.AreYouSureYouWishToCreateTheReversingDocuments, (docEntries, useTransactions) => DocumentManagerController.ReverseFromSelectedDocuments(docEntries, useTransactions, _documentType));
            }
            else if (pVal.IsItemPressed(ButtonGrossProfit))
            {
                var priceList = UserDatasources[UserDatasourcePriceList].ValueAsInteger;
                Run(Translation.AreYouSureYouWishToUpdateTheGrossProfitBase, (docEntries, useTransactions) => DocumentManagerController.UpdateGrossProfitListForSelectedDocuments(docEntries, priceList, useTransactions, _documentType));
            }
        }

        /// <summary>
        /// Conditions, result grid and user fields follow the chosen document type; the found
        /// documents of the former type are cleared.
        /// </summary>
        private void ChangeDocumentType()
        {
            var documentType = UserDatasources[UserDatasourceDocumentType].ValueAsString;
            if (string.IsNullOrEmpty(documentType) || documentType == _documentType)
            {
                return;
            }

            _documentType = documentType;
            using (Freeze())
            {
                _headerUserControl.ObjectType = documentType;
                _headerUserControl.Fill();
                _resultUserControl.SetSource(SelectFrom(documentType), documentType);
                _udfTab.ObjectType = documentType;
                _udfTab.Fill();
            }
        }

        private void Find()
        {
            _resultUserControl.Fill(_headerUserControl.EditTextConditionSql.ValueAsString, ResetAllSettings);
        }

        private void Execute()
        {
            var docEntries = _resultUserControl.GetSelectedPrimaryKeys<int>();
            if (docEntries.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NoDocumentsSelected);
                return;
            }

            if (!_udfTab.Validate() || !Notification.Prompt(Translation.AreYouSureYouWantToUpdateTheDocuments + " (" + docEntries.Count + ")?"))
            {
                return;
            }

            FeedbackController.UsageOfDocumentManager++;
            var settings = new DocumentManagerSettings(_headerTab.GetOptions(), _contentTab.GetOptions(), _logisticsTab.GetOptions(), _accountingTab.GetOptions(),
                new ManagerSettingsUdf(_udfTab.GetOptions()), new SettingsAdvanced(_advancedTab.GetOptions()), _footerUserControl.UseTansactions);
            ShowResult(DocumentManagerController.Execute(docEntries, settings, _documentType));
        }

        /// <summary>
        /// Runs one of the Special pane's actions on the ticked documents after the user agreed.
        /// </summary>
        private void Run(string question, Func<List<int>, bool, ResultEntryCollection> action)
        {
            var docEntries = _resultUserControl.GetSelectedPrimaryKeys<int>();
            if (docEntries.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NoDocumentsSelected);
                return;
            }

            if (!Notification.Prompt(string.Format(question, docEntries.Count)))
            {
                return;
            }

            FeedbackController.UsageOfDocumentManager++;
            ShowResult(action(docEntries, _footerUserControl.UseTansactions));
        }

        private void ShowResult(ResultEntryCollection result)
        {
            Notification.StatusbarClear();
            UpdateResultForm.OpenForm(result, _documentType);
        }

        private void ResetAllSettings()
        {
            using (Freeze())
            {
                foreach (var tab in new OptionsTabUserControl[] { _headerTab, _contentTab, _logisticsTab, _accountingTab })
                {
                    tab.Reset();
                }
                _udfTab.Reset();
                _advancedTab.Reset();
            }
        }

        /// <summary>
        /// The key (DocEntry) and name (partner name) of the document type's header table.
        /// </summary>
        private static string SelectFrom(string documentType)
        {
            return string.Format("{0}.\"DocEntry\" AS {{0}}, {0}.\"CardName\" AS {{1}} FROM {0}", SBO.ID.Table.GetFromObjectType(documentType));
        }

        /// <summary>
        /// The document types the controller handles, keyed by their object types.
        /// </summary>
        private static Dictionary<string, string> DocumentTypes()
        {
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

        private void DesignForm()
        {
            // As the item manager: the option tabs name their items while they design them, so
            // the form is always built from code.
            if (LoadedFromXml())
            {
                return;
            }

            _headerUserControl.Design(new B1UserControlPlacement(5, 5, 0));
            UserDatasources.Add(UserDatasourceDocumentType, BoDataType.dt_SHORT_TEXT, 20);
            var documentTypeCaption = StaticTexts.Add(StaticTextDocumentType, Translation.DocumentType, 100);
            var documentType = ComboBoxes.Add(ComboBoxDocumentType, true, UserDatasourceDocumentType, 150);
            documentTypeCaption.PlaceRightTo(_headerUserControl.ButtonFind);
            documentType.PlaceRightTo(documentTypeCaption);
            _resultUserControl.Design(new B1UserControlPlacement(5, 40, 0));
            _footerUserControl.Design(null);

            UserDatasources.Add(UserDatasourcePriceList, BoDataType.dt_SHORT_TEXT, 20);
            var buttonClose = Buttons.AddToPane(Panelevel.Special, ButtonClose, Translation.CloseSelectedDocuments, 250);
            var buttonCancel = Buttons.AddToPane(Panelevel.Special, ButtonCancel, Translation.CancelSelectedDocuments, 250);
            var buttonReverse = Buttons.AddToPane(Panelevel.Special, ButtonReverse, Translation.CreateReturnOrCreditNote, 250);
            var priceList = ComboBoxes.AddToPane(Panelevel.Special, ComboBoxPriceList, true, UserDatasourcePriceList, 250);
            var buttonGrossProfit = Buttons.AddToPane(Panelevel.Special, ButtonGrossProfit, Translation.UpdateGrossProfitBase, 250);

            var folderLabels = new Dictionary<int, string>
            {
                {Panelevel.Header, Translation.Header},
                {Panelevel.Content, Translation.Content},
                {Panelevel.Logistics, Translation.Logistics},
                {Panelevel.Accounting, Translation.Accounting},
                {Panelevel.Udf, SboTranslation.Udf},
                {Panelevel.Advanced, SboTranslation.Advanced},
                {Panelevel.Special, Translation.Special}
            };
            Folders.AddRangeEx(FolderPrefix, folderLabels, 635, 400, 370, 47);
            _headerTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Header));
            _contentTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Content));
            _logisticsTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Logistics));
            _accountingTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Accounting));
            _udfTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Udf, 610, 360));
            _advancedTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Advanced, 610, 360));
            buttonClose.Move(410, 100);
            buttonCancel.PlaceBelow(buttonClose);
            buttonReverse.PlaceBelow(buttonCancel);
            priceList.PlaceBelow(buttonReverse);
            buttonGrossProfit.PlaceRightTo(priceList);

            AddSupportForHebrewLanguage();
        }
    }
}
