/*
 * After an import, lists each code from the import file next to the code assigned to it, one grid
 * row per entry of ImportResult.NewCodeMappings. OpenForm gets the form from DesignForm, stores
 * the sending form's type in a user datasource and fills the data table behind the grid. EventItem
 * catches presses on the new-code column's link and opens ReportDefinitionForm for that code.
 */
using B1Print.Control.ImportExport;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace B1Print.View
{
    class ImportResultForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_41_IRFCD";

        public ImportResultForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.IsColumnLinkedButtonPressed(Grid.Mapping, DataTable.Columns.NewCode))
                {
                    GoToNewCrystalReportDefiniton(pVal, eventForm);
                }
            }
        }

        private static void GoToNewCrystalReportDefiniton(B1ItemEvent pVal, B1Form eventForm)
        {
            // Setting BubbleEvent to false stops the platform's own handling of the link press, so
            // ReportDefinitionForm is the only form opened.
            pVal.BubbleEvent = false;
            var grid = eventForm.Grids[Grid.Mapping];
            // The grid row is translated to a data table row, so the lookup stays correct if the
            // grid shows rows in a different order than the table holds them.
            var row = grid.GetDataTableRowIndex(pVal.Row);
            ReportDefinitionForm.OpenForm(grid.DataTable.GetValueAsString(DataTable.Columns.NewCode, row));
        }

        public static void OpenForm(ImportResult importResult, string senderFormType)
        {
            var form = DesignForm(senderFormType);
            try
            {
                form.Freeze();
                form.UserDatasources[UserDatasource.SenderFormType].ValueAsString = senderFormType;
                var dt = form.DataTables[DataTable.Uid];
                // All rows are added in one call for the full count and then filled by index in
                // the mappings' enumeration order. With no mappings, the grid stays empty.
                dt.Rows.Add(importResult.NewCodeMappings.Count);
                var i = 0;
                foreach (var mapping in importResult.NewCodeMappings)
                {
                    dt.SetValue(DataTable.Columns.OldCode, i, mapping.Key);
                    dt.SetValue(DataTable.Columns.NewCode, i, mapping.Value);
                    i++;
                }
                var grid = form.Grids[Grid.Mapping];
                var oldCode = grid.Columns[DataTable.Columns.OldCode];
                oldCode.SetInfo(false, 100, "Code From Import File");
                var newCode = grid.EditTextColumns[DataTable.Columns.NewCode];
                // Setting a linked object type makes this column a link, which is what the
                // linked-button check in EventItem reacts to.
                newCode.LinkedObjectType = "143";
                newCode.SetInfo(false, 100, "Code Assigned During Import");
                grid.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }
        }

        private static B1Form DesignForm(string senderFormType)
        {
            // Returns the saved XML form when one exists. Otherwise the grid and data table are
            // built and saved for later opens.
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form("Import contained new code mappings", FormType, BoFormBorderStyle.fbs_Fixed, 600, 400, false);
                //Add the columns to a datatable
                form.UserDatasources.Add(UserDatasource.SenderFormType, BoDataType.dt_SHORT_TEXT, 20);
                var dt = form.DataTables.Add(DataTable.Uid);
                // Both columns are alphanumeric with size 8.
                dt.Columns.Add(DataTable.Columns.OldCode, BoFieldsType.ft_AlphaNumeric, 8);
                dt.Columns.Add(DataTable.Columns.NewCode, BoFieldsType.ft_AlphaNumeric, 8);

                var grid = form.Grids.Add(Grid.Mapping, dt, 570, 340, BoMatrixSelect.ms_NotSupported);
                grid.Move(5, 5);

                // The only button uses UID 2 with the Cancel caption.
                form.Buttons.AddOk("2", SboTranslation.Cancel);
                form.AddSupportForHebrewLanguage();
                form.SaveToXML();
            }
            return form;
        }

        #region Nested type: DataTable

        private struct DataTable
        {
            public const string Uid = "BOY_3";

            public struct Columns
            {
                public const string OldCode = "BOY_3a";
                public const string NewCode = "BOY_3b";
            }
        }

        #endregion

        #region Nested type: Grid

        private struct Grid
        {
            public const string Mapping = "BOY_2";
        }

        #endregion

        #region Nested type: UserDatasource

        private struct UserDatasource
        {
            public const string SenderFormType = "BOY_UDS1";

        }

        #endregion


    }
}
