using System.Collections.Generic;
using B1Print.LRF;

namespace B1Print.Control
{
    /// <summary>
    /// The orders an account balance can list its entries in, as valid values of the base
    /// configuration (U_BOY_DABSM).
    /// </summary>
    public static class AccountBalanceSortingMethodController
    {
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                { "0", Translation.PostingDate },
                { "1", Translation.DueDate },
                { "2", Translation.DocumentNumber }
            };
        }
    }
}
