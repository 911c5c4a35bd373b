/*
 * Builds the salary unit choices, keyed by each BoSalaryCostUnits member's integer as a string,
 * headed by the -999 do-not-change entry.
 */
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using MasterDataManager.LRF;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public static class EmployeeSalaryTypeController
    {
        public static Dictionary<string, string> GetEmployeeSalaryTypeAsValidValues()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Do not change
            dict.Add((-999).ToString(), Translation.DoNotChangeThisField);

            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Hour).ToString(), Translation.Hour);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Day).ToString(), Translation.Day);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Week).ToString(), Translation.Week);
            // Biweekly and semimonthly appear only in this list, not in the cost type list.
            // EmployeeOptionSetterFinance.SetSalaryType casts whichever key is chosen straight
            // back to BoSalaryCostUnits.
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Biweekly).ToString(), Translation.Biweekly);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Month).ToString(), Translation.Month);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Semimonthly).ToString(), Translation.Semimonthly);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Year).ToString(), Translation.Year);
            return dict;
        }
    }
}
