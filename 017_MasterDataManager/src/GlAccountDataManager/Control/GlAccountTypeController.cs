/*
 * Builds the choice list for the G/L account type field, mapping three BoAccountTypes values to
 * translated labels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SAPbobsCOM;
using MasterDataManager.LRF;

namespace MasterDataManager.GlAccountDataManager.Control
{
    public static class GlAccountTypeController
    {
        public static Dictionary<string, string> ValidValues()
        {
            // Keys are the enum's integer value in invariant culture, so they match regardless of
            // regional settings and can be cast back to BoAccountTypes.
            return new Dictionary<string, string>() 
            { 
                { Convert.ToInt32(BoAccountTypes.at_Revenues).ToString(CultureInfo.InvariantCulture), Translation.Sales },
                { Convert.ToInt32(BoAccountTypes.at_Expenses).ToString(CultureInfo.InvariantCulture), Translation.Expenditure },
                { Convert.ToInt32(BoAccountTypes.at_Other).ToString(CultureInfo.InvariantCulture), Translation.Other }
            };
        }
    }
}
