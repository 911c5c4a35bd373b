/*
 * Opens the import form from the menu whose ID equals the form type. On Import, it reads the
 * package path and two option flags and hands them to a new package controller. Each check box is
 * bound to a user data source with the same ID as the item, which is how EventItem reads its state
 * through UserDatasources. The path is taken from the edit text and trimmed on every press.
 */
using Config.Controller;
using Config.LRF;
using Config.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;

namespace Config.View
{
    /// <summary>
    /// The mass import of a configuration package (BOY_SOLVABEX_MIMPORT, menu of that name): the
    /// package file and the import options; Import brings the package in.
    /// </summary>
    public class MassImportForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_MIMPORT";

        private struct Item
        {
            public const string File = "BOY_E1";
            public const string ClearUserSettings = "BOY_C1";
            public const string AssignNewUfUids = "BOY_C2";
            public const string Import = "BOY_B1";
        }

        public MassImportForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // The menu ID is the form type string itself, so one constant serves both.
            if (pVal.BeforeAction && pVal.MenuUID == FormType)
            {
                OpenForm();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Item.Import))
            {
                // The counter rises before the import, so imports that fail are counted too.
                Module.MassImportCount++;
                var options = new ConfigurationPackageImportOptions(eventForm.UserDatasources[Item.ClearUserSettings].ValueAsBoolean, eventForm.UserDatasources[Item.AssignNewUfUids].ValueAsBoolean);
                new ConfigurationPackageController(eventForm.Items[Item.File].ItemValue.Trim(), options).Import();
            }
        }

        public static void OpenForm()
        {
            var form = new B1Form(Translation.MassImport, FormType, BoFormBorderStyle.fbs_Fixed, 420, 160);
            // One-character data sources hold the check box states that ValueAsBoolean reads back
            // in EventItem.
            form.UserDatasources.Add(Item.ClearUserSettings, BoDataType.dt_SHORT_TEXT, 1);
            form.UserDatasources.Add(Item.AssignNewUfUids, BoDataType.dt_SHORT_TEXT, 1);
            var file = form.EditTexts.Add(Item.File, Translation.ConfigurationPackage, 250);
            file.Move(150, 5);
            var clear = form.CheckBoxes.Add(Item.ClearUserSettings, Translation.ClearUserSettings, Item.ClearUserSettings, 300);
            clear.PlaceBelow(file);
            // PlaceBelow puts the check box under the edit text, which starts at x 150. Move keeps
            // that new top but pulls the box back to the left margin at 5.
            clear.Move(5, clear.Top);
            form.CheckBoxes.Add(Item.AssignNewUfUids, Translation.AssignNewUniversalFunctionCodes, Item.AssignNewUfUids, 300).PlaceBelow(clear);
            form.Buttons.AddBottomRight(Item.Import, Translation.Import);
            form.Buttons.AddCancel();
            form.UnFreeze();
        }
    }
}
