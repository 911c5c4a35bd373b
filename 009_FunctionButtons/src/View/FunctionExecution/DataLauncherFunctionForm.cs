/*
 * Lets the user maintain the data launcher's function list. OpenForm builds or reloads the window
 * and fills the combo from DataLauncherController, and EventItem reacts to three events on it.
 * Choosing a combo entry copies that function's name from the controller's code-to-name dictionary
 * into the name field. Pressing button "1" checks the edited fields and passes one function to
 * UpdateDataLauncherFunctions, while the remove button passes the chosen code in the removal list
 * instead. Saving and removing both end in Refresh, which reloads the combo and clears the edit
 * fields, so the form shows the stored list after each change.
 */
using System.Collections.Generic;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using FunctionButtons.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Maintains the data launcher's functions (BOY_BUTTON_DLF): a function is chosen in the
    /// combo (or none for a new one), its name, program and arguments ("$data" stands for an
    /// element's data) are edited and saved, or it is removed.
    /// </summary>
    public class DataLauncherFunctionForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_BUTTON_DLF";

        /// <summary>
        /// Item UIDs; the first four are also the UIDs of the user data sources that DesignForm
        /// binds to those items, so their values are read and written through UserDatasources.
        /// </summary>
        private struct Items
        {
            public const string Function = "BOY_FN";
            public const string Name = "BOY_NAME";
            public const string File = "BOY_FILE";
            public const string Args = "BOY_ARG";
            public const string Remove = "BOY_REM";
        }

        public DataLauncherFunctionForm(AddonData addonData) : base(addonData)
        {
        }

        public static void OpenForm()
        {
            // DesignForm may return the form restored from saved XML; Refresh runs either way, so
            // the combo and fields are reset each time the form opens, and the finally block
            // unfreezes the form even if Refresh throws.
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                Refresh(form);
            }
            finally
            {
                form.UnFreeze();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Only the before-phase of OK counts, so the handler can still stop the client's own
            // OK processing further down.
            bool save = pVal.IsItemPressed("1", EventState.Before);
            // Events of other forms, and every other event of this form, leave here; the base
            // handler has already run for them.
            if (pVal.FormTypeEx != FormType || !(save || pVal.IsComboSelect(Items.Function) || pVal.IsItemPressed(Items.Remove)))
            {
                return;
            }
            // An empty code means no entry is chosen, which the form treats as a new function.
            string code = eventForm.ComboBoxes[Items.Function].ValueAsString;
            if (pVal.IsComboSelect(Items.Function))
            {
                var functions = DataLauncherController.GetAllFunctions();
                eventForm.UserDatasources[Items.Name].ValueAsString = functions.ContainsKey(code) ? functions[code] : string.Empty;
            }
            else if (save)
            {
                // Stops the client's default handling of button "1"; the save is done entirely
                // here.
                pVal.BubbleEvent = false;
                var function = new DataLauncherFunction
                {
                    Code = code,
                    Name = eventForm.UserDatasources[Items.Name].ValueAsString,
                    File = eventForm.UserDatasources[Items.File].ValueAsString,
                    Args = eventForm.UserDatasources[Items.Args].ValueAsString
                };
                // Name and program are both required, while the arguments may be empty; on failure
                // the fields keep what was typed.
                if (function.Name.Length == 0 || function.File.Length == 0)
                {
                    Notification.StatusbarError(Translation.NameAndProgramAreNeeded);
                    return;
                }
                // One function to add or update, and an empty removal list.
                DataLauncherController.UpdateDataLauncherFunctions(new[] { function }, new List<string>());
                Notification.Statusbar(Translation.FunctionSaved, BoStatusBarMessageType.smt_Success);
                Refresh(eventForm);
            }
            else if (pVal.IsItemPressed(Items.Remove) && code.Length > 0)
            {
                // The mirror of the save call: nothing to update and the chosen code to remove;
                // with no code chosen, pressing remove does nothing.
                DataLauncherController.UpdateDataLauncherFunctions(new DataLauncherFunction[0], new List<string> { code });
                Refresh(eventForm);
            }
        }

        private static void Refresh(B1Form form)
        {
            // Nothing chosen in the combo is a new function.
            form.ComboBoxes[Items.Function].SetValidValues(DataLauncherController.GetAllFunctions());
            foreach (string uid in new[] { Items.Name, Items.File, Items.Args })
            {
                form.UserDatasources[uid].ValueAsString = string.Empty;
            }
        }

        private static B1Form DesignForm()
        {
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }
            // Built only when no saved layout exists; SaveToXML at the end stores it so that the
            // next GetFromXml returns it.
            form = new B1Form(Translation.DataLauncherFunctions, FormType, BoFormBorderStyle.fbs_Fixed, 400, 180);
            foreach (string uid in new[] { Items.Function, Items.Name, Items.File, Items.Args })
            {
                // Short-text sources of 254 characters back the combo and the three edit texts.
                form.UserDatasources.Add(uid, BoDataType.dt_SHORT_TEXT, 254);
            }
            form.ComboBoxes.Add(Items.Function, true, Items.Function, 200);
            form.EditTexts.Add(Items.Name, Translation.DataLauncherFunctionName, Items.Name, 200);
            form.EditTexts.Add(Items.File, Translation.DataLauncherProgram, Items.File, 200);
            form.EditTexts.Add(Items.Args, Translation.DataLauncherArguments, Items.Args, 200);
            // "1" and "2" are the client's OK and cancel ids; EventItem takes over "1" as the save
            // button.
            form.Buttons.AddOk("1", Translation.SaveFunction);
            form.Buttons.Add(Items.Remove, Translation.RemoveFunction);
            form.Buttons.AddCancel("2", SboTranslation.Cancel);
            form.SaveToXML();
            return form;
        }
    }
}
