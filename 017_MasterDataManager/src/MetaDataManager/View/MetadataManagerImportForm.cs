/*
 * Asks for a source folder and imports the user-defined metadata found there. OpenForm builds and
 * saves the form only when GetFromXml finds no stored one. Pressing Import checks that the folder
 * exists, loads the tables, fields and objects from it and gets the keys from ImportUdfKeys. It
 * passes all four to the controller's Import and hands the result entries to the result form.
 */
using System.IO;
using MasterDataManager.LRF;
using MasterDataManager.MetaDataManager.Control;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace MasterDataManager.MetaDataManager.View
{
    /// <summary>
    /// The metadata manager's import form: Import creates the tables, fields, keys and objects of
    /// the folder that do not exist yet and shows the result of each.
    /// </summary>
    public class MetadataManagerImportForm : ModuleFormAdapter
    {
        /// <summary>
        /// Key for GetFromXml and for the FormTypeEx check in EventItem.
        /// </summary>
        public const string FormType = "BOY_81_MDMFI";

        private struct UserDataSource
        {
            public const string Folder = "BOY_U1";
        }

        private struct Item
        {
            public const string Folder = "BOY_E1";
            public const string Import = "BOY_B1";
        }

        public MetadataManagerImportForm(AddonData addonData)
            : base(addonData)
        {
        }

        public static void OpenForm()
        {
            // When a stored form is found, nothing else happens here.
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form(Translation.MetadataManager + " - " + Translation.Import, FormType, BoFormBorderStyle.fbs_Fixed, 420, 100);
                // Freeze holds back redrawing while the items are added.
                using (form.Freeze())
                {
                    form.UserDatasources.Add(UserDataSource.Folder, BoDataType.dt_SHORT_TEXT, 254);
                    form.EditTexts.Add(Item.Folder, SboTranslation.FolderToImportFrom, UserDataSource.Folder, 300);
                    form.Buttons.AddOk(Item.Import, Translation.Import);
                    form.Buttons.AddCancel();
                    form.SaveToXML();
                }
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Acts only for this form type and only when the Import button is pressed.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Item.Import))
                Import(eventForm);
        }

        private static void Import(B1Form eventForm)
        {
            var folder = eventForm.UserDatasources[UserDataSource.Folder].ValueAsString;
            // An empty path also fails this check, so there is no separate empty-folder message as
            // in the export form.
            if (!Directory.Exists(folder))
            {
                Notification.StatusbarError(Translation.SourceFolderDoesNotExist);
                return;
            }

            // The arguments go in the order tables, fields, objects, keys; the fourth comes from
            // ImportUdfKeys.
            MetadataManagerImportResultForm.ShowResult(MetadataImportExportController.Import(
                MetadataImportExportController.LoadUdfTables(folder),
                MetadataImportExportController.LoadUdfFields(folder),
                MetadataImportExportController.LoadUdos(folder),
                MetadataImportExportController.ImportUdfKeys(folder)));
        }
    }
}
