/*
 * Hooks the Item Placement Tool into the shared folder import/export form. It overrides
 * FolderImportExportForm's folder members and hands the work to ImportExportController.
 */
using ItemPlacementTool.Control;
using ItemPlacementTool.Model;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using Shared.View;

namespace ItemPlacementTool.View
{
    /// <summary>
    /// Imports every configuration file of a folder, or exports every configuration into a folder.
    /// </summary>
    public class ImportExportForm : FolderImportExportForm
    {
        public const string FormType = "BOY_IPT_IE";

        public ImportExportForm(AddonData addonData) : base(addonData) {}

        protected override string Type
        {
            get { return FormType; }
        }

        protected override void ImportFolder(string folder)
        {
            // ImportAll's result is negated, so the event filter is set up again and success is
            // reported only when it returns false.
            if (!ImportExportController.ImportAll(ImportExportController.GetConfigurationsFromFolder(folder)))
            {
                Addon.SetupEventFilter();
                Notification.StatusbarSuccess(SboTranslation.ImportComplete);
            }
        }

        protected override void ExportFolder(string folder)
        {
            ImportExportController.ExportAll(folder);
            Notification.StatusbarSuccess(SboTranslation.ExportComplete);
        }

        public static void OpenForm(ImportExportFormType type)
        {
            // The flag given to the base OpenForm is true for Importing and false for Exporting.
            OpenForm(FormType, type == ImportExportFormType.Importing);
        }
    }
}
