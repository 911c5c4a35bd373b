using System;
using System.Globalization;
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Functions.Macro.Control;
using UniversalFunctions.View;

namespace UniversalFunctions.Functions.Macro.View
{
    /// <summary>
    /// The macro wizard (BOY_41_MAC_WIZ): one field for each parameter of a macro command. OK writes
    /// the command with the values into the macro of the configuration form that opened it and
    /// closes the wizard.
    /// </summary>
    public class MacroWizardForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_41_MAC_WIZ";

        private struct UserDataSource
        {
            public const string ParentFormUid = "BOY_U1";
            public const string Command = "BOY_U2";
        }

        /// <summary>
        /// The field of the parameter with this index is ParameterPrefix + index.
        /// </summary>
        private const string ParameterPrefix = "BOY_E";

        public MacroWizardForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed("1", EventState.Before))
            {
                pVal.BubbleEvent = false;
                InsertCommand(eventForm);
            }
        }

        /// <summary>
        /// Writes the command into the macro of the form that opened the wizard, if it is still
        /// open, and closes the wizard.
        /// </summary>
        private static void InsertCommand(B1Form eventForm)
        {
            var command = (MacroCommandSyntax)eventForm.UserDatasources[UserDataSource.Command].ValueAsInteger;
            string[] values = MacroWizardController.GetParameters(command)
                .Select((parameter, index) => eventForm.Items[ParameterPrefix + index].ItemValue.Trim())
                .ToArray();

            string parentFormUid = eventForm.UserDatasources[UserDataSource.ParentFormUid].ValueAsString;
            if (B1Form.IsFormOpen(parentFormUid, false))
            {
                ConfigurationForm.InsertCommand(B1Form.GetForm(parentFormUid), MacroWizardController.GetCommand(command, values));
            }
            eventForm.Close();
        }

        /// <summary>
        /// Opens the wizard of the command for the configuration form.
        /// </summary>
        public static void OpenForm(MacroCommandSyntax command, B1Form parentForm)
        {
            string[] parameters = MacroWizardController.GetParameters(command);
            var form = new B1Form(MacroWizardController.GetSyntax(command), FormType, BoFormBorderStyle.fbs_Fixed, 360, 90 + 20 * parameters.Length);
            form.UserDatasources.Add(UserDataSource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 254).ValueAsString = parentForm.UniqueID;
            form.UserDatasources.Add(UserDataSource.Command, BoDataType.dt_SHORT_TEXT, 8).ValueAsString = ((int)command).ToString(CultureInfo.InvariantCulture);

            B1Item above = null;
            for (int i = 0; i < parameters.Length; i++)
            {
                B1StaticText label = form.StaticTexts.Add("BOY_S" + i, parameters[i], 100);
                B1EditText value = form.EditTexts.Add(ParameterPrefix + i, parameters[i], null, 200);
                if (above == null)
                {
                    label.Move(5, 5);
                }
                else
                {
                    label.PlaceBelow(above);
                }
                value.PlaceRightTo(label);
                label.LinkTo(value);
                above = label;
            }

            form.Buttons.AddOk("1", SboTranslation.Ok);
            form.Buttons.AddCancel();
            form.UnFreeze();
        }
    }
}
