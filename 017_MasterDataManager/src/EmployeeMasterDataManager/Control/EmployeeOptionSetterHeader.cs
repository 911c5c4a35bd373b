/*
 * Copies header values onto an employee. Active, position, department and branch are skipped when
 * they equal -999, while job title and manager are written only when their flag is set.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeOptionSetterHeader
    {
        private readonly EmployeeManagerSettingsHeader _header;
        public EmployeeOptionSetterHeader(EmployeeManagerSettingsHeader header)
        {
            _header = header;
        }

        /// <summary>
        /// The int is cast to BoYesNoEnum, so any value other than -999 must be one of that enum's
        /// integers.
        /// </summary>
        public void SetActive(EmployeesInfo emp)
        {
            // Do not change
            if (_header.Active != -999)
                // Static value
                emp.Active = (BoYesNoEnum)_header.Active;
        }

        /// <summary>
        /// Needs a flag because any string, including empty, is a valid job title.
        /// </summary>
        public void SetJobTitle(EmployeesInfo emp)
        {
            if (_header.JobTitleChange)  // Do not change first, if not changed
                emp.JobTitle = _header.JobTitle;
        }

        /// <summary>
        /// Position, department and branch are written as plain ints once they differ from -999.
        /// </summary>
        public void SetPosition(EmployeesInfo emp)
        {
            // Do not change
            if (_header.Position != -999)
                emp.Position = _header.Position;
        }

        public void SetDepartment(EmployeesInfo emp)
        {
            // Do not change
            if (_header.Department != -999)
                emp.Department = _header.Department;
        }

        public void SetBranch(EmployeesInfo emp)
        {
            // Do not change
            if (_header.Branch != -999)
                emp.Branch = _header.Branch;
        }

        /// <summary>
        /// Because a bool flag decides here rather than -999, a manager value of -999 would be
        /// written if ManagerChanged were true.
        /// </summary>
        public void SetManager(EmployeesInfo emp)
        {
            if (_header.ManagerChanged) // Do not change first, if not changed
                emp.Manager = _header.Manager;
        }
    }
}
