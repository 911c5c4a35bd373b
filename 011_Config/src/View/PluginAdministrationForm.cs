/*
 * Loads the company's plugins into an editable grid. Its buttons register a package file, remove a
 * plugin by identifier, append a blank row or save the whole grid. OpenForm fills the data table
 * from CompanyController.GetPlugins, one row per plugin. Save reads the table back row by row into
 * CompanyPlugin objects and passes the full list to UpdatePlugins. Item events act only after a
 * press on this form.
 */
using System.Collections.Generic;
using Config.Controller.Plugin;
using Config.LRF;
using Config.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using Shared.Model;

namespace Config.View
{
    /// <summary>
    /// Plugin administration (BOY_SOLVABEX_PLUGIN): a plugin package registered in or removed
    /// from the plugin database, and the plugins switched on for this company (@BOY_PLUGINS) with
    /// their users, saved as a whole.
    /// </summary>
    public class PluginAdministrationForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_PLUGIN";
        private const string Table = "BOY_DT1";

        private struct Item
        {
            public const string File = "BOY_E1";
            public const string Register = "BOY_B1";
            public const string Identifier = "BOY_E2";
            public const string Remove = "BOY_B2";
            public const string Plugins = "BOY_G1";
            public const string AddRow = "BOY_B3";
            public const string Save = "BOY_B4";
        }

        /// <summary>
        /// Data table column names. OpenForm and Save must use the same names for the values to
        /// round-trip.
        /// </summary>
        private struct Column
        {
            public const string Identifier = "PluginIdentifier";
            public const string Users = "Users";
            public const string UserSettings = "UserSettings";
        }

        public PluginAdministrationForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType || pVal.EventType != BoEventTypes.et_ITEM_PRESSED || pVal.BeforeAction)
            {
                return;
            }

            switch (pVal.ItemUID)
            {
                case Item.Register:
                    RegistrationAndUploadController.RegisterPlugin(eventForm.Items[Item.File].ItemValue.Trim());
                    break;
                case Item.Remove:
                    VelreVikDatabaseController.RemovePlugin(eventForm.Items[Item.Identifier].ItemValue.Trim());
                    break;
                case Item.AddRow:
                    // The new row is empty, and Save skips it until an identifier is typed in.
                    eventForm.DataTables[Table].Rows.Add();
                    break;
                case Item.Save:
                    Save(eventForm);
                    break;
            }
        }

        private static void Save(B1Form form)
        {
            var table = form.DataTables[Table];
            var plugins = new List<CompanyPlugin>();
            // Rows whose identifier is blank after trimming are left out, so clearing an
            // identifier drops that plugin from the list that is saved.
            for (var row = 0; row < table.Rows.Count; row++)
            {
                var identifier = table.GetValueAsString(Column.Identifier, row).Trim();
                if (identifier.Length == 0)
                {
                    continue;
                }
                // The trimmed identifier fills Code, Name and PluginIdentifier alike, so two rows
                // with the same identifier give two plugins with the same Code. Users is taken as
                // typed, without trimming. UserSettings is the cell's integer cast back to the
                // enum, so a cell of 0 becomes the enum member with value 0.
                plugins.Add(new CompanyPlugin
                {
                    Code = identifier,
                    Name = identifier,
                    PluginIdentifier = identifier,
                    Users = table.GetValueAsString(Column.Users, row),
                    UserSettings = (UserSetting)table.GetValueAsInteger(Column.UserSettings, row)
                });
            }
            // The whole list goes to the controller in one call. The success message follows it,
            // so if UpdatePlugins throws no message appears.
            CompanyController.UpdatePlugins(plugins);
            Notification.StatusbarSuccess(SboTranslation.UpdateComplete);
        }

        public static void OpenForm()
        {
            var form = new B1Form(Translation.PluginAdministration, FormType, BoFormBorderStyle.fbs_Fixed, 520, 400);
            var file = form.EditTexts.Add(Item.File, Translation.PluginPackage, 300);
            file.Move(120, 5);
            form.Buttons.Add(Item.Register, Translation.Register).PlaceRightTo(file);
            var identifier = form.EditTexts.Add(Item.Identifier, Translation.Plugin, 300);
            identifier.PlaceBelow(file);
            form.Buttons.Add(Item.Remove, Translation.Remove).PlaceRightTo(identifier);

            var table = form.DataTables.Add(Table);
            table.Columns.Add(Column.Identifier, BoFieldsType.ft_AlphaNumeric, 100);
            table.Columns.Add(Column.Users, BoFieldsType.ft_AlphaNumeric, 254);
            // The enum is stored as its integer value, matching the cast in Save.
            table.Columns.Add(Column.UserSettings, BoFieldsType.ft_Integer);
            var row = 0;
            foreach (var plugin in CompanyController.GetPlugins())
            {
                table.Rows.Add();
                table.SetValue(Column.Identifier, row, plugin.PluginIdentifier);
                table.SetValue(Column.Users, row, plugin.Users);
                table.SetValue(Column.UserSettings, row, (int)plugin.UserSettings);
                row++;
            }
            var grid = form.Grids.Add(Item.Plugins, table, 500, 250, BoMatrixSelect.ms_Single);
            grid.PlaceBelow(identifier);
            // The grid is placed below the identifier field, then moved back to the left margin
            // while keeping that top.
            grid.Move(5, grid.Top);
            form.Buttons.AddBottomRight(Item.Save, SboTranslation.Update);
            form.Buttons.Add(Item.AddRow, Translation.AddRow).PlaceBelow(grid);
            form.Buttons.AddCancel();
            form.UnFreeze();
        }
    }
}
