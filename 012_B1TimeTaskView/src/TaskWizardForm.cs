/*
 * Builds and drives a modal wizard that creates one task per chosen connected object, with every
 * task sharing the general data entered once. A menu event opens the form. The form is loaded from
 * a saved XML design or, when none exists, designed in code across five pane levels and then
 * saved. Next and Back move between panes by switching on the current pane level, and leaving the
 * employees pane runs validation, which fills the _tasksToCreate list that the summary pane then
 * shows row by row. The summary rows line up by index with that list, so CreateTasks can add just
 * the checked tasks before clearing the grid and closing the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using SAPbouiCOM;
using SBO;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SBO.UI.FormItemCollections;
using B1TimeTask;
using B1TimeTask.Control;
using B1TimeTask.LRF;
using B1TimeTask.Model;

namespace B1TimeTask.View
{
    /// <summary>
    /// Receives menu and item events through the ModuleFormAdapter base. Most helpers are static
    /// and work only on the B1Form passed in with the event. The one instance field carries the
    /// planned tasks from validation, through the summary pane, to creation.
    /// </summary>
    public class TaskWizardForm : SBO.AddonLogic.ModuleFormAdapter
    {
        /// <summary>
        /// Serves three roles: the menu UID that EventMenu reacts to, the form type that EventItem
        /// filters on, and the key passed to B1Form.GetFromXml and to the B1Form constructor in
        /// DesignForm.
        /// </summary>
        public const string FormType = "BOY_38_TASK_WIZ";
        /// <summary>
        /// The three grids and the mandatory-fields label are sized to FormWidth - 20, which is 680
        /// for a width of 700.
        /// </summary>
        private const int FormWidth = 700;

        /// <summary>
        /// Written by ValidateAndSummarizeTasks, turned into summary rows by SetSummaryPaneData and
        /// consumed by CreateTasks. Entry i belongs to summary row i, so anything that reorders
        /// either side changes which task a checkbox refers to.
        /// </summary>
        private List<Task> _tasksToCreate;

        #region Constructor

        public TaskWizardForm(SBO.AddonLogic.AddonData addonData)
            : base(addonData)
        {
            // Starting with an empty list means CreateTasks, if it ran before any validation,
            // would find nothing to add instead of failing on null.
            _tasksToCreate = new List<Task>();
        }

        #endregion

        #region Event Methods

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            // Only the before-action event opens the form, so one menu click opens it once rather
            // than on both the before and the after event. Any other menu gets just the base
            // handling.
            if (pVal.MenuUID == FormType && pVal.BeforeAction)
            {
                OpenForm();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            //Note: Somehow this causes B1 to fetch the correct pvals for data coming from the choose from lists. Remove it, and all the logic breaks down.
            pVal.DisableGridColumnSelect(FormType, Grid.ConnectedObjects.ConnectedObjectsGrid);

            // Everything below is limited to this wizard's form type, while the column-select call
            // above runs for each item event that reaches this adapter.
            if (pVal.FormTypeEx == FormType)
            {
                // The branches are tested in order and at most one runs per event, so a new
                // condition that overlaps an earlier one would never be reached.
                if (pVal.IsItemPressed(Button.Next))
                {
                    HandleNextPaneChange(eventForm);
                }
                else if (pVal.IsItemPressed(Button.Back))
                {
                    HandleBackPaneChange(eventForm);
                }
                else if (pVal.IsChooseFromList(EditText.GeneralData.ProfitCentre, ChooseFromList.GeneralData.ProfitCentre))
                {
                    SetProfitCentre(pVal, eventForm);
                }
                else if (pVal.IsChooseFromList(EditText.GeneralData.Project, ChooseFromList.GeneralData.Project))
                {
                    SetProject(pVal, eventForm);
                }
                else if (pVal.IsChooseFromList(EditText.GeneralData.Item, ChooseFromList.GeneralData.Item))
                {
                    SetItem(pVal, eventForm);
                }
                else if (pVal.IsChooseFromList(Grid.ConnectedObjects.ConnectedObjectsGrid, DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id, ChooseFromList.ConnectedObjects.ConnectedObjectBusinessPartner))
                {
                    // Business-partner selections are written to the grid as type "2", with the
                    // chosen rows read from their "CardCode" column.
                    SetConnectedObjects(pVal, eventForm, "2", "CardCode");
                }
                else if (pVal.IsChooseFromList(Grid.ConnectedObjects.ConnectedObjectsGrid, DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id, ChooseFromList.ConnectedObjects.ConnectedObjectSalesOrder))
                {
                    // Sales-order selections are written as type "17", with the chosen rows read
                    // from their "DocEntry" column.
                    SetConnectedObjects(pVal, eventForm, "17", "DocEntry");
                }
                else if (pVal.IsChooseFromList(Grid.AllocatedEmployees.AllocatedEmployeesGrid, DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeId, ChooseFromList.AllocatedEmployees.EmployeeCode))
                {
                    SetAllocatedEmployees(pVal, eventForm);
                }
                else if (pVal.IsComboSelect(ComboBox.ConnectedObjects.ConnectedObjectType) && pVal.ItemChanged)
                {
                    //Set ConnectedObjects grid column options when ConnectedObjectType ComboBox value is changed.
                    var connectedObjectsGrid = eventForm.Grids[Grid.ConnectedObjects.ConnectedObjectsGrid];
                    connectedObjectsGrid.DataTable.Rows.Clear();   //The Id-column gets messed up one way or another when the underlying object changes. 
                    connectedObjectsGrid.DataTable.Rows.Add(1);    //Inserting an empty row to fix possible problems.
                    // The rebuilt row's columns are made editable again before the
                    // choose-from-list is swapped.
                    SetConnectedObjectsGridEnabledStatus(connectedObjectsGrid, true);
                    // The Id column's choose-from-list and linked object type must match the new
                    // combo value before the cell is clicked below, so that the next lookup opens
                    // the matching list. An unknown type throws here, after the rows above were
                    // already reset.
                    SetConnectedObjectType(eventForm);
                    // Puts the cursor in the first Id cell, the same way SetConnectedObjectPane
                    // does, so typing starts in the single empty row.
                    connectedObjectsGrid.Columns[DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id].Click(0, false);
                }
                else if (pVal.IsItemPressed(Button.CreateTasks))
                {
                    // If the user declines the prompt, nothing changes: the summary grid, the
                    // planned list and the wizard stay as they are.
                    if (Notification.Prompt(Translation.AreYouSureYouWishToCreateTheShownTasks))
                    {
                        CreateTasks(eventForm);
                    }
                }
                else if (pVal.IsComboSelect(ComboBox.GeneralData.BillingType) && pVal.ItemChanged)
                {
                    // Fixed price shows the price label and field and hides the billing format
                    // pair, and every other billing type does the reverse. SetGeneralDataPane
                    // repeats the hiding half of this when the pane is re-entered, but only for
                    // the time-and-material case.
                    if (eventForm.ComboBoxes[ComboBox.GeneralData.BillingType].GetDataSourceValueAsInteger() == (int)BillingType.FixedPrice)
                    {
                        eventForm.StaticTexts[StaticText.GeneralData.FixedPrice].Visible = true;
                        eventForm.EditTexts[EditText.GeneralData.FixedPrice].Visible = true;
                        eventForm.StaticTexts[StaticText.GeneralData.InvoicingFormatType].Visible = false;
                        eventForm.ComboBoxes[ComboBox.GeneralData.BillingFormat].Visible = false;
                    }
                    else
                    {
                        eventForm.StaticTexts[StaticText.GeneralData.FixedPrice].Visible = false;
                        eventForm.EditTexts[EditText.GeneralData.FixedPrice].Visible = false;
                        eventForm.StaticTexts[StaticText.GeneralData.InvoicingFormatType].Visible = true;
                        eventForm.ComboBoxes[ComboBox.GeneralData.BillingFormat].Visible = true;
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on the menu click. It gets the form design, then puts in what DesignForm does not
        /// set before saving: the defaults, the dummy grid rows, the task type choices and the grid
        /// formatting. These steps follow DesignForm whether the design was just built or loaded
        /// from XML, so they run on every opening. Only EmployeeNotFoundException is caught and
        /// shown; any other exception leaves this method and reaches EventMenu.
        /// </summary>
        private static void OpenForm()
        {
            try
            {
                var form = DesignForm();
                form.UserDatasources[UserDataSource.GeneralData.Billable].ValueAsString = "Y";  //Set the value of Billable to 'checked'
                form.UserDatasources[UserDataSource.ConnectedObjects.ConnectedObjectType].ValueAsString = "2";  //Set the connected object type to business partner
                form.DataTables[DataTable.ConnectedObjects.ConnectedObjectsGrid.Uid].Rows.Add(1);  //Create a dummy row. Gets rid of the little secondary scrollbar in the grid.
                form.DataTables[DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Uid].Rows.Add(1);  //Create a dummy row. Gets rid of the little secondary scrollbar in the grid.
                form.ComboBoxes[ComboBox.GeneralData.TaskType].SetValidValues(TaskTypeController.GetTaskTypesAsValidValues());
                FormatConnectedObjectsGrid(form);
                FormatEmployeesGrid(form);
                FormatTaskSummaryGrid(form);
                
                // Applies the changes made above to the form in one update.
                form.Update();
            }
            catch (EmployeeNotFoundException ex)
            {
                // The exception's message is appended to the translated error text after a single
                // space.
                Notification.MessageBox(Translation.EmployeeNotFoundError + " " + ex.Message);
            }
        }

        /// <summary>
        /// Validates the datatables and returns a summary as a string. 
        /// If the string is empty, validates and summary went well.
        /// </summary>
        private string ValidateAndSummarizeTasks(B1Form form)
        {
            // Errors collect here, and an empty result lets HandleNextPaneChange open the summary
            // pane. The planned list is replaced only when the probe task below validates, so on
            // any error it keeps whatever an earlier pass left in it.
            var errorMessageBuilder = new StringBuilder();
            var connectedObjects = form.DataTables[DataTable.ConnectedObjects.ConnectedObjectsGrid.Uid];

            // The connected objects table keeps a dummy row (OpenForm and the type combo handler
            // each add one), so a single row counts as nothing chosen. Picking two partners from
            // the dummy row gives 1 + 2 = 3 rows and passes. A table of one row fails even if that
            // row holds an Id.
            if (connectedObjects.Rows.Count <= 1)
            {
                errorMessageBuilder.AppendLine(Translation.NoConnectedObjectsSelected);
            }
            else
            {
                #region Get information from form

                // Each general-data value is read once here and passed unchanged to every task
                // built below.
                var dataSources = form.UserDatasources;
                var name = dataSources[UserDataSource.GeneralData.Name].ValueAsString;
                var profitCenter = dataSources[UserDataSource.GeneralData.ProfitCentre].ValueAsString;
                var startDate = dataSources[UserDataSource.GeneralData.StartDate].ValueAsDateTime;
                // The combo boxes hold short numbers, which are cast straight to the enums. The
                // cast does not check that the number is a defined member.
                var billingType = (BillingType)dataSources[UserDataSource.GeneralData.BillingType].ValueAsInteger;
                var billingFormatType = (BillingFormatType)dataSources[UserDataSource.GeneralData.InvoiceFormatType].ValueAsInteger;
                // Employee rows are read before validation, so a non-numeric employee Id throws
                // from Convert.ToInt32 before any validation message is built.
                var allocatedEmployees = GetAllocatedEmployees(form);
                var budgetHours = dataSources[UserDataSource.GeneralData.BudgetHours].ValueAsDouble;
                var description = dataSources[UserDataSource.GeneralData.Description].ValueAsString;
                var expectedBillingDate = dataSources[UserDataSource.GeneralData.EndDate].ValueAsDateTime;
                var externalRemark = dataSources[UserDataSource.GeneralData.ExternalRemark].ValueAsString;
                var internalRemark = dataSources[UserDataSource.GeneralData.InternalRemark].ValueAsString;
                // Dimensions 2 to 5 are not asked for in the wizard, and every task gets empty
                // strings for them.
                const string dimension2 = "";
                const string dimension3 = "";
                const string dimension4 = "";
                const string dimension5 = "";
                var item = dataSources[UserDataSource.GeneralData.Item].ValueAsString;
                var project = dataSources[UserDataSource.GeneralData.Project].ValueAsString;
                // Stays null when no task type is picked. The Task is then built with a null task
                // type, and ValidateTask decides what that means.
                TaskType taskType = null;
                var taskTypeCode = dataSources[UserDataSource.GeneralData.TaskType].ValueAsString;
                if (!string.IsNullOrEmpty(taskTypeCode))
                {
                    taskType = TaskTypeController.GetTaskTypeByCode(taskTypeCode);
                }
                // Holds the combo value as text, for example "2", and is passed with each Id to
                // GetConnectedObject.
                var connectedObjectType = dataSources[UserDataSource.ConnectedObjects.ConnectedObjectType].ValueAsString;

                var localCurrency = Currencies.GetLocalCurrency();
                // The fixed price is read from the edit text whatever the billing type and priced
                // in the local currency. For other billing types it is whatever the hidden field
                // holds.
                var fixedPriceAsDouble = form.EditTexts[EditText.GeneralData.FixedPrice].GetDataSourceValueAsDouble();
                var fixedPrice = new B1Price(localCurrency, fixedPriceAsDouble);

                // Only row 0's Id is used, to build a probe task for validation. With rows "C1",
                // "C2" and an empty row, the probe uses C1, and the loop below builds tasks for C1
                // and C2 and skips the empty row.
                var cardCode = connectedObjects.GetValueAsString(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id, 0);
                var connectedObject = ConnectedObjectController.GetConnectedObject(connectedObjectType, cardCode);

                // The default status is fetched once, and the same object is passed to every task
                // built here.
                var taskStatus = TaskStatusController.GetDefaultOpenTaskStatus();

                var usedHours = new B1Price(localCurrency, 0);          // Even though these values are not used and provided at a later point of time, they still need to be set at creation.
                // The probe task has id 0, an empty employee list, no owner (-1 with the no-owner
                // text) and transport registration off. It exists so ValidateTask can check the
                // shared fields once.
                var task = new Task(0, name, description, startDate, expectedBillingDate, budgetHours, connectedObject, item, null,
                    profitCenter, dimension2, dimension3, dimension4, dimension5, project, taskType,
                    internalRemark, externalRemark, billingType, billingFormatType, fixedPrice,
                    usedHours, taskStatus, new List<AllocatedEmployee>(),
                    TransportRegistration.No, string.Empty, TransportTimeRegistration.No, string.Empty, new TaskOwner(-1, Translation.NoOwner));

                #endregion

                // A null or empty result means valid. Anything else is appended to the builder and
                // returned as is.
                string errors = TaskController.ValidateTask(task);
                if (string.IsNullOrEmpty(errors))
                {
                    //If the first task is valid, it means that all of them are valid. (No reason to validate them all, since only the cardcode differ amongst the tasks.)
                    _tasksToCreate = new List<Task>();
                    // Walks every row, including dummy and trailing empty rows. The emptiness
                    // check below filters those out, so the number of tasks equals the number of
                    // rows with an Id, not Rows.Count.
                    for (int i = 0; i < connectedObjects.Rows.Count; ++i)
                    {
                        cardCode = connectedObjects.GetValueAsString(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id, i);
                        if (!string.IsNullOrEmpty(cardCode))
                        {
                            // One connected-object lookup per row, so the number of controller
                            // calls grows with the number of selected objects.
                            connectedObject = ConnectedObjectController.GetConnectedObject(connectedObjectType, cardCode);
                            // A new Task per row gives each task its own AllocatedEmployees list.
                            // Reusing the probe would make every entry the same object.
                            task = new Task(0, name, description, startDate, expectedBillingDate, budgetHours, connectedObject, item, null,
                                profitCenter, dimension2, dimension3, dimension4, dimension5, project, taskType,
                                internalRemark, externalRemark, billingType, billingFormatType, fixedPrice,
                                usedHours, taskStatus, new List<AllocatedEmployee>(),
                                TransportRegistration.No, string.Empty, TransportTimeRegistration.No, string.Empty, new TaskOwner(-1, Translation.NoOwner));

                            // The task's list starts empty and is checked as it grows, so this
                            // keeps the first grid row for each employee Id and drops later
                            // duplicates. Grid rows (5, 2 h) and (5, 3 h) give one allocation of 2
                            // hours for employee 5. Every task gets the same set of allocations.
                            foreach (var allocatedEmployee in allocatedEmployees.Where(allocatedEmployee => !task.AllocatedEmployees.Any(x => x.Employee.Id == allocatedEmployee.Employee.Id)))
                            {
                                task.AllocatedEmployees.Add(allocatedEmployee);
                            }

                            // Tasks are added in grid-row order, which becomes the order of the
                            // summary rows.
                            _tasksToCreate.Add(task);
                        }
                    }
                }
                else
                {
                    errorMessageBuilder.Append(errors);
                }
            }
            // Empty when validation passed. Otherwise it holds the connected-objects message or
            // the text returned by ValidateTask.
            return errorMessageBuilder.ToString();
        }

        /// <summary>
        /// Creates the checked tasks, then clears the summary, refreshes the task cache and closes
        /// the wizard. Summary row i is matched to planned entry i, which holds because
        /// SetSummaryPaneData writes the rows in list order. The success message appears even when
        /// no row was checked. An exception from AddTaskToUdo stops the loop with the earlier tasks
        /// already added and the form still open.
        /// </summary>
        private void CreateTasks(B1Form eventForm)
        {
            var summaryTable = eventForm.DataTables[DataTable.SummaryPane.Tasks.Uid];
            for (int i = 0; i < summaryTable.Rows.Count; ++i)
            {
                // Rows past the end of the list have no planned task and are skipped rather than
                // indexing out of range.
                if (i < _tasksToCreate.Count)
                {
                    // "Y" is the checked value. SetSummaryPaneData starts every row at "Y", so a
                    // task is created unless the user unticks its row.
                    if (summaryTable.GetValueAsString(DataTable.SummaryPane.Tasks.Fields.ShouldCreate, i) == "Y")
                    {
                        TaskController.AddTaskToUdo(_tasksToCreate[i]);
                    }
                }
            }

            // Only the summary table is emptied here; the planned list itself is left as it is.
            summaryTable.Rows.Clear();
            // The cache is refreshed once, after all adds, rather than per task.
            TaskController.RefreshCache();
            eventForm.Close();

            Notification.MessageBox(Translation.TasksWereCreatedSuccessfully);
        }

        /// <summary>
        /// Back steps one pane down from the current level. GeneralData has no case of its own, so
        /// from pane 1, and from any unexpected level, the default returns to the base pane.
        /// </summary>
        private static void HandleBackPaneChange(B1Form eventForm)
        {
            switch (eventForm.PaneLevel)
            {
                case PaneLevel.ConnectedObjects:
                    SetGeneralDataPane(eventForm);
                    break;
                case PaneLevel.AllocatedEmployees:
                    SetConnectedObjectPane(eventForm);
                    break;
                case PaneLevel.SummaryPane:
                    SetAllocatedEmployeesPane(eventForm);
                    break;
                default:
                    SetBasePane(eventForm);
                    break;
            }
        }

        /// <summary>
        /// Next chooses the following pane from the current one. Panes 0 to 2 step straight on, and
        /// pane 3 goes on only if ValidateAndSummarizeTasks returns no text. The summary pane falls
        /// to the default and resets to the base pane, though SetSummaryPane disables the Next
        /// button there.
        /// </summary>
        private void HandleNextPaneChange(B1Form eventForm)
        {
            int nextPaneLevel = eventForm.PaneLevel;   //Inferring the next pane level from the current pane level.
            switch (nextPaneLevel)
            {
                case PaneLevel.BasePane:
                    SetGeneralDataPane(eventForm);
                    break;
                case PaneLevel.GeneralData:
                    SetConnectedObjectPane(eventForm);
                    break;
                case PaneLevel.ConnectedObjects:
                    SetAllocatedEmployeesPane(eventForm);
                    break;
                case PaneLevel.AllocatedEmployees:
                    // Validation runs on every attempt to reach the summary. Going back, changing
                    // data and pressing Next again therefore rebuilds the planned list whenever
                    // validation passes.
                    string taskSummaryErrors = ValidateAndSummarizeTasks(eventForm);
                    if (string.IsNullOrEmpty(taskSummaryErrors))
                    {
                        SetSummaryPane(eventForm);
                    }
                    else
                    {
                        // On failure the user sees the whole error text and is then sent back to
                        // the pane with the problem.
                        Notification.MessageBox(taskSummaryErrors);
                        // Routing is by substring: the error text is searched for the same
                        // translated phrases used as field labels, so it depends on the wording
                        // the messages contain.
                        if (taskSummaryErrors.Contains(Translation.NoConnectedObjectsSelected))
                        {
                            SetConnectedObjectPane(eventForm);
                        }
                        else
                        {
                            // Any other error goes to the general data pane. The checks below are
                            // tried in order and only the first match gets focus: if the text
                            // names both Name and Item, the cursor lands in Name. If none match,
                            // focus stays in Name as set by SetGeneralDataPane.
                            SetGeneralDataPane(eventForm);
                            if (taskSummaryErrors.Contains(SboTranslation.Name))
                            {
                                eventForm.EditTexts[EditText.GeneralData.Name].Focus();
                            }                               
                            else if (taskSummaryErrors.Contains(Translation.StartDate))
                            {
                                eventForm.EditTexts[EditText.GeneralData.Date].Focus();
                            }
                            else if (taskSummaryErrors.Contains(SboTranslation.Item))
                            {
                                eventForm.EditTexts[EditText.GeneralData.Item].Focus();
                            }
                            else if (taskSummaryErrors.Contains(Translation.BudgetHours))
                            {
                                eventForm.EditTexts[EditText.GeneralData.BudgetHours].Focus();
                            }
                            else if (taskSummaryErrors.Contains(Translation.BillingType))
                            {
                                eventForm.EditTexts[ComboBox.GeneralData.BillingType].Focus();
                            }
                            else if (taskSummaryErrors.Contains(Translation.BillingFormat))
                            {
                                eventForm.EditTexts[ComboBox.GeneralData.BillingFormat].Focus();
                            }
                        }
                    }
                    break;
                default:
                    SetBasePane(eventForm);
                    break;
            }
        }

        /// <summary>
        /// Reads the allocated-employees grid into a list and skips rows whose Id is empty. Hours
        /// are read as the float the column holds, and the Id must parse as an int or
        /// Convert.ToInt32 throws.
        /// </summary>
        private static List<AllocatedEmployee> GetAllocatedEmployees(B1Form form)
        {
            var allocatedEmployees = new List<AllocatedEmployee>();
            var employeeTable = form.DataTables[DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Uid];
            for (int i = 0; i < employeeTable.Rows.Count; ++i)
            {
                var employeeCode = employeeTable.GetValueAsString(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeId, i);
                // Dummy and unfilled rows have an empty Id and are skipped. A filled row with 0
                // hours is kept with 0.
                if (!string.IsNullOrEmpty(employeeCode))
                {
                    var hours = employeeTable.GetValueAsDouble(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.Hours, i);
                    // Each filled row costs one employee lookup by the parsed Id.
                    var employee = EmployeeController.GetEmployeeById(Convert.ToInt32(employeeCode));
                    allocatedEmployees.Add(new AllocatedEmployee(employee, hours));
                }
            }
            return allocatedEmployees;
        }

        /// <summary>
        /// Sets the choose from list and linked object type of the connected objects id column based on the ConnectionType ComboBox
        /// </summary>
        /// <param name="form">The B1Form, where connectedObjects-grid and comboBox resides</param>
        private static void SetConnectedObjectType(B1Form form)
        {
            string type = form.ComboBoxes[ComboBox.ConnectedObjects.ConnectedObjectType].GetDataSourceValueAsString();
            var connectionColumn = form.Grids[Grid.ConnectedObjects.ConnectedObjectsGrid].EditTextColumns[DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id];
            // Only "2" and "17" are handled. Each case pairs a choose-from-list with the field it
            // fills and sets the matching linked object type on the column.
            switch (type)
            {
                case "2":
                    connectionColumn.SetChooseFromList(ChooseFromList.ConnectedObjects.ConnectedObjectBusinessPartner, "CardCode");
                    connectionColumn.LinkedObjectType = "2";
                    break;
                case "17":
                    connectionColumn.SetChooseFromList(ChooseFromList.ConnectedObjects.ConnectedObjectSalesOrder, "DocNum");
                    connectionColumn.LinkedObjectType = "17";
                    break;
                default:
                    // Any other combo value throws. When called from the combo handler in
                    // EventItem, the exception leaves the event method after the grid rows were
                    // already cleared and re-added.
                    throw new ArgumentException(Translation.UnknownObjectType);
            }
        }

        /// <summary>
        /// Writes the chosen employees into the grid starting at the row the list was opened from.
        /// One row is appended per selection first, so the writes stay inside the table as long as
        /// pVal.Row is an existing row. Opening from row 0 of a one-row table and picking three
        /// employees gives 1 + 3 = 4 rows, with rows 0 to 2 filled. Opening again from row 1 and
        /// picking one appends a fifth row but overwrites row 1. The hours column is not touched.
        /// </summary>
        private static void SetAllocatedEmployees(B1ItemEvent pVal, B1Form eventForm)
        {
            var employeesGrid = eventForm.DataTables[DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Uid];
            employeesGrid.Rows.Add(pVal.SelectedObjects.Rows.Count);  //Add as many rows as needed.
            var pValIterator = pVal.Row;
            for (int i = 0; i < pVal.SelectedObjects.Rows.Count; ++i)  //Iterate over all rows in chosen from list.
            {
                // "empID", "firstName" and "lastName" must be columns of the selection's table.
                // The name is joined with one space, so an empty first name leaves a leading
                // space.
                string employeeCode = pVal.SelectedObjects.GetValueAsString("empID", i);
                string firstName = pVal.SelectedObjects.GetValueAsString("firstName", i);
                string lastName = pVal.SelectedObjects.GetValueAsString("lastName", i);

                // pValIterator is the grid row being written and i is the selection row being
                // read; they start apart by pVal.Row and move together.
                employeesGrid.SetValue(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeId, pValIterator, employeeCode);
                employeesGrid.SetValue(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeName, pValIterator, firstName + " " + lastName);
                pValIterator++;  //This is because the ChooseFromList-event only gets fired once, even when there is more than one selected row.
            }
        }

        /// <summary>
        /// Reads only the first selected row's "OcrCode" and writes it through the field's data
        /// source, which is where ValidateAndSummarizeTasks reads it later.
        /// </summary>
        private static void SetProfitCentre(B1ItemEvent pVal, B1Form eventForm)
        {
            var profitCentreCode = pVal.SelectedObjects.GetValueAsString("OcrCode", 0);
            eventForm.EditTexts[EditText.GeneralData.ProfitCentre].SetDatasourceValue(profitCentreCode);
        }

        /// <summary>
        /// Uses the same row scheme as SetAllocatedEmployees: one row appended per selection, then
        /// writes from pVal.Row onward. connType goes into the Type column and, with the value read
        /// from the codeToGet column, into GetConnectedObject. The grid receives the looked-up
        /// object's code, name and Id rather than the raw selection value.
        /// </summary>
        private static void SetConnectedObjects(B1ItemEvent pVal, B1Form eventForm, string connType, string codeToGet)
        {
            var connectedObjectsGrid = eventForm.DataTables[DataTable.ConnectedObjects.ConnectedObjectsGrid.Uid];
            connectedObjectsGrid.Rows.Add(pVal.SelectedObjects.Rows.Count);   //Add as many rows as needed.
            var pValIterator = pVal.Row;
            for (int i = 0; i < pVal.SelectedObjects.Rows.Count; ++i)  //Iterate over all rows in chosen from list.
            {
                var cardCode = pVal.SelectedObjects.GetValueAsString(codeToGet, i);
                var connObj = ConnectedObjectController.GetConnectedObject(connType, cardCode);
                connectedObjectsGrid.SetValue(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.CardCode, pValIterator, connObj.CardCode);
                connectedObjectsGrid.SetValue(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.CardName, pValIterator, connObj.CardName);
                connectedObjectsGrid.SetValue(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id, pValIterator, connObj.Id);
                connectedObjectsGrid.SetValue(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Type, pValIterator, connType);
                pValIterator++;  //This is because the ChooseFromList-event only gets fired once, even when there is more than one selected row.
            }
            // Column widths are recomputed after the new names are in.
            eventForm.Grids[Grid.ConnectedObjects.ConnectedObjectsGrid].AutoResizeColumns();
        }

        /// <summary>
        /// Takes only the first selected "ItemCode", the same alias set on the field in
        /// DesignGeneralPane.
        /// </summary>
        private static void SetItem(B1ItemEvent pVal, B1Form eventForm)
        {
            var itemCode = pVal.SelectedObjects.GetValueAsString("ItemCode", 0);
            eventForm.EditTexts[EditText.GeneralData.Item].SetDatasourceValue(itemCode);
        }

        /// <summary>
        /// The project code comes from the first selected row's "PrjCode", like the other
        /// single-field lookups.
        /// </summary>
        private static void SetProject(B1ItemEvent pVal, B1Form eventForm)
        {
            var projectCode = pVal.SelectedObjects.GetValueAsString("PrjCode", 0);
            eventForm.EditTexts[EditText.GeneralData.Project].SetDatasourceValue(projectCode);
        }

        /// <summary>
        /// Resets GUI and sets relevants buttons and items to enable/visible
        /// </summary>
        private static void SetBasePane(B1Form eventForm)
        {
            var btnPrevious = eventForm.Buttons[Button.Back];
            var btnNext = eventForm.Buttons[Button.Next];
            var btnCreateTasks = eventForm.Buttons[Button.CreateTasks];

            var lblWelcome1 = eventForm.StaticTexts[StaticText.WelcomeText1];
            var lblWelcome2 = eventForm.StaticTexts[StaticText.WelcomeText2];
            var lblWelcome3 = eventForm.StaticTexts[StaticText.WelcomeText3];

            // The pane level is switched first. The title is not changed here, so it keeps the
            // text of the last pane shown.
            eventForm.PaneLevel = PaneLevel.BasePane;
            btnNext.Enabled = true;
            btnPrevious.Enabled = false;
            btnCreateTasks.Enabled = false;

            //Setting welcome text in base pane to visible
            lblWelcome1.Visible = lblWelcome2.Visible = lblWelcome3.Visible = true;

            //Setting the linked buttons of the general data pane to invisible
            var btnProject = eventForm.LinkedButtons[LinkedButton.Project];
            var btnItem = eventForm.LinkedButtons[LinkedButton.Item];
            var btnProfitCentre = eventForm.LinkedButtons[LinkedButton.ProfitCentre];
            // Linked buttons are shown and hidden only by this method and SetGeneralDataPane. The
            // other pane setters leave them as they are.
            btnItem.Visible = btnProfitCentre.Visible = btnProject.Visible = false;
        }

        /// <summary>
        /// Shows the general data pane: Back enabled, welcome texts hidden, cursor in Name. Next
        /// and Create are not touched, so they keep the state the previous pane left them in.
        /// </summary>
        private static void SetGeneralDataPane(B1Form eventForm)
        {
            var btnPrevious = eventForm.Buttons[Button.Back];
            var lblWelcome1 = eventForm.StaticTexts[StaticText.WelcomeText1];
            var lblWelcome2 = eventForm.StaticTexts[StaticText.WelcomeText2];
            var lblWelcome3 = eventForm.StaticTexts[StaticText.WelcomeText3];
            eventForm.Title = string.Format("{0} - {1}", Translation.TaskCreationWizard, Translation.GeneralData);
            eventForm.PaneLevel = PaneLevel.GeneralData;
            btnPrevious.Enabled = true;
            lblWelcome2.Visible = lblWelcome3.Visible = false;
            lblWelcome1.Visible = false;
            eventForm.EditTexts[EditText.GeneralData.Name].Focus();
            // Only the time-and-material case is handled here. For other values, the fixed price
            // pair keeps the visibility that the billing combo handler or the design gave it, and
            // the design starts it hidden.
            if (eventForm.ComboBoxes[ComboBox.GeneralData.BillingType].GetDataSourceValueAsInteger() == (int)BillingType.TimeAndMaterial)
            {
                eventForm.StaticTexts[StaticText.GeneralData.FixedPrice].Visible = false;
                eventForm.EditTexts[EditText.GeneralData.FixedPrice].Visible = false;
            }

            //Setting the linked buttons of this pane to visible
            var btnProject = eventForm.LinkedButtons[LinkedButton.Project];
            var btnItem = eventForm.LinkedButtons[LinkedButton.Item];
            var btnProfitCentre = eventForm.LinkedButtons[LinkedButton.ProfitCentre];
            btnItem.Visible = btnProfitCentre.Visible = btnProject.Visible = true;
        }

        private static void SetConnectedObjectPane(B1Form eventForm)
        {
            var btnPrevious = eventForm.Buttons[Button.Back];
            var btnNext = eventForm.Buttons[Button.Next];
            var btnCreateTasks = eventForm.Buttons[Button.CreateTasks];
            
            eventForm.Title = string.Format("{0} - {1}", Translation.TaskCreationWizard, Translation.ChooseConnectedObjects);
            eventForm.PaneLevel = PaneLevel.ConnectedObjects;
            var grid = eventForm.Grids[Grid.ConnectedObjects.ConnectedObjectsGrid];
            grid.Columns[DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id].Click(0, false);  //Selects the (empty) first cell in the column and starts editing the cell. Missing out on doing so, could mean the user starts editing a cell in the bottom of the grid, making an extra dummy row.
            btnPrevious.Enabled = btnNext.Enabled = true;
            btnCreateTasks.Enabled = false;
        }

        /// <summary>
        /// Applies to every column, including the hidden Type column.
        /// </summary>
        private static void SetConnectedObjectsGridEnabledStatus(B1Grid grid, bool enable)
        {
            for (int i = 0; i < grid.Columns.Count; ++i)
            {
                grid.Columns[i].Editable = enable;
            }
        }

        /// <summary>
        /// Sets the same button states as the connected objects pane. The grid's content is left as
        /// the user built it.
        /// </summary>
        private static void SetAllocatedEmployeesPane(B1Form eventForm)
        {
            var btnPrevious = eventForm.Buttons[Button.Back];
            var btnNext = eventForm.Buttons[Button.Next];
            var btnCreateTasks = eventForm.Buttons[Button.CreateTasks];

            eventForm.Title = string.Format("{0} - {1}", Translation.TaskCreationWizard, Translation.ChooseAllocatedEmployees);
            eventForm.PaneLevel = PaneLevel.AllocatedEmployees;
            btnPrevious.Enabled = btnNext.Enabled = true;
            btnCreateTasks.Enabled = false;
        }

        /// <summary>
        /// Sets the eventForm to the summary pane.
        /// </summary>
        private void SetSummaryPane(B1Form eventForm)
        {
            var btnPrevious = eventForm.Buttons[Button.Back];
            var btnNext = eventForm.Buttons[Button.Next];
            var btnCreateTask = eventForm.Buttons[Button.CreateTasks];

            try
            {
                // Freezing keeps the form from redrawing while the grid is refilled and
                // reformatted. The finally block unfreezes it even if filling throws, so the form
                // is not left frozen.
                eventForm.Freeze();
                eventForm.Title = string.Format("{0} - {1}", Translation.TaskCreationWizard, Translation.Summary);
                eventForm.PaneLevel = PaneLevel.SummaryPane;
                // Create and Back are enabled and Next is disabled, so from the summary the user
                // can only go back or create.
                btnCreateTask.Enabled = btnPrevious.Enabled = true;
                btnNext.Enabled = false;
                SetSummaryPaneData(eventForm);
                // Formatting runs again after the rows are replaced, in addition to the first run
                // in OpenForm.
                FormatTaskSummaryGrid(eventForm);
            }
            finally
            {
                eventForm.UnFreeze();
            }
            
        }
        #endregion

        /// <summary>
        /// Rebuilds the summary table from the planned list: cleared, then one row per task,
        /// written in list order so that row i describes task i. Every row starts with ShouldCreate
        /// set to "Y". An empty list gives an empty table.
        /// </summary>
        private void SetSummaryPaneData(B1Form eventForm)
        {
            var matrix = eventForm.DataTables[DataTable.SummaryPane.Tasks.Uid];
            // Clearing first drops rows from an earlier visit, so going back and forward again
            // does not stack duplicate rows.
            matrix.Rows.Clear();
            matrix.Rows.Add(_tasksToCreate.Count);  //Add as many rows as potential TasksToCreate.

            var i = 0;
            foreach (var task in _tasksToCreate)
            {
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.BudgetHours, i, task.BudgetHours);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.CardCode, i, task.ConnectedObject.CardCode);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.CardName, i, task.ConnectedObject.CardName);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.Description, i, task.Description);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.ExpectedBillingDate, i, task.ExpectedBillingDate);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.ExternalRemark, i, task.ExternalRemark);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.InternalRemark, i, task.InternalRemark);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.Item, i, task.ItemCode);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.Name, i, task.Name);
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.ShouldCreate, i, "Y");
                matrix.SetValue(DataTable.SummaryPane.Tasks.Fields.StartDate, i, task.StartDate);
                i++;
            }
        }

        #region Fomatting Methods

        /// <summary>
        /// Sets up the connected objects grid for the default type set in OpenForm. The Id column
        /// opens the business-partner list, filled by "CardCode", with linked object type "2", the
        /// same binding SetConnectedObjectType applies for "2".
        /// </summary>
        private static void FormatConnectedObjectsGrid(B1Form form)
        {
            //BP ID Column
            var grid = form.Grids[Grid.ConnectedObjects.ConnectedObjectsGrid];
            var bpId = grid.EditTextColumns[DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id];
            bpId.TitleObject.Caption = Translation.ConnectedObjectId;
            bpId.SetChooseFromList(ChooseFromList.ConnectedObjects.ConnectedObjectBusinessPartner, "CardCode");
            bpId.LinkedObjectType = "2";

            //Needed to make sure that the Id is coming from the expected column.
            var objectType = grid.EditTextColumns[DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Type];
            objectType.Visible = false;

            var bpCode = grid.EditTextColumns[DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.CardCode];
            bpCode.TitleObject.Caption = SboTranslation.BpCode;

            var bpName = grid.EditTextColumns[DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.CardName];
            bpName.TitleObject.Caption = SboTranslation.Customer;

            // Widths are fitted after the captions are set.
            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Sets captions, widths and editability for the summary grid. Every column except
        /// ShouldCreate is made read-only, so the checkbox is the one thing the user can change
        /// before creating. The same settings are applied when the form opens and each time the
        /// summary pane is shown.
        /// </summary>
        private static void FormatTaskSummaryGrid(B1Form form)
        {
            var grid = form.Grids[Grid.SummaryPane.Tasks];

            // Accessed as a checkbox column. CreateTasks compares its stored value with "Y".
            var shouldCreate = grid.CheckBoxColumns[DataTable.SummaryPane.Tasks.Fields.ShouldCreate];
            shouldCreate.TitleObject.Caption = Translation.Create;
            shouldCreate.Width = 40;

            var budgetHours = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.BudgetHours];
            budgetHours.TitleObject.Caption = Translation.BudgetHours;
            budgetHours.RightJustified = true;
            budgetHours.Editable = false;
            budgetHours.Width = 60;

            var cardCode = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.CardCode];
            cardCode.TitleObject.Caption = SboTranslation.BpCode;
            cardCode.LinkedObjectType = "2";
            cardCode.Editable = false;
            cardCode.Width = 60;

            var cardName = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.CardName];
            cardName.TitleObject.Caption = SboTranslation.Customer;
            cardName.Editable = false;
            cardName.Width = 100;

            var description = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.Description];
            description.TitleObject.Caption = SboTranslation.Description;
            description.Editable = false;
            description.Width = 100;

            var expectedBillingDate = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.ExpectedBillingDate];
            expectedBillingDate.TitleObject.Caption = Translation.ExpectedBillingDate;
            expectedBillingDate.Editable = false;
            expectedBillingDate.Width = 60;

            var externalRemark = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.ExternalRemark];
            externalRemark.TitleObject.Caption = Translation.ExternalRemark;
            externalRemark.Editable = false;
            externalRemark.Width = 100;

            var internalRemark = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.InternalRemark];
            internalRemark.TitleObject.Caption = Translation.InternalRemark;
            internalRemark.Editable = false;
            internalRemark.Width = 100;

            var itemCode = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.Item];
            itemCode.TitleObject.Caption = SboTranslation.Item;
            itemCode.LinkedObjectType = "4";
            itemCode.Editable = false;
            itemCode.Width = 60;

            var name = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.Name];
            name.TitleObject.Caption = SboTranslation.Name;
            name.Editable = false;
            name.Width = 60;

            var profitCenter = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.ProfitCenter];
            profitCenter.TitleObject.Caption = SboTranslation.ProfitCenter;
            profitCenter.Editable = false;
            profitCenter.LinkedObjectType = "61";
            profitCenter.Width = 60;

            var project = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.Project];
            project.TitleObject.Caption = SboTranslation.Project;
            project.Editable = false;
            project.LinkedObjectType = "63";
            project.Width = 60;

            var startDate = grid.EditTextColumns[DataTable.SummaryPane.Tasks.Fields.StartDate];
            startDate.TitleObject.Caption = Translation.StartDate;
            startDate.Editable = false;
            startDate.Width = 60;
        }

        /// <summary>
        /// The Id column opens the employee list, whose "EmpId" fills the cell. The name column is
        /// read-only because SetAllocatedEmployees fills it, and Hours stays editable for the user
        /// to type.
        /// </summary>
        private static void FormatEmployeesGrid(B1Form form)
        {
            var grid = form.Grids[Grid.AllocatedEmployees.AllocatedEmployeesGrid];

            var empId = grid.EditTextColumns[DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeId];
            empId.TitleObject.Caption = Translation.EmpId;
            empId.SetChooseFromList(ChooseFromList.AllocatedEmployees.EmployeeCode, "EmpId");
            empId.LinkedObjectType = "171";

            var empName = grid.EditTextColumns[DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeName];
            empName.TitleObject.Caption = SboTranslation.Employee;
            empName.Editable = false;

            var hours = grid.EditTextColumns[DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.Hours];
            hours.TitleObject.Caption = Translation.Hours;
            hours.RightJustified = true;
            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Returns the saved design when GetFromXml finds one. Otherwise it builds every pane, lays
        /// out the shared labels and buttons, and saves the result so later openings load it. The
        /// pane contents come first because the tab order set afterwards lists general-data fields
        /// created in them.
        /// </summary>
        private static B1Form DesignForm()
        {
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                // Built as a modal form with the shared width and a height of 400.
                form = new B1Form(Translation.TaskCreationWizard, FormType, BoFormBorderStyle.fbs_Modal, FormWidth, 400, false);

                DesignGeneralPane(form);
                DesignConnectedObjectsPane(form);
                DesignAllocatedEmployeesPane(form);
                DesignSummaryPane(form);
                
                #region Pane- Default

                var lblWelcome1 = form.StaticTexts.AddToPane(PaneLevel.BasePane, StaticText.WelcomeText1, Translation.TaskCreationWizardWelcomeText1, 400);
                var lblWelcome2 = form.StaticTexts.AddToPane(PaneLevel.BasePane, StaticText.WelcomeText2, Translation.TaskCreationWizardWelcomeText2, 400);
                var lblWelcome3 = form.StaticTexts.AddToPane(PaneLevel.BasePane, StaticText.WelcomeText3, Translation.TaskCreationWizardWelcomeText3, 400);

                var btnPrevious = form.Buttons.Add(Button.Back, Translation.Back);
                btnPrevious.Enabled = false;
                var btnNext = form.Buttons.Add(Button.Next, Translation.Next);
                btnNext.FromPane = PaneLevel.BasePane;
                btnNext.ToPane = PaneLevel.AllocatedEmployees;
                var btnCreateTask = form.Buttons.AddBottomRight(Button.CreateTasks, Translation.CreateTasks);
                btnCreateTask.Enabled = false;
                var btnCancel = form.Buttons.AddCancel();

                lblWelcome1.Move(100, 100);
                lblWelcome2.PlaceBelow(lblWelcome1);
                lblWelcome3.PlaceBelow(lblWelcome2, 50);
                // The buttons are laid out right to left from the create button: Next, then Back,
                // then Cancel.
                btnNext.PlaceLeftTo(Button.CreateTasks);
                btnPrevious.PlaceLeftTo(btnNext);
                btnCancel.PlaceLeftTo(btnPrevious);
                #endregion

                // A second tab order, set after all panes exist. It adds the billing type and
                // billing format combo boxes to the list set in DesignGeneralPane.
                form.SetTabOrder(new[]
                                     {
                                         EditText.GeneralData.Name,
                                         EditText.GeneralData.Description,
                                         EditText.GeneralData.BudgetHours,
                                         EditText.GeneralData.Project,
                                         ComboBox.GeneralData.TaskType,
                                         ComboBox.GeneralData.BillingType,
                                         EditText.GeneralData.Date,
                                         EditText.GeneralData.ExpectedBillingDate,
                                         EditText.GeneralData.ProfitCentre,
                                         EditText.GeneralData.Item,
                                         ComboBox.GeneralData.BillingFormat,
                                         EditText.GeneralData.InternalRemark,
                                         EditText.GeneralData.ExternalRemark
                                     });

                form.AddSupportForHebrewLanguage();
                // Saved after everything above, so the stored design holds all panes but none of
                // the values OpenForm sets once DesignForm returns.
                form.SaveToXML();

            }
            return form;
        }

        /// <summary>
        /// Adds the general-data sources, choose-from-lists, labels, fields, combo boxes and linked
        /// buttons, then lays them out. Each field is bound to a user data source, which is where
        /// ValidateAndSummarizeTasks reads the values.
        /// </summary>
        private static void DesignGeneralPane(B1Form form)
        {
            #region Add Data Sources

            var billable = form.UserDatasources.Add(UserDataSource.GeneralData.Billable, BoDataType.dt_SHORT_TEXT, 1);
            // A dt_SUM source, read back as a double in ValidateAndSummarizeTasks.
            var costs = form.UserDatasources.Add(UserDataSource.GeneralData.BudgetHours, BoDataType.dt_SUM);
            var description = form.UserDatasources.Add(UserDataSource.GeneralData.Description, BoDataType.dt_SHORT_TEXT, 100);
            // Backs the expected billing date field and becomes the task's expected billing date.
            var endDate = form.UserDatasources.Add(UserDataSource.GeneralData.EndDate, BoDataType.dt_DATE);
            var externalRemark = form.UserDatasources.Add(UserDataSource.GeneralData.ExternalRemark, BoDataType.dt_SHORT_TEXT, 254);
            var internalRemark = form.UserDatasources.Add(UserDataSource.GeneralData.InternalRemark, BoDataType.dt_SHORT_TEXT, 254);
            var item = form.UserDatasources.Add(UserDataSource.GeneralData.Item, BoDataType.dt_SHORT_TEXT, 100);
            var name = form.UserDatasources.Add(UserDataSource.GeneralData.Name, BoDataType.dt_SHORT_TEXT, 100);
            var profitCentre = form.UserDatasources.Add(UserDataSource.GeneralData.ProfitCentre, BoDataType.dt_SHORT_TEXT, 100);
            var project = form.UserDatasources.Add(UserDataSource.GeneralData.Project, BoDataType.dt_SHORT_TEXT, 100);
            var startDate = form.UserDatasources.Add(UserDataSource.GeneralData.StartDate, BoDataType.dt_DATE);
            var taskType = form.UserDatasources.Add(UserDataSource.GeneralData.TaskType, BoDataType.dt_SHORT_TEXT, 8);
            var fixedPrice = form.UserDatasources.Add(UserDataSource.GeneralData.FixedPrice, BoDataType.dt_PRICE);
            // Short numbers that ValidateAndSummarizeTasks casts to BillingType and
            // BillingFormatType.
            var billingType = form.UserDatasources.Add(UserDataSource.GeneralData.BillingType, BoDataType.dt_SHORT_NUMBER);
            var invoiceFormatType = form.UserDatasources.Add(UserDataSource.GeneralData.InvoiceFormatType, BoDataType.dt_SHORT_NUMBER);    
            #endregion

            #region Add ChooseFromLists and Linked Buttons
            // These three lists are added with false, the grid lists with true. The handlers for
            // these fields read only the first selected row.
            form.ChooseFromLists.Add(ChooseFromList.GeneralData.Item, "4", false);
            form.ChooseFromLists.Add(ChooseFromList.GeneralData.ProfitCentre, "62", false);
            form.ChooseFromLists.Add(ChooseFromList.GeneralData.Project, "63", false);
            #endregion

            #region Create SAP controls

            var lblCosts = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.BudgetHours, Translation.BudgetHours, 100);
            
            var lblDescription = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.Description, SboTranslation.Description, 100);
            var lblEndDate = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.ExpectedBillingDate, Translation.ExpectedBillingDate, 100);
            var lblExternalRemark = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.ExternalRemark, Translation.ExternalRemark, 235);
            var lblInternalRemark = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.InternalRemark, Translation.InternalRemark, 235);
            var lblItem = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.Item, SboTranslation.Item, 100);
            var lblName = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.Name, SboTranslation.Name, 100);
            var lblProfitCenter = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.ProfitCentre, SboTranslation.ProfitCenter, 100);
            var lblProject = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.Project, SboTranslation.Project, 100);
            var lblStartDate = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.StartDate, Translation.StartDate, 100);
            var lblTaskType = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.TaskType, Translation.TaskType, 100);
            var lblBillingFormat = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.InvoicingFormatType, Translation.BillingFormat, 100);
            var lblBillingType = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.BillingType, Translation.BillingType, 100);
            var lblFixedPrice = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.FixedPrice, Translation.FixedPrice, 100);
            lblFixedPrice.Visible = false;

            // The mandatory-field hint is built from translation texts, and HandleNextPaneChange
            // also searches validation errors for several of them.
            var addRes = string.Format("{0} {1}, {2}, {3}, {4}, {5}, {6}.", Translation.TheFollowingFieldsAreMandatory,
                                       SboTranslation.Name, Translation.StartDate, SboTranslation.Item, Translation.BillingType,
                                       Translation.BillingFormat, Translation.TaskType);
            // Spans the row at FormWidth - 20.
            var lblInfo = form.StaticTexts.AddToPane(PaneLevel.GeneralData, StaticText.GeneralData.Information, addRes, FormWidth - 20);
            
            var txtCosts = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.BudgetHours, Translation.BudgetHours, UserDataSource.GeneralData.BudgetHours, 120);
            var txtDescription = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.Description, SboTranslation.Description, UserDataSource.GeneralData.Description, 120);
            var txtEndDate = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.ExpectedBillingDate, Translation.ExpectedBillingDate, UserDataSource.GeneralData.EndDate, 120);
            var txtExternalRemark = form.EditTexts.AddTextAreaToPane(PaneLevel.GeneralData, EditText.GeneralData.ExternalRemark, Translation.ExternalRemark, UserDataSource.GeneralData.ExternalRemark, 235, 30, false);
            var txtInternalRemark = form.EditTexts.AddTextAreaToPane(PaneLevel.GeneralData, EditText.GeneralData.InternalRemark, Translation.InternalRemark, UserDataSource.GeneralData.InternalRemark, 235, 30, false);
            var txtItem = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.Item, SboTranslation.Item, UserDataSource.GeneralData.Item, 120);
            var txtName = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.Name, SboTranslation.Name, UserDataSource.GeneralData.Name, 120);
            var txtProfitCentre = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.ProfitCentre, SboTranslation.ProfitCenter, UserDataSource.GeneralData.ProfitCentre, 120);
            var txtProject = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.Project, SboTranslation.Project, UserDataSource.GeneralData.Project, 120);
            // Bound to StartDate but registered under the Date uid, which is the uid
            // HandleNextPaneChange focuses for a start date error.
            var txtStartDate = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.Date, SboTranslation.Date, UserDataSource.GeneralData.StartDate, 120);
            var txtFixedPrice = form.EditTexts.AddToPane(PaneLevel.GeneralData, EditText.GeneralData.FixedPrice, Translation.FixedPrice, UserDataSource.GeneralData.FixedPrice, 120);
            // Hidden until the billing type combo selects fixed price, like its label.
            txtFixedPrice.Visible = false;
            
            // Each field's alias matches the column its handler reads from the selection:
            // "ItemCode", "PrjCode" and "OcrCode".
            txtItem.SetChooseFromList(ChooseFromList.GeneralData.Item, "ItemCode");
            txtProject.SetChooseFromList(ChooseFromList.GeneralData.Project, "PrjCode");
            txtProfitCentre.SetChooseFromList(ChooseFromList.GeneralData.ProfitCentre, "OcrCode");

            // Set ComboBoxes
            var cmbTaskType = form.ComboBoxes.AddToPane(PaneLevel.GeneralData, ComboBox.GeneralData.TaskType, true, UserDataSource.GeneralData.TaskType, 120);

            var cmbBillingType = form.ComboBoxes.AddToPane(PaneLevel.GeneralData, ComboBox.GeneralData.BillingType, true, UserDataSource.GeneralData.BillingType, 120);
            var billingTypeDictionary = BillingTypeController.GetBilligTypesAsValidValues();
            cmbBillingType.SetValidValues(billingTypeDictionary);

            var cmbInvoiceFormatType = form.ComboBoxes.AddToPane(PaneLevel.GeneralData, ComboBox.GeneralData.BillingFormat, true,
                                                                 UserDataSource.GeneralData.InvoiceFormatType, 120);
            var invoiceFormatTypeDictionary = InvoiceFormatTypeController.GetInvoiceFormatTypesAsValidValues();
            cmbInvoiceFormatType.SetValidValues(invoiceFormatTypeDictionary);

            // Add Linked Buttons
            form.LinkedButtons.Add(LinkedButton.Item, EditText.GeneralData.Item, BoLinkedObject.lf_Items);
            form.LinkedButtons.Add(LinkedButton.Project, EditText.GeneralData.Project, BoLinkedObject.lf_Projects);
            form.LinkedButtons.Add(LinkedButton.ProfitCentre, EditText.GeneralData.ProfitCentre, BoLinkedObject.lf_DistributionRule);
            #endregion

            #region Layout ConnectedObject and Dimension

            // The first label is set at (5, 5) before the rest of the block is placed.
            lblName.Move(5, 5);

            form.PlaceItems(4, true, new B1Item[]
                                         {
                                             lblName, txtName,
                                             lblStartDate, txtStartDate,
                                             lblDescription, txtDescription, 
                                             lblEndDate, txtEndDate,
                                             lblCosts, txtCosts, 
                                             lblProfitCenter, txtProfitCentre,
                                             lblProject, txtProject,
                                             lblItem, txtItem,
                                             lblTaskType, cmbTaskType,
                                             lblBillingFormat, cmbInvoiceFormatType,
                                             lblBillingType, cmbBillingType,
                                             lblFixedPrice, txtFixedPrice
                                         });

            // The remarks block starts 10 below the billing type label, not below the hidden fixed
            // price label that ends the list above.
            lblInternalRemark.PlaceBelow(lblBillingType, 10);

            form.PlaceItems(2, false, new B1Item[]
                                          {
                                              lblInternalRemark, lblExternalRemark,
                                              txtInternalRemark, txtExternalRemark
                                          });


            //Linked Button Related
            txtItem.LinkToLinkButton(LinkedButton.Item);
            txtProfitCentre.LinkToLinkButton(LinkedButton.ProfitCentre);
            txtProject.LinkToLinkButton(LinkedButton.Project);
            
            // The mandatory-field hint goes 20 below the internal remark area.
            lblInfo.PlaceBelow(txtInternalRemark, 20);
            #endregion

            form.SetTabOrder(new[]
                                     {
                                         EditText.GeneralData.Name,
                                         EditText.GeneralData.Description,
                                         EditText.GeneralData.BudgetHours,
                                         EditText.GeneralData.Project,
                                         ComboBox.GeneralData.TaskType,
                                         EditText.GeneralData.Date,
                                         EditText.GeneralData.ExpectedBillingDate,
                                         EditText.GeneralData.ProfitCentre,
                                         EditText.GeneralData.Item,
                                         EditText.GeneralData.InternalRemark,
                                         EditText.GeneralData.ExternalRemark
                                     });
        }

        /// <summary>
        /// Adds the connection type combo and the connected objects grid with its data table. Both
        /// lists bound to the grid's Id column are created here, so SetConnectedObjectType can
        /// switch between them later.
        /// </summary>
        private static void DesignConnectedObjectsPane(B1Form form)
        {
            #region Add Data Sources

            // A short number. OpenForm sets it to "2", and SetConnectedObjectType reads it back as
            // text.
            var connectedObjectType = form.UserDatasources.Add(UserDataSource.ConnectedObjects.ConnectedObjectType, BoDataType.dt_SHORT_NUMBER);
            #endregion

            #region Add ChooseFromLists and Linked Buttons
            form.ChooseFromLists.Add(ChooseFromList.ConnectedObjects.ConnectedObjectBusinessPartner, "2", true);
            form.ChooseFromLists.Add(ChooseFromList.ConnectedObjects.ConnectedObjectSalesOrder, "17", true);
            #endregion

            #region Create SAP controls
            
            const int connectedObjectsLabelWidth = 150;
            const int connectedObjectsComboBoxWidth = 150;
            const int connectedObjectsGridWidth = FormWidth - 20;   //18 is the scrollbar + a little extra
            var lblConnectionType = form.StaticTexts.AddToPane(PaneLevel.ConnectedObjects, StaticText.ConnectedObjects.ConnectedObjectType, Translation.ConnectionType,
                                                connectedObjectsLabelWidth);
            var cmbConnectionType = form.ComboBoxes.AddToPane(PaneLevel.ConnectedObjects, ComboBox.ConnectedObjects.ConnectedObjectType, true,
                                              UserDataSource.ConnectedObjects.ConnectedObjectType, connectedObjectsComboBoxWidth);
            
            var connectedObjectsValidValues = ConnectedObjectController.GetConnectedObjectsAsValidValues();
            // "17" is removed from the combo's choices, so the combo does not offer it.
            connectedObjectsValidValues.Remove("17");
            cmbConnectionType.SetValidValues(connectedObjectsValidValues);

            var grid = form.DataTables.Add(DataTable.ConnectedObjects.ConnectedObjectsGrid.Uid);
            // The Id and CardCode columns hold up to 20 characters and CardName up to 100.
            grid.Columns.Add(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Id, BoFieldsType.ft_AlphaNumeric, 20);
            grid.Columns.Add(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.Type, BoFieldsType.ft_Integer);
            grid.Columns.Add(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.CardCode, BoFieldsType.ft_AlphaNumeric, 20);
            grid.Columns.Add(DataTable.ConnectedObjects.ConnectedObjectsGrid.Fields.CardName, BoFieldsType.ft_AlphaNumeric, 100);

            // The grid allows selecting a single row.
            var connObjGrid = form.Grids.AddToPane(PaneLevel.ConnectedObjects, Grid.ConnectedObjects.ConnectedObjectsGrid, grid, connectedObjectsGridWidth, 300, BoMatrixSelect.ms_Single);
            #endregion

            #region Layout ConnectedObject

            //ConnectedObjects
            lblConnectionType.Move(5, 5);
            cmbConnectionType.PlaceRightTo(lblConnectionType);

            connObjGrid.PlaceBelow(lblConnectionType, 10);  //Size of space between PaneLevel elements is various from one pane to the other. Pane 3 only have 10.

            #endregion
        }

        /// <summary>
        /// Adds the employee list and the employees grid with its three-column data table.
        /// </summary>
        private static void DesignAllocatedEmployeesPane(B1Form form)
        {
            #region Add ChooseFromLists and Linked Buttons
            form.ChooseFromLists.Add(ChooseFromList.AllocatedEmployees.EmployeeCode, "171", true);
            #endregion

            #region Create SAP controls
            var lblEmployeeGridTitle = form.StaticTexts.AddToPane(PaneLevel.AllocatedEmployees, StaticText.AllocatedEmployees.GridTitle,
                                                              SboTranslation.Employees);
            var grid = form.DataTables.Add(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Uid);
            // Ids are stored as text of up to 11 characters and parsed with Convert.ToInt32 when
            // read back.
            grid.Columns.Add(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeId, BoFieldsType.ft_AlphaNumeric, 11);
            grid.Columns.Add(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.EmployeeName, BoFieldsType.ft_AlphaNumeric, 100);    //Only for displaying..
            // Hours are a float column, read with GetValueAsDouble.
            grid.Columns.Add(DataTable.AllocatedEmployees.AllocatedEmployeesGrid.Fields.Hours, BoFieldsType.ft_Float);

            const int employeesGridWidth = FormWidth - 20;   //18 is the scrollbar + a little extra
            
            var employeesGrid = form.Grids.AddToPane(PaneLevel.AllocatedEmployees, Grid.AllocatedEmployees.AllocatedEmployeesGrid, grid, employeesGridWidth, 300, BoMatrixSelect.ms_Single);
            #endregion

            #region Layout Employees
            lblEmployeeGridTitle.Move(5, 5);
            employeesGrid.PlaceBelow(lblEmployeeGridTitle);
            #endregion
        }

        /// <summary>
        /// Adds a heading and a 13-column grid to the summary pane. SetSummaryPaneData fills the
        /// grid and FormatTaskSummaryGrid sets it up.
        /// </summary>
        private static void DesignSummaryPane(B1Form form)
        {
            #region Create SAP controls
            var lblSummaryHeading = form.StaticTexts.AddToPane(PaneLevel.SummaryPane, StaticText.SummaryPane.TaskGridTitle, Translation.TasksThatWillBeCreated, 150);
            
            var grid = form.DataTables.Add(DataTable.SummaryPane.Tasks.Uid);
            // One character, holding "Y" for checked, and shown as a checkbox column by
            // FormatTaskSummaryGrid.
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.ShouldCreate, BoFieldsType.ft_AlphaNumeric, 1);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.Name, BoFieldsType.ft_AlphaNumeric, 100);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.Description, BoFieldsType.ft_AlphaNumeric, 100);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.CardCode, BoFieldsType.ft_AlphaNumeric, 20);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.CardName, BoFieldsType.ft_AlphaNumeric, 100);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.StartDate, BoFieldsType.ft_Date);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.ExpectedBillingDate, BoFieldsType.ft_Date);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.BudgetHours, BoFieldsType.ft_Float);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.Item, BoFieldsType.ft_AlphaNumeric, 100);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.ExternalRemark, BoFieldsType.ft_AlphaNumeric, 254);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.InternalRemark, BoFieldsType.ft_AlphaNumeric, 254);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.ProfitCenter, BoFieldsType.ft_AlphaNumeric, 20);
            grid.Columns.Add(DataTable.SummaryPane.Tasks.Fields.Project, BoFieldsType.ft_AlphaNumeric, 20);

            // Uses the same width as the other grids, FormWidth - 20.
            var taskGrid = form.Grids.AddToPane(PaneLevel.SummaryPane, Grid.SummaryPane.Tasks, grid, FormWidth - 20, 300, BoMatrixSelect.ms_Single);
            #endregion

            #region Layout Employees
            lblSummaryHeading.Move(5, 5);
            taskGrid.PlaceBelow(lblSummaryHeading);
            #endregion
        }
        #endregion

        #region Constants
        /// <summary>
        /// Pane numbers in wizard order. They are consts, so the Next and Back switches can use
        /// them as case labels, and their order defines the steps.
        /// </summary>
        private struct PaneLevel
        {
            public const int BasePane = 0;
            public const int GeneralData = 1;
            public const int ConnectedObjects = 2;
            public const int AllocatedEmployees = 3;
            public const int SummaryPane = 4;
        }

        /// <summary>
        /// Item uids for the wizard buttons, compared against pressed items in EventItem. Inside
        /// this class, the nested names Button, ComboBox, Grid, DataTable, EditText, StaticText,
        /// ChooseFromList and LinkedButton take precedence over the SAPbouiCOM types of the same
        /// names, so these identifiers here mean the constant holders.
        /// </summary>
        private struct Button
        {
            public const string Next = "BOY_42";
            public const string Back = "BOY_43";
            public const string CreateTasks = "BOY_44";
        }

        private struct LinkedButton
        {
            public const string Item = "BOY_64";
            public const string Project = "BOY_65";
            public const string ProfitCentre = "BOY_66";
        }

        private struct ComboBox
        {
            public struct GeneralData
            {
                public const string TaskType = "BOY_37";
                public const string BillingType = "BOY_38";
                public const string BillingFormat = "BOY_39";
            }

            public struct ConnectedObjects
            {
                public const string ConnectedObjectType = "BOY_40";
            }
        }

        /// <summary>
        /// Each grid's data table has a Uid and a Fields struct with its column uids. The same
        /// strings are used when the columns are created, formatted, read and written.
        /// </summary>
        private struct DataTable
        {
            public struct ConnectedObjects
            {
                public struct ConnectedObjectsGrid
                {
                    public const string Uid = "BOY_45";

                    public struct Fields
                    {
                        public const string Id = "BOY_45a";
                        public const string Type = "BOY_45b";
                        public const string CardCode = "BOY_45c";
                        public const string CardName = "BOY_45d";
                    }
                }
            }

            public struct AllocatedEmployees
            {
                public struct AllocatedEmployeesGrid
                {
                    public const string Uid = "BOY_46";

                    public struct Fields
                    {
                        public const string EmployeeId = "BOY_46a";
                        public const string Hours = "BOY_46b";
                        public const string EmployeeName = "BOY_46c";
                    }
                }
            }

            public struct SummaryPane
            {
                public struct Tasks
                {
                    public const string Uid = "BOY_47";

                    public struct Fields
                    {
                        public const string Name = "BOY_47a";
                        public const string Description = "BOY_47b";
                        public const string BudgetHours = "BOY_47c";
                        public const string StartDate = "BOY_47d";
                        public const string ExpectedBillingDate = "BOY_47e";
                        public const string ProfitCenter = "BOY_47f";
                        public const string Project = "BOY_47g";
                        public const string Item = "BOY_47h";
                        public const string InternalRemark = "BOY_47i";
                        public const string ExternalRemark = "BOY_47j";
                        public const string CardCode = "BOY_47k";
                        public const string CardName = "BOY_47l";
                        public const string ShouldCreate = "BOY_47m";
                    }
                }
            }
        }

        /// <summary>
        /// Edit text uids. The combo boxes have their own struct.
        /// </summary>
        private struct EditText
        {
            public struct GeneralData
            {
                public const string Name = "BOY_22";
                public const string Description = "BOY_23";
                public const string BudgetHours = "BOY_24";
                public const string Date = "BOY_25";
                public const string ExpectedBillingDate = "BOY_26";
                public const string ProfitCentre = "BOY_27";
                public const string Project = "BOY_28";
                public const string Item = "BOY_29";
                public const string InternalRemark = "BOY_30";
                public const string ExternalRemark = "BOY_31";
                public const string FixedPrice = "BOY_32";
            }
        }

        /// <summary>
        /// Grid item uids, separate from the data table uids the grids display.
        /// </summary>
        private struct Grid
        {
            public struct ConnectedObjects
            {
                public const string ConnectedObjectsGrid = "BOY_33";
            }

            public struct AllocatedEmployees
            {
                public const string AllocatedEmployeesGrid = "BOY_34";
            }

            public struct SummaryPane
            {
                public const string Tasks = "BOY_35";
            }
        }

        /// <summary>
        /// Label uids. The three welcome texts sit on the base pane and are shown and hidden
        /// together.
        /// </summary>
        private struct StaticText
        {
            public const string WelcomeText1 = "BOY_1";
            public const string WelcomeText2 = "BOY_2";
            public const string WelcomeText3 = "BOY_3";
            public struct GeneralData
            {
                public const string Name = "BOY_4";
                public const string Description = "BOY_5";
                public const string BudgetHours = "BOY_6";
                public const string StartDate = "BOY_7";
                public const string ExpectedBillingDate = "BOY_8";
                public const string ProfitCentre = "BOY_9";
                public const string Project = "BOY_10";
                public const string Item = "BOY_11";
                public const string TaskType = "BOY_12";
                public const string InternalRemark = "BOY_13";
                public const string ExternalRemark = "BOY_14";
                public const string Information = "BOY_15";
                public const string BillingType = "BOY_16";
                public const string InvoicingFormatType = "BOY_17";
                public const string FixedPrice = "BOY_18";
            }

            public struct ConnectedObjects
            {
                public const string ConnectedObjectType = "BOY_19";
            }

            public struct AllocatedEmployees
            {
                public const string GridTitle = "BOY_20";
            }

            public struct SummaryPane
            {
                public const string TaskGridTitle = "BOY_21";
            }
        }

        /// <summary>
        /// Available ChooseFromLists in GeneralData-, ConnectedObjects- and AllocatedEmployees Pane
        /// </summary>
        private struct ChooseFromList
        {
            public struct GeneralData
            {
                /// <summary>
                /// Bound to the item, project and profit centre fields in DesignGeneralPane.
                /// EventItem matches choose-from-list events against them.
                /// </summary>
                public const string Item = "BOY_67";
                public const string Project = "BOY_68";
                public const string ProfitCentre = "BOY_69";
            }

            /// <summary>
            /// The two connected-object lists. SetConnectedObjectType binds the grid's Id column to
            /// one of them, depending on the combo value.
            /// </summary>
            public struct ConnectedObjects
            {
                public const string ConnectedObjectBusinessPartner = "BOY_70";
                public const string ConnectedObjectSalesOrder = "BOY_71";
            }

            public struct AllocatedEmployees
            {
                /// <summary>
                /// Bound to the employee grid's Id column in FormatEmployeesGrid.
                /// </summary>
                public const string EmployeeCode = "BOY_72";
            }
        }

        /// <summary>
        /// Data source uids bound to the general-data fields and the connection type combo. These
        /// hold the values read during validation.
        /// </summary>
        private struct UserDataSource
        {
            public struct GeneralData
            {
                public const string Name = "BOY_48";
                public const string Description = "BOY_49";
                public const string BudgetHours = "BOY_50";
                public const string StartDate = "BOY_51";
                /// <summary>
                /// Backs the expected billing date field.
                /// </summary>
                public const string EndDate = "BOY_52";
                public const string ProfitCentre = "BOY_53";
                public const string Project = "BOY_54";
                public const string Item = "BOY_55";
                public const string TaskType = "BOY_56";
                public const string Billable = "BOY_57";
                public const string BillingType = "BOY_58";
                public const string InvoiceFormatType = "BOY_59";
                public const string FixedPrice = "BOY_60";
                public const string InternalRemark = "BOY_61";
                public const string ExternalRemark = "BOY_62";
            }

            public struct ConnectedObjects
            {
                public const string ConnectedObjectType = "BOY_63";
            }
        }
        #endregion
    }
}
