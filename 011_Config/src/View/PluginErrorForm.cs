/*
 * Shows a read-only plugin identifier and the full exception text in a form that is built fresh on
 * each call. The text area is bound to a long-text user data source. The exception's ToString,
 * which includes its stack trace, is written into that source rather than into the item.
 */
using System;
using Config.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;

namespace Config.View
{
    /// <summary>
    /// The error of a plugin (BOY_SOLVABEX_PERROR): which plugin failed and its exception.
    /// </summary>
    public class PluginErrorForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_PERROR";

        public PluginErrorForm(AddonData addonData)
            : base(addonData)
        {
        }

        public static void OpenForm(string pluginIdentifier, Exception exception)
        {
            var form = new B1Form(Translation.PluginError, FormType, BoFormBorderStyle.fbs_Sizable, 500, 300);
            var plugin = form.EditTexts.Add("BOY_E1", Translation.Plugin, 300);
            plugin.Move(100, 5);
            plugin.ItemValue = pluginIdentifier;
            // Disabled so the identifier can be read but not edited.
            plugin.Enabled = false;
            form.UserDatasources.Add("BOY_U1", BoDataType.dt_LONG_TEXT);
            var error = form.EditTexts.AddTextArea("BOY_E2", Translation.Error, "BOY_U1", 480, 200, false);
            error.PlaceBelow(plugin);
            form.UserDatasources["BOY_U1"].ValueAsString = exception.ToString();
            form.Buttons.AddCancel();
            form.UnFreeze();
        }
    }
}
