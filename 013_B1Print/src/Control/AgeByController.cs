using System.Collections.Generic;
using B1Print.LRF;

namespace B1Print.Control
{
    /// <summary>
    /// The dates an account balance can age its entries by, as valid values of the base
    /// configuration (U_BOY_ABABD).
    /// </summary>
    public static class AgeByController
    {
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                { "0", Translation.DueDate },
                { "1", Translation.PostingDate },
                { "2", Translation.DocumentDate }
            };
        }
    }
}
