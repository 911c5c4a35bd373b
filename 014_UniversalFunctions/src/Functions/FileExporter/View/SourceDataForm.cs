namespace UniversalFunctions.Functions.FileExporter.View
{
    #region Using

    using SAPbouiCOM;

    using SBO.AddonLogic;
    using SBO.UI;
    using SBO.UI.Events;

    using UniversalFunctions.LRF;

    using SboTranslation = SBO.AddonLogic.LRF.SboTranslation;

    #endregion

    /// <summary>
    /// Edits one SQL source of a file exporter: the SQL that gives the header, body or footer data,
    /// or the SQL that marks the exported records as handled. The SQL is read from the open setup
    /// form and, on OK, written back into its record, which the user then saves.
    /// </summary>
    public class SourceDataForm : ModuleFormAdapter
    {
        /// <summary>
        /// Which SQL source of the file exporter is edited.
        /// </summary>
        public enum SourceDataType
        {
            Header,
            Body,
            Footer,
            MarkAsHandled
        }

        /// <summary>
        /// The form type; the item events of other forms are ignored.
        /// </summary>
        public const string FormType = "BOY_41_FE_SDF";

        private const string ConfigurationTable = "@BOY_41_FUNCTIONS";

        public SourceDataForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Opens the SQL of the given source of the setup form configurationForm.
        /// </summary>
        public static void OpenForm(B1Form configurationForm, SourceDataType sourceDataType)
        {
            string field = GetField(sourceDataType);
            var form = new B1Form(GetCaption(sourceDataType) + " SQL", FormType, BoFormBorderStyle.fbs_Fixed, 600, 400);
            try
            {
                form.Freeze();
                form.UserDatasources.Add(UserDatasource.ConfigurationFormUid, BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources.Add(UserDatasource.Field, BoDataType.dt_SHORT_TEXT, 20);
                form.UserDatasources.Add(UserDatasource.Sql, BoDataType.dt_LONG_TEXT);

                var sql = form.EditTexts.AddTextArea(Item.Sql, SboTranslation.Sql, UserDatasource.Sql, 570, 320);
                sql.Move(5, 5);
                form.Buttons.AddOk(Item.Ok, SboTranslation.Ok);
                form.Buttons.AddCancel();

                form.UserDatasources[UserDatasource.ConfigurationFormUid].ValueAsString = configurationForm.UniqueID;
                form.UserDatasources[UserDatasource.Field].ValueAsString = field;
                form.UserDatasources[UserDatasource.Sql].ValueAsString = configurationForm.DBDatasources[ConfigurationTable].GetValueAsString(field);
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

            if (pVal.IsItemPressed(Item.Ok))
            {
                SaveToConfigurationForm(eventForm);
            }
        }

        /// <summary>
        /// Writes the SQL into the setup form's record and closes; when the setup form has been
        /// closed meanwhile, the user is told that nothing was written.
        /// </summary>
        private static void SaveToConfigurationForm(B1Form eventForm)
        {
            B1Form configurationForm;
            if (B1Form.IsFormOpen(eventForm.UserDatasources[UserDatasource.ConfigurationFormUid].ValueAsString, false, out configurationForm))
            {
                configurationForm.DBDatasources[ConfigurationTable].SetValue(
                    eventForm.UserDatasources[UserDatasource.Field].ValueAsString,
                    eventForm.UserDatasources[UserDatasource.Sql].ValueAsString);
                // Writing the data source leaves an OK-mode form unchanged, so it is switched to
                // update mode to let the user save the new SQL.
                if (configurationForm.Mode == BoFormMode.fm_OK_MODE)
                    configurationForm.SwitchToUpdate();
            }
            else
            {
                Notification.MessageBox(Translation.CouldNotSaveCodeBack);
            }

            eventForm.Close();
        }

        /// <summary>
        /// The field of @BOY_41_FUNCTIONS that holds the SQL of a source; the C# sources sit beside
        /// them with a trailing C.
        /// </summary>
        private static string GetField(SourceDataType sourceDataType)
        {
            switch (sourceDataType)
            {
                case SourceDataType.Header:
                    return "U_BOY_FE_HEADERDATA";
                case SourceDataType.Footer:
                    return "U_BOY_FE_FOOTERDATA";
                case SourceDataType.MarkAsHandled:
                    return "U_BOY_FE_MAH";
                default:
                    return "U_BOY_FE_BODYDATA";
            }
        }

        private static string GetCaption(SourceDataType sourceDataType)
        {
            switch (sourceDataType)
            {
                case SourceDataType.Header:
                    return Translation.Header;
                case SourceDataType.Footer:
                    return Translation.Footer;
                case SourceDataType.MarkAsHandled:
                    return Translation.MarkAsHandled;
                default:
                    return "Body";
            }
        }

        #region Form components identification

        private struct UserDatasource
        {
            public const string ConfigurationFormUid = "BOY_1";
            public const string Field = "BOY_2";
            public const string Sql = "BOY_3";
        }

        private struct Item
        {
            public const string Sql = "BOY_4";
            public const string Ok = "BOY_5";
        }

        #endregion
    }
}
