/*
 * Builds the marital status choices, keyed by each BoMeritalStatuses member's integer as a string,
 * headed by a -999 entry labelled as do not change the field.
 */
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Linq;
using MasterDataManager.LRF;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public static class EmployeeMaritalStatusController
    {
        /// <summary>
        /// Returns the same key-to-label shape as the other list builders, although its name lacks
        /// the AsValidValues suffix.
        /// </summary>
        public static Dictionary<string, string> GetEmployeeMaritalStatus()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Do not change
            dict.Add((-999).ToString(), Translation.DoNotChangeThisField);
            
            dict.Add(Convert.ToInt32(BoMeritalStatuses.mt_Single).ToString(), Translation.Single);
            dict.Add(Convert.ToInt32(BoMeritalStatuses.mt_Married).ToString(), Translation.Married);
            dict.Add(Convert.ToInt32(BoMeritalStatuses.mt_Divorced).ToString(), Translation.Divorced);
            dict.Add(Convert.ToInt32(BoMeritalStatuses.mt_Widowed).ToString(), Translation.Widowed);
            return dict;
        }
    }
}
