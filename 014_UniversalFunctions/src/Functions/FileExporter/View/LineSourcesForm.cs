namespace UniversalFunctions.Functions.FileExporter.View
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

    /// <summary>
    /// Edits the line sources of a file exporter: named SQL statements, each giving the lines
    /// written under a body record. They are the lines of @BOY_41_FUNC_L06 (U_BOY_NAME, U_BOY_SQL)
    /// on the open setup form; on OK the list replaces those lines, which the user then saves.
    /// </summary>
    public class LineSourcesForm : ModuleFormAdapter
    {
        /// <summary>
        /// The form type; the item events of other forms are ignored.
        /// </summary>
        public const string FormType = "BOY_41_FE_LSDF";

        private const string LineSourcesTable = "@BOY_41_FUNC_L06";

        public LineSourcesForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Opens the line sources of the setup form configurationForm.
        /// </summary>
        public static void OpenForm(B1Form configurationForm)
        {
            var form = new B1Form(Translation.LineSources, FormType, BoFormBorderStyle.fbs_Fixed, 600, 350);
            try
            {
                form.Freeze();
                form.UserDatasources.Add(UserDatasource.ConfigurationFormUid, BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources[UserDatasource.ConfigurationFormUid].ValueAsString = configurationForm.UniqueID;

                B1DataTable sources = form.DataTables.Add(Datatable.Uid);
                sources.Columns.Add(Datatable.Columns.Name, BoFieldsType.ft_AlphaNumeric, 50);
                sources.Columns.Add(Datatable.Columns.Sql, BoFieldsType.ft_Text);

                var lines = configurationForm.DBDatasources[LineSourcesTable];
                for (int i = 0; i < lines.Size; i++)
                {
                    sources.Rows.Add();
                    sources.SetValue(Datatable.Columns.Name, sources.Rows.Count - 1, lines.GetValueAsString("U_BOY_NAME", i));
                    sources.SetValue(Datatable.Columns.Sql, sources.Rows.Count - 1, lines.GetValueAsString("U_BOY_SQL", i));
                }

                var grid = form.Grids.Add(Item.Grid, sources, 570, 260);
                grid.Move(5, 5);
                grid.Columns[Datatable.Columns.Name].TitleObject.Caption = SboTranslation.Name;
                grid.Columns[Datatable.Columns.Sql].TitleObject.Caption = SboTranslation.Sql;

                form.Buttons.AddOk(Item.Ok, SboTranslation.Ok);
                form.Buttons.AddCancel();
                form.Buttons.Add(Item.Add, SboTranslation.Add).PlaceBelow(grid);
            }
            finally
            {
                form.UnFreeze();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed(Item.Add))
            {
                eventForm.DataTables[Datatable.Uid].Rows.Add();
            }
            else if (pVal.IsItemPressed(Item.Ok))
            {
                SaveToConfigurationForm(eventForm);
            }
        }

        /// <summary>
        /// Replaces the line sources of the setup form with the rows that have a name or an SQL (a
        /// row emptied by the user is dropped) and closes; when the setup form has been closed
        /// meanwhile, the user is told that nothing was written.
        /// </summary>
        private static void SaveToConfigurationForm(B1Form eventForm)
        {
            B1Form configurationForm;
            if (B1Form.IsFormOpen(eventForm.UserDatasources[UserDatasource.ConfigurationFormUid].ValueAsString, false, out configurationForm))
            {
                var sources = eventForm.DataTables[Datatable.Uid];
                var lines = configurationForm.DBDatasources[LineSourcesTable];
                lines.Clear();
                for (int i = 0; i < sources.Rows.Count; i++)
                {
                    string name = sources.GetValueAsString(Datatable.Columns.Name, i);
                    string sql = sources.GetValueAsString(Datatable.Columns.Sql, i);
                    if (name == string.Empty && sql == string.Empty)
                        continue;
                    lines.InsertRecord();
                    lines.SetValue("U_BOY_NAME", lines.Size - 1, name);
                    lines.SetValue("U_BOY_SQL", lines.Size - 1, sql);
                }

                // Writing the data source leaves an OK-mode form unchanged, so it is switched to
                // update mode to let the user save the new lines.
                if (configurationForm.Mode == BoFormMode.fm_OK_MODE)
                    configurationForm.SwitchToUpdate();
            }
            else
            {
                Notification.MessageBox(Translation.CouldNotSaveCodeBack);
            }

            eventForm.Close();
        }

        #region Form components identification

        private struct UserDatasource
        {
            public const string ConfigurationFormUid = "BOY_1";
        }

        private struct Datatable
        {
            public const string Uid = "BOY_2";

            public struct Columns
            {
                public const string Name = "Name";
                public const string Sql = "Sql";
            }
        }

        private struct Item
        {
            public const string Grid = "BOY_3";
            public const string Add = "BOY_4";
            public const string Ok = "BOY_5";
        }

        #endregion
    }
}
