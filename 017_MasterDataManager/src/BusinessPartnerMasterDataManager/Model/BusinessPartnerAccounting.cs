/*
 * Carries the accounting choices read from the accounting tab to the code that applies them to
 * partners. There are three combo values, whose defaults mean do not change, and, for each
 * account, a text followed by a Change flag. AccountingTabUserControl.GetOptions sets every
 * property, so the initial defaults matter only for an instance built some other way.
 */
namespace MasterDataManager.BusinessPartnerMasterDataManager.Model
{
    /// <summary>
    /// Accounting values to set on the selected partners; -999 and "X" leave a value unchanged,
    /// and an account is set (an empty one cleared) only when its Change flag is on.
    /// </summary>
    public class BusinessPartnerAccounting
    {
        /// <summary>
        /// -999 here and "X" for TaxGroup are the values the tab's reset puts into its combos, so
        /// an untouched combo still means do not change.
        /// </summary>
        public int BlockDunningLetters { get; set; } = -999;
        public int TaxStatus { get; set; } = -999;
        public string TaxGroup { get; set; } = "X";
        /// <summary>
        /// The tab fills each account text even when its flag is off (it is empty after a reset),
        /// so a consumer must test the flag rather than the text.
        /// </summary>
        public string DownPaymentClearingAcct { get; set; }
        public bool DownPaymentClearingAcctChange { get; set; }
        public string AccountReceivablePayableAcct { get; set; }
        public bool AccountReceivablePayableAcctChange { get; set; }
        public string DownPaymentAccount { get; set; }
        public bool DownPaymentAccountChange { get; set; }
        public string AssetsAccount { get; set; }
        public bool AssetsAccountChange { get; set; }
        public string UnpaidBillOfExchangeAccount { get; set; }
        public bool UnpaidBillOfExchangeAccountChange { get; set; }
        public string AssetsBillOfExchangeAccountPayable { get; set; }
        public bool AssetsBillOfExchangeAccountPayableChange { get; set; }
        public string BillOfExchangeAccountPayable { get; set; }
        public bool BillOfExchangeAccountPayableChange { get; set; }
        public string BillOfExchangeAccountReceivable { get; set; }
        public bool BillOfExchangeAccountReceivableChange { get; set; }
        public string BillOfExchangeDiscountedAccount { get; set; }
        public bool BillOfExchangeDiscountedAccountChange { get; set; }
        public string BillOfExchangeOnCollection { get; set; }
        public bool BillOfExchangeOnCollectionChange { get; set; }
        public string BillOfExchangePresentation { get; set; }
        public bool BillOfExchangePresentationChange { get; set; }
        public string DomesticAccount { get; set; }
        public bool DomesticAccountChange { get; set; }
        public string DoubtfulDebtsAccount { get; set; }
        public bool DoubtfulDebtsAccountChange { get; set; }
        public string ForeignAccount { get; set; }
        public bool ForeignAccountChange { get; set; }
    }
}
