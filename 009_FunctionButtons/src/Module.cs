/*
 * Sets up the function-button part of the add-on. It creates the tables, fields and UDO for button
 * configurations, and through MultiButtonController and DataLauncherController those of the
 * multi-buttons and the data launcher. At data setup it reloads the configurations and
 * multi-buttons, and it builds the event filter. The filter takes the part's own form types plus
 * each form type that ConfigurationController reports for the current user, so only those forms
 * raise the item and form-data events the buttons need.
 */
using System.Collections.Generic;
using FunctionButtons.Control;
using FunctionButtons.View;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;
using SBO.Enviroment;
using Shared.Control;

namespace FunctionButtons
{
    /// <summary>
    /// Function buttons: the configured buttons of client and UDO windows (UDO BOY_BUTTONS_EX),
    /// the multi-buttons and the data launcher; their tables, forms and events.
    /// </summary>
    public class Module : ModuleAdapter
    {
        private const string Table = "BOY_BUTTONS_EX";
        private const string LineTable = "BOY_BUTTONS_EXL";

        /// <summary>
        /// The form types of this part's own forms.
        /// </summary>
        private static readonly string[] OwnFormTypes =
        {
            FunctionButtonConfigurationForm.FormType, "BOY_99_MBC", "BOY_99_MBIE", "BOY_99_IRF", "BOY_BUTTON_DL", "BOY_BUTTON_DLADD", "BOY_BUTTON_DLF",
            ChooseFromListForm.FormType
        };

        /// <summary>
        /// Each entry becomes a 100-character alphanumeric field on the line table, named "BOY_"
        /// plus the entry and described by the entry. For example, "UID" gives BOY_UID, which is
        /// read and written as U_BOY_UID.
        /// </summary>
        private static readonly string[] LineFields = { "UID", "CAP", "UF", "MB", "FSTRG", "FSCOL", "FSID" };

        public Module(AddonData addonData)
            : base(addonData)
        {
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            // The base setup runs first, then both tables are created, and the UDO set up later
            // refers to both of them.
            base.SetupTables(ref metadataChanges);
            UserDefinedTables.Add(Table, "FB: Function buttons", BoUTBTableType.bott_MasterData, ref metadataChanges);
            UserDefinedTables.Add(LineTable, "FB: Function buttons - Lines", BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            MultiButtonController.CreateMetadata(ref metadataChanges);
            DataLauncherController.CreateMetadata(ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_ACT", "Active", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FTEX", "Form type", 50, ref metadataChanges);
            UserDefinedFields.AddText(Table, "BOY_USR", "Users", ref metadataChanges);
            // The field is one character with default "0", and UserSetting is kept there as its
            // number in text, so its values must stay single digits.
            UserDefinedFields.AddAlphaRegular(Table, "BOY_USETTINGS", "Usersettings", 1, "0", true, ref metadataChanges);
            UserDefinedFields.AddNumeric(Table, "BOY_FW", "Form width", ref metadataChanges);
            UserDefinedFields.AddNumeric(Table, "BOY_FH", "Form height", ref metadataChanges);
            UserDefinedFields.AddNumeric(Table, "BOY_BW", "Button width", ref metadataChanges);

            foreach (string field in LineFields)
                UserDefinedFields.AddAlphaRegular(LineTable, "BOY_" + field, field, 100, ref metadataChanges);
            // New lines default to function "037", to active in OK and add mode, and to not active
            // in find mode.
            UserDefinedFields.AddAlphaRegular(LineTable, "BOY_FUNC", "Function", 3, "037", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(LineTable, "BOY_AOK", "Active in OK mode", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(LineTable, "BOY_AADD", "Active in add mode", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(LineTable, "BOY_AFIND", "Active in find mode", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddText(LineTable, "BOY_ARGS", "Arguments", ref metadataChanges);
        }

        public override void SetupUDO(ref bool metadataChanges)
        {
            base.SetupUDO(ref metadataChanges);
            // The UDO's search fields include the form type as well as code and name.
            var searchFields = new UserDefinedObjectsSearchFields { { "Code", "Code" }, { "Name", "Name" }, { "U_BOY_FTEX", "Form type" } };
            var lines = new UserDefinedObjectsLines { LineTable };
            UserDefinedObjects.AddMasterDataUdo(Table, "FB: Function buttons", Table, false, true, false, searchFields, lines, ref metadataChanges);
        }

        /// <summary>
        /// The configurations and multi-buttons are read anew at start.
        /// </summary>
        public override void SetupData()
        {
            base.SetupData();
            // Both are reread from the database here, so the session starts from the stored
            // records.
            ConfigurationController.Refresh();
            MultiButtonController.Refresh();
        }

        /// <summary>
        /// This part's forms and the form types that have buttons for the current user get the
        /// item, form data and load events; a super user's right-click reaches every form, so the
        /// setup entry can be offered on any window.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            // The filter is reset first, so a repeated call starts empty instead of adding to the
            // previous filter.
            EventFilter.Reset();
            var formTypes = new List<string>(OwnFormTypes);
            // Each form type is added only once, and the part's own form types stay at the front
            // of the list.
            foreach (string formType in ConfigurationController.GetUsedFormTypes(UserInformation.CurrentUser.Username))
            {
                if (!formTypes.Contains(formType))
                    formTypes.Add(formType);
            }
            var types = formTypes.ToArray();

            // Menu clicks are added without a form-type list, so they are not limited to the
            // collected form types.
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);
            if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser())
                EventFilter.Add(BoEventTypes.et_RIGHT_CLICK);
            else
                EventFilter.Add(BoEventTypes.et_RIGHT_CLICK, types);
            foreach (var eventType in new[]
            {
                BoEventTypes.et_ITEM_PRESSED, BoEventTypes.et_COMBO_SELECT, BoEventTypes.et_VALIDATE, BoEventTypes.et_CLICK, BoEventTypes.et_DOUBLE_CLICK,
                BoEventTypes.et_MATRIX_LINK_PRESSED, BoEventTypes.et_CHOOSE_FROM_LIST, BoEventTypes.et_FORM_LOAD, BoEventTypes.et_FORM_VISIBLE,
                BoEventTypes.et_FORM_RESIZE, BoEventTypes.et_FORM_CLOSE, BoEventTypes.et_FORM_DATA_LOAD, BoEventTypes.et_FORM_DATA_ADD,
                BoEventTypes.et_FORM_DATA_UPDATE, BoEventTypes.et_FORM_DATA_DELETE
            })
            {
                // Each of these events is limited to the collected form types. A form type gains
                // them only once a configuration for the current user names it and this method
                // runs again.
                EventFilter.Add(eventType, types);
            }

            // The same filter object that was reset at the start is returned with all its
            // additions.
            return EventFilter;
        }
    }
}
