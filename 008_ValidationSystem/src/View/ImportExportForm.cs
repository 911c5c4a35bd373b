/*
 * Moves validation rules between the database and a folder of XML files. Import hands the rule
 * files of the chosen folder to ImportExportController, and export writes every rule to its own
 * file through it.
 */
using System.IO;
using System.Linq;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using Shared.View;
using ValidationSystem.Control;
using ValidationSystem.Model;

namespace ValidationSystem.View
{
	/// <summary>
	/// Imports every rule file of a folder, or exports every rule into a folder (one XML file a
	/// rule, named after the rule).
	/// </summary>
	public class ImportExportForm : FolderImportExportForm
	{
		public const string FormType = "BOY_40_IE";

		public enum Mode
		{
			Import,
			Export
		}

		public ImportExportForm(AddonData addonData) : base(addonData) {}

		protected override string Type
		{
			get { return FormType; }
		}

		protected override void ImportFolder(string folder)
		{
			// The event filter is set up again and success is shown only when ImportAll returns
			// false.
			if (!ImportExportController.ImportAll(ImportExportController.GetConfigurationsFromFolder(folder)))
			{
				Addon.SetupEventFilter();
				Notification.StatusbarSuccess(SboTranslation.ImportComplete);
			}
		}

		protected override void ExportFolder(string folder)
		{
			foreach (ValidationConfig configuration in ConfigurationController.GetConfigurations())
			{
				// Each character that is invalid in a file name becomes '_', so "A/B" gives "A_B".
				// The DocEntry prefix keeps apart rules that share a name.
				string name = Path.GetInvalidFileNameChars().Aggregate(configuration.Name, (n, c) => n.Replace(c, '_'));
				ImportExportController.Export(configuration, Path.Combine(folder, configuration.DocEntry + "_" + name + ".xml"));
			}
			Notification.StatusbarSuccess(SboTranslation.ExportComplete);
		}

		public static void OpenForm(Mode mode)
		{
			OpenForm(FormType, mode == Mode.Import);
		}
	}
}
