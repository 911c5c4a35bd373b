/*
 * Shows a fixed-size list of records from the @BOY_41_FUNCTIONS table, filtered by a typed value,
 * and writes the chosen Code into an edit text or matrix cell of another form. OpenForm stores the
 * target form, item, column and row in user datasources, so the event handlers can read them back
 * later. Choosing by OK or by double click copies the code and closes the list. The New button
 * closes the list and opens the configuration form with the same target.
 */
namespace UniversalFunctions.View
{
    #region Using 

    using SAPbouiCOM;

    using SBO.AddonLogic;
    using SBO.UI;
    using SBO.UI.Events;
    using SBO.UI.FormItems;

    using UniversalFunctions.LRF;

    using SboTranslation = SBO.AddonLogic.LRF.SboTranslation;
    #endregion

    public class CustomUfChooseFromListForm : ModuleFormAdapter
    {
        #region Constructors

        public CustomUfChooseFromListForm(AddonData addonData) : base(addonData)
        {
        }

        #endregion

        #region OpenForm

        public static void OpenForm(string currentValue, string targetFormUid, string targetItem, string targetCol, int targetRow)
        {
            var eventForm = DesignForm();

            try
            {
                eventForm.Freeze();
                // A * typed by the user becomes the SQL wildcard %. Single quotes are doubled so
                // that the value stays one string literal, which turns O'K into O''K.
                currentValue = currentValue.Replace("*", "%");
                currentValue = currentValue.Replace("'", "''");

                eventForm.UserDatasources[Userdatasource.TargetFormUid].ValueAsString = targetFormUid;
                eventForm.UserDatasources[Userdatasource.TargetCol].ValueAsString = targetCol;
                eventForm.UserDatasources[Userdatasource.TargetItem].ValueAsString = targetItem;
                eventForm.UserDatasources[Userdatasource.TargetRow].ValueAsInteger = targetRow;

                var query = "SELECT Code, Name FROM [@BOY_41_FUNCTIONS] ";

                if (!string.IsNullOrEmpty(currentValue))
                {
                    // A value containing a wildcard is used as typed, so "AB*" becomes LIKE 'AB%'.
                    // A value without one matches anywhere in the Code, so "AB" becomes LIKE
                    // '%AB%'. An empty value adds no WHERE clause and lists every row.
                    if (currentValue.IndexOf("%") != -1)
                        query += "WHERE Code LIKE '" + currentValue + "' ";
                    else
                        query += "WHERE Code LIKE '%" + currentValue + "%' ";
                }

                eventForm.DataTables[Datatable.Result.Uid].ExecuteQuery(query);

                var grid = eventForm.Grids[Grid.Result];
                // The first row is preselected, so pressing Choose right away takes the first
                // match.
                if (grid.Rows.Count > 0)
                {
                    grid.Rows.SelectedRows.Add(0);       
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        #endregion

        #region DesignForm


        private static B1Form DesignForm()
        {
            // A design saved earlier by SaveToXML is loaded and reused. The form is built in code
            // only when GetFromXml returns null.
            B1Form form = B1Form.GetFromXml(FormType);

            if (form != null) return form;

            form = new B1Form(Translation.ListOfUniversalFunctions, FormType, BoFormBorderStyle.fbs_Fixed, 450, 275,false);


            #region User Data Sources
            
            form.UserDatasources.Add(Userdatasource.TargetFormUid, BoDataType.dt_LONG_TEXT, 255);
            form.UserDatasources.Add(Userdatasource.TargetCol, BoDataType.dt_LONG_TEXT, 20);
            form.UserDatasources.Add(Userdatasource.TargetItem, BoDataType.dt_LONG_TEXT, 10);
            form.UserDatasources.Add(Userdatasource.TargetRow, BoDataType.dt_LONG_NUMBER, 11);
            
            #endregion

            #region DataTables

            B1DataTable resultsultDt = form.DataTables.Add(Datatable.Result.Uid);
            // These columns receive the Code and Name selected by the query in OpenForm.
            resultsultDt.Columns.Add(Datatable.Result.Columns.Code, BoFieldsType.ft_AlphaNumeric, 8);
            resultsultDt.Columns.Add(Datatable.Result.Columns.Name, BoFieldsType.ft_AlphaNumeric, 100);
  
            #endregion

            #region Grids

            B1Item resultGrid = form.Grids.Add(Grid.Result, resultsultDt, 420, 200);
            // The grid is disabled, and EventItem selects rows explicitly.
            resultGrid.Enabled = false;
            
            #endregion

            form.Buttons.AddOk(Button.Choose, SboTranslation.Choose);

            B1Button newButton = form.Buttons.Add(Button.New, SboTranslation.New);

            form.Buttons.AddCancel();

            resultGrid.Move(5, 5);
            newButton.PlaceRightTo(ButtonID.Cancel, 5);

            form.AddSupportForHebrewLanguage();

            form.SaveToXML();

            return form;
        }

        #endregion

        #region EventItem

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            
            base.EventItem(pVal, eventForm);
             pVal.DisableGridColumnSelect(FormType,Grid.Result);
             if (pVal.FormTypeEx == FormType)
             {
                 if (pVal.IsItemPressed(Button.Choose))
                 {
                     SelectUfFromCustomChooseFromList(eventForm);
                 }
                 else if (pVal.ItemUID == Grid.Result && pVal.Row != -1)
                 {
                   // A click on a data row after the action selects that row. Clicks on the
                   // RowsHeader column, and events with Row -1, are left out.
                   if (pVal.EventType == BoEventTypes.et_CLICK && !pVal.BeforeAction && pVal.ColUID != "RowsHeader")
                   {
                       eventForm.Grids[pVal.ItemUID].Rows.SelectedRows.Add(pVal.Row);
                       return;
                   }

                   if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK && !pVal.BeforeAction)
                   {
                        SelectUfFromCustomChooseFromList(eventForm);
                        return;
                   }

                 }
                 else if(pVal.IsItemPressed(Button.New))
                 {
                     // The target values are read before Cancel closes this form. They are then
                     // passed on to the configuration form.
                     var targetFileUid =  eventForm.UserDatasources[Userdatasource.TargetFormUid].ValueAsString;
                     var targetItem =  eventForm.UserDatasources[Userdatasource.TargetItem].ValueAsString;
                     var targetCol =  eventForm.UserDatasources[Userdatasource.TargetCol].ValueAsString;
                     var targetRow =  eventForm.UserDatasources[Userdatasource.TargetRow].ValueAsInteger;
                     eventForm.Buttons[ButtonID.Cancel].Click();
                     ConfigurationForm.OpenForm(targetFileUid, targetItem, targetCol, targetRow);
                 }
             }
        }

        private static void SelectUfFromCustomChooseFromList(B1Form eventForm)
        {
            string targetFileUid = eventForm.UserDatasources[Userdatasource.TargetFormUid].ValueAsString;
            string targetItem =eventForm.UserDatasources[Userdatasource.TargetItem].ValueAsString;
            string targetCol = eventForm.UserDatasources[Userdatasource.TargetCol].ValueAsString;
            int targetRow = eventForm.UserDatasources[Userdatasource.TargetRow].ValueAsInteger;



            B1Grid grid = eventForm.Grids[Grid.Result];
            B1DataTable dt = eventForm.DataTables[Datatable.Result.Uid];          
            if (grid.Rows.SelectedRows.Count != 0)
            {

                // The selected grid row is mapped to its data table row through
                // GetDataTableRowIndex, so the code is read from the row that is actually
                // selected.
                int dtRow = grid.GetDataTableRowIndex(grid.Rows.SelectedRows.Item(0,BoOrderType.ot_RowOrder));

                var selectedCode = dt.GetValueAsString(Datatable.Result.Columns.Code, dtRow);


                  //Sprawdź czy ten formularz jest otwarty
                if(B1Form.IsFormOpen(targetFileUid,true))
                {
                    //Przekaż kod do pola na formularzu

                    var targetForm = B1Form.ActiveForm;
                    // The code goes directly into an edit text, or into the given column and row
                    // of a matrix. Any other item type receives nothing.
                    switch (targetForm.Items[targetItem].Type)
                    {
                        case BoFormItemTypes.it_EDIT:
                            {
                                targetForm.EditTexts[targetItem].ValueAsString = selectedCode;
                                break;
                            }
                        case BoFormItemTypes.it_MATRIX:
                            {
                                targetForm.Matrixes[targetItem].Columns[targetCol].SetValue(targetRow, selectedCode);
                                break;
                            }
                    }
                }
            }
                // The list closes in every case, including when no row was selected or the target
                // form is not open.
                eventForm.Close();
        }
        #endregion

        #region Form components identification

        public const string FormType = "BOY_41_SELECTUF";

        #region User Data Source

        private struct Userdatasource
        {
            public const string TargetItem = "BOY_8";
            public const string TargetCol = "BOY_9";
            public const string TargetRow = "BOY_10";
            public const string TargetFormUid = "BOY_11";
        }

        #endregion

        #region Buttons

        private struct Button
        {
            public const string Choose = "BOY_5";
            public const string New = "BOY_6";


        }

        #endregion

        #region Grids

        private struct Grid
        {
            public const string Result = "BOY_3";
        }

        #endregion

        #region DataTables

        private struct Datatable
        {
      

            public struct Result
            {
                public const string Uid = "BOY_4";

                public struct Columns
                {
                    public const string Code = "Code";
                    public const string Name = "Name";
                }
            }
        }

        #endregion

        #endregion
    }
}
