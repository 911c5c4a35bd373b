using System;
using B1Print.Model;

namespace B1Print.Control
{
    /// <summary>
    /// The partners' account balances. The account balance itself (form BOY_85_ACCTBAL) and its
    /// bank integration are not in the first commit.
    /// </summary>
    public static class AccountBalanceController
    {
        /// <summary>
        /// Fills the bank information of a partner's account balance when the bank integration is
        /// on; otherwise the data keeps its text. The integration is not in this build, so asking
        /// for it throws.
        /// </summary>
        public static void HandelBankInIntegration(bool useBankInIntegration, AccountBalanceData data, BusinessPartnerModel bp, AccountBalanceRunOptions runOptions)
        {
            if (useBankInIntegration)
            {
                throw new NotSupportedException("The bank integration of the account balance is not in this build");
            }
        }
    }
}
