/*
 * Builds and runs the form where SAP Business One contacts are picked and subscribed to a
 * MailChimp list, with chosen values for the list's interest groupings. OpenForm builds or loads
 * the layout, fills the filter and list combo boxes and calls PopulateGrid, which loads contacts
 * into the main grid using either the simple filters or an advanced SQL condition. The user then
 * picks a list and, for each of its groupings, ticks entries in a grid or picks one in a combo
 * box. HandleSelectGroupChange copies those picks into a hidden save table keyed by grouping id
 * and list id. When OK is pressed in update mode, AddSubscribers reads the ticked contacts and
 * that save table, builds merge variables and sends one subscribe-and-update request per contact,
 * then reloads the grid.
 */
using System;
using System.Text.RegularExpressions;
using SAPbouiCOM;
using B1MailChimp.Control;
using B1MailChimp.LRF;
using B1MailChimp.Model;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Collections;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Form = SAPbouiCOM.Form;

namespace B1MailChimp.View
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using SBO.Businesslogic;

    /// <summary>
    /// Form adapter that routes menu and item events for the add-subscribers form. Inside this
    /// class the nested structs Grid, DataTable, ComboBox, StaticText, Button, EditText and
    /// CheckBox hide the SAPbouiCOM types of the same names, so those names always mean the
    /// item-UID constants below.
    /// </summary>
    public class AddSubscribersForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type used both to load the saved XML layout and to make EventItem ignore events
        /// from other forms.
        /// </summary>
        public const string FormType = "BOY_18_ADDSUB";
        /// <summary>
        /// Value of the business partner type filter meaning no filtering by type; any other value
        /// is matched against the contact's CardType.
        /// </summary>
        private const string FilterAll = "A";
        /// <summary>
        /// Key of the "All" entry that OpenForm puts in front of the business partner group list;
        /// PopulateGrid skips the group filter when this key is selected.
        /// </summary>
        private const string BpGroupFilterAll = "-1";
        private const string FilterLead = "L";
        private const string FilterCustomer = "C";
        private const string FilterSupplier = "S";

        public AddSubscribersForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The base handler runs first, then the add-subscribers menu opens the form on the
        /// before-action pass.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            switch(pVal.MenuUID)
            {
                case "BOY_18_SUBR":
                    if(pVal.BeforeAction)
                    {
                        OpenForm();
                    }
                    break;
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Events from other form types are ignored. The tests form an else-if chain, so each
            // event runs at most one handler, the first whose test matches.
            if(pVal.FormTypeEx == FormType)
            {
                // Linked-button arrows in the Company and Name columns open a business partner and
                // the contact's properties form; item "1" pressed in update mode, after the event,
                // starts the subscribe run.
                if(pVal.IsColumnLinkedButtonPressed(Grid.Add, DataTable.Column.Company))
                {
                    ActivateCompanyLinkedButton(pVal, eventForm);
                }
                else if(pVal.IsColumnLinkedButtonPressed(Grid.Add, DataTable.Column.Name))
                {
                    ActivateEmailLinkedButton(pVal, eventForm);
                }
                else if(pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.After))
                {
                    AddSubscribers(pVal, eventForm);
                }
                else if(pVal.IsComboSelect(ComboBox.GroupList))
                {
                    ShowSelectGroup(eventForm);
                }
                else if(pVal.IsComboSelect(ComboBox.List))
                {
                    UpdateFormOnListSelect(eventForm);
                }
                else if(pVal.IsComboSelect(ComboBox.GroupList, EventState.After))
                {
                    HandleSelectGroupChange(eventForm);
                }
                else if(pVal.IsItemPressed(RadioButton.Simple))
                {
                    DisableAdvanced(eventForm);
                }
                else if(pVal.IsItemPressed(RadioButton.Advanced))
                {
                    DisableSimple(eventForm);
                }
                else if(pVal.IsItemPressed(Button.Filter))
                {
                    PopulateGrid(eventForm);
                }
            }
        }

        /// <summary>
        /// Switches to advanced filtering: the SQL condition becomes editable and the simple type
        /// and group combos are disabled.
        /// </summary>
        private void DisableSimple(B1Form eventForm)
        {
            // Focus moves to the off-screen dummy field first so that the item being disabled
            // never holds the focus.
            eventForm.EditTexts[EditText.DummyItemToFocus].Focus();
            eventForm.ComboBoxes[ComboBox.BpGroup].Enabled = false;
            eventForm.ComboBoxes[ComboBox.BpType].Enabled = false;
            eventForm.EditTexts[EditText.AdvancedWhereCondition].Enabled = true;
        }

        /// <summary>
        /// Reverse of DisableSimple: simple type and group combos on, SQL condition field off,
        /// again after parking focus on the dummy field.
        /// </summary>
        private void DisableAdvanced(B1Form eventForm)
        {
            eventForm.EditTexts[EditText.DummyItemToFocus].Focus();
            eventForm.ComboBoxes[ComboBox.BpGroup].Enabled = true;
            eventForm.ComboBoxes[ComboBox.BpType].Enabled = true;
            eventForm.EditTexts[EditText.AdvancedWhereCondition].Enabled = false;
        }

        /// <summary>
        /// Runs when another MailChimp list is chosen. Pane level 0 hides the grouping grid (pane
        /// 3) and the single-choice combo (pane 4) until a grouping is chosen again.
        /// </summary>
        private static void UpdateFormOnListSelect(B1Form f)
        {
            try
            {
                f.Freeze();
                f.PaneLevel = 0;
                f.ComboBoxes[ComboBox.GroupList].Enabled = true;
                // The list id comes from the bound data source, so it is whatever value the list
                // combo holds after the selection.
                var listId = f.UserDatasources[UserDataSource.List].ValueAsString;
                PopulateGroupComboBox(f, listId);
                // With an empty collection LoadGroups adds no rows. Save-table rows already kept
                // for other lists stay, and every lookup keeps them apart through the ListId
                // column.
                LoadGroups(f, new List<MemberGroup>(), listId);
            }
            finally
            {
                f.UnFreeze();
            }
        }

        /// <summary>
        /// Copies what the user picked for the grouping now on screen into the save table. Nothing
        /// happens when no list is chosen or GroupController finds no grouping for the list and
        /// grouping id.
        /// </summary>
        private static void HandleSelectGroupChange(B1Form f)
        {
            var list = f.UserDatasources[UserDataSource.List].ValueAsString;
            if(!string.IsNullOrEmpty(list))
            {
                var interestGroup = GroupController.GetInterestGroup(list, f.UserDatasources[UserDataSource.GroupList].ValueAsInteger);
                if(interestGroup != null)
                {
                    // Entries already saved for this grouping and list, used as the before state
                    // for the comparison below.
                    var selectedGroups = GetSelectedGroups(f, interestGroup, list);
                    // Checkbox and hidden groupings allow several entries and are shown in the
                    // grid, so each grid row is compared with the save table. Example: saved [A];
                    // grid has A unticked and B ticked; A's row is removed and a row for B is
                    // added.
                    if(interestGroup.FormField == GroupFormField.CheckBox || interestGroup.FormField == GroupFormField.Hidden)
                    {
                        var dt = f.DataTables[GridDataTable.Uid];
                        for(var i = 0; i < dt.Rows.Count; i++)
                        {
                            var entry = dt.GetValueAsString(GridDataTable.Columns.Name, i);
                            var isChecked = dt.GetValueAsString(GridDataTable.Columns.Checked, i) == "Y";
                            if(selectedGroups.Contains(entry) && !isChecked)
                            {
                                RemoveGroupFromDataTable(f, interestGroup, entry, list);
                            }
                            else if(!selectedGroups.Contains(entry) & isChecked)
                            {
                                AddGroupToDataTable(f, interestGroup, entry, list);
                            }
                        }
                    }
                    else
                    {
                        // Other groupings allow one entry chosen in a combo, so the saved row for
                        // this grouping is dropped and the combo's current value is added in its
                        // place.
                        RemoveGroupFromDataTable(f, interestGroup, list);
                        AddGroupToDataTable(f, interestGroup, f.UserDatasources[UserDataSource.GroupSelection].ValueAsString, list);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one save-table row holding grouping id, entry name and list id; the save table
        /// can have any number of rows for the same grouping.
        /// </summary>
        private static void AddGroupToDataTable(B1Form f, InterestGroup interestGroup, string name, string list)
        {
            var saveGroupings = f.DataTables[SaveDataTable.Uid];
            saveGroupings.Rows.Add();
            var rowIndex = saveGroupings.Rows.Count - 1;
            saveGroupings.SetValue(SaveDataTable.Columns.GroupId, rowIndex, interestGroup.Id);
            saveGroupings.SetValue(SaveDataTable.Columns.Entry, rowIndex, name);
            saveGroupings.SetValue(SaveDataTable.Columns.ListId, rowIndex, list);
        }

        /// <summary>
        /// Removes the first save-table row for this grouping and list, whatever its entry, then
        /// stops; used for single-choice groupings, where the rows are replaced one at a time.
        /// </summary>
        private static void RemoveGroupFromDataTable(B1Form f, InterestGroup interestGroup, string list)
        {
            var saveGroupings = f.DataTables[SaveDataTable.Uid];
            for(var i = 0; i < saveGroupings.Rows.Count; i++)
            {
                if(interestGroup.Id == saveGroupings.GetValueAsInteger(SaveDataTable.Columns.GroupId, i) &&
                   saveGroupings.GetValueAsString(SaveDataTable.Columns.ListId, i) == list)
                {
                    saveGroupings.Rows.Remove(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes only the first row that matches grouping id, entry name and list id. Returning
        /// right after Rows.Remove also avoids reading the shifted index that follows the removal.
        /// </summary>
        private static void RemoveGroupFromDataTable(B1Form f, InterestGroup interestGroup, string groupName, string list)
        {
            var saveGroupings = f.DataTables[SaveDataTable.Uid];
            for(var i = 0; i < saveGroupings.Rows.Count; i++)
            {
                if(interestGroup.Id == saveGroupings.GetValueAsInteger(SaveDataTable.Columns.GroupId, i) &&
                   saveGroupings.GetValueAsString(SaveDataTable.Columns.Entry, i) == groupName &&
                   saveGroupings.GetValueAsString(SaveDataTable.Columns.ListId, i) == list)
                {
                    saveGroupings.Rows.Remove(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the controls for the grouping picked in the grouping combo, pre-filled from the
        /// save table: a grid of checkboxes on pane 3, or a single-choice combo on pane 4.
        /// </summary>
        private static void ShowSelectGroup(B1Form f)
        {
            try
            {
                f.Freeze();

                var list = f.UserDatasources[UserDataSource.List].ValueAsString;
                // The grouping combo's keys are grouping ids converted to strings by
                // PopulateGroupComboBox, which is why the value is read back as an integer.
                var interestGroup = GroupController.GetInterestGroup(f.UserDatasources[UserDataSource.List].ValueAsString, f.UserDatasources[UserDataSource.GroupList].ValueAsInteger);

                var selectedGroups = GetSelectedGroups(f, interestGroup, list);
                if(interestGroup.FormField == GroupFormField.CheckBox || interestGroup.FormField == GroupFormField.Hidden)
                {
                    f.PaneLevel = Panelevels.GroupGrid;
                    var gridDataTable = f.DataTables[GridDataTable.Uid];
                    // The grid table is rebuilt on every call with one row per entry of the
                    // grouping; each row holds the grouping id, the entry name and "Y" or "N" for
                    // whether the save table already has that entry.
                    gridDataTable.Rows.Clear();
                    gridDataTable.Rows.Add(interestGroup.Groups.Count);
                    for(var i = 0; i < interestGroup.Groups.Count; i++)
                    {
                        gridDataTable.SetValue(GridDataTable.Columns.Id, i, interestGroup.Id);
                        gridDataTable.SetValue(GridDataTable.Columns.Name, i, interestGroup.Groups[i].Name);
                        gridDataTable.SetValue(GridDataTable.Columns.Checked, i, selectedGroups.Contains(interestGroup.Groups[i].Name) ? "Y" : "N");
                    }
                }
                else
                {
                    f.PaneLevel = Panelevels.GroupSelect;
                    var comboBox = f.ComboBoxes[ComboBox.GroupSelection];
                    comboBox.ValidValues.Clear();
                    string select;
                    var dictionary = GetValidValuesGroupSelect(interestGroup, selectedGroups, out select);
                    comboBox.SetValidValues(dictionary);
                    // Empty seems to be turned into " " hence the if.
                    if(!string.IsNullOrEmpty(select))
                    {
                        comboBox.SetDatasourceValue(select);
                    }
                }
            }
            finally
            {
                f.UnFreeze();
            }
        }

        /// <summary>
        /// Builds name-to-name valid values from the grouping's entries and returns, through
        /// select, the saved entry to preselect. Example: entries A, B, C with saved [B] give
        /// select "B"; with saved [A, C] the loop ends on "C", the last match.
        /// </summary>
        private static Dictionary<string, string> GetValidValuesGroupSelect(InterestGroup interestGroup, List<string> selectedGroups, out string select)
        {
            select = string.Empty;
            var validValues = new Dictionary<string, string>();
            foreach(var group in interestGroup.Groups)
            {
                if(selectedGroups.Contains(group.Name))
                {
                    select = group.Name;
                }
                // Dictionary.Add throws if two entries of a grouping share a name.
                validValues.Add(group.Name, group.Name);
            }
            return validValues;
        }

        /// <summary>
        /// Reads the save table and returns every entry recorded for this grouping id within this
        /// list, in row order, or an empty list when there are none.
        /// </summary>
        private static List<string> GetSelectedGroups(B1Form f, InterestGroup interestGroup, string list)
        {
            var saveGroupings = f.DataTables[SaveDataTable.Uid];
            var selectedGroups = new List<string>();
            for(var i = 0; i < saveGroupings.Rows.Count; i++)
            {
                if(interestGroup.Id == saveGroupings.GetValueAsInteger(SaveDataTable.Columns.GroupId, i) &&
                   list == saveGroupings.GetValueAsString(SaveDataTable.Columns.ListId, i))
                {
                    selectedGroups.Add(saveGroupings.GetValueAsString(SaveDataTable.Columns.Entry, i));
                }
            }
            return selectedGroups;
        }

        /// <summary>
        /// Writes one save-table row per non-empty entry name of each member group, all tagged with
        /// the given list id.
        /// </summary>
        private static void LoadGroups(B1Form f, IEnumerable<MemberGroup> groups, string list)
        {
            var saveGroupings = f.DataTables[SaveDataTable.Uid];
            foreach(var memberGroup in groups)
            {
                foreach(var group in memberGroup.Groups)
                {
                    if(!string.IsNullOrEmpty(group))
                    {
                        saveGroupings.Rows.Add();
                        var rowIndex = saveGroupings.Rows.Count - 1;
                        saveGroupings.SetValue(SaveDataTable.Columns.GroupId, rowIndex, memberGroup.Id);
                        saveGroupings.SetValue(SaveDataTable.Columns.Entry, rowIndex, group);
                        saveGroupings.SetValue(SaveDataTable.Columns.ListId, rowIndex, list);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the grouping combo with the list's interest groupings, keyed by id as a string and
        /// shown by name, and enables it.
        /// </summary>
        private static void PopulateGroupComboBox(B1Form f, string listId)
        {
            var interestGroupings = GroupController.GetInterestGroupings(listId);
            var comboBox = f.ComboBoxes[ComboBox.GroupList];
            comboBox.Clear();
            var dictionary = interestGroupings.ToDictionary(interestGroup => interestGroup.Id.ToString(), interestGroup => interestGroup.Name);
            comboBox.SetValidValues(dictionary);
            comboBox.Enabled = true;
        }

        /// <summary>
        /// Subscribe run started by the OK button. Without a chosen list it shows an error and
        /// cancels the event. Otherwise it saves the on-screen grouping picks, builds one request
        /// per ticked contact and checks the addresses; if the user accepts or no address is bad,
        /// it sends the requests, refreshes the member cache and reloads the grid.
        /// </summary>
        private static void AddSubscribers(B1ItemEvent pVal, B1Form eventForm)
        {
            try
            {
                if(eventForm.UserDatasources[UserDataSource.List].ValueAsString == string.Empty)
                {
                    Notification.StatusbarError(Translation.PleaseSelectAListBeforeAdding);
                    pVal.BubbleEvent = false;
                    return;
                }
                // Saves the grouping currently on screen first, because CreateMergVars reads the
                // selections only from the save table.
                HandleSelectGroupChange(eventForm);

                Notification.StatusbarWarning(Translation.UpdatingContactInformationPleaseWait);


                // Counted once per run that passes the list check, before any contact is read.
                Module.AddSubscribersCount++;
                try
                {

                    eventForm.Freeze();
                    var dt = eventForm.DataTables[DataTable.Uid];
                    var subscribesAndUpdates = new List<MemberSubscribeAndUpdate>();
                    //create a list of all the emails and third parties to subscribe to

                    for(var i = 0; i < dt.Rows.Count; i++)
                    {
                        // Only rows whose Include checkbox holds "Y" are subscribed; PopulateGrid
                        // starts every row at "N".
                        if(dt.GetValueAsString(DataTable.Column.Include, i) == "Y") // To add if true 
                        {
                            var listId = eventForm.UserDatasources[UserDataSource.List].ValueAsString;
                            if(!string.IsNullOrEmpty(listId))
                            {
                                var email = dt.GetValueAsString(DataTable.Column.Email, i);
                                var cardCodeString = dt.GetValueAsString(DataTable.Column.CardCode, i);
                                // The contact code found from email and card code selects the
                                // merge tag values in CreateMergVars.
                                var contactCode =
                                    ContactsController.GetContactCode(email, cardCodeString);
                                var mergeVars = CreateMergVars(eventForm, listId, contactCode);

                                subscribesAndUpdates.Add(new MemberSubscribeAndUpdate(listId, email, mergeVars, "Html", false));
                            }
                            else
                            {
                                // Cancelling the event and leaving the loop sends nothing and
                                // leads to the missing-list error below.
                                pVal.BubbleEvent = false;
                                break;
                            }
                        }
                    }
                    if(pVal.BubbleEvent)
                    {
                        // Collects every failing address into one string such as "a@; b@x; ",
                        // which is shown in the confirmation prompt.
                        var inValidEmailAddresses = subscribesAndUpdates.Where(member => !IsValidEmail(member.Email)).Aggregate(string.Empty, (current, member) => current + member.Email + "; ");
                        // Declining the prompt cancels the event, so no request is sent.
                        if(!string.IsNullOrEmpty(inValidEmailAddresses) && !Notification.Prompt(string.Format(Translation.OneOrMoreEmailsAreNotValid, inValidEmailAddresses)))
                        {
                            pVal.BubbleEvent = false;
                        }

                        if(pVal.BubbleEvent)
                        {
                            foreach(var memberSubscribeAndUpdate in subscribesAndUpdates)
                            {
                                // Requests are sent one by one in grid order; an exception on any
                                // one stops the loop and goes to the catch below.
                                MemberController.MemberSubscibeAndUpdate(memberSubscribeAndUpdate);
                            }
                            MemberController.RefreshCache();

                            // Update the SQL results.
                            PopulateGrid(eventForm);
                        }
                    }
                    else
                    {
                        Notification.StatusbarError(Translation.YouDidNotSelectALisForOneOrMoreContactPerson);
                    }

                    return;
                }
                catch(Exception exception)
                {
                    // On failure the event is cancelled and the form is put back into update mode
                    // so that OK can be pressed again.
                    eventForm.UnFreeze();
                    pVal.BubbleEvent = false;
                    if(eventForm.Mode != BoFormMode.fm_UPDATE_MODE)
                    {
                        // We need to set up to add after an error in subscribing
                        eventForm.SwitchToUpdate();
                    }
                    // Errors are recognised only by text in the exception message. Matched ones
                    // are shown in a message box and the run ends; any other exception is rethrown
                    // after the finally block unfreezes the form.
                    if(exception.Message.ToUpperInvariant().Contains("Invalid Email Address".ToUpperInvariant()))
                    {
                        Notification.MessageBox(string.Format(Translation.InvalidEmailText, exception.Message));
                    }
                    else if(exception.Message.ToUpperInvariant().Contains("Invalid MailChimp List ID"))
                    {
                        SBO.Logging.Log.WriteDefaultLogEntry("MailChimp subscribe error: " + exception);
                        Notification.MessageBox("MailChimp could not find the selected list... did you remove it?: " + exception.Message);
                    }
                    else
                    {
                        throw;
                    }
                    return;
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Returns false for null or empty input, for a domain that IdnMapping cannot convert, and
        /// for a regex timeout or error. Otherwise it returns whether the regex matches after the
        /// domain has been converted to ASCII.
        /// </summary>
        public static bool IsValidEmail(string strIn)
        {
            // Return true if strIn is in valid e-mail format.
            if (string.IsNullOrEmpty(strIn))
            {
                return false;
            }
            // Use IdnMapping class to convert Unicode domain names.
            try
            {
                // Passes everything after the "@" to DomainMapper, so a Unicode domain is replaced
                // by its ASCII (Punycode) form before matching.
                strIn = Regex.Replace(strIn, @"(@)(.+)$", DomainMapper, RegexOptions.None);
            }
            catch (Exception)
            {

                return false;
            }
            

            // Return true if strIn is in valid e-mail format.
            try
            {
                // The local part is either quoted or starts and ends with a letter or digit with
                // no two dots in a row. The domain is either a bracketed dotted-quad address or
                // dot-separated labels ending in a 2 to 24 character top-level label; case is
                // ignored.
                return Regex.IsMatch(strIn,
                    @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                     @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,24}))$",
                    RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {

                return false;
            }
            
        }

        /// <summary>
        /// Group 1 is the "@" and group 2 the domain; the result keeps the "@" and puts the ASCII
        /// form of the domain after it. GetAscii throws on a domain it cannot convert, and
        /// IsValidEmail turns that into false.
        /// </summary>
        private static string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            var idn = new IdnMapping();

            var domainName = match.Groups[2].Value;
            domainName = idn.GetAscii(domainName);
            return match.Groups[1].Value + domainName;
        }

        /// <summary>
        /// Builds the merge variable dictionary for one contact. "GROUPINGS" holds one entry per
        /// interest grouping of the list, with the id and the saved entries joined by ", ".
        /// Example: grouping 7 with saved entries X and Y gives id "7" and groups "X, Y"; a
        /// grouping with nothing saved gives an empty groups string.
        /// </summary>
        private static Dictionary<string, object> CreateMergVars(B1Form eventForm, string listId, int contactCode)
        {
            var groupings = GroupController.GetInterestGroupings(listId).Select(interestGrouping => new Dictionary<string, string> { { "id", interestGrouping.Id.ToString() }, { "groups", string.Join(", ", GetSelectedGroups(eventForm, interestGrouping, listId).ToArray()) } }).ToList();

            var mergeVars = new Dictionary<string, object>();
            mergeVars.Add("GROUPINGS", groupings);
            // Merge tag values are added after GROUPINGS; a tag with the key "GROUPINGS", or a
            // repeated key, would make Dictionary.Add throw.
            foreach(var mergeTag in MergeTagsMapperController.GetMergeTagsForEmail(listId, contactCode))
            {
                mergeVars.Add(mergeTag.Key, mergeTag.Value);
            }
            return mergeVars;
        }

        /// <summary>
        /// Opens the properties form for the clicked contact and cancels the default link
        /// behaviour. The grid row is mapped to its data-table row so the right contact is read
        /// even after the sortable columns have been re-sorted.
        /// </summary>
        private static void ActivateEmailLinkedButton(B1ItemEvent pVal, B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.Add];
            var tableRowIndex = grid.GetDataTableRowIndex(pVal.Row);
            var cardCode = grid.DataTable.GetValueAsString(DataTable.Column.CardCode, tableRowIndex);
            var email = grid.DataTable.GetValueAsString(DataTable.Column.Email, tableRowIndex);
            var name = grid.DataTable.GetValueAsString(DataTable.Column.Name, tableRowIndex);
            PropertiesForm.OpenForm(email, name, cardCode);
            pVal.BubbleEvent = false;
        }

        /// <summary>
        /// Opens the business partner of the clicked row through the form's universal link button,
        /// again using the mapped data-table row and cancelling the default link action.
        /// </summary>
        private static void ActivateCompanyLinkedButton(B1ItemEvent pVal, B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.Add];
            var tableRowIndex = grid.GetDataTableRowIndex(pVal.Row);
            var cardCode = grid.DataTable.GetValueAsString(DataTable.Column.CardCode, tableRowIndex);
            eventForm.ActivateUniversalLinkButton("2", cardCode);
            pVal.BubbleEvent = false;
        }

        /// <summary>
        /// Entry point from the menu. Without a configured API key it only shows an error and opens
        /// nothing. Otherwise it sets the filter defaults (type "All", group "All", simple mode),
        /// fills the list combo from MailChimp and loads the grid once.
        /// </summary>
        public void OpenForm()
        {
            if(string.IsNullOrEmpty(ConfigurationController.GetConfiguration().ApiKey))
            {
                Notification.StatusbarError(Translation.InvalidConfigurationPleaseMakeSureTheAPIKeyIsCorrect);
                return;
            }
            var f = DesignForm();
            try
            {
                f.Freeze();
                var bpTypeComboBox = f.ComboBoxes[ComboBox.BpType];
                bpTypeComboBox.ExpandType = BoExpandType.et_ValueDescription;
                bpTypeComboBox.SelectByValue(FilterAll);

                // The business partner groups get an "All" entry in front, passed by ref so the
                // helper can change the collection used below.
                var bpValidValues = ValidValuesHelper.Common.BpGroups;
                // Adding the "All Business Partner Group" option.
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(BpGroupFilterAll, Translation.All), ref bpValidValues); 

                var groupCodesComboBox = f.ComboBoxes[ComboBox.BpGroup];
                groupCodesComboBox.ExpandType = BoExpandType.et_ValueDescription;
                groupCodesComboBox.SetValidValues(bpValidValues);
                groupCodesComboBox.SelectByValue(BpGroupFilterAll);

                // List ids are the combo keys and list names the shown descriptions; the chosen id
                // lands in the bound List data source.
                var validValues = ListController.Lists().ToDictionary(mailList => mailList.Id, mailList => mailList.Name);
                var comboBox = f.ComboBoxes[ComboBox.List];
                comboBox.ExpandType = BoExpandType.et_ValueDescription;
                comboBox.SetValidValues(validValues);
                FormatGroupGrid(f);
                f.OptionBtns[RadioButton.Simple].Selected = true;
                PopulateGrid(f);
            }
            finally
            {
                f.UnFreeze();
            }
        }

        /// <summary>
        /// Reloads the main grid from SAP contacts. In simple mode no SQL condition is passed and
        /// the type and group combos filter the result; in advanced mode the text of the condition
        /// field goes to GetSapContacts and the combos are ignored. Bounced, excluded and
        /// email-less contacts are always left out.
        /// </summary>
        private static void PopulateGrid(B1Form f)
        {
            Notification.StatusbarWarning(Translation.PleaseWaitWhileCollectingDataFromMailchimp);
            try
            {
            f.Freeze();
            var dt = f.DataTables[DataTable.Uid];
            dt.Clear();

            // Both modes read contacts through the same call; only the condition string differs,
            // empty in simple mode.
            var allSapContacts = ContactsController.GetSapContacts(false, f.OptionBtns[RadioButton.Simple].Selected ? string.Empty : f.EditTexts[EditText.AdvancedWhereCondition].ValueAsString);

            List<SapContact> sapContacts;
            if(f.UserDatasources[UserDataSource.ShowExistingEmails].ValueAsBoolean)
            {
                sapContacts = allSapContacts.Where(sapContact => !sapContact.Bounce && !String.IsNullOrEmpty(sapContact.Email) && !sapContact.Exluded).ToList();
            }
            else
            {
                // Get all the emails that are in mailchimp.
                var mailChimpEmails = MemberController.GetAllMembers().SelectMany(allMembers => allMembers.Value, (allMembers, listMember) => listMember.Email).ToList();
                // When existing emails are hidden, an address found on any MailChimp list is
                // dropped, not only on the list chosen in the form; the match is an exact,
                // case-sensitive string comparison.
                sapContacts = allSapContacts.Where(sapContact => !mailChimpEmails.Contains(sapContact.Email) && !sapContact.Bounce && !String.IsNullOrEmpty(sapContact.Email) && !sapContact.Exluded).ToList();
            }

            if(f.OptionBtns[RadioButton.Simple].Selected)
            {
                var bpType = f.ComboBoxes[ComboBox.BpType].SelectedValue;
                // "A" or any other value matches no case, so no type filter is applied.
                switch(bpType)
                {
                    case FilterLead:
                        sapContacts = sapContacts.Where(sapContact => sapContact.CardType == "L").ToList();
                        break;
                    case FilterCustomer:
                        sapContacts = sapContacts.Where(sapContact => sapContact.CardType == "C").ToList();
                        break;
                    case FilterSupplier:
                        sapContacts = sapContacts.Where(sapContact => sapContact.CardType == "S").ToList();
                        break;
                }
                var selectedGroup = f.ComboBoxes[ComboBox.BpGroup].SelectedValue;
                if(selectedGroup != BpGroupFilterAll)
                {
                    sapContacts = sapContacts.Where(x => x.GroupCode == selectedGroup).ToList();
                }
            }

            // The columns are added again after Clear on every fill; their ids must match the
            // constants FormatGrid and AddSubscribers use.
            dt.Columns.Add(DataTable.Column.Include, BoFieldsType.ft_AlphaNumeric, 1);
            dt.Columns.Add(DataTable.Column.Company, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.Name, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.Email, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.CardCode, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.ContactCode, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Rows.Add(sapContacts.Count);
            for(var i = 0; i < sapContacts.Count; i++)
            {
                // Every row starts unticked, so only rows the user ticks are subscribed.
                dt.SetValue(DataTable.Column.Include, i, "N");
                dt.SetValue(DataTable.Column.Company, i, sapContacts[i].CardName);
                dt.SetValue(DataTable.Column.Name, i, sapContacts[i].Name);
                dt.SetValue(DataTable.Column.Email, i, sapContacts[i].Email);
                dt.SetValue(DataTable.Column.CardCode, i, sapContacts[i].CardCode);
                dt.SetValue(DataTable.Column.ContactCode, i, sapContacts[i].CntctCode);

            }
            FormatGrid(f);
            }
            finally
            {
            f.UnFreeze();
            }
            // Reached only when loading succeeded; an exception propagates after the form is
            // unfrozen, and this status is not shown.
            Notification.StatusbarWarning(Translation.Ready);
        }

        /// <summary>
        /// Sets the captions on the main grid, makes every column except Include read-only and
        /// sortable, hides the card code and contact code columns, and gives Company and Name a
        /// linked object type so their link arrows appear for EventItem.
        /// </summary>
        private static void FormatGrid(B1Form form)
        {
            try
            {
                form.Freeze();
                var grid = form.Grids[Grid.Add];
                grid.Enabled = true;

                grid.CheckBoxColumns[DataTable.Column.Include].TitleObject.Caption = SboTranslation.Include;
                var company = grid.EditTextColumns[DataTable.Column.Company];
                company.TitleObject.Caption = Translation.Company;
                company.LinkedObjectType = "143";
                company.Editable = false;
                company.TitleObject.Sortable = true;

                var name = grid.EditTextColumns[DataTable.Column.Name];
                name.TitleObject.Caption = SboTranslation.Name;
                name.LinkedObjectType = "143";
                name.Editable = false;
                name.TitleObject.Sortable = true;

                var email = grid.EditTextColumns[DataTable.Column.Email];
                email.TitleObject.Caption = SboTranslation.Email;
                email.Editable = false;
                email.TitleObject.Sortable = true;
                grid.EditTextColumns[DataTable.Column.CardCode].Visible = false;
                grid.EditTextColumns[DataTable.Column.ContactCode].Visible = false;

                grid.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }
        }

        /// <summary>
        /// Sets up the grouping grid once when the form opens: the id column is hidden, the name is
        /// read-only and the checkbox column stays editable for ticking entries.
        /// </summary>
        private static void FormatGroupGrid(B1Form form)
        {
            try
            {
                form.Freeze();
                var grid = form.Grids[Grid.GroupSelection];
                grid.EditTextColumns[GridDataTable.Columns.Id].Visible = false;

                var name = grid.EditTextColumns[GridDataTable.Columns.Name];
                name.TitleObject.Caption = SboTranslation.Name;
                name.TitleObject.Sortable = true;
                name.Editable = false;

                var include = grid.CheckBoxColumns[GridDataTable.Columns.Checked];
                include.TitleObject.Caption = SboTranslation.Include;
                include.TitleObject.Sortable = true;

                grid.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }
        }

        #region Design

        /// <summary>
        /// Returns the form loaded from its saved XML layout when there is one. Otherwise it builds
        /// every data source, table and item in code, places them and saves the layout so later
        /// opens take the XML path.
        /// </summary>
        private static B1Form DesignForm()
        {
            var form = B1Form.GetFromXml(FormType);
            if(form == null)
            {
                form = new B1Form(Translation.AddSubscribers, FormType, height: 600, width: 810);

                #region UserDataSources

                form.UserDatasources.Add(UserDataSource.List, BoDataType.dt_LONG_TEXT, 254);
                form.UserDatasources.Add(UserDataSource.GroupList, BoDataType.dt_SHORT_TEXT, 30);
                form.UserDatasources.Add(UserDataSource.GroupSelection, BoDataType.dt_SHORT_TEXT, 30);
                form.UserDatasources.Add(UserDataSource.FilterDifficulty, BoDataType.dt_SHORT_TEXT, 1);
                form.UserDatasources.Add(UserDataSource.AdvancedWhereCondition, BoDataType.dt_LONG_TEXT);
                form.UserDatasources.Add(UserDataSource.ShowExistingEmails, BoDataType.dt_SHORT_TEXT, 1);

                form.AddUniversalLinkButton();
                #endregion UserDataSources

                #region Matrix
                // The grid table has one row per entry of the grouping on screen; the save table
                // holds every picked entry across groupings and lists and is only changed in code.
                var saveGroupsDataTable = form.DataTables.Add(GridDataTable.Uid);
                saveGroupsDataTable.Columns.Add(GridDataTable.Columns.Id, BoFieldsType.ft_Integer, 30);
                saveGroupsDataTable.Columns.Add(GridDataTable.Columns.Name, BoFieldsType.ft_AlphaNumeric, 254);
                saveGroupsDataTable.Columns.Add(GridDataTable.Columns.Checked, BoFieldsType.ft_AlphaNumeric, 1);
                var saveGroupingsDataTable = form.DataTables.Add(SaveDataTable.Uid);

                saveGroupingsDataTable.Columns.Add(SaveDataTable.Columns.GroupId, BoFieldsType.ft_AlphaNumeric, 254);
                saveGroupingsDataTable.Columns.Add(SaveDataTable.Columns.Entry, BoFieldsType.ft_AlphaNumeric, 254);
                saveGroupingsDataTable.Columns.Add(SaveDataTable.Columns.ListId, BoFieldsType.ft_AlphaNumeric, 254);

                #endregion Matrix

                #region StaticText
                const int Width = 60;
                var filter = form.StaticTexts.Add(StaticText.Filter, Translation.Filter, width: Width);
                var list = form.StaticTexts.Add(StaticText.List, Translation.SelectList);
                var bpType = form.StaticTexts.Add(StaticText.BpType, SboTranslation.BpType, width: Width);
                var bpGroup = form.StaticTexts.Add(StaticText.BpGroup, SboTranslation.BpGroup, width: Width);
                var groupList = form.StaticTexts.Add(StaticText.GroupList, Translation.SelectGroups);
                var selectGroup = form.StaticTexts.AddToPane(Panelevels.GroupSelect, StaticText.SelectSubGroup, Translation.SelectSubGroup);
                var doesListNotExist = form.StaticTexts.Add(StaticText.NotSeeingYouList, Translation.MissingYourListGoToConfigurationAndClearCache, width: 300);
                var sqlWhere = form.StaticTexts.Add(StaticText.WhereCondition, Translation.SQLWhere, width: Width);


                #endregion StaticText

                #region EditText

                // An off-screen field that only takes focus, used by DisableSimple and
                // DisableAdvanced.
                var omniWindow = form.EditTexts.Add(EditText.DummyItemToFocus, "Dummy");
                var advancedWhere = form.EditTexts.AddTextArea(EditText.AdvancedWhereCondition, Translation.SQLWhere, bindingDataSource: EditText.AdvancedWhereCondition, width: 483, height: 49, enabled: true);
                // Filter controls do not change the form mode, so editing them does not put the
                // form into the update mode in which pressing OK starts AddSubscribers.
                advancedWhere.AffectsFormMode = false;
                omniWindow.Move(-1000, -1000);
                omniWindow.AffectsFormMode = false;

                #endregion EditText

                #region Buttons

                var okButton = form.Buttons.Add(Button.Filter, Translation.Filter);
                form.Buttons.AddOk();

                #endregion Buttons

                #region OptionBtn

                var simple = form.OptionBtns.Add(uid: RadioButton.Simple, caption: Translation.Simple, group: null, bindingDataSource: UserDataSource.FilterDifficulty);
                // Both radio buttons share one data source and the group of the Simple button, so
                // exactly one of them is selected.
                var advanced = form.OptionBtns.Add(uid: RadioButton.Advanced, caption: Translation.Advanced, group: RadioButton.Simple, bindingDataSource: UserDataSource.FilterDifficulty);
                advanced.Width = 250;

                simple.AffectsFormMode = false;
                advanced.AffectsFormMode = false;
                #endregion OptionBtn

                #region ComboBox

                // This is the top list
                var selectList = form.ComboBoxes.Add(ComboBox.List, true, UserDataSource.List, width: 200);
                // This is the list to my left
                var selectGroupComboBox = form.ComboBoxes.Add(ComboBox.GroupList, false, UserDataSource.GroupList, width: 200);
                selectList.AffectsFormMode = false;
                selectGroupComboBox.DisplayDescription = true;
                selectGroupComboBox.AffectsFormMode = false;
                selectGroupComboBox.Enabled = false;

                // These items exist only on panes 4 and 3, so they show only when ShowSelectGroup
                // sets that pane level, and they hide again at pane 0.
                var selectGroupEntryComboBox = form.ComboBoxes.AddToPane(paneLevel: Panelevels.GroupSelect, uid: ComboBox.GroupSelection, bindingDataSource: UserDataSource.GroupSelection, width: 200);
                selectGroupEntryComboBox.DisplayDescription = true;
                var groupGrid = form.Grids.AddToPane(paneLevel: Panelevels.GroupGrid, uid: Grid.GroupSelection, dataTable: saveGroupsDataTable, width: 313, height: 70);

                // Simple Filter
                var groupCodesComboBox = form.ComboBoxes.Add(ComboBox.BpGroup, true);
                groupCodesComboBox.AffectsFormMode = false;
                var comboEntries = new SBO.UI.Collections.ValidValues
                {
                    { FilterAll, Translation.All}, 
                    { FilterLead, Translation.Lead},  
                    { FilterCustomer, Translation.Customer}, 
                    { FilterSupplier, Translation.Supplier}
                };
                var bpType1 = form.ComboBoxes.Add(ComboBox.BpType, comboEntries, true);
                bpType1.AffectsFormMode = false;

                #endregion ComboBox

                #region Grid

                var dt = form.DataTables.Add(DataTable.Uid);
                var grid = form.Grids.Add(Grid.Add, dt, 780, 340);
                var showExistingEmails = form.CheckBoxes.Add(uid: CheckBox.ShowExistingEmails, caption: Translation.IncludeEmailsAlreadyOnAListInMailChimp, bindingDataSource: UserDataSource.ShowExistingEmails, width: 250);
                showExistingEmails.AffectsFormMode = false;
                #endregion Grid
                // The layout is chained from two anchor points: the list area at (5, 5) and the
                // filter area at (5, 105); the other items are placed relative to those.
                list.Move(5, 5);
                selectList.PlaceRightTo(list);
                groupList.PlaceBelow(list);
                selectGroupComboBox.PlaceRightTo(groupList);
                doesListNotExist.PlaceRightTo(selectList);
                groupGrid.PlaceBelow(groupList);
                selectGroup.PlaceBelow(groupList);
                selectGroupEntryComboBox.PlaceBelow(selectGroupComboBox);
                selectGroup.LinkTo(selectGroupEntryComboBox);
                filter.Move(5, 105);
                simple.PlaceRightTo(filter);
                advanced.PlaceRightTo(simple, 50);
                bpType.PlaceBelow(filter);
                bpType1.PlaceRightTo(bpType);
                bpGroup.PlaceBelow(bpType);
                groupCodesComboBox.PlaceRightTo(bpGroup);
                okButton.PlaceBelow(bpGroup);
                grid.PlaceBelow(okButton);
                sqlWhere.PlaceBelow(advanced);
                advancedWhere.PlaceRightTo(sqlWhere);
                showExistingEmails.PlaceBelow(grid);
                form.AddSupportForHebrewLanguage();
                form.SaveToXML();
            }
            return form;
        }

        #endregion Design

        /// <summary>
        /// Item UIDs of the main contact grid and the grouping checkbox grid.
        /// </summary>
        private struct Grid
        {
            public const string Add = "BOY_02";
            public const string GroupSelection = "BOY_17";
        }

        /// <summary>
        /// UID and column ids of the main grid's data table, filled by PopulateGrid and read by
        /// AddSubscribers and the link handlers.
        /// </summary>
        private struct DataTable
        {
            public const string Uid = "BOY_01";

            public struct Column
            {
                public const string Include = "BOY_01a";
                public const string Company = "BOY_01b";
                public const string Name = "BOY_01c";
                public const string Email = "BOY_01d";
                public const string CardCode = "BOY_01e";
                public const string ContactCode = "BOY_01f";
            }
        }

        private struct ComboBox
        {
            public const string List = "BOY_06";
            public const string GroupList = "BOY_11";
            public const string BpType = "BOY_05";
            public const string BpGroup = "BOY_21";
            public const string GroupSelection = "BOY_15";
        }

        private struct StaticText
        {
            public const string Filter = "BOY_04";
            public const string BpType = "BOY_19";
            public const string BpGroup = "BOY_20";
            public const string List = "BOY_08";
            public const string GroupList = "BOY_12";
            public const string SelectSubGroup = "BOY_16";
            public const string NotSeeingYouList = "BOY_18";
            public const string WhereCondition = "BOY_27";
        }

        private struct Button
        {
            public const string Filter = "BOY_25";
        }

        /// <summary>
        /// Bound data sources; the List value is the selected MailChimp list id and GroupList holds
        /// the selected grouping id as text.
        /// </summary>
        private struct UserDataSource
        {
            public const string List = "BOY_07";
            public const string GroupList = "BOY_09";
            public const string GroupSelection = "BOY_10";
            public const string FilterDifficulty = "BOY_23";
            public const string AdvancedWhereCondition = "BOY_26";
            public const string ShowExistingEmails = "BOY_27";
        }

        private struct EditText
        {
            public const string DummyItemToFocus = "BOY_24";
            public const string AdvancedWhereCondition = "BOY_26";
        }
        #region DataSources

        /// <summary>
        /// Table behind the grouping grid; it is rebuilt by ShowSelectGroup for one grouping at a
        /// time.
        /// </summary>
        private struct GridDataTable
        {
            public const string Uid = "BOY_13";
            public struct Columns
            {
                public const string Name = "BOY_13a";
                public const string Checked = "BOY_13b";
                public const string Id = "BOY_13c";
            }
        }

        /// <summary>
        /// Table of selected grouping entries, one row per entry, keyed by grouping id and list id,
        /// that CreateMergVars reads when sending.
        /// </summary>
        private struct SaveDataTable
        {
            public const string Uid = "BOY_14";

            public struct Columns
            {
                public const string GroupId = "BOY_14a";
                public const string Entry = "BOY_14b";
                public const string ListId = "BOY_14c";
            }
        }
        #endregion DataSources

        #region Panelevels
        /// <summary>
        /// Pane levels of the grouping grid and the single-choice combo; pane 0 shows neither.
        /// </summary>
        private struct Panelevels
        {
            // ReSharper disable once InconsistentNaming
            public const int GroupGrid = 3;
            // ReSharper disable once InconsistentNaming
            public const int GroupSelect = 4;
        }
        #endregion Panelevels

        #region RadioButton

        /// <summary>
        /// Radio button UIDs; Simple is the group that Advanced joins.
        /// </summary>
        private struct RadioButton
        {
            public const string Simple = "BOY_22";
            public const string Advanced = "BOY_23";
        }

        #endregion RadioButton

        #region CheckBox

        /// <summary>
        /// UID of the checkbox that adds contacts already on a MailChimp list to the grid.
        /// </summary>
        private struct CheckBox
        {
            public const string ShowExistingEmails = "BOY_CB1";
        }

        #endregion CheckBox
    }
}
