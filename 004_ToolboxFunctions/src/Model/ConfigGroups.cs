/*
 * Maps the toolbox configuration's switches and settings, one class per tab of the configuration
 * form, onto columns of the single "Setup" row of @BOY_TOOLBOX_CONFIG. Config holds one instance
 * of each class as a B1SubObject, and each property names its U_ column through B1Field. Config's
 * constructor creates all five groups. A new Config, including the fallback in
 * ConfigController.GetConfiguration, therefore has each group's bools false and strings null.
 */
using SBO;

namespace Toolbox.Model
{
    /// <summary>
    /// Usability tab.
    /// </summary>
    [B1Table("@BOY_TOOLBOX_CONFIG")]
    public class UsabilityConfig
    {
        [B1Field("U_BOY_ARROW")]
        public bool UseArrowKeyNavigationOnPrompts { get; set; }
    }

    /// <summary>
    /// Documents tab.
    /// </summary>
    [B1Table("@BOY_TOOLBOX_CONFIG")]
    public class DocumentsConfig
    {
        [B1Field("U_BOY_LINES")]
        public bool UseLineSearch { get; set; }

        [B1Field("U_BOY_OPENUP")]
        public bool UseUpdateOpenItems { get; set; }

        [B1Field("U_BOY_DOCSIN")]
        public bool UseStartInName { get; set; }
    }

    /// <summary>
    /// Business partners tab.
    /// </summary>
    [B1Table("@BOY_TOOLBOX_CONFIG")]
    public class BusinessPartnerConfig
    {
        [B1Field("U_BOY_PWGEN")]
        public bool UsePasswordGenerator { get; set; }

        [B1Field("U_BOY_PWBTN")]
        public bool PasswordGeneratorButton { get; set; }

        /// <summary>
        /// On its own this int would start at 0, but Config's constructor sets it to
        /// DefaultPasswordLength, which is 8.
        /// </summary>
        [B1Field("U_BOY_PWLEN")]
        public int PasswordGeneratorLenght { get; set; }

        [B1Field("U_BOY_PAYTRM")]
        public bool UseUpdatePaymentTerm { get; set; }

        /// <summary>
        /// DocumentsConfig and BankingConfig have a property of the same name, each bound to its
        /// own column (U_BOY_DOCSIN, U_BOY_BPSIN, U_BOY_PAYSIN), so the three switches are stored
        /// apart.
        /// </summary>
        [B1Field("U_BOY_BPSIN")]
        public bool UseStartInName { get; set; }
    }

    /// <summary>
    /// Banking tab: default payment means of incoming (In) and outgoing (Out) payments.
    /// </summary>
    [B1Table("@BOY_TOOLBOX_CONFIG")]
    public class BankingConfig
    {
        /// <summary>
        /// The In settings here and the Out settings below mirror each other column by column, PMIN
        /// to PMOUT.
        /// </summary>
        [B1Field("U_BOY_PMIN")]
        public bool UsePaymentMeansInConfig { get; set; }

        [B1Field("U_BOY_PMINTAB")]
        public string PaymentMeansInDefaultTab { get; set; }

        [B1Field("U_BOY_PMINACT")]
        public string PaymentMeansInDefaultAccount { get; set; }

        [B1Field("U_BOY_PMINSUM")]
        public bool UseAutomaticTransferSumIn { get; set; }

        [B1Field("U_BOY_PMOUT")]
        public bool UsePaymentMeansOutConfig { get; set; }

        [B1Field("U_BOY_PMOUTTAB")]
        public string PaymentMeansOutDefaultTab { get; set; }

        [B1Field("U_BOY_PMOUTACT")]
        public string PaymentMeansOutDefaultAccount { get; set; }

        [B1Field("U_BOY_PMOUTSUM")]
        public bool UseAutomaticTransferSumOut { get; set; }

        [B1Field("U_BOY_PAYSIN")]
        public bool UseStartInName { get; set; }
    }

    /// <summary>
    /// Item master data tab.
    /// </summary>
    [B1Table("@BOY_TOOLBOX_CONFIG")]
    public class ItemsConfig
    {
        [B1Field("U_BOY_DIMS")]
        public bool UseSaleToPurchaseDimensions { get; set; }

        [B1Field("U_BOY_ITMSIN")]
        public bool UseStartInDescription { get; set; }
    }
}
