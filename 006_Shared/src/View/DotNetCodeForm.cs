/*
 * Builds and handles the form that edits a .NET snippet record: code, name, language, extra
 * references, extra usings/imports and the code text, each mapped to a field of a user-defined
 * object. EventItem ignores events of other form types and sends the OK press to Save and the Find
 * press to Find. Both methods first ask DotNetCodeController.GetDotNotCode whether the code is
 * known, which decides between add and update, or between loading and a warning. The language
 * combo holds the integer value of DotNetProgrammingLanauge as invariant text, so Save writes "0"
 * or "1" and Find puts the stored value back into the combo.
 */
using System.Collections.Generic;
using System.Globalization;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DI;
using SBO.UI;
using SBO.UI.Events;
using Shared.Control;
using Shared.LRF;
using Shared.Model;

namespace Shared.View
{
    /// <summary>
    /// The .NET snippet form (BOY_SOLVABEX_DOTNET, over the UDO BOY_SOLVABEX_DOTNETCODE): code,
    /// name, language, references, usings/imports and the snippet's code; macros and validation
    /// rules call a snippet by @code. OK adds the snippet or updates the one with that code; Find
    /// loads the snippet of the typed code.
    /// </summary>
    public class DotNetCodeForm : ModuleFormAdapter
    {
        /// <summary>
        /// EventItem compares each event's FormTypeEx with this value. It is a different string
        /// from the object name below.
        /// </summary>
        public const string FormType = "BOY_SOLVABEX_DOTNET";
        private const string Udo = "BOY_SOLVABEX_DOTNETCODE";

        private struct Item
        {
            public const string Code = "BOY_E1";
            public const string Name = "BOY_E2";
            public const string Language = "BOY_E3";
            public const string References = "BOY_E4";
            public const string Usings = "BOY_E5";
            public const string DotNetCode = "BOY_E6";
            public const string Find = "BOY_B1";
        }

        public DotNetCodeForm(AddonData addonData)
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

            // "1" is the OK button. Handling it before the action and clearing BubbleEvent keeps
            // the client's own OK processing from running, so only Save writes.
            if (pVal.IsItemPressed("1", EventState.Before))
            {
                pVal.BubbleEvent = false;
                Save(eventForm);
            }
            else if (pVal.IsItemPressed(Item.Find))
            {
                Find(eventForm);
            }
        }

        private static void Save(B1Form form)
        {
            string code = form.Items[Item.Code].ItemValue.Trim();
            // A blank code stops the save with a status-bar error of the Code label followed by
            // "?".
            if (code.Length == 0)
            {
                Notification.StatusbarError(SboTranslation.Code + "?");
                return;
            }

            // This lookup by exact key decides whether the record is loaded and updated, or
            // created with Add.
            bool exists = DotNetCodeController.GetDotNotCode().ContainsKey(code);
            var udo = new B1UserObjectMasterData(Udo);
            if (exists)
            {
                udo.GetByKey(code);
            }

            udo["Code"].Value = code;
            udo["Name"].Value = form.Items[Item.Name].ItemValue.Trim();
            // The language is stored as the combo's value, untrimmed: "0" for C# or "1" for
            // VB.Net.
            udo["U_BOY_DOTDYCOL"].Value = form.Items[Item.Language].ItemValue;
            // References and usings are trimmed only at their ends, and separators inside them are
            // kept as typed.
            udo["U_BOY_DOTDYCOR"].Value = form.Items[Item.References].ItemValue.Trim();
            udo["U_BOY_DOTDYCOU"].Value = form.Items[Item.Usings].ItemValue.Trim();
            // The code text is not trimmed, so its leading indentation and trailing lines are
            // saved exactly.
            udo["U_BOY_DOTDYCO"].Value = form.Items[Item.DotNetCode].ItemValue;
            if (exists)
            {
                udo.Update();
            }
            else
            {
                udo.Add();
            }

            Notification.StatusbarSuccess(exists ? SboTranslation.UpdateComplete : SboTranslation.AddComplete);
        }

        private static void Find(B1Form form)
        {
            string code = form.Items[Item.Code].ItemValue.Trim();
            // For an unknown code Find returns before changing any field, so the form keeps what
            // it showed.
            if (!DotNetCodeController.GetDotNotCode().ContainsKey(code))
            {
                Notification.StatusbarWarning(SboTranslation.NoMatchingRecordsFound);
                return;
            }

            var udo = new B1UserObjectMasterData(Udo);
            udo.GetByKey(code);
            form.Items[Item.Name].ItemValue = udo["Name"].ValueAsString;
            // Writing the stored "0" or "1" back selects the matching combo entry, because the
            // combo's keys use the same format.
            form.Items[Item.Language].ItemValue = udo["U_BOY_DOTDYCOL"].ValueAsString;
            form.Items[Item.References].ItemValue = udo["U_BOY_DOTDYCOR"].ValueAsString;
            form.Items[Item.Usings].ItemValue = udo["U_BOY_DOTDYCOU"].ValueAsString;
            form.Items[Item.DotNetCode].ItemValue = udo["U_BOY_DOTDYCO"].ValueAsString;
        }

        public static void OpenForm()
        {
            // The keys are the enum's numbers formatted with the invariant culture so they match
            // what Save stores, for example CSharp gives "0" and VbNet gives "1".
            var languages = new Dictionary<string, string>
            {
                { ((int)DotNetProgrammingLanauge.CSharp).ToString(CultureInfo.InvariantCulture), "C#" },
                { ((int)DotNetProgrammingLanauge.VbNet).ToString(CultureInfo.InvariantCulture), "VB.Net" }
            };

            var form = new B1Form(Translation.DotNetCode, FormType, BoFormBorderStyle.fbs_Sizable, 620, 420);
            var code = form.EditTexts.Add(Item.Code, SboTranslation.Code);
            var name = form.EditTexts.Add(Item.Name, SboTranslation.Name);
            var language = form.ComboBoxes.Add(Item.Language, languages, true);
            var references = form.EditTexts.Add(Item.References, Translation.AdditionalReferences, null, 300);
            var usings = form.EditTexts.Add(Item.Usings, Translation.AdditionalUsingsImports, null, 300);
            var dotNetCode = form.EditTexts.AddTextArea(Item.DotNetCode, Translation.DotNetCode, null, 580, 240);
            code.Move(120, 5);
            name.PlaceBelow(code);
            language.PlaceBelow(name);
            references.PlaceBelow(language);
            usings.PlaceBelow(references);
            // The text area is placed by coordinates instead of PlaceBelow: 5 from the left edge
            // and 25 below the top of the usings field, which lets its width of 580 span the form.
            dotNetCode.Move(5, usings.Top + 25);
            form.Buttons.Add(Item.Find, SboTranslation.Find).PlaceRightTo(code);
            form.Buttons.AddOk("1", SboTranslation.Ok);
            form.Buttons.AddCancel();
            // This runs after the layout, so a new snippet starts as C#. Find later overwrites it
            // with the stored language.
            language.ItemValue = ((int)DotNetProgrammingLanauge.CSharp).ToString(CultureInfo.InvariantCulture);
            form.UnFreeze();
        }
    }
}
