/*
 * Provides a folder form for importing or exporting configurations. A subclass supplies the form
 * type through Type and the actual work through ImportFolder and ExportFolder. OpenForm builds the
 * form once and saves it as XML. On later calls it reopens the form from that XML, sets the title
 * and writes "Import" or "Export" into the mode data source. When OK is pressed, EventItem checks
 * that the chosen folder exists, calls the import or export method chosen by the mode, and closes
 * the form.
 */
using System.IO;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;

namespace Shared.View
{
    /// <summary>
    /// Imports every configuration file of a folder, or exports every configuration into a
    /// folder; a module's form of this kind says what a configuration is.
    /// </summary>
    public abstract class FolderImportExportForm : ModuleFormAdapter
    {
        /// <summary>
        /// The mode data source is compared with this text. Any other value, including an empty
        /// one, leads to export.
        /// </summary>
        private const string Import = "Import";

        private struct Item
        {
            public const string Folder = "BOY_1";
            public const string Browse = "BOY_2";
            public const string Ok = "1";
        }

        private struct UserDatasource
        {
            public const string Folder = "BOY_u1";
            public const string Mode = "BOY_u2";
        }

        protected FolderImportExportForm(AddonData addonData) : base(addonData) {}

        /// <summary>
        /// This must match the formType the subclass passes to OpenForm, because EventItem uses it
        /// to pick out its own events.
        /// </summary>
        protected abstract string Type { get; }

        protected abstract void ImportFolder(string folder);

        protected abstract void ExportFolder(string folder);

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != Type)
                return;
            if (pVal.IsItemPressed(Item.Browse))
            {
                // A cancelled dialog gives null or empty, which leaves the previous folder in
                // place.
                string folder = FolderBrowserDialog.ChooseFolder(SboTranslation.ChooseFolder);
                if (!string.IsNullOrEmpty(folder))
                    eventForm.UserDatasources[UserDatasource.Folder].ValueAsString = folder;
            }
            else if (pVal.IsItemPressed(Item.Ok, EventState.Before))
            {
                string folder = eventForm.UserDatasources[UserDatasource.Folder].ValueAsString;
                // An empty or missing folder keeps the form open with an error, and clearing
                // BubbleEvent stops the client's own OK processing.
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    Notification.StatusbarError(SboTranslation.ChooseFolder);
                    pVal.BubbleEvent = false;
                    return;
                }
                if (eventForm.UserDatasources[UserDatasource.Mode].ValueAsString == Import)
                    ImportFolder(folder);
                else
                    ExportFolder(folder);
                // After import or export the form closes itself. BubbleEvent is cleared so the
                // client does not also process OK.
                eventForm.Close();
                pVal.BubbleEvent = false;
            }
        }

        protected static void OpenForm(string formType, bool import)
        {
            // GetFromXml gives null the first time, so the items are created only then. Later
            // opens reuse the saved layout and only change the title and mode.
            B1Form form = B1Form.GetFromXml(formType);
            if (form == null)
            {
                form = new B1Form(SboTranslation.Import + " / " + SboTranslation.Export, formType, BoFormBorderStyle.fbs_Fixed, 400, 120, true);
                form.UserDatasources.Add(UserDatasource.Folder, BoDataType.dt_LONG_TEXT);
                form.UserDatasources.Add(UserDatasource.Mode, BoDataType.dt_SHORT_TEXT);
                form.EditTexts.Add(Item.Folder, SboTranslation.Folder, UserDatasource.Folder, 250);
                form.Buttons.Add(Item.Browse, "...", 20, 14).Move(365, 5);
                form.Buttons.AddOk(Item.Ok, SboTranslation.Ok);
                form.SaveToXML();
            }
            form.Title = import ? SboTranslation.FolderToImportFrom : SboTranslation.FolderToExportTo;
            form.UserDatasources[UserDatasource.Mode].ValueAsString = import ? Import : "Export";
            form.Visible = true;
        }
    }
}
