/*
 * Copies finance tab values onto an employee, using a different leave-unchanged rule per kind of
 * field. Salary and cost amounts need their Changed flag, currencies are skipped when the string
 * is "X", and the two unit fields are skipped at -999.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeOptionSetterFinance
    {
        private readonly EmployeeManagerSettingsFinance _finance;
        public EmployeeOptionSetterFinance(EmployeeManagerSettingsFinance finance)
        {
            _finance = finance;
        }

        /// <summary>
        /// Needs the flag because any double, including 0, is a valid amount and is written when
        /// SalaryChanged is true.
        /// </summary>
        public void SetSalary(EmployeesInfo emp)
        {
            if(_finance.SalaryChanged)
                emp.Salary = _finance.Salary;
        }

        public void SetSalaryCurrency(EmployeesInfo emp)
        {
            // Any string other than "X", including an empty string or null, is assigned as the
            // salary currency.
            if(_finance.SalaryCurrency != "X")
                emp.SalaryCurrency = _finance.SalaryCurrency;
        }

        /// <summary>
        /// The int is cast straight to BoSalaryCostUnits, so it must be one of the keys offered by
        /// EmployeeSalaryTypeController, such as the integer of cu_Biweekly.
        /// </summary>
        public void SetSalaryType(EmployeesInfo emp)
        {
            // Do not change
            if (_finance.SalaryType != -999)
                // Static value
                emp.SalaryUnit = (BoSalaryCostUnits)_finance.SalaryType;
        }

        public void SetEmployeeCost(EmployeesInfo emp)
        {
            if(_finance.EmployeeCostChanged)
                emp.EmployeeCosts = _finance.EmployeeCost;
        }

        public void SetEmployeeCostCurrency(EmployeesInfo emp)
        {
            if(_finance.EmployeeCostCurrency != "X")
                emp.EmployeeCostsCurrency = _finance.EmployeeCostCurrency;
        }

        /// <summary>
        /// The cast value comes from the cost type list, which offers fewer units than the salary
        /// type list.
        /// </summary>
        public void SetEmployeeCostType(EmployeesInfo emp)
        {
            // Do not change
            if (_finance.EmployeeCostType != -999)
                // Static value
                emp.EmployeeCostUnit = (BoSalaryCostUnits)_finance.EmployeeCostType;
        }
    }
}
