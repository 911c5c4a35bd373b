using System.Collections.Generic;
using B1TimeTask.LRF;
using B1TimeTask.Model;
using SBO.DI;

namespace B1TimeTask.Control
{
    /// <summary>
    /// The objects a task can be connected to: business partners ("2") and sales orders ("17").
    /// </summary>
    public static class ConnectedObjectController
    {
        public static Dictionary<string, string> GetConnectedObjectsAsValidValues()
        {
            return new Dictionary<string, string>
                       {
                           { "2", Translation.BusinessPartner },
                           { "17", Translation.SalesOrder }
                       };
        }

        /// <summary>
        /// The partner of the given CardCode, or the sales order of the given DocEntry with its
        /// partner; null when there is none.
        /// </summary>
        public static ConnectedObject GetConnectedObject(string type, string key)
        {
            B1RecordsetCommand command;
            switch (type)
            {
                case "2":
                    command = new B1RecordsetCommand("SELECT CardCode AS Id, CardCode, CardName FROM OCRD WHERE CardCode = @Key");
                    command.AddParameter("@Key", key ?? string.Empty);
                    break;
                case "17":
                    int docEntry;
                    if (!int.TryParse(key, out docEntry))
                    {
                        return null;
                    }
                    command = new B1RecordsetCommand("SELECT DocEntry AS Id, CardCode, CardName FROM ORDR WHERE DocEntry = @Key");
                    command.AddParameter("@Key", docEntry);
                    break;
                default:
                    return null;
            }

            foreach (B1RecordsetRow row in command.Execute().Rows)
            {
                return new ConnectedObject(type, row.GetValueAsString("Id"), row.GetValueAsString("CardCode"), row.GetValueAsString("CardName"));
            }
            return null;
        }
    }

    public static class EmployeeController
    {
        /// <summary>
        /// The employee of the given id from the employee master data.
        /// </summary>
        /// <exception cref="EmployeeNotFoundException">No employee has the id.</exception>
        public static Employee GetEmployeeById(int id)
        {
            var command = new B1RecordsetCommand("SELECT empID, firstName, lastName FROM OHEM WHERE empID = @Id");
            command.AddParameter("@Id", id);
            foreach (B1RecordsetRow row in command.Execute().Rows)
            {
                return new Employee(row.GetValueAsInteger("empID"), (row.GetValueAsString("firstName") + " " + row.GetValueAsString("lastName")).Trim());
            }
            throw new EmployeeNotFoundException(id.ToString());
        }
    }

    public static class TaskTypeController
    {
        /// <summary>
        /// The task types as code and name, ordered by name.
        /// </summary>
        public static Dictionary<string, string> GetTaskTypesAsValidValues()
        {
            var validValues = new Dictionary<string, string>();
            foreach (B1RecordsetRow row in new B1RecordsetCommand("SELECT Code, Name FROM [@" + Tables.TaskType.Uid + "] ORDER BY Name").Execute().Rows)
            {
                validValues[row.GetValueAsString("Code")] = row.GetValueAsString("Name");
            }
            return validValues;
        }

        /// <summary>
        /// The task type of the given code, or null when there is none.
        /// </summary>
        public static TaskType GetTaskTypeByCode(string code)
        {
            var command = new B1RecordsetCommand("SELECT Code, Name FROM [@" + Tables.TaskType.Uid + "] WHERE Code = @Code");
            command.AddParameter("@Code", code);
            foreach (B1RecordsetRow row in command.Execute().Rows)
            {
                return new TaskType(row.GetValueAsString("Code"), row.GetValueAsString("Name"));
            }
            return null;
        }
    }

    public static class TaskStatusController
    {
        /// <summary>
        /// The status a new task starts in.
        /// </summary>
        public static TaskStatus GetDefaultOpenTaskStatus()
        {
            return TaskStatus.Open;
        }
    }

    public static class BillingTypeController
    {
        /// <summary>
        /// The billing types as value and text (the name is spelled as its caller calls it).
        /// </summary>
        public static Dictionary<string, string> GetBilligTypesAsValidValues()
        {
            return new Dictionary<string, string>
                       {
                           { ((int)BillingType.TimeAndMaterial).ToString(), Translation.TimeAndMaterial },
                           { ((int)BillingType.FixedPrice).ToString(), Translation.FixedPrice }
                       };
        }
    }

    public static class InvoiceFormatTypeController
    {
        /// <summary>
        /// The billing formats as value and text.
        /// </summary>
        public static Dictionary<string, string> GetInvoiceFormatTypesAsValidValues()
        {
            return new Dictionary<string, string>
                       {
                           { ((int)BillingFormatType.Summarized).ToString(), Translation.Summarized },
                           { ((int)BillingFormatType.PerEmployee).ToString(), Translation.PerEmployee },
                           { ((int)BillingFormatType.Detailed).ToString(), Translation.Detailed }
                       };
        }
    }
}
