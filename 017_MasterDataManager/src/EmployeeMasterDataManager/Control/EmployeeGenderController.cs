/*
 * Builds the gender choices, keyed by each BoGenderTypes member's integer as a string, plus a -999
 * entry labelled as do not change the field.
 */
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using MasterDataManager.LRF;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public static class EmployeeGenderController
    {
        public static Dictionary<string, string> GetEmployeeGenderAsValidValues()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Do not change
            dict.Add((-999).ToString(), Translation.DoNotChangeThisField);

            dict.Add(Convert.ToInt32(BoGenderTypes.gt_Female).ToString(), Translation.Female);
            dict.Add(Convert.ToInt32(BoGenderTypes.gt_Male).ToString(), Translation.Male);
            return dict;
        }
    }
}
