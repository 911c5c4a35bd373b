/*
 * Keeps a list of elements for one saved record, identified by its form type and key, and launches
 * functions with an element's data. Execute stores the type and key in user data sources of the
 * launcher window, and Refresh reloads the grid from DataLauncherController. Clicking a grid row
 * stores that row and fills the function combo with the functions tied to its element. Up, down
 * and remove change the stored order through the controller and then refresh; launch runs the
 * chosen function with the element's data. Adding an element is done in DataLauncherAddForm, which
 * refreshes this window afterwards. The window layout is kept as XML and reused.
 */
using System.Linq;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using FunctionButtons.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Function 034 and the data launcher window (BOY_BUTTON_DL): the elements kept for the
    /// record the button is on (its form type and key), in order; elements are added, moved and
    /// removed, and one of an element's functions is launched with its data.
    /// </summary>
    public class DataLauncher : ModuleFormAdapter
    {
        /// <summary>
        /// EventItem only handles events whose form type equals this.
        /// </summary>
        public const string FormType = "BOY_BUTTON_DL";

        /// <summary>
        /// UIDs of items, of the data table and of three user data sources. ParentType, ParentKey
        /// and SelectedRow carry the record and the selection from one event to the next.
        /// </summary>
        internal struct Items
        {
            public const string Elements = "BOY_G1";
            public const string Functions = "BOY_FN";
            public const string Add = "BOY_ADD";
            public const string Up = "BOY_UP";
            public const string Down = "BOY_DOWN";
            public const string Remove = "BOY_REM";
            public const string Launch = "BOY_RUN";
            public const string MaintainFunctions = "BOY_FUNCS";
            public const string ElementsTable = "BOY_DT1";
            public const string ParentType = "BOY_TYPE";
            public const string ParentKey = "BOY_KEY";
            public const string SelectedRow = "BOY_ROW";
        }

        public DataLauncher(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Opens the data launcher of the form's record; a record not yet saved has none.
        /// </summary>
        public static void Execute(B1Form form)
        {
            // An empty business object key is how a record not yet saved is recognised.
            string key = form.BusinessObject.Key;
            if (string.IsNullOrEmpty(key))
            {
                Notification.StatusbarError(Translation.DataLauncherNeedsASavedRecord);
                return;
            }
            // Freeze sits inside try so that finally always unfreezes the window, even when
            // reading the elements fails.
            B1Form launcher = DesignForm();
            try
            {
                launcher.Freeze();
                // The record's type and key are stored on the launcher so later events and Refresh
                // know whose elements to show.
                launcher.UserDatasources[Items.ParentType].ValueAsString = form.TypeEx;
                launcher.UserDatasources[Items.ParentKey].ValueAsString = key;
                Refresh(launcher);
            }
            finally
            {
                launcher.UnFreeze();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Only after-action events of this window pass. Item "2" (the OK button) is skipped,
            // and only clicks on the grid or item-pressed events go on.
            if (pVal.FormTypeEx != FormType || pVal.BeforeAction || pVal.ItemUID == "2" || !(pVal.IsClick(Items.Elements) || pVal.EventType == BoEventTypes.et_ITEM_PRESSED))
            {
                return;
            }
            string type = eventForm.UserDatasources[Items.ParentType].ValueAsString;
            string key = eventForm.UserDatasources[Items.ParentKey].ValueAsString;
            // A click with a negative row is ignored; a click on a row selects it.
            if (pVal.IsClick(Items.Elements) && pVal.Row >= 0)
            {
                SelectRow(eventForm, pVal.Row);
            }
            else if (pVal.IsItemPressed(Items.Add))
            {
                // The launcher's own UID is passed so the add window can refresh this window when
                // it closes.
                DataLauncherAddForm.OpenForm(eventForm.UniqueID, type, key);
            }
            else if (pVal.IsItemPressed(Items.MaintainFunctions))
            {
                DataLauncherFunctionForm.OpenForm();
            }
            else if (pVal.IsItemPressed(Items.Up) || pVal.IsItemPressed(Items.Down) || pVal.IsItemPressed(Items.Remove) || pVal.IsItemPressed(Items.Launch))
            {
                // GetSelected returns null when no row is stored, so each of the four buttons
                // needs a selection first.
                DataLauncherElement element = GetSelected(eventForm);
                if (element == null)
                {
                    Notification.StatusbarError(Translation.SelectAnElementFirst);
                    return;
                }
                // Launching uses the combo's function and the element's Data and returns without a
                // refresh.
                if (pVal.ItemUID == Items.Launch)
                {
                    string function = eventForm.ComboBoxes[Items.Functions].ValueAsString;
                    if (string.IsNullOrEmpty(function))
                    {
                        Notification.StatusbarError(Translation.SelectAFunctionFirst);
                        return;
                    }
                    DataLauncherController.LaunchDataLauncherFunction(function, element.Data);
                    return;
                }
                // An element with Sort 1 is not moved up, and one already at the highest Sort for
                // this key and type is not moved down. The controller methods take their arguments
                // in different orders.
                if (pVal.ItemUID == Items.Up && element.Sort > 1)
                {
                    DataLauncherController.MoveElementUp(element.Sort, key, type, element.Code);
                }
                else if (pVal.ItemUID == Items.Down && element.Sort < DataLauncherController.GetMaxElementSort(key, type))
                {
                    DataLauncherController.MoveElementDown(element.Sort, key, type, element.Code);
                }
                else if (pVal.ItemUID == Items.Remove)
                {
                    DataLauncherController.RemoveElement(element.Code, element.Sort, key, type);
                }
                // Runs after up, down or remove, even when nothing moved. It also clears the
                // selection and the function list.
                Refresh(eventForm);
            }
        }

        /// <summary>
        /// Shows the elements of the record again; no element is selected afterwards.
        /// </summary>
        internal static void Refresh(B1Form form)
        {
            // The grid is rebuilt from scratch: cleared, then one row per element. For three
            // elements, rows 0 to 2 get code, description, data and sort.
            var elements = DataLauncherController.GetDataLauncherElements(form.UserDatasources[Items.ParentType].ValueAsString, form.UserDatasources[Items.ParentKey].ValueAsString);
            B1DataTable table = form.DataTables[Items.ElementsTable];
            table.Rows.Clear();
            table.Rows.Add(elements.Count);
            for (int i = 0; i < elements.Count; i++)
            {
                table.SetValue("Code", i, elements[i].Code);
                table.SetValue("Desc", i, elements[i].Description);
                table.SetValue("Data", i, elements[i].Data);
                table.SetValue("Sort", i, elements[i].Sort);
            }
            // The stored row is cleared because rows may now hold other elements. The function
            // combo is emptied until a row is clicked again.
            form.UserDatasources[Items.SelectedRow].ValueAsString = string.Empty;
            form.ComboBoxes[Items.Functions].SetValidValues(Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, string>>());
        }

        private static void SelectRow(B1Form form, int row)
        {
            // The grid row is stored as text, then mapped to its data table row to read the
            // element's code.
            form.UserDatasources[Items.SelectedRow].ValueAsString = row.ToString();
            string code = form.DataTables[Items.ElementsTable].GetValueAsString("Code", form.Grids[Items.Elements].GetDataTableRowIndex(row));
            form.ComboBoxes[Items.Functions].SetValidValues(DataLauncherController.GetFunctionsFromDataLauncherElement(code), true);
        }

        private static DataLauncherElement GetSelected(B1Form form)
        {
            // An empty stored row means nothing is selected; otherwise the grid row is parsed and
            // mapped to its data table row.
            string row = form.UserDatasources[Items.SelectedRow].ValueAsString;
            if (row.Length == 0)
            {
                return null;
            }
            B1DataTable table = form.DataTables[Items.ElementsTable];
            int index = form.Grids[Items.Elements].GetDataTableRowIndex(int.Parse(row));
            return new DataLauncherElement(table.GetValueAsString("Code", index), table.GetValueAsString("Desc", index),
                table.GetValueAsString("Data", index), table.GetValueAsInteger("Sort", index));
        }

        private static B1Form DesignForm()
        {
            // When the layout was saved before, that window is returned; otherwise it is built
            // here and saved.
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }
            form = new B1Form(Translation.DataLauncher, FormType, BoFormBorderStyle.fbs_Sizable, 520, 360);
            // Hidden state: the record's type and key (100 characters each) and the selected grid
            // row (10 characters).
            form.UserDatasources.Add(Items.ParentType, BoDataType.dt_SHORT_TEXT, 100);
            form.UserDatasources.Add(Items.ParentKey, BoDataType.dt_SHORT_TEXT, 100);
            form.UserDatasources.Add(Items.SelectedRow, BoDataType.dt_SHORT_TEXT, 10);
            B1DataTable table = form.DataTables.Add(Items.ElementsTable);
            table.Columns.Add("Code", BoFieldsType.ft_AlphaNumeric, 50);
            table.Columns.Add("Desc", BoFieldsType.ft_AlphaNumeric, 100);
            table.Columns.Add("Data", BoFieldsType.ft_AlphaNumeric, 254);
            table.Columns.Add("Sort", BoFieldsType.ft_Integer, 11);
            B1Grid grid = form.Grids.Add(Items.Elements, table, 400, 260, BoMatrixSelect.ms_Single);
            grid.Move(5, 5);
            // The grid is read-only; elements change only through the buttons.
            foreach (B1GridColumn column in grid.Columns)
            {
                column.Editable = false;
            }
            form.Buttons.Add(Items.Add, Translation.AddElement).Move(415, 5);
            form.Buttons.Add(Items.Up, Translation.MoveUp).Move(415, 30);
            form.Buttons.Add(Items.Down, Translation.MoveDown).Move(415, 55);
            form.Buttons.Add(Items.Remove, Translation.RemoveElement).Move(415, 80);
            form.Buttons.Add(Items.MaintainFunctions, Translation.DataLauncherFunctions).Move(415, 105);
            form.ComboBoxes.Add(Items.Functions, true, 150).Move(5, 275);
            form.Buttons.Add(Items.Launch, Translation.Launch).Move(160, 275);
            // This OK button has UID "2", which EventItem skips.
            form.Buttons.AddOk("2", SboTranslation.Ok);
            // The layout is saved so the next DesignForm call loads it from XML.
            form.SaveToXML();
            return form;
        }
    }
}
