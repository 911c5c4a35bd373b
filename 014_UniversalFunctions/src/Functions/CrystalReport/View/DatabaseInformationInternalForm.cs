/*
 * Edits the stored database logon on a small fixed-size form. OpenForm reads the logon, adds the
 * fields, binds each one to a user data source and fills them with the stored values. When OK is
 * pressed, EventItem reads the same data sources back and passes them to SetDatabaseInformation.
 * The uids in the two structs connect building and saving, so both methods must use the same ones.
 */
namespace UniversalFunctions.Functions.CrystalReport.View
{
    #region Using

    using SAPbouiCOM;

    using SBO.AddonLogic;
    using SBO.AddonLogic.Control;
    using SBO.UI;
    using SBO.UI.Events;

    using UniversalFunctions.LRF;

    using SboTranslation = SBO.AddonLogic.LRF.SboTranslation;

    #endregion

    /// <summary>
    /// Edits the database logon the add-on uses for direct connections to the company database
    /// (reports with the company database as source among them): user, password and integrated
    /// security, kept by DatabaseInformationController in @BOY_SBO_DBINFO. Server and database
    /// always come from the company connection.
    /// </summary>
    public class DatabaseInformationInternalForm : ModuleFormAdapter
    {
        /// <summary>
        /// The form type; the item events of other forms are ignored.
        /// </summary>
        public const string FormType = "BOY_41_DBINFO";

        public DatabaseInformationInternalForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Opens the logon as stored.
        /// </summary>
        public static void OpenForm()
        {
            // The logon is read before the form is built, so the fields open showing the stored
            // values.
            var databaseInformation = DatabaseInformationController.GetDatabaseInformation();
            var form = new B1Form(Translation.Connection, FormType, BoFormBorderStyle.fbs_Fixed, 350, 150);
            try
            {
                // Freezing stops the form redrawing while its items are added. The finally block
                // unfreezes it even if adding an item throws.
                form.Freeze();
                // These lengths cap the text: 50 characters for the user and 100 for the password.
                // The integrated security flag needs one character.
                form.UserDatasources.Add(UserDatasource.User, BoDataType.dt_SHORT_TEXT, 50);
                form.UserDatasources.Add(UserDatasource.Password, BoDataType.dt_SHORT_TEXT, 100);
                form.UserDatasources.Add(UserDatasource.IntegratedSecurity, BoDataType.dt_SHORT_TEXT, 1);

                var userLabel = form.StaticTexts.Add(Item.UserLabel, SboTranslation.User, 100);
                var passwordLabel = form.StaticTexts.Add(Item.PasswordLabel, SboTranslation.Password, 100);
                var user = form.EditTexts.Add(Item.User, SboTranslation.User, UserDatasource.User, 200);
                var password = form.EditTexts.Add(Item.Password, SboTranslation.Password, UserDatasource.Password, 200);
                // Masks the typed password on screen.
                password.IsPassword = true;
                var integratedSecurity = form.CheckBoxes.Add(Item.IntegratedSecurity, "Integrated security", UserDatasource.IntegratedSecurity, 200);
                form.Buttons.AddOk(Item.Ok, SboTranslation.Ok);
                form.Buttons.AddCancel();

                userLabel.Move(5, 5);
                // Once the first label is placed at (5, 5), the labels and fields are laid out
                // after it, two per row.
                form.PlaceItems(2, true, userLabel, user, passwordLabel, password);
                integratedSecurity.PlaceBelow(password);

                // The values are set only after the items are bound to these data sources, so the
                // fields display them.
                form.UserDatasources[UserDatasource.User].ValueAsString = databaseInformation.DatabaseUsername;
                form.UserDatasources[UserDatasource.Password].ValueAsString = databaseInformation.DatabasePassword;
                form.UserDatasources[UserDatasource.IntegratedSecurity].ValueAsBoolean = databaseInformation.UseIntegratedSecurity;
            }
            finally
            {
                form.UnFreeze();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs first for every form's event. Only after that are events of
            // other form types filtered out.
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed(Item.Ok))
            {
                // The password is stored encrypted, and the cached logon is refreshed with it.
                DatabaseInformationController.SetDatabaseInformation(
                    eventForm.UserDatasources[UserDatasource.User].ValueAsString,
                    eventForm.UserDatasources[UserDatasource.Password].ValueAsString,
                    eventForm.UserDatasources[UserDatasource.IntegratedSecurity].ValueAsBoolean);
                // The form closes only after the logon has been saved.
                eventForm.Close();
            }
        }

        #region Form components identification

        /// <summary>
        /// OpenForm and EventItem both look up the data sources by these strings.
        /// </summary>
        private struct UserDatasource
        {
            public const string User = "BOY_1";
            public const string Password = "BOY_2";
            public const string IntegratedSecurity = "BOY_3";
        }

        /// <summary>
        /// Each item needs its own uid on this form.
        /// </summary>
        private struct Item
        {
            public const string UserLabel = "BOY_4";
            public const string PasswordLabel = "BOY_5";
            public const string User = "BOY_6";
            public const string Password = "BOY_7";
            public const string IntegratedSecurity = "BOY_8";
            public const string Ok = "BOY_9";
        }

        #endregion
    }
}
