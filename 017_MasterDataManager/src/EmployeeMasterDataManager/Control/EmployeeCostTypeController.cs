/*
 * Builds the choices for the employee cost unit field. Each key is a BoSalaryCostUnits member's
 * integer as a string, and a leading -999 entry is the value
 * EmployeeOptionSetterFinance.SetEmployeeCostType skips as "leave unchanged".
 */
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using MasterDataManager.LRF;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public static class EmployeeCostTypeController
    {
        public static Dictionary<string, string> GetEmployeCostTypeAsValidValues()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Do not change
            dict.Add((-999).ToString(), Translation.DoNotChangeThisField);

            // Only five units are offered here, while the salary type list also offers biweekly
            // and semimonthly.
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Hour).ToString(), Translation.Hour);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Day).ToString(), Translation.Day);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Week).ToString(), Translation.Week);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Month).ToString(), Translation.Month);
            dict.Add(Convert.ToInt32(BoSalaryCostUnits.cu_Year).ToString(), Translation.Year);
            return dict;
        }
    }
}
