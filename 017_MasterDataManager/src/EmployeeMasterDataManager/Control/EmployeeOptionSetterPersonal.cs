/*
 * Copies optional personal attributes from the settings onto an employee record. A setting equal
 * to its "no change" marker leaves the employee's field as it is: -999 for the numeric fields and
 * "X" for the country codes.
 */
namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    using MasterDataManager.EmployeeMasterDataManager.Model;
    using SAPbobsCOM;

    public class EmployeeOptionSetterPersonal
    {
        private readonly EmployeeManagerSettingsPersonal _personal;
        public EmployeeOptionSetterPersonal(EmployeeManagerSettingsPersonal personal)
        {
            this._personal = personal;
        }

        public void SetGender(EmployeesInfo emp)
        {
            if (this._personal.Gender != -999)
            {
                // The stored integer is cast straight to the SDK enum, so it must hold a valid
                // enum value.
                emp.Gender = (BoGenderTypes)this._personal.Gender;
            }
        }

        public void SetMaritalStatus(EmployeesInfo emp)
        {
            if (this._personal.MaritalStatus != -999)
            {
                emp.MartialStatus = (BoMeritalStatuses)this._personal.MaritalStatus;
            }
        }

        public void SetCountryOfBirth(EmployeesInfo emp)
        {
            // The comparison is case-sensitive, so only an exact "X" skips the assignment.
            if (this._personal.CountryOfBirth != "X")
            {
                emp.CountryOfBirth = this._personal.CountryOfBirth;
            }
        }

        public void SetCitizenship(EmployeesInfo emp)
        {
            if (this._personal.Citizenship != "X")
            {
                emp.CitizenshipCountryCode = this._personal.Citizenship;
            }
        }
    }
}
