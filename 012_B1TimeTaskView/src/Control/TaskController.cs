/*
 * Checks tasks and stores each one as a document of the task user object, with the allocated
 * employees as its child lines. ValidateTask looks up a lazily built set of "type|id|name" keys,
 * one per stored task, so a name already used on the same connected object is rejected.
 * AddTaskToUdo does not add to that set, so a caller that stores tasks and then validates more
 * must call RefreshCache in between for the new names to count. AddTaskToUdo reads ConnectedObject
 * and TaskType without checks, and ValidateTask is the step that requires both to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1TimeTask.LRF;
using B1TimeTask.Model;
using SBO.AddonLogic.LRF;
using SBO.DI;

namespace B1TimeTask.Control
{
    /// <summary>
    /// Checks and stores tasks in the task object (@BOY_38_TASK, the allocated employees as its
    /// lines). The names of the stored tasks per connected object are cached, so a name is not
    /// given twice on one object; RefreshCache reloads them after tasks were added.
    /// </summary>
    public static class TaskController
    {
        /// <summary>
        /// Null until the first duplicate check, and again after RefreshCache; it is static, so
        /// every caller shares the one set.
        /// </summary>
        private static HashSet<string> _storedTaskNames;

        /// <summary>
        /// The reasons the task cannot be stored, one a line, each naming the caption of its field;
        /// empty when the task is valid.
        /// </summary>
        public static string ValidateTask(Task task)
        {
            // Every failing check is collected rather than stopping at the first, so one message
            // lists all the problems together.
            var errors = new List<string>();
            // The duplicate check runs only for a non-empty name on a set connected object; a
            // missing object is reported by the separate check below.
            if (string.IsNullOrEmpty(task.Name))
            {
                errors.Add(string.Format(Translation.FieldIsMandatory, SboTranslation.Name));
            }
            else if (task.ConnectedObject != null && GetStoredTaskNames().Contains(StoredTaskKey(task.ConnectedObject, task.Name)))
            {
                // For example, a task "Install" on partner C100 gives the key "2|C100|Install".
                // HashSet<string> uses ordinal, case-sensitive comparison, so "install" would not
                // match it.
                errors.Add(string.Format(Translation.TaskNameAlreadyExists, SboTranslation.Name, task.Name, task.ConnectedObject.Id));
            }
            if (task.ConnectedObject == null)
            {
                errors.Add(Translation.NoConnectedObjectsSelected);
            }
            // DateTime.MinValue stands for no date chosen.
            if (task.StartDate == DateTime.MinValue)
            {
                errors.Add(string.Format(Translation.FieldIsMandatory, Translation.StartDate));
            }
            if (string.IsNullOrEmpty(task.ItemCode))
            {
                errors.Add(string.Format(Translation.FieldIsMandatory, SboTranslation.Item));
            }
            // A budget of zero passes; only negative hours are refused.
            if (task.BudgetHours < 0)
            {
                errors.Add(string.Format(Translation.FieldCannotBeNegative, Translation.BudgetHours));
            }
            if (task.TaskType == null)
            {
                errors.Add(string.Format(Translation.FieldIsMandatory, Translation.TaskType));
            }
            // A value of 0 or any other undefined value counts as nothing chosen. The else-if
            // chain reports at most one billing error.
            if (!Enum.IsDefined(typeof(BillingType), task.BillingType))
            {
                errors.Add(string.Format(Translation.FieldIsMandatory, Translation.BillingType));
            }
            else if (task.BillingType == BillingType.TimeAndMaterial && !Enum.IsDefined(typeof(BillingFormatType), task.BillingFormatType))
            {
                errors.Add(string.Format(Translation.FieldIsMandatory, Translation.BillingFormat));
            }
            else if (task.BillingType == BillingType.FixedPrice && (task.FixedPrice == null || task.FixedPrice.Price <= 0))
            {
                errors.Add(string.Format(Translation.FieldIsMandatory, Translation.FixedPrice));
            }
            // Joining an empty list gives an empty string, which callers read as a valid task.
            return string.Join(Environment.NewLine, errors);
        }

        /// <summary>
        /// Stores the task with its allocated employees and sets its Id to the new DocEntry.
        /// </summary>
        public static void AddTaskToUdo(Task task)
        {
            var udo = new B1UserObjectDocument(Tables.Task.Uid);
            udo["U_" + Tables.Task.Fields.Name].Value = task.Name;
            udo["U_" + Tables.Task.Fields.Description].Value = task.Description;
            udo["U_" + Tables.Task.Fields.StartDate].Value = task.StartDate;
            // A start date is always written, but an unset expected billing date leaves its field
            // empty.
            if (task.ExpectedBillingDate != DateTime.MinValue)
            {
                udo["U_" + Tables.Task.Fields.ExpectedBillingDate].Value = task.ExpectedBillingDate;
            }
            udo["U_" + Tables.Task.Fields.BudgetHours].Value = task.BudgetHours;
            udo["U_" + Tables.Task.Fields.ConnectedObjectType].Value = task.ConnectedObject.Type;
            udo["U_" + Tables.Task.Fields.ConnectedObjectId].Value = task.ConnectedObject.Id;
            udo["U_" + Tables.Task.Fields.CardCode].Value = task.ConnectedObject.CardCode;
            udo["U_" + Tables.Task.Fields.ItemCode].Value = task.ItemCode;
            // The fields are numbered 1 to 5, matching SetupFields, so Dimensions[0] goes to field
            // 1. A null dimension is stored as an empty string.
            for (var dimension = 1; dimension <= task.Dimensions.Length; dimension++)
            {
                udo["U_" + Tables.Task.Fields.DimensionPrefix + dimension].Value = task.Dimensions[dimension - 1] ?? string.Empty;
            }
            udo["U_" + Tables.Task.Fields.Project].Value = task.Project;
            udo["U_" + Tables.Task.Fields.TaskType].Value = task.TaskType.Code;
            udo["U_" + Tables.Task.Fields.InternalRemark].Value = task.InternalRemark;
            udo["U_" + Tables.Task.Fields.ExternalRemark].Value = task.ExternalRemark;
            udo["U_" + Tables.Task.Fields.BillingType].Value = (int)task.BillingType;
            // The format is written even for fixed-price tasks.
            udo["U_" + Tables.Task.Fields.BillingFormatType].Value = (int)task.BillingFormatType;
            // The price and currency are written only for fixed-price billing, which ValidateTask
            // requires to have a positive FixedPrice.
            if (task.BillingType == BillingType.FixedPrice)
            {
                udo["U_" + Tables.Task.Fields.FixedPrice].Value = task.FixedPrice.Price;
                udo["U_" + Tables.Task.Fields.FixedPriceCurrency].Value = task.FixedPrice.Currency.CurrencyCode;
            }
            udo["U_" + Tables.Task.Fields.Status].Value = (int)task.Status;
            udo["U_" + Tables.Task.Fields.Owner].Value = task.Owner.Id;
            udo["U_" + Tables.Task.Fields.TransportRegistration].Value = (int)task.TransportRegistration;
            udo["U_" + Tables.Task.Fields.TransportItemCode].Value = task.TransportItemCode;
            udo["U_" + Tables.Task.Fields.TransportTimeRegistration].Value = (int)task.TransportTimeRegistration;
            udo["U_" + Tables.Task.Fields.TransportTimeItemCode].Value = task.TransportTimeItemCode;

            // Each allocated employee becomes one child line, in list order; an empty list stores
            // a task without lines.
            var lines = udo.Childs[Tables.AllocatedEmployee.Uid].Lines;
            foreach (var allocatedEmployee in task.AllocatedEmployees)
            {
                var line = lines.Add();
                line["U_" + Tables.AllocatedEmployee.Fields.EmployeeId].Value = allocatedEmployee.Employee.Id;
                line["U_" + Tables.AllocatedEmployee.Fields.Hours].Value = allocatedEmployee.Hours;
            }

            // Add stores the header together with its lines, and the returned DocEntry becomes the
            // task's Id.
            task.Id = Convert.ToInt32(udo.Add().GetProperty("DocEntry"));
        }

        /// <summary>
        /// Drops the cached task names, so the next check reads the stored tasks again.
        /// </summary>
        public static void RefreshCache()
        {
            _storedTaskNames = null;
        }

        private static HashSet<string> GetStoredTaskNames()
        {
            if (_storedTaskNames == null)
            {
                // There is no filter, so every stored task is read. The SELECT aliases must match
                // the column names read in the projection below.
                var sql = string.Format("SELECT U_{0} AS Type, U_{1} AS Id, U_{2} AS Name FROM [@{3}]", Tables.Task.Fields.ConnectedObjectType,
                                        Tables.Task.Fields.ConnectedObjectId, Tables.Task.Fields.Name, Tables.Task.Uid);
                _storedTaskNames = new HashSet<string>(new B1RecordsetCommand(sql).Execute().Rows
                    .Select(row => row.GetValueAsString("Type") + "|" + row.GetValueAsString("Id") + "|" + row.GetValueAsString("Name")));
            }
            return _storedTaskNames;
        }

        /// <summary>
        /// This must build exactly the format used in GetStoredTaskNames; any difference would make
        /// duplicates go undetected.
        /// </summary>
        private static string StoredTaskKey(ConnectedObject connectedObject, string name)
        {
            return connectedObject.Type + "|" + connectedObject.Id + "|" + name;
        }
    }
}
