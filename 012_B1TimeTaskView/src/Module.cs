/*
 * Declares the task's stored structures and puts the task wizard into the menu. The task table is
 * a document table, the allocated-employee table is its lines table, and the task-type table
 * stands alone; SetupUDO joins the first two into one object, which AddTaskToUdo fills. Each Setup
 * override calls its base first and passes metadataChanges by ref to every Add. SetupMenuItems and
 * RemoveMenuItems both branch on ModuleLicenseCheck, so they pick the same menu id to add and to
 * remove.
 */
using B1TimeTask.LRF;
using B1TimeTask.View;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;
using SBO.UI;

namespace B1TimeTask
{
    /// <summary>
    /// B1 Time Task: tasks that employees register time against. Config creates it licence-gated
    /// by product BOY_38_B1TT. Its task-creation wizard is registered automatically from the View
    /// namespace; the module sets up the task object and the task types, and the wizard's menu entry.
    /// </summary>
    public class Module : ModuleAdapter
    {
        /// <summary>
        /// This menu id is used both to add the header and to remove it, so the two must stay
        /// equal.
        /// </summary>
        private const string MenuHeader = "BOY_38_B1TT";

        public Module(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// The wizard gets the item events of its own form only; menu events reach every module.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            // Keying these events to the wizard's form type limits what the module receives to
            // that one form.
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, TaskWizardForm.FormType);
            EventFilter.Add(BoEventTypes.et_CHOOSE_FROM_LIST, TaskWizardForm.FormType);
            EventFilter.Add(BoEventTypes.et_COMBO_SELECT, TaskWizardForm.FormType);
            return EventFilter;
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);

            // The task and employee tables are linked as object and lines in SetupUDO. The
            // task-type table has no object and is read by SQL in TaskTypeController.
            UserDefinedTables.Add(Tables.Task.Uid, "B1TT: Tasks", BoUTBTableType.bott_Document, ref metadataChanges);
            UserDefinedTables.Add(Tables.AllocatedEmployee.Uid, "B1TT: Task employees", BoUTBTableType.bott_DocumentLines, ref metadataChanges);
            UserDefinedTables.Add(Tables.TaskType.Uid, "B1TT: Task types", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);

            const string task = Tables.Task.Uid;
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.Name, "Name", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.Description, "Description", 100, ref metadataChanges);
            UserDefinedFields.AddDate(task, Tables.Task.Fields.StartDate, "Start date", ref metadataChanges);
            UserDefinedFields.AddDate(task, Tables.Task.Fields.ExpectedBillingDate, "Expected billing date", ref metadataChanges);
            UserDefinedFields.AddQuantity(task, Tables.Task.Fields.BudgetHours, "Budget hours", ref metadataChanges);
            // The type field holds "2" or "17". The object field holds a partner's CardCode or an
            // order's DocEntry as text, in up to 20 characters.
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.ConnectedObjectType, "Connected object type", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.ConnectedObjectId, "Connected object", 20, ref metadataChanges);
            // Holds the CardCode of the connected object's partner, in up to 15 characters.
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.CardCode, "BP code", 15, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.ItemCode, "Item", 50, ref metadataChanges);
            // Creates fields named DimensionPrefix plus 1 to 5, each up to 8 characters, matching
            // the write loop in AddTaskToUdo.
            for (var dimension = 1; dimension <= 5; dimension++)
            {
                UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.DimensionPrefix + dimension, "Dimension " + dimension, 8, ref metadataChanges);
            }
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.Project, "Project", 20, ref metadataChanges);
            // Stores the Code of a row in the task-type table.
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.TaskType, "Task type", 8, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.InternalRemark, "Internal remark", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.ExternalRemark, "External remark", 254, ref metadataChanges);
            // The enum fields hold the members' integer values, which AddTaskToUdo writes as ints.
            UserDefinedFields.AddNumeric(task, Tables.Task.Fields.BillingType, "Billing type", 6, ref metadataChanges);
            UserDefinedFields.AddNumeric(task, Tables.Task.Fields.BillingFormatType, "Billing format", 6, ref metadataChanges);
            UserDefinedFields.AddPrice(task, Tables.Task.Fields.FixedPrice, "Fixed price", ref metadataChanges);
            // A three-character currency code that belongs with the fixed price.
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.FixedPriceCurrency, "Fixed price currency", 3, ref metadataChanges);
            UserDefinedFields.AddNumeric(task, Tables.Task.Fields.Status, "Status", 6, ref metadataChanges);
            UserDefinedFields.AddNumeric(task, Tables.Task.Fields.Owner, "Owner", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric(task, Tables.Task.Fields.TransportRegistration, "Transport registration", 6, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.TransportItemCode, "Transport item", 50, ref metadataChanges);
            UserDefinedFields.AddNumeric(task, Tables.Task.Fields.TransportTimeRegistration, "Transport time registration", 6, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(task, Tables.Task.Fields.TransportTimeItemCode, "Transport time item", 50, ref metadataChanges);

            // Each line stores an employee id and its planned hours.
            UserDefinedFields.AddNumeric(Tables.AllocatedEmployee.Uid, Tables.AllocatedEmployee.Fields.EmployeeId, "Employee", 11, ref metadataChanges);
            UserDefinedFields.AddQuantity(Tables.AllocatedEmployee.Uid, Tables.AllocatedEmployee.Fields.Hours, "Hours", ref metadataChanges);
        }

        /// <summary>
        /// The task object owns the task table with the allocated employees as its lines; tasks
        /// are found by name and business partner.
        /// </summary>
        public override void SetupUDO(ref bool metadataChanges)
        {
            base.SetupUDO(ref metadataChanges);

            // Tasks can be looked up by DocEntry, by name and by partner code.
            var findFields = new UserDefinedObjectsSearchFields
                                 {
                                     { "DocEntry", "DocEntry" },
                                     { "U_" + Tables.Task.Fields.Name, "Name" },
                                     { "U_" + Tables.Task.Fields.CardCode, "BP code" }
                                 };
            var lines = new UserDefinedObjectsLines { Tables.AllocatedEmployee.Uid };
            // The allocated-employee table is registered as the object's only lines table, which
            // AddTaskToUdo reaches through Childs.
            UserDefinedObjects.AddDocumentUdo(Tables.Task.Uid, "B1TT: Task", Tables.Task.Uid, false, true, true, false, false, findFields, lines, ref metadataChanges);
        }

        /// <summary>
        /// Licence-gated, the entry sits under the module's own header, which RemoveMenuItems
        /// takes away as a whole; otherwise it hangs directly off the add-on header.
        /// </summary>
        public override void SetupMenuItems()
        {
            base.SetupMenuItems();

            B1MenuItem parent = AddonData.AddonMenuItemHeader;
            // With a licence, the entry goes under the module's own header, and AddMenuHeader
            // returns that header as the new parent.
            if (ModuleLicenseCheck)
            {
                parent = parent.AddMenuHeader(MenuHeader, Translation.B1TimeTask);
            }
            parent.AddMenuItem(TaskWizardForm.FormType, Translation.TaskCreationWizard);
        }

        public override void RemoveMenuItems()
        {
            base.RemoveMenuItems();

            // With a licence, removing the header also takes away the entry beneath it; otherwise
            // only the entry is removed. This relies on ModuleLicenseCheck giving the same answer
            // as it did during setup.
            B1MenuItem.RemoveMenuItem(ModuleLicenseCheck ? MenuHeader : TaskWizardForm.FormType);
        }
    }
}
