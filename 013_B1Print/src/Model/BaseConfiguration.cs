using SBO;

namespace B1Print.Model
{
    /// <summary>
    /// The base configuration of print and delivery (@BOY_85_BASECONFIG, one row "Setup").
    /// </summary>
    [B1Table("@BOY_85_BASECONFIG")]
    public class BaseConfiguration : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_USE_DEL_LOG")]
        public bool UseDeliveryLog { get; set; }
        [B1Field("U_BOY_ABPD")]
        public bool AccountBalancePreviewIsDefault { get; set; }
        /// <summary>
        /// Send through Outlook's newer API (Exchange 2013 compatible send).
        /// </summary>
        [B1Field("U_BOY_SEND_N_API")]
        public bool OutlookSendUsingNewApi { get; set; }
        [B1Field("U_BOY_DEFABA")]
        public int DefaultAccountBalanceAction { get; set; }
        [B1Field("U_BOY_DEFMD")]
        public int DefaultMassDeliveryAction { get; set; }
        [B1Field("U_BOY_DUNNING")]
        public int DefaultDunningAction { get; set; }
        [B1Field("U_BOY_DABSM")]
        public int AccountBalanceSortingMethod { get; set; }
        [B1Field("U_BOY_ABABD")]
        public int AccountBalanceAgeBy { get; set; }
        /// <summary>
        /// Documents may be printed in add or update mode when they are drafts.
        /// </summary>
        [B1Field("U_BOY_DRAFTPRT")]
        public bool AllowDraftPrinting { get; set; }
        /// <summary>
        /// Every e-mail goes to ForceEmail instead of its recipients (for tests of a setup).
        /// </summary>
        [B1Field("U_BOY_FORCE")]
        public bool ForceEmailEnabled { get; set; }
        [B1Field("U_BOY_FORCEMAIL")]
        public string ForceEmail { get; set; }
        /// <summary>
        /// Account balances carry the partner's bank information from the bank integration.
        /// </summary>
        [B1Field("U_BOY_BANKIN")]
        public bool UseBankInIntegration { get; set; }
        [B1Field("U_BOY_SHAREDIR")]
        public string SharedFolder { get; set; }
        [B1Field("U_BOY_SHOW_AB_BP")]
        public bool ShowAccountBalanceUnderBusinessPartners { get; set; }
        [B1Field("U_BOY_SHOW_MD_SO")]
        public bool ShowMassdeliveryUnderSalesOpportunities { get; set; }
        [B1Field("U_BOY_SHOW_MD_SAL")]
        public bool ShowMassDeliveryUnderSales { get; set; }
        [B1Field("U_BOY_SHOW_MD_PUR")]
        public bool ShowMassDeliveryUnderPurchase { get; set; }
        [B1Field("U_BOY_SHOW_MD_BAN")]
        public bool ShowMassDeliveryUnderBanking { get; set; }
        [B1Field("U_BOY_SHOW_MD_SER")]
        public bool ShowMassDeliveryUnderService { get; set; }
    }
}
