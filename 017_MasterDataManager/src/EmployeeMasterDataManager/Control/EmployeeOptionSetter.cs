/*
 * Writes every requested change from one EmployeeManagerSettings onto an EmployeesInfo object
 * before the caller saves it. The constructor builds each section setter once from the matching
 * settings section, so a single instance is reused for every employee in a batch. SetData calls
 * the section setters in a fixed order, tab by tab. The header, administration and finance setters
 * skip any field left at its do-not-change value. Only the membership step receives the result
 * collection, which is how per-employee errors from team handling reach
 * EmployeeManagerController.Execute.
 */
using System.Globalization;
using MasterDataManager.EmployeeMasterDataManager.Model;
using MasterDataManager.Shared.Control;
using SAPbobsCOM;
using MasterDataManager.Shared.Model;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeOptionSetter
    {
        /// <summary>
        /// One setter per settings section; they keep only the settings passed in and hold no
        /// per-employee state.
        /// </summary>
        private readonly EmployeeOptionSetterHeader _header;
        private readonly EmployeeOptionSetterAdministration _administration;
        private readonly EmployeeOptionSetterPersonal _personal;
        private readonly EmployeeOptionSetterFinance _finance;
        private readonly EmployeeOptionSetterUdf _udf;
        private readonly EmployeeOptionSetterMembership _membership;
        private readonly SetterAdvanced _advanced;

        /// <summary>
        /// Each section setter keeps the section object it is given, so later changes to the
        /// settings' Membership lists are seen by the membership setter.
        /// </summary>
        public EmployeeOptionSetter(EmployeeManagerSettings settings)
        {
            _header = new EmployeeOptionSetterHeader(settings.Header);
            _administration = new EmployeeOptionSetterAdministration(settings.Administration);
            _personal = new EmployeeOptionSetterPersonal(settings.Personal);
            _finance = new EmployeeOptionSetterFinance(settings.Finance);
            _udf = new EmployeeOptionSetterUdf(settings.Udf);
            _membership = new EmployeeOptionSetterMembership(settings.Membership);
            _advanced = new SetterAdvanced(settings.Advanced);
        }

        /// <summary>
        /// Only writes properties on emp and never saves it. After the advanced settings, the UDFs
        /// are set last, so if both touch the same property, the UDF value is the one kept.
        /// </summary>
        public void SetData(EmployeesInfo emp, ResultEntryCollection resultEntryCollection)
        {
            // Header Tab
            _header.SetActive(emp);
            _header.SetJobTitle(emp);
            _header.SetPosition(emp);
            _header.SetDepartment(emp);
            _header.SetBranch(emp);
            _header.SetManager(emp);

            // Administration Tab
            _administration.SetStartDate(emp);
            _administration.SetStatus(emp);
            _administration.SetTerminationDate(emp);
            _administration.SetTerminationReason(emp);

            // Personal Tab
            _personal.SetGender(emp);
            _personal.SetMaritalStatus(emp);
            _personal.SetCountryOfBirth(emp);
            _personal.SetCitizenship(emp);

            // Finance Tab
            _finance.SetSalary(emp);
            _finance.SetSalaryCurrency(emp);
            _finance.SetSalaryType(emp);
            _finance.SetEmployeeCost(emp);
            _finance.SetEmployeeCostCurrency(emp);
            _finance.SetEmployeeCostType(emp);

            // Membership
            _membership.SetRole(emp);
            // Receives the result collection so that team problems are recorded as errors. A
            // recorded error stops the caller from adding a success entry for this employee.
            _membership.SetTeam(emp, resultEntryCollection);

            // Advanced
            _advanced.SetAdvanced(emp, typeof (IEmployeesInfo), emp.EmployeeID.ToString(CultureInfo.InvariantCulture));

            // Set UDF fields
            _udf.SetUdfs(emp);
        }
    }
}
