/*
 * Builds the accounting tab's options and reads them into a BusinessPartnerAccounting. AddOptions
 * registers one yes/no combo, two combos with a do-not-change entry, and fourteen account values
 * with change boxes, through the helpers of OptionsTabUserControl. Each helper returns the uid of
 * a user data source, which the fields keep. GetOptions reads those data sources back: combos as
 * integer or text, and accounts as text plus the state of their change box.
 */
using System.Collections.Generic;
using System.Globalization;
using MasterDataManager.BusinessPartnerMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
    /// <summary>
    /// Accounting tab: dunning block, tax status and group, the control account and the
    /// additional accounts of each type.
    /// </summary>
    public class AccountingTabUserControl : OptionsTabUserControl, IOptionsTab<BusinessPartnerAccounting>
    {
        /// <summary>
        /// Data-source uids returned by the Add calls. They stay null until AddOptions has run,
        /// from Design or from Fill, and GetOptions needs them set.
        /// </summary>
        private string _blockDunning, _taxStatus, _taxGroup, _controlAccount, _downPaymentClearing, _downPayment, _assets, _unpaidBoe,
            _assetsBoePayable, _boePayable, _boeReceivable, _boeDiscounted, _boeOnCollection, _boePresentation, _domestic, _doubtfulDebts, _foreign;

        public AccountingTabUserControl(B1Form form)
            : base(form, "BOY_AC")
        { }

        /// <summary>
        /// The call order fixes each uid. _blockDunning is BOY_AC1U, and _controlAccount, as the
        /// fourth call, is BOY_AC4U with its change box in BOY_AC4K. Reordering the calls moves
        /// values between data sources.
        /// </summary>
        protected override void AddOptions(int paneLevel)
        {
            _blockDunning = AddYesNo(paneLevel, Translation.BlockDunningLetters);
            // The keys are the BoVatStatus members' integer values as invariant text. With
            // integerKeys true, the do-not-change entry and the reset use the integer -999. The
            // dictionary is built each time Fill runs.
            _taxStatus = AddCombo(paneLevel, Translation.TaxStatus, () => new Dictionary<string, string>
            {
                { ((int)BoVatStatus.vLiable).ToString(CultureInfo.InvariantCulture), Translation.Liable },
                { ((int)BoVatStatus.vExempted).ToString(CultureInfo.InvariantCulture), Translation.Exempt }
            }, true);
            // Tax group keys are strings, so this combo's do-not-change value is the string "X",
            // and GetOptions reads it with Text.
            _taxGroup = AddCombo(paneLevel, Translation.TaxGroup, () => ValidValuesHelper.Common.TaxGroupsSales, false);
            // Each AddValue adds a text box of up to 254 characters plus a change box. Changed
            // reads the box by swapping the trailing U of the uid for K.
            _controlAccount = AddValue(paneLevel, Translation.AccountsReceivablePayable);
            _downPaymentClearing = AddValue(paneLevel, Translation.DownPaymentClearingAccount);
            _downPayment = AddValue(paneLevel, Translation.DownPaymentAccount);
            _assets = AddValue(paneLevel, Translation.AssetsAccount);
            _unpaidBoe = AddValue(paneLevel, Translation.UnpaidBillOfExchangeAccount);
            _assetsBoePayable = AddValue(paneLevel, Translation.BillOfExchangeOnClearanceAccount);
            _boePayable = AddValue(paneLevel, Translation.BillOfExchangePayable);
            _boeReceivable = AddValue(paneLevel, Translation.BillOfExchangeReceivable);
            _boeDiscounted = AddValue(paneLevel, Translation.DiscountedBillOfExchange);
            _boeOnCollection = AddValue(paneLevel, Translation.BillOfExchangeOnCollection);
            _boePresentation = AddValue(paneLevel, Translation.BillOfExchangePresentation);
            _domestic = AddValue(paneLevel, Translation.DomesticVatControlAccount);
            _doubtfulDebts = AddValue(paneLevel, Translation.DoubtfulDebtsAccount);
            _foreign = AddValue(paneLevel, Translation.ForeignVatControlAccount);
        }

        /// <summary>
        /// After Reset, an untouched tab yields -999 for both integer combos, "X" for the tax
        /// group, and empty account texts with every flag false.
        /// </summary>
        public BusinessPartnerAccounting GetOptions()
        {
            return new BusinessPartnerAccounting
            {
                BlockDunningLetters = Integer(_blockDunning),
                TaxStatus = Integer(_taxStatus),
                TaxGroup = Text(_taxGroup),
                AccountReceivablePayableAcct = Text(_controlAccount), AccountReceivablePayableAcctChange = Changed(_controlAccount),
                DownPaymentClearingAcct = Text(_downPaymentClearing), DownPaymentClearingAcctChange = Changed(_downPaymentClearing),
                DownPaymentAccount = Text(_downPayment), DownPaymentAccountChange = Changed(_downPayment),
                AssetsAccount = Text(_assets), AssetsAccountChange = Changed(_assets),
                UnpaidBillOfExchangeAccount = Text(_unpaidBoe), UnpaidBillOfExchangeAccountChange = Changed(_unpaidBoe),
                AssetsBillOfExchangeAccountPayable = Text(_assetsBoePayable), AssetsBillOfExchangeAccountPayableChange = Changed(_assetsBoePayable),
                BillOfExchangeAccountPayable = Text(_boePayable), BillOfExchangeAccountPayableChange = Changed(_boePayable),
                BillOfExchangeAccountReceivable = Text(_boeReceivable), BillOfExchangeAccountReceivableChange = Changed(_boeReceivable),
                BillOfExchangeDiscountedAccount = Text(_boeDiscounted), BillOfExchangeDiscountedAccountChange = Changed(_boeDiscounted),
                BillOfExchangeOnCollection = Text(_boeOnCollection), BillOfExchangeOnCollectionChange = Changed(_boeOnCollection),
                BillOfExchangePresentation = Text(_boePresentation), BillOfExchangePresentationChange = Changed(_boePresentation),
                DomesticAccount = Text(_domestic), DomesticAccountChange = Changed(_domestic),
                DoubtfulDebtsAccount = Text(_doubtfulDebts), DoubtfulDebtsAccountChange = Changed(_doubtfulDebts),
                ForeignAccount = Text(_foreign), ForeignAccountChange = Changed(_foreign)
            };
        }
    }
}
