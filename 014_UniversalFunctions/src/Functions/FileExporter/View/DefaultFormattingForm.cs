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
    /// Edits the default formatting of a file exporter: the .NET format strings its dates
    /// (U_BOY_FE_DATEFORMAT, e.g. yyyy-MM-dd) and numbers (U_BOY_FE_NUMFORMAT, e.g. 0.00) are
    /// written with where a template gives no format of its own. They are read from the open setup
    /// form and, on OK, written back into its record, which the user then saves.
    /// </summary>
    public class DefaultFormattingForm : ModuleFormAdapter
    {
        /// <summary>
        /// The form type; the item events of other forms are ignored.
        /// </summary>
        public const string FormType = "BOY_41_FE_DFF";

        private const string ConfigurationTable = "@BOY_41_FUNCTIONS";

        public DefaultFormattingForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Opens the default formatting of the setup form configurationForm.
        /// </summary>
        public static void OpenForm(B1Form configurationForm)
        {
            var form = new B1Form(Translation.DefaultFormatting, FormType, BoFormBorderStyle.fbs_Fixed, 350, 150);
            try
            {
                form.Freeze();
                form.UserDatasources.Add(UserDatasource.ConfigurationFormUid, BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources.Add(UserDatasource.DateFormat, BoDataType.dt_SHORT_TEXT, 50);
                form.UserDatasources.Add(UserDatasource.NumberFormat, BoDataType.dt_SHORT_TEXT, 50);

                var dateFormatLabel = form.StaticTexts.Add(Item.DateFormatLabel, "Date format", 100);
                var numberFormatLabel = form.StaticTexts.Add(Item.NumberFormatLabel, "Number format", 100);
                var dateFormat = form.EditTexts.Add(Item.DateFormat, "Date format", UserDatasource.DateFormat, 200);
                var numberFormat = form.EditTexts.Add(Item.NumberFormat, "Number format", UserDatasource.NumberFormat, 200);
                form.Buttons.AddOk(Item.Ok, SboTranslation.Ok);
                form.Buttons.AddCancel();

                dateFormatLabel.Move(5, 5);
                form.PlaceItems(2, true, dateFormatLabel, dateFormat, numberFormatLabel, numberFormat);

                var functions = configurationForm.DBDatasources[ConfigurationTable];
                form.UserDatasources[UserDatasource.ConfigurationFormUid].ValueAsString = configurationForm.UniqueID;
                form.UserDatasources[UserDatasource.DateFormat].ValueAsString = functions.GetValueAsString("U_BOY_FE_DATEFORMAT");
                form.UserDatasources[UserDatasource.NumberFormat].ValueAsString = functions.GetValueAsString("U_BOY_FE_NUMFORMAT");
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
        /// Writes both formats into the setup form's record and closes; when the setup form has
        /// been closed meanwhile, the user is told that nothing was written.
        /// </summary>
        private static void SaveToConfigurationForm(B1Form eventForm)
        {
            B1Form configurationForm;
            if (B1Form.IsFormOpen(eventForm.UserDatasources[UserDatasource.ConfigurationFormUid].ValueAsString, false, out configurationForm))
            {
                var functions = configurationForm.DBDatasources[ConfigurationTable];
                functions.SetValue("U_BOY_FE_DATEFORMAT", eventForm.UserDatasources[UserDatasource.DateFormat].ValueAsString);
                functions.SetValue("U_BOY_FE_NUMFORMAT", eventForm.UserDatasources[UserDatasource.NumberFormat].ValueAsString);
                // Writing the data source leaves an OK-mode form unchanged, so it is switched to
                // update mode to let the user save the new formats.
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
            public const string DateFormat = "BOY_2";
            public const string NumberFormat = "BOY_3";
        }

        private struct Item
        {
            public const string DateFormatLabel = "BOY_4";
            public const string NumberFormatLabel = "BOY_5";
            public const string DateFormat = "BOY_6";
            public const string NumberFormat = "BOY_7";
            public const string Ok = "BOY_8";
        }

        #endregion
    }
}
