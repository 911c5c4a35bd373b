/*
 * Copies administration tab values onto an employee. The two dates are applied only when their
 * Changed flag is set, while status and termination reason are applied only when they differ from
 * -999.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeOptionSetterAdministration
    {
        private readonly EmployeeManagerSettingsAdministration _administration;

        public EmployeeOptionSetterAdministration(EmployeeManagerSettingsAdministration administration)
        {
            _administration = administration;
        }


        public void SetStartDate(EmployeesInfo emp)
        {
            // The date is used only through its flag, so StartDate is ignored whenever
            // StartDateChanged is false, whatever its value.
            if(_administration.StartDateChanged)
                emp.StartDate = _administration.StartDate;
        }

        public void SetStatus(EmployeesInfo emp)
        {
            // Any value other than -999 is written as the status code, with no further range check
            // here.
            if (_administration.Status != -999)
                emp.StatusCode = _administration.Status;
        }

        public void SetTerminationDate(EmployeesInfo emp)
        {
            if (_administration.TerminationDateChanged)
                emp.TerminationDate = _administration.TerminationDate;
        }

        public void SetTerminationReason(EmployeesInfo emp)
        {
            // The DI property is named TreminationReason, and that is the name this code assigns.
            if (_administration.TerminationReason != -999)
                emp.TreminationReason = _administration.TerminationReason;
        }
    }
}
