/*
 * Applies a batch of field changes to employee records through the DI API, or deletes them, and
 * collects result entries describing what happened to each employee. Execute builds one
 * EmployeeOptionSetter from the settings and uses it to write the requested fields onto each
 * loaded record before calling Update. With transactions enabled, the whole batch runs in one
 * transaction that is committed only when no error was recorded. Otherwise every success entry is
 * tagged as rolled back and the transaction is rolled back. GetEmployeeName supplies the name
 * shown in result entries.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.DI;
using SBO.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using MasterDataManager.LRF;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeManagerController
    {
        /// <summary>
        /// Processes employees in list order and returns at least one entry per employee. Example
        /// with transactions on: ids 10, 11, 12 where only 11's Update fails gives success, error,
        /// success. The two successes are then tagged as rolled back, and nothing is committed.
        /// </summary>
        public static ResultEntryCollection Execute(List<int> selectedEmployees, EmployeeManagerSettings settings)
        {
            var resultEntryCollection = new ResultEntryCollection();

            if(settings.UseTransactions)
                Transactions.Start();

            try
            {
                // Get actions
                EmployeeOptionSetter actions = new EmployeeOptionSetter(settings);

                for (int i = 0; i < selectedEmployees.Count; i++)
                {
                    Notification.StatusbarWarning(string.Format(Translation.UpdatingEmployeesPleaseWait, i + 1, selectedEmployees.Count));

                    int employeeID = selectedEmployees[i];
                    // A null result counts as not found and is recorded as an error without
                    // restarting the transaction.
                    EmployeesInfo emp = B1BusinessObjects.EmployeesInfo.GetByKey(employeeID);

                    if (emp != null)
                    {
                        // Snapshot of the error count, so that errors added inside SetData (the
                        // membership setter receives the collection) and errors from Update are
                        // both caught below.
                        int errorsBefore = resultEntryCollection.CountError;
                        actions.SetData(emp, resultEntryCollection);
                        int result = emp.Update();
                        if (result != 0)
                        {
                            resultEntryCollection.Add(new ResultEntry(false, GetLastError.ErrorNumberAndDescription, emp.EmployeeID.ToString(),
                                GetEmployeeName(emp)));
                        }

                        // Any new error suppresses the success entry for this employee, even when
                        // Update returned 0.
                        if (resultEntryCollection.CountError > errorsBefore)
                        {
                            if (settings.UseTransactions)
                                Transactions.Start(); // Restart the transaction                    
                        }
                        else
                        {
                            resultEntryCollection.Add(new ResultEntry(true, Translation.ExecutedSuccessfully, emp.EmployeeID.ToString(), GetEmployeeName(emp)));
                        }
                    }
                    else
                    {
                        resultEntryCollection.Add(new ResultEntry(false, Translation.EmployeeNotFound, employeeID.ToString(), string.Empty));
                    }
                }

                // Commit changes (after it is called manually) if we use transactions
                if (settings.UseTransactions)
                {
                    // A single error anywhere in the batch discards every change, including those
                    // of employees reported as successful.
                    if (resultEntryCollection.CountError == 0)
                    {
                        Transactions.EndAndCommit();
                    }
                    else
                    {
                        // Mark successes as rolled back
                        foreach (var resultEntry in resultEntryCollection.Where(t => t.Success))
                        {
                            resultEntry.Note = resultEntry.Note + " (" + Translation.RollbackDueToTransaction + ")";
                        }

                        Transactions.EndAndRollback();
                    }
                }

                return resultEntryCollection; // Total return
            }
            catch
            {
                // An exception ends with a rollback and is rethrown, so the caller gets no result
                // collection in that case.
                Transactions.EndAndRollback();
                throw;
            }
        }

        /// <summary>
        /// Same flow and commit rule as Execute, but calls Remove instead of setting fields. Errors
        /// can only come from Remove or a missing record, so the restart sits directly in the
        /// failure branch.
        /// </summary>
        public static ResultEntryCollection DeleteSelectedEmployees(List<int> selectedEmployees, bool useTransactions)
        {
            var resultEntryCollection = new ResultEntryCollection();

            if(useTransactions)
                Transactions.Start();

            try
            {
                for (int i = 0; i < selectedEmployees.Count; i++)
                {
                    Notification.StatusbarWarning(string.Format(Translation.DeletingEmployeesPleaseWait, i + 1, selectedEmployees.Count));

                    int employeeID = selectedEmployees[i];
                    EmployeesInfo emp = B1BusinessObjects.EmployeesInfo.GetByKey(employeeID);

                    if (emp != null)
                    {
                        int result = emp.Remove();
                        if (result != 0)
                        {
                            resultEntryCollection.Add(new ResultEntry(false, GetLastError.ErrorNumberAndDescription, emp.EmployeeID.ToString(),
                                GetEmployeeName(emp)));

                            if (useTransactions)
                                Transactions.Start(); // Restart the transaction
                        }
                        else
                        {
                            resultEntryCollection.Add(new ResultEntry(true, Translation.ExecutedSuccessfully, emp.EmployeeID.ToString(), GetEmployeeName(emp)));
                        }
                    }
                    else
                    {
                        resultEntryCollection.Add(new ResultEntry(false, Translation.EmployeeNotFound, employeeID.ToString(), string.Empty));
                    }
                }

                // Commit changes (after it is called manually) if we use transactions
                if (useTransactions)
                {
                    if (resultEntryCollection.CountError == 0)
                    {
                        Transactions.EndAndCommit();
                    }
                    else
                    {
                        // Mark successes as rolled back
                        foreach (var resultEntry in resultEntryCollection.Where(result => result.Success))
                        {
                            resultEntry.Note = resultEntry.Note + " (" + Translation.RollbackDueToTransaction + ")";
                        }

                        Transactions.EndAndRollback();
                    }
                }

                return resultEntryCollection; // Total return
            }
            catch
            {
                Transactions.EndAndRollback();
                throw;
            }

        }

        /// <summary>
        /// Joins first, optional middle and last name with single spaces. For example, first A,
        /// middle empty, last C gives "A C", and with middle B it gives "A B C".
        /// </summary>
        public static string GetEmployeeName(EmployeesInfo emp)
        {
            string employeeName = "";
            if (!String.IsNullOrEmpty(emp.MiddleName))
            {
                employeeName = emp.FirstName + " " + emp.MiddleName + " " + emp.LastName;
            }
            else
            {
                employeeName = emp.FirstName + " " + emp.LastName;
            }
            return employeeName;
        }
    }
}
